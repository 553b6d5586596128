/*
 * Drives one traffic car along a path of lane and connector points. Awake fixes the car's ID,
 * SetPosition places the car on a lane, and each UpdatePath call moves past reached points,
 * switches segments through NextSegment and then reserves the points ahead. Other cars see the
 * same point objects: reservationID on a TSPoints (0 means free) and reservedByID on a connector
 * are shared state. A point held by another ID stops this car. UnreserveAll gives back what the
 * queue holds, and GetSteerTarget reports where to steer.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Навигация машины по полосам трафика: ведёт её по точкам полосы, на конце полосы выбирает коннектор
/// к следующей полосе, резервирует точки впереди (reservationID = myID) и освобождает пройденные.
/// Точка, занятая другой машиной или светофором, останавливает машину (IsBlocked).
/// </summary>
public class TSNavigation : MonoBehaviour
{
    /// <summary>
    /// Зарезервированная точка полосы или коннектора
    /// </summary>
    public class TSReservedPoints
    {
        /// <summary>
        /// Each entry holds either a point or a connector, and the other field is null.
        /// </summary>
        public TSPoints point;
        public TSLaneConnector connector;
    }

    /// <summary>
    /// Must be assigned before SetPosition or UpdatePath, which both return early when it is
    /// missing.
    /// </summary>
    [System.NonSerialized]
    public TSLaneInfo[] lanes;
    /// <summary>
    /// This value is written into reservationID to mark points as held by this car. 0 means the
    /// point is free.
    /// </summary>
    [System.NonSerialized]
    public int myID;
    [System.NonSerialized]
    public Queue<TSReservedPoints> reservedPoints = new Queue<TSReservedPoints>();

    /// <summary>
    /// Точка, к которой едем
    /// </summary>
    [System.NonSerialized]
    public int currentWaypoint;
    [System.NonSerialized]
    public int currentLane;
    /// <summary>
    /// Точка, на которой стоит машина
    /// </summary>
    [System.NonSerialized]
    public int currentWaypointOnCar;
    [System.NonSerialized]
    public int previousWaypointSteer;
    /// <summary>
    /// Точки текущего пути (полосы или коннектора)
    /// </summary>
    [System.NonSerialized]
    public TSPoints[] waypoints;
    /// <summary>
    /// The previous path, updated by ChangePath and SetDefault.
    /// </summary>
    [System.NonSerialized]
    public TSPoints[] lastWaypoints;
    [System.NonSerialized]
    public float currentMaxSpeed = 50f;

    /// <summary>
    /// Height is ignored. With 3, a point counts as reached once its squared horizontal distance is
    /// under 9.
    /// </summary>
    [SerializeField]
    private float m_ReachDistance = 3f;
    /// <summary>
    /// Сколько точек впереди резервировать
    /// </summary>
    [SerializeField]
    private int m_ReserveAhead = 2;

    private TSLaneConnector m_Connector;
    private bool m_OnConnector;
    private bool m_Blocked;
    /// <summary>
    /// Set by NextSegment when there is no way on. Only SetDefault clears it.
    /// </summary>
    private bool m_EndOfRoad;
    private TSTrafficAI m_AI;
    private Transform m_TF;

    /// <summary>
    /// Впереди занятая точка (машина или светофор) или конец дороги
    /// </summary>
    public bool IsBlocked { get { return m_Blocked || m_EndOfRoad; } }

    private void Awake()
    {
        myID = GetInstanceID();
        m_AI = GetComponent<TSTrafficAI>();
        m_TF = transform;
    }

    /// <summary>
    /// Сбросить состояние пути: машина на полосе currentLane
    /// </summary>
    public void SetDefault()
    {
        // Clears the segment and blocking flags only. Indices and reservations stay as they are.
        m_Connector = null;
        m_OnConnector = false;
        m_Blocked = false;
        m_EndOfRoad = false;
        lastWaypoints = waypoints;
    }

    /// <summary>
    /// Поставить машину на точку полосы
    /// </summary>
    public void SetPosition(int lane, int point)
    {
        // An invalid lane is ignored and the state is left unchanged. point itself is not
        // range-checked here.
        if (lanes == null || lane < 0 || lane >= lanes.Length)
            return;
        currentLane = lane;
        waypoints = lanes[lane].Ps;
        currentWaypointOnCar = point;
        previousWaypointSteer = point;
        // Targets the next point. On a lane's last point, the target stays on it.
        currentWaypoint = point + 1 < waypoints.Length ? point + 1 : point;
        currentMaxSpeed = lanes[lane].MS;
        SetDefault();
    }

    /// <summary>
    /// Освободить зарезервированные точки. all = false оставляет точку под машиной.
    /// </summary>
    public void UnreserveAll(bool all)
    {
        // With all = false, the point under the car is kept and queued again, so the car still
        // holds the spot it stands on.
        TSPoints keep = null;
        if (!all && waypoints != null && currentWaypointOnCar >= 0 && currentWaypointOnCar < waypoints.Length)
        {
            keep = waypoints[currentWaypointOnCar];
        }
        while (reservedPoints.Count > 0)
        {
            TSReservedPoints rp = reservedPoints.Dequeue();
            if (rp.point != null && rp.point != keep)
            {
                Release(rp.point);
            }
            if (rp.connector != null)
            {
                rp.connector.reservedByID.Remove(myID);
                // A connector stays reserved while any ID remains in its list.
                rp.connector.isReserved = rp.connector.reservedByID.Count > 0;
            }
        }
        if (keep != null && keep.reservationID == myID)
        {
            reservedPoints.Enqueue(new TSReservedPoints { point = keep, connector = null });
        }
    }

    /// <summary>
    /// Точка, на которую рулить. false - пути нет.
    /// </summary>
    public bool GetSteerTarget(out Vector3 target)
    {
        if (waypoints == null || waypoints.Length == 0)
        {
            target = m_TF.position;
            return false;
        }
        // The clamp makes an index past the end, such as the one left at end of road, target the
        // last point.
        int index = Mathf.Clamp(currentWaypoint, 0, waypoints.Length - 1);
        target = waypoints[index].P;
        return true;
    }

    /// <summary>
    /// Продвинуться по пути: пройти достигнутые точки, перейти на коннектор или следующую полосу,
    /// зарезервировать точки впереди.
    /// </summary>
    public void UpdatePath()
    {
        if (waypoints == null || waypoints.Length == 0 || lanes == null)
            return;

        Vector3 pos = m_TF.position;
        // Caps the loop at the path length plus 2, so a single call cannot loop forever while
        // switching between short segments.
        int guard = waypoints.Length + 2;
        while (guard-- > 0 && !m_EndOfRoad)
        {
            if (currentWaypoint >= waypoints.Length)
            {
                if (!NextSegment())
                    break;
                // continue checks the first point of the new segment in the same call.
                continue;
            }
            Vector3 p = waypoints[currentWaypoint].P;
            p.y = pos.y;
            if ((p - pos).sqrMagnitude > m_ReachDistance * m_ReachDistance)
                break;
            // точка пройдена: освобождаем всё, что позади неё
            for (int k = currentWaypointOnCar < 0 ? 0 : currentWaypointOnCar; k < currentWaypoint; k++)
            {
                Release(waypoints[k]);
            }
            previousWaypointSteer = currentWaypointOnCar;
            currentWaypointOnCar = currentWaypoint;
            currentWaypoint++;
        }
        // Runs even when the loop stops early, so the points ahead are reserved again on every
        // update.
        ReserveAhead();
    }

    /// <summary>
    /// Leaving a lane picks a connector. If that connector has points, the car drives them first;
    /// otherwise, or when leaving a connector, it goes straight to the connector's NL lane. Returns
    /// false at the end of the road, with the car held on the last point.
    /// </summary>
    private bool NextSegment()
    {
        if (!m_OnConnector)
        {
            TSLaneConnector[] cs = lanes[currentLane].Cs;
            TSLaneConnector next = ChooseConnector(cs);
            if (next == null)
            {
                // Дальше дороги нет
                currentWaypoint = waypoints.Length - 1;
                m_EndOfRoad = true;
                return false;
            }
            m_Connector = next;
            m_OnConnector = true;
            // The car's ID stays on the connector until it leaves it or UnreserveAll runs.
            next.reservedByID.Add(myID);
            next.isReserved = true;
            reservedPoints.Enqueue(new TSReservedPoints { point = null, connector = next });
            if (next.Ps != null && next.Ps.Length > 0)
            {
                ChangePath(next.Ps);
                return true;
            }
        }
        // С коннектора на следующую полосу
        int nextLane = m_Connector != null ? m_Connector.NL : -1;
        if (m_Connector != null)
        {
            m_Connector.reservedByID.Remove(myID);
            m_Connector.isReserved = m_Connector.reservedByID.Count > 0;
        }
        m_Connector = null;
        m_OnConnector = false;
        // An NL that points nowhere or at an empty lane ends the road.
        if (nextLane < 0 || nextLane >= lanes.Length || lanes[nextLane].Ps == null || lanes[nextLane].Ps.Length == 0)
        {
            currentWaypoint = waypoints.Length - 1;
            m_EndOfRoad = true;
            return false;
        }
        currentLane = nextLane;
        currentMaxSpeed = lanes[nextLane].MS;
        ChangePath(lanes[nextLane].Ps);
        return true;
    }

    private TSLaneConnector ChooseConnector(TSLaneConnector[] cs)
    {
        if (cs == null || cs.Length == 0)
            return null;
        // Starts at a random connector and wraps around. Example: with 3 connectors and start 2,
        // it tries 2, 0, 1 and takes the first one whose NL is a valid lane.
        int start = Random.Range(0, cs.Length);
        for (int i = 0; i < cs.Length; i++)
        {
            TSLaneConnector c = cs[(start + i) % cs.Length];
            if (c != null && c.NL >= 0 && c.NL < lanes.Length)
                return c;
        }
        return null;
    }

    private void ChangePath(TSPoints[] points)
    {
        if (waypoints != null)
        {
            // Frees the rest of the old path, from the point under the car to its end.
            for (int k = currentWaypointOnCar < 0 ? 0 : currentWaypointOnCar; k < waypoints.Length; k++)
            {
                Release(waypoints[k]);
            }
        }
        lastWaypoints = waypoints;
        waypoints = points;
        currentWaypoint = 0;
        // -1 means the car has not reached any point of the new path yet.
        currentWaypointOnCar = -1;
        previousWaypointSteer = 0;
    }

    private void ReserveAhead()
    {
        m_Blocked = false;
        // Уже освобождённые точки убираем из очереди
        while (reservedPoints.Count > 0)
        {
            TSReservedPoints first = reservedPoints.Peek();
            // Trimming stops at a connector entry or at a point this car still holds.
            if (first.connector != null || (first.point != null && first.point.reservationID == myID))
                break;
            reservedPoints.Dequeue();
        }
        // A connector held by a traffic light stops the car only before it reaches the connector's
        // first point.
        if (m_OnConnector && m_Connector != null && m_Connector.connectorReservedByTrafficLight && currentWaypointOnCar < 0)
        {
            m_Blocked = true;
            return;
        }
        for (int i = 0; i < m_ReserveAhead; i++)
        {
            int index = currentWaypoint + i;
            if (index >= waypoints.Length)
                break;
            TSPoints p = waypoints[index];
            if (p.reservationID == myID)
                continue;
            // A point held by another ID stops the car, and points beyond it are not reserved.
            if (p.reservationID != 0)
            {
                m_Blocked = true;
                return;
            }
            p.reservationID = myID;
            p.carwhoReserved = m_AI;
            reservedPoints.Enqueue(new TSReservedPoints { point = p, connector = null });
        }
    }

    private void Release(TSPoints p)
    {
        // Frees only points held by this car, so another car's reservation is never cleared.
        if (p != null && p.reservationID == myID)
        {
            p.reservationID = 0;
            p.carwhoReserved = null;
        }
    }

    private void OnDisable()
    {
        // Clears only the blocked flag. Reservations stay until UnreserveAll is called.
        m_Blocked = false;
    }
}
