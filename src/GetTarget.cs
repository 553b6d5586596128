/*
 * Runs a periodic target check on a timer that its owner advances by calling ManualUpdate. Each
 * time the timer runs out, it calls the virtual SetTarget, which subclasses override to find a
 * target and report it to TargetDependency. Property setters keep the fields in range, and a
 * private do-nothing dependency stands in whenever none is assigned, so reports need no null
 * check.
 */
using UnityEngine;

public class GetTarget : MonoBehaviour
{
    [SerializeField]
    private Transform target;
    [SerializeField]
    private float frequencyCheck = 0.5f;
    [SerializeField]
    private float maxCheckDistance = 1000f;
    [SerializeField]
    private float minMaxCheckDistance = 0.1f;
    [SerializeField]
    protected PhysicsCastData m_AimCastOptions;

    protected CastHitsInfo m_AimCast = new CastHitsInfo();
    protected IAimTargetDependency targetDependency;
    private Dummy dummyTargetDependency = new Dummy();
    private float curTimer;
    private bool m_Active;

    public IAimTargetDependency TargetDependency
    {
        get { return targetDependency; }
        set { targetDependency = value == null ? dummyTargetDependency : value; }
    }

    public float FrequencyCheck
    {
        get { return frequencyCheck; }
        // Negative values become 0, which makes every ManualUpdate call run a check.
        set { frequencyCheck = value < 0 ? 0 : value; }
    }

    public float MaxCheckDistance
    {
        get { return maxCheckDistance; }
        // Clamped so it never drops below minMaxCheckDistance.
        set { maxCheckDistance = value < minMaxCheckDistance ? minMaxCheckDistance : value; }
    }

    public Transform Target
    {
        get { return target; }
        // A null target falls back to this object's own transform, as in Awake.
        set { target = value == null ? transform : value; }
    }

    protected virtual void SetTarget()
    {

    }

    #region Mono
    private void Awake()
    {
        targetDependency = dummyTargetDependency;
        if (target == null)
            target = transform;
    }
    #endregion

    #region ManualUpdate
    public bool Active
    {
        get { return m_Active; }
        set
        {
            // Turning on reloads the timer, so the first check waits a full period.
            m_Active = value;
            if (value)
                curTimer = frequencyCheck;
        }
    }

    /// <summary>
    /// The countdown and the check happen on separate calls: with 0.5 and steps of 0.2, the timer
    /// reads 0.3, 0.1 and -0.1 after three calls, and the fourth call runs SetTarget and reloads
    /// 0.5.
    /// </summary>
    public void ManualUpdate(float deltaTime)
    {
        if (!m_Active)
            return;
        if (curTimer <= 0f)
        {
            SetTarget();
            curTimer = frequencyCheck;
        }
        else
            curTimer -= deltaTime;
    }
    #endregion

    private class Dummy : IAimTargetDependency, ITargetDependency<TargetInfo>
    {
        public void SetTarget(TargetInfo target) {}
    }
}
