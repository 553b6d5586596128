/*
 * In Awake, gives each assigned wrapper component a delegate that returns either the current
 * player control transform or a joystick's motion direction; unassigned wrappers are skipped.
 */
using UnityEngine;

public class WrapperMaster : MonoBehaviour
{
    [SerializeField]
    MonoWrapTransform m_WrapPlayerObjectControl;

    [SerializeField]
    MonoWrapVector2D m_WrapTouchPadMotionDirection;

    [SerializeField]
    MonoWrapVector2D m_WrapMobileJoystickMotionDirection;

    void WarningLogIsNull(string name)
    {
    }

    void Awake()
    {
        if (m_WrapPlayerObjectControl)
        {            
            // The delegate body runs each time it is invoked, so it reports the current value
            // rather than the one at Awake.
            m_WrapPlayerObjectControl.Set(delegate{
                return Player.CurrentObjectPlayerControl;
            });
        }
        if (m_WrapTouchPadMotionDirection)
        {
            m_WrapTouchPadMotionDirection.Set(delegate {
                return JoysticksManager.LookJoystick.MotionDir;
            });
        }
        if (m_WrapMobileJoystickMotionDirection)
        {
            m_WrapMobileJoystickMotionDirection.Set(delegate {
                return JoysticksManager.CharacterMoveJoystick.MotionDir;
            });
        }
    }
}
