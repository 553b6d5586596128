/*
 * On-foot control panel: it relays attack and control button presses to UserInterfaceCallback and
 * shows or hides buttons for the current weapon and aim mode. Init must run once before input
 * arrives, because each call adds another subscription. The mode methods share one pattern: they
 * set attack buttons 0, 1 and 3, pick the look joystick's touch area and show or hide the movement
 * joystick. Only the sniper aim mode switches to SniperTouchArea and hides the movement joystick.
 */
using UnityEngine;

public class UICharacterPanel : MonoBehaviour
{
    public TouchArea TouchArea;
    public TouchArea SniperTouchArea;

    public ButtonAttack ButtonAttack;
    public UIPointerDownUpElements ControlButtons;
    public JoystickControl JoyControl;

    public SniperRifleUI SniperPanel;

    public MobileJoystick MobileJoy
    {
        get { return JoyControl.GetTouchControl<MobileJoystick>(); }
    }

    public void SetActive(bool state)
    {
        gameObject.SetActive(state);
    }

    public bool IsActive
    {
        get { return isActiveAndEnabled; }
    }

    public void Init()
    {
        if (ButtonAttack != null) ButtonAttack.Callback += AttackControl;
        if (ControlButtons != null) ControlButtons.Callback += CharControl;
    }

    /// <summary>
    /// Control buttons 0 and 3 show only for weapons other than fists. Fists deactivate the attack
    /// button; the sniper rifle shows attack button 1 only when aiming is not manual.
    /// </summary>
    public void SwitchWeapon(WeaponsSubTypes subtype)
    {
        ControlButtons.ShowVisual(3, subtype != WeaponsSubTypes.FISTS);
        ControlButtons.ShowVisual(0, subtype != WeaponsSubTypes.FISTS);
        if (subtype == WeaponsSubTypes.FISTS)
        {
            ButtonAttack.Active(false);
        }
        else if(subtype != WeaponsSubTypes.SNIPER)
        {
            ButtonAttack.ShowButton(0, true);
            ButtonAttack.ShowButton(1, true);
        }
        else
        {
            ButtonAttack.ShowButton(1, (!MonoSingleton<PlayerController>.I.ControlWeapon.IsAimManual));
        }
    }

    public void DefaultSniperNoAim()
    {
        ButtonAttack.ShowButton(0, false);
        ButtonAttack.ShowButton(1, false);
        ButtonAttack.ShowButton(3, false);
        JoysticksManager.LookJoystick.ChangeTouchArea(TouchArea);
        MobileJoy.SetActive(true);
    }

    public void DefaultNoAim(bool isWeapon)
    {
        ButtonAttack.ShowButton(0, isWeapon);
        ButtonAttack.ShowButton(1, isWeapon);
        ButtonAttack.ShowButton(3, false);
        JoysticksManager.LookJoystick.ChangeTouchArea(TouchArea);
        MobileJoy.SetActive(true);
    }
    public void DefaultAimMode()
    {
        ButtonAttack.ShowButton(0, true);
        ButtonAttack.ShowButton(1, true);
        ButtonAttack.ShowButton(3, false);
        JoysticksManager.LookJoystick.ChangeTouchArea(TouchArea);
        MobileJoy.SetActive(true);
    }

    public void SniperRifleAimMode()
    {
        ButtonAttack.ShowButton(0, true);
        ButtonAttack.ShowButton(1, false);
        ButtonAttack.ShowButton(3, true);
        JoysticksManager.LookJoystick.ChangeTouchArea(SniperTouchArea);
        MobileJoy.SetActive(false);
    }

    private void AttackControl(int id, bool state)
    {
        UserInterfaceCallback.OnClickAttack(id, state);
    }

    /// <summary>
    /// Acts only on release (state false). Ids 0 to 3 map to aim, crouch, jump and reload, and any
    /// other id is ignored.
    /// </summary>
    private void CharControl(int id, bool state)
    {
        if (state) return;

        switch (id)
        {
            case 0:
                UserInterfaceCallback.OnClickAim();
                break;
            case 1:
                UserInterfaceCallback.OnClickCrouch();
                break;
            case 2:
                UserInterfaceCallback.OnClickJump();
                break;
            case 3:
                UserInterfaceCallback.OnClickReload();
                break;
        }
    }
}
