/*
 * Runs integer-keyed timed states, adding a ManualUpdate that passes each frame's delta time to
 * the current state, if one is set.
 */

public class TimedStateManager : StateManager<int, ITimedState>
{
    public TimedStateManager(int cap, System.Collections.Generic.IEqualityComparer<int> comparer, int noneState) : base(cap, comparer, noneState) { }
    /// <summary>
    /// The parameterless form passes -1 to the base constructor.
    /// </summary>
    public TimedStateManager() : base(-1)
    {
    }

    /// <summary>
    /// Manual Update.
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    public void ManualUpdate(float deltaTime)
    {
        if (m_CurrentState != null)
        {
            m_CurrentState.Update(deltaTime);
        }
    }
}
