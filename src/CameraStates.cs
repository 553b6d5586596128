/*
 * Holds the two top-level camera states, character and vehicle. Init sets each up with the shared
 * rig, registers it in the manager under its TypeStates value and then enters the configured
 * default. Mode setters forward sub-state choices to the matching state.
 */
using UnityEngine;

public class CameraStates : MonoBehaviour
{
    public enum TypeStates
    {
        StateCharacter,
        StateVehicle
    }
    /// <summary>
    /// デフォルトの状態
    /// </summary>
    [SerializeField]
    TypeStates m_DefaultState;
    public TypeStates DefaultState
    {
        get { return m_DefaultState; }
    }
    [SerializeField]
    States.Camera.Character.CameraStateCharacter m_Character;
    [SerializeField]
    CameraStateVehicle m_Vehicle;

    IBind m_TouchPadBind;
    IBind m_LockingBind;
    IBind m_LookAtBind;

    /// <summary>
    /// Each state is initialised before it is added, so it already has the rig when the manager
    /// first starts it.
    /// </summary>
    public void Init(StateComponents component, TimedStateManager manager)
    {
        m_Character.Init(component);
        manager.AddState((int)TypeStates.StateCharacter, m_Character);

        m_Vehicle.Init(component);
        manager.AddState((int)TypeStates.StateVehicle, m_Vehicle);

        InitBind();

        manager.SetState((int)DefaultState);
    }

    void InitBind()
    {
    }

    /// <summary>
    /// The value is a vehicle sub-state key, such as car or air.
    /// </summary>
    public void SetVehicleMode(int state)
    {
        m_Vehicle.SetMode(state);
    }

    public void SetCharacterMode(int state)
    {
        m_Character.SetMode(state);
    }
}
