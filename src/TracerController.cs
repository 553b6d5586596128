/*
 * Draws the predicted flight path of the current weapon's projectile every frame, and places a hit
 * marker where that path first meets geometry in the layer mask. Update reads TraceArgs from the
 * ITracedWeapon found by Init. It steps a gravity-affected velocity, buffers the intermediate
 * points, and sweeps a Linecast over each group of steps, so the line stops at the first hit. When
 * the weapon stops asking for a trace, the line and marker are cleared once.
 */
using System.Collections.Generic;
using UnityEngine;


public class TracerController : MonoBehaviour
{
    [SerializeField]
    private GameObject m_tracedWeapon = null;
    /// <summary>
    /// Read once when the component is created, so a later change to Physics.gravity does not reach
    /// the arc.
    /// </summary>
    private Vector3 m_gravity;


    private ITracedWeapon m_weapon;
    private List<Vector3> buffer = new List<Vector3>(10);



    [SerializeField]
    private LineRenderer m_Line = null;
    [Header("Draw line")]
    [SerializeField]
    private int m_drawStepsMaxCount = 9;
    [SerializeField]
    private float m_drawTimeStep = 0.25f;
    [SerializeField]
    private int m_castEveryDrawPoints = 3;
    /// <summary>
    /// Velocity change per draw step; it is fixed in Awake, so changing m_drawTimeStep at runtime
    /// leaves it stale.
    /// </summary>
    private Vector3 m_gravStep;


    private List<Vector3> m_points = new List<Vector3>(100);


    [Header("Hit decal")]
    [SerializeField]
    private Transform m_hitTr = null;


    [Header("Ray cast")]
    [SerializeField]
    private LayerMask m_layerMask;


    private Vector3 cast1, cast2;
    private Vector3 vel;
    private Vector3 velStep;
    private RaycastHit hit = new RaycastHit();
    private bool activeHit = false;
    private Vector3 hitPos;
    private Quaternion hitRot;


    private TraceArgs trArgs;
    private bool needTrace, isTraced;


    private void Awake()
    {
        m_gravity = Physics.gravity;
        // Default example: (0, -9.81, 0) * 0.25 gives (0, -2.4525, 0) per step.
        m_gravStep = m_gravity * m_drawTimeStep;
    }

    private void Start()
    {
    }

    private void ChangeWeapon(GameObject weapon)
    {
        if (weapon == null)
        {
            m_weapon = null;
        }
        else
        {
            m_weapon = weapon.GetComponent<ITracedWeapon>();
        }
    }

    private void RemoveWeapon()
    {
        m_weapon = null;
    }

    private void OnChangeCurrentWeapon(WeaponsKinds kind)
    {
        Debug.LogError("ON CHANGE CURRENT (" + System.Enum.GetName(typeof(WeaponsKinds), kind) + ")");
    }

    [ContextMenu("get interface")]
    public void Init()
    {
        // Must be run, here or from the context menu, before Update can trace anything, since
        // m_weapon starts null.
        m_weapon = m_tracedWeapon.GetComponent<ITracedWeapon>();
    }

    void Update()
    {
        if (m_weapon != null)
        {
            trArgs = m_weapon.GetTraceArgs();
            needTrace = trArgs.need;
        }
        else
        {
            needTrace = false;
        }

        if (needTrace)
        {
            isTraced = true;

            // cast1 is the last point confirmed free of hits, and cast2 advances step by step
            // ahead of it.
            cast1 = trArgs.pos;
            cast2 = cast1;

            m_points.Add(cast1);


            vel = trArgs.dir * trArgs.vel;
            buffer.Clear();
            for (int i = 0; i < m_drawStepsMaxCount; i++)
            {
                // Velocity is updated before the position, so even the first step already bends
                // under gravity.
                vel = vel + m_gravStep;
                velStep = vel * m_drawTimeStep;
                cast2 += velStep;

                // && binds tighter than ||, so a cast happens every m_castEveryDrawPoints steps
                // and always on the last step. With 3 and 9 this is at i = 2, 5 and 8.
                if (i > 0 && (i + 1) % m_castEveryDrawPoints == 0 || i == m_drawStepsMaxCount - 1)
                {
                    if (Physics.Linecast(cast1, cast2, out hit, m_layerMask))
                    {
                        // A hit in the first cast group would leave only the start and the hit, so
                        // a midpoint is added. The buffered steps are dropped either way.
                        if (i < m_castEveryDrawPoints + 1)
                        {
                            m_points.Add((cast1 + hit.point) * 0.5f);
                        }

                        m_points.Add(hit.point);

                        // Forces the loop to end; i++ then takes it past the bound.
                        i = m_drawStepsMaxCount;

                        activeHit = true;
                        // Lifted 0.1 along the normal so the marker does not sink into the
                        // surface, and turned to face into it.
                        hitPos = hit.point + hit.normal * 0.1f;
                        hitRot = Quaternion.LookRotation(-hit.normal);
                    }
                    else
                    {
                        // No hit, so the buffered steps plus this one become part of the line, and
                        // the next cast starts here.
                        buffer.Add(cast2);

                        m_points.AddRange(buffer);
                        buffer.Clear();
                        cast1 = cast2;

                        activeHit = false;
                    }
                }
                else
                {
                    buffer.Add(cast2);
                }
            }

            m_Line.positionCount = m_points.Count;
            m_Line.SetPositions(m_points.ToArray());
            // Cleared after use, so the list is refilled from the start point next frame.
            m_points.Clear();


            if (activeHit)
            {
                if (!m_hitTr.gameObject.activeSelf)
                {
                    m_hitTr.gameObject.SetActive(true);
                }

                m_hitTr.position = hitPos;
                m_hitTr.rotation = hitRot;
            }
            else
            {
                if (m_hitTr.gameObject.activeSelf)
                {
                    m_hitTr.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // isTraced makes the clearing run only on the first frame after tracing stops.
            if (isTraced)
            {
                isTraced = false;

                m_Line.positionCount = 0;
                if (m_hitTr.gameObject.activeSelf)
                {
                    m_hitTr.gameObject.SetActive(false);
                }
            }
        }
    }
}
