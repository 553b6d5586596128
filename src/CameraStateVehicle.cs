/*
 * Vehicle camera state that runs its own nested state manager for the car and air sub-states. When
 * the outer manager starts it, it selects the stored sub-state, and each timed update is passed on
 * to the active sub-state.
 */
using UnityEngine;

public class CameraStateVehicle : CommonStateMono, ITimedState, IFixedState
{
    [SerializeField]
    CameraStateVehicleCar m_CarState;
    [SerializeField]
    CameraStateVehicleAir m_AirState;

    TimedStateManager m_Manager;

    /// <summary>
    /// StartState requests this sub-state; -1 is the same value the parameterless TimedStateManager
    /// gives its base.
    /// </summary>
    int m_CurrentState = -1;

    public void SetMode(int state)
    {
        m_Manager.SetState(state);
    }

    protected override void Init()
    {
        m_Manager = new TimedStateManager();

        // Only the sub-states assigned in the inspector are set up and registered.
        if (m_CarState != null)
        {
            m_CarState.Init(m_CommonState);
            m_Manager.AddState((int)States.Camera.Vehicle.TypeStates.StateCar, m_CarState);
        }

        if (m_AirState != null)
        {
            m_AirState.Init(m_CommonState);
            m_Manager.AddState((int)States.Camera.Vehicle.TypeStates.StateAir, m_AirState);
        }
    }

    void StateManagement()
    {
    }

    void IFixedState.StartState()
    {
        m_Manager.SetState(m_CurrentState);
        StateManagement();
    }

    void ITimedState.Update(float deltaTime)
    {
        m_Manager.ManualUpdate(deltaTime);
    }

    void IFixedState.ExitState()
    {
    }
}
