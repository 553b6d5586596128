/*
 * Publishes the move and look touch controls through static fields on Awake so any code can read
 * them, and clears both on destroy so no stale references remain. With several managers, the last
 * one to wake wins.
 */
using UnityEngine;

public class JoysticksManager : MonoBehaviour
{
    public static MobileJoystick CharacterMoveJoystick;

    public static TouchPad LookJoystick;

    [SerializeField]
    private WrapTouchControl m_CharacterMoveJoy;
    
    [SerializeField]
    private WrapTouchControl m_LookJoy;

    private void Awake()
    {
        CharacterMoveJoystick = m_CharacterMoveJoy.GetTouchControl<MobileJoystick>();
        LookJoystick = m_LookJoy.GetTouchControl<TouchPad>();
    }

    private void OnDestroy()
    {
        CharacterMoveJoystick = null;
        LookJoystick = null;
    }
}
