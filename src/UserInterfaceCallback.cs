/*
 * Relays on-screen control presses through static events, and each OnClick method raises its event
 * only when it has subscribers. The events are static and outlive this component, so OnDestroy
 * removes every subscriber.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserInterfaceCallback : MonoBehaviour
{
    public static event System.Action ClickJump;

    public static event System.Action ClickCrouch;

    public static event System.Action ClickAim;

    public static event System.Action ClickReload;

    /// <summary>
    /// ClickAttack passes the button id and its pressed state through unchanged.
    /// </summary>
    public static event System.Action<int, bool> ClickAttack;

    public static event System.Action ClickButtonVeh;

    public static event System.Action ChooseGun;

    public static event System.Action SkipCutscene;

    public static void OnClickSkipCutscene()
    {
        if (SkipCutscene != null)
            SkipCutscene();
    }

    public static void OnClickAttack(int id, bool state)
    {
        if (ClickAttack != null)
            ClickAttack(id, state);
    }

    public static void OnClickReload()
    {
        if (ClickReload != null)
            ClickReload();
    }

    public static void OnClickJump()
    {
        if (ClickJump != null)
            ClickJump();
    }

    public static void OnClickCrouch()
    {
        if (ClickCrouch != null)
            ClickCrouch();
    }

    public static void OnClickAim()
    {
        if (ClickAim != null)
            ClickAim();
    }

    public static void OnClickButtonVeh()
    {
        if (ClickButtonVeh != null)
            ClickButtonVeh();
    }

    /// <summary>
    /// After this clears the events, handlers must subscribe again to receive any further presses.
    /// </summary>
    void OnDestroy()
    {
        ClickAttack = null;
        ClickButtonVeh = null;
        ClickReload = null;
        ChooseGun = null;
        ClickAim = null;
        ClickCrouch = null;
        ClickJump = null;
        SkipCutscene = null;
    }
}
