/*
 * Keys IState states by int with -1 as the none state; the current state advances only when
 * ManualUpdate is called.
 */
using System.Collections.Generic;

class StateManager : StateManager<int , IState> {
    public StateManager(int cap , IEqualityComparer<int> comparer , int noneState) : base(cap , comparer , noneState) {
    }

    public StateManager() : base(-1) {
    }

    public void ManualUpdate() {
        if(m_CurrentState != null)
            m_CurrentState.UpdateState();
    }
}
