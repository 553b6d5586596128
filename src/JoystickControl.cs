/*
 * Exposes a serialized MobileJoystick as this wrapper's touch control, so it can be configured in
 * the editor.
 */
using UnityEngine.UI;

public class JoystickControl : WrapTouchControl
{
    protected override TouchControl TouchControl
    {
        get { return m_TouchControl; }
    }

    [UnityEngine.SerializeField]
    protected MobileJoystick m_TouchControl = new MobileJoystick();
}
