/*
 * Connects the player to a water jet vehicle. Entering a vehicle with a jet shows the attack
 * button. Each frame the jet is aimed from a direction target and updated, and attack presses
 * toggle it. Leaving that vehicle hides the button and forces the jet off.
 */
using UnityEngine;
public class WaterJetCarController : MonoBehaviour
{
    private WaterJetCar m_CurrentCar;
    [SerializeField]
    private MonoWrapTransform m_DirectionTarget;
    [SerializeField]
    private float m_OffsetAngle = 25f;

    private void Start()
    {
        PlayerController.I.VehicleControl.InVeh += PlayerInVehicle;
        PlayerController.I.VehicleControl.OutVeh += PlayerOutVehicle;
        UserInterfaceCallback.ClickAttack += OnClickAttack;
    }

    private void OnDestroy()
    {
        UserInterfaceCallback.ClickAttack -= OnClickAttack;
        // The guard skips unsubscribing when no player controller instance remains at teardown.
        if (PlayerController.I != null)
        {
            PlayerController.I.VehicleControl.InVeh -= PlayerInVehicle;
            PlayerController.I.VehicleControl.OutVeh -= PlayerOutVehicle;
        }
    }

    private void PlayerInVehicle(VehicleInfo info)
    {
        m_CurrentCar = info.GetComponent<WaterJetCar>();
        if(m_CurrentCar == null) return;
        SetActiveBtn(true);
    }

    private void PlayerOutVehicle(VehicleInfo info)
    {
        if (m_CurrentCar == null) return;
        // Exits from any vehicle other than the current one are ignored.
        if(m_CurrentCar.GO != info.GO) return;
        SetActiveBtn(false);
        m_CurrentCar.SwitchJet(false);
        m_CurrentCar = null;
    }

    private void Update()
    {
        if(m_CurrentCar == null) return;
        Transform dTr = (Transform)m_DirectionTarget;
        if(dTr == null) return;
        
        // Rotates the target's forward by -25 degrees (default) about its right axis, which tilts
        // the aim 25 degrees upward.
        var qr = Quaternion.AngleAxis(-m_OffsetAngle, dTr.right) * dTr.rotation;
        var dir = qr * Vector3.forward;
        m_CurrentCar.SetDirection(dir);
        
        m_CurrentCar.ManualUpdate(TimeManager.TimeDeltaTime);
    }

    private void OnClickAttack(int id, bool state)
    {
        // Only a press, with state true, toggles the jet.
        if(m_CurrentCar == null) return;
        if (state)
        {
            m_CurrentCar.SwitchJet();
        }
    }
    private void SetActiveBtn(bool state)
    {
        UIGamePanel.I.VehiclePanel.ActiveButtonAttack(state);
    }
}
