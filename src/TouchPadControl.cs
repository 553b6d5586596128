/*
 * Exposes a serialized TouchPad (the look pad) as this wrapper's touch control, as JoystickControl
 * does for a MobileJoystick; JoysticksManager publishes it as LookJoystick.
 */
public class TouchPadControl : WrapTouchControl
{
    protected override TouchControl TouchControl
    {
        get { return m_TouchControl; }
    }

    [UnityEngine.SerializeField]
    protected TouchPad m_TouchControl = new TouchPad();
}
