/*
 * Switches the vehicle controls between air and ground layouts, and forwards attack button presses
 * to UserInterfaceCallback.OnClickAttack once Init has subscribed to them.
 */
using UnityEngine;

public class UIVehiclePanel : MonoBehaviour
{
    public TouchArea TouchArea;
    public ButtonAttack ButtonAttack;
    public UIPointerDownUpElements ControlButtons;
    public GameObject AirPanel;
    public GameObject GroundPanel;

    public void SetAirVehicle(bool state)
    {
        // Turning one layout on hides the other; turning it off leaves the other as it was.
        if (state)
        {
            GroundPanel.SetActive(false);
        }
        AirPanel.SetActive(state);
        // Any air layout change also hides the fire button.
        ActiveButtonAttack(false);
    }

    public void SetGroundVehicle(bool state)
    {
        if (state)
        {
            AirPanel.SetActive(false);
        }
        GroundPanel.SetActive(state);
    }


    public void SetActive(bool state)
    {
        gameObject.SetActive(state);
    }

    public bool IsActive { get { return isActiveAndEnabled && gameObject.activeInHierarchy; ; } }

    public void ActiveButtonAttack(bool state)
    {
        // Unlike Init, this has no null check, so ButtonAttack must be assigned.
        ButtonAttack.ShowButton((int)UIButtonType.Fire, state);
    }

    public void Init()
    {
        if (ButtonAttack != null)
        {
            ButtonAttack.Callback += AttackControl;
            ButtonAttack.SetShoot();
            ActiveButtonAttack(false);
        }
    }

    void AttackControl(int id, bool state)
    {
        UserInterfaceCallback.OnClickAttack(id, state);
    }
}
