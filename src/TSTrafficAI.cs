/*
 * Each frame, Update picks a target point and a desired speed from the current mode. It turns the
 * flat angle between the car's heading and that point into a steer value, then sends gas, brake
 * and steer through the vehicle's controller. In Traffic mode the target and speed limit come from
 * the TSNavigation component, which ResetPath places on the nearest lane point while clearing the
 * stored path state. The other driving modes aim at the chase transform, at the transform given to
 * SetTarget, or at NextTarget. Awake caches the components that everything else reads, so the
 * other methods rely on it having run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ИИ машины трафика: по режиму выбирает цель (точки полосы от TSNavigation, преследуемый объект
/// или точку назначения) и передаёт газ, руль и тормоз в контроллер машины (LinkToController).
/// </summary>
public class TSTrafficAI : MonoBehaviour
{
    /// <summary>
    /// Update brakes the car for None and PoliceBlock, and for any value it does not handle.
    /// </summary>
    public enum AIMode
    {
        None,
        Traffic,
        Chaser,
        PoliceBlock,
        GoTarget,
        FollowPath
    }

    /// <summary>
    /// Ограничение скорости на расстоянии впереди
    /// </summary>
    public class TSBrakeSpeeds
    {
        public float distance;
        public float speed;
    }

    /// <summary>
    /// Режим ИИ (то же, что Mode)
    /// </summary>
    [System.NonSerialized]
    public AIMode behaviorSelector = AIMode.None;

    /// <summary>
    /// Режим ИИ (то же, что behaviorSelector)
    /// </summary>
    public AIMode Mode
    {
        get { return behaviorSelector; }
        set { behaviorSelector = value; }
    }

    /// <summary>
    /// Длина машины
    /// </summary>
    public float carDepth = 4f;
    public TSLaneInfo.VehicleType myVehicleType = TSLaneInfo.VehicleType.Light;
    /// <summary>
    /// Коллайдер-сенсор игрока (машина его не считает препятствием)
    /// </summary>
    public Collider playerSensor;

    /// <summary>
    /// Update fills this every frame and passes it to SetInput; repairNow is cleared after each
    /// send.
    /// </summary>
    [System.NonSerialized]
    public CarInputOutputData CarIOData;
    [System.NonSerialized]
    public List<TSBrakeSpeeds> brakeSpeeds = new List<TSBrakeSpeeds>();
    [System.NonSerialized]
    public TSLaneConnector currentConnector;
    [System.NonSerialized]
    public int lane;
    [System.NonSerialized]
    public int previousWaypointCurve;
    [System.NonSerialized]
    public int nextPathIndex;
    [System.NonSerialized]
    public float segDistance;
    [System.NonSerialized]
    public TSPoints currenPoint;
    /// <summary>
    /// Машину нельзя деспавнить по расстоянию
    /// </summary>
    [System.NonSerialized]
    public bool forcedRespawn;
    [System.NonSerialized]
    public TSNavigation NavigateToWaypoints;
    /// <summary>
    /// Точка назначения (GoTarget, FollowPath и Chaser без цели)
    /// </summary>
    [System.NonSerialized]
    public Vector3 NextTarget;

    [SerializeField]
    private float m_MaxSpeed = 80f;
    [SerializeField]
    private float m_MaxSteerAngle = 35f;
    [SerializeField]
    private float m_StopDistance = 5f;

    /// <summary>
    /// Only Chaser mode reads this; while it is null, Chaser steers toward NextTarget instead.
    /// </summary>
    private Transform m_ChaseTarget;
    private Transform m_Target;
    private GroundVehicle m_Vehicle;
    private Transform m_TF;

    private void Awake()
    {
        m_TF = transform;
        m_Vehicle = GetComponent<GroundVehicle>();
        NavigateToWaypoints = GetComponent<TSNavigation>();
    }

    /// <summary>
    /// Включить/выключить машину, её ИИ и навигацию (выключенная машина ждёт в пуле)
    /// </summary>
    public void Enable(bool enable)
    {
        enabled = enable;
        gameObject.SetActive(enable);
        if (NavigateToWaypoints != null)
        {
            NavigateToWaypoints.enabled = enable;
        }
        if (m_Vehicle != null && m_Vehicle.LinkToController != null)
        {
            if (enable)
            {
                m_Vehicle.LinkToController.SetAIController(true);
            }
            else
            {
                m_Vehicle.LinkToController.ResetInput();
            }
        }
    }

    public void SetChaseTarget(Transform target)
    {
        m_ChaseTarget = target;
    }

    public void SetTarget(Transform target)
    {
        m_Target = target;
        // A null target leaves NextTarget unchanged, so GoTarget and FollowPath keep heading for
        // the last known point.
        if (target != null)
        {
            NextTarget = target.position;
        }
    }

    /// <summary>
    /// Максимальная скорость, км/ч
    /// </summary>
    public void SetMaxSpeed(float speed)
    {
        m_MaxSpeed = speed;
    }

    /// <summary>
    /// Заново найти путь от ближайшей к машине точки полосы
    /// </summary>
    public void ResetPath()
    {
        var nav = NavigateToWaypoints;
        // The manager is read only after Can allows it, so ResetPath does nothing before the
        // manager is available.
        if (nav == null || !TSMainManager.Can)
            return;
        var manager = TSMainManager.I;
        if (nav.lanes == null)
        {
            nav.lanes = manager.lanes;
        }
        // Reservations are released before the lookup, so they are gone even if no lane is found
        // below.
        nav.UnreserveAll(true);
        int point;
        int laneIndex = manager.GetClosestLaneIndex(m_TF.position, out point);
        // A negative index means no lane was found; the car keeps its old position and path
        // fields.
        if (laneIndex < 0)
            return;
        nav.SetPosition(laneIndex, point);
        brakeSpeeds.Clear();
        currentConnector = null;
        lane = 0;
        previousWaypointCurve = nav.currentWaypoint;
        currenPoint = nav.waypoints[point];
        nextPathIndex = 0;
        segDistance = 0;
        // A reset car that had no mode starts driving as traffic, while any mode already set is
        // kept.
        if (behaviorSelector == AIMode.None)
        {
            behaviorSelector = AIMode.Traffic;
        }
    }

    /// <summary>
    /// Водитель погиб: машина больше не управляется
    /// </summary>
    public void TurnOff()
    {
        behaviorSelector = AIMode.None;
        if (NavigateToWaypoints != null)
        {
            NavigateToWaypoints.UnreserveAll(true);
        }
        if (m_Vehicle != null && m_Vehicle.LinkToController != null)
        {
            m_Vehicle.LinkToController.ResetInput();
        }
        enabled = false;
    }

    private void Update()
    {
        if (m_Vehicle == null || m_Vehicle.LinkToController == null)
            return;

        float speed = m_Vehicle.LinkToController.GetOutput().speed;
        // This default point lies straight ahead, so modes that stop without choosing a target get
        // zero steer.
        Vector3 target = m_TF.position + m_TF.forward;
        float desiredSpeed = m_MaxSpeed;
        bool stop = false;

        switch (behaviorSelector)
        {
            case AIMode.Traffic:
                {
                    var nav = NavigateToWaypoints;
                    if (nav == null || !nav.enabled)
                    {
                        stop = true;
                        break;
                    }
                    nav.UpdatePath();
                    // A missing steer target or a blocked lane brakes the car, but steering and
                    // currenPoint are still updated.
                    if (!nav.GetSteerTarget(out target) || nav.IsBlocked)
                    {
                        stop = true;
                    }
                    desiredSpeed = Mathf.Min(nav.currentMaxSpeed, m_MaxSpeed);
                    // When currentWaypoint is out of range, the previous point is kept.
                    currenPoint = nav.waypoints != null && nav.currentWaypoint < nav.waypoints.Length ? nav.waypoints[nav.currentWaypoint] : currenPoint;
                }
                break;
            case AIMode.Chaser:
                target = m_ChaseTarget != null ? m_ChaseTarget.position : NextTarget;
                break;
            case AIMode.GoTarget:
            case AIMode.FollowPath:
                if (m_Target != null)
                {
                    NextTarget = m_Target.position;
                }
                target = NextTarget;
                {
                    Vector3 d = target - m_TF.position;
                    d.y = 0f;
                    // The check ignores height; with a stop distance of 5, a target 3 units away
                    // gives 9 < 25, so the car stops.
                    stop = d.sqrMagnitude < m_StopDistance * m_StopDistance;
                }
                break;
            default:
                // None и PoliceBlock: машина стоит
                stop = true;
                break;
        }

        Vector3 dir = target - m_TF.position;
        dir.y = 0f;
        Vector3 forward = m_TF.forward;
        forward.y = 0f;
        float steer = 0f;
        // Very short vectors are skipped because their angle would be meaningless, so a car
        // sitting on its target gets zero steer.
        if (dir.sqrMagnitude > 0.01f && forward.sqrMagnitude > 0.0001f)
        {
            float angle = Vector3.Angle(forward, dir);
            // A negative cross-product y means the target lies to the left, so the angle and the
            // steer value become negative.
            if (Vector3.Cross(forward, dir).y < 0f)
            {
                angle = -angle;
            }
            // With a 35° limit, a 17.5° angle gives 0.5 steer, and any angle beyond 35° clamps to
            // ±1.
            steer = Mathf.Clamp(angle / m_MaxSteerAngle, -1f, 1f);
        }
        // На поворотах медленнее
        desiredSpeed *= Mathf.Lerp(1f, 0.4f, Mathf.Abs(steer));

        if (stop)
        {
            CarIOData.gasInput = 0f;
            CarIOData.brakeInput = 1f;
        }
        else
        {
            // Gas is all or nothing, and the brake bites at half strength only above desired + 5,
            // so between those speeds the car coasts.
            CarIOData.gasInput = speed < desiredSpeed ? 1f : 0f;
            CarIOData.brakeInput = speed > desiredSpeed + 5f ? 0.5f : 0f;
        }
        CarIOData.steerInput = steer;
        m_Vehicle.LinkToController.SetInput(CarIOData);
        // Ремонт передаётся один раз
        CarIOData.repairNow = false;
    }
}
