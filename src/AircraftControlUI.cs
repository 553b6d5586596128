/*
 * Reads the on-screen joysticks every frame and broadcasts their axes as a four-value channel
 * array through OnChannelsUpdate. ControlType chooses which joystick pair is shown and read:
 * ThreeChannels uses the simple pair, while FourChannels and any other value use the full pair.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Air;

public class AircraftControlUI : MonoBehaviour
{
    [SerializeField]
    [Header("Full control")]
    private JoystickControl m_LeftJoyF;
    [SerializeField]
    private JoystickControl m_RightJoyF;
    [SerializeField]
    [Header("Simple control")]
    private Slider m_LeftSliderS;
    [SerializeField]
    private JoystickControl m_RightJoyS;
    [SerializeField]
    private JoystickControl m_LeftJoyS;


    public bool ForceTouchPad { get; set; }

    /// <summary>
    /// Each access calls GetTouchControl again rather than caching the result.
    /// </summary>
    private MobileJoystick LeftJoyF { get { return m_LeftJoyF.GetTouchControl<MobileJoystick>(); } }
    private MobileJoystick RightJoyF { get { return m_RightJoyF.GetTouchControl<MobileJoystick>(); } }

    private MobileJoystick RightJoyS { get { return m_RightJoyS.GetTouchControl<MobileJoystick>(); } }
    private MobileJoystick LeftJoyS { get { return m_LeftJoyS.GetTouchControl<MobileJoystick>(); } }


    private AirControlType m_ControlType;
    public AirControlType ControlType
    {
        get { return m_ControlType; }
        set
        {
            m_ControlType = value;
            // Any value other than the two named types behaves like FourChannels.
            switch (m_ControlType)
            {
                case AirControlType.FourChannels:
                    LeftJoyF.Show();
                    RightJoyF.Show();
                    LeftJoyS.Hide();
                    RightJoyS.Hide();
                    break;

                case AirControlType.ThreeChannels:
                    LeftJoyF.Hide();
                    RightJoyF.Hide();
                    LeftJoyS.Show();
                    RightJoyS.Show();
                    break;

                default:
                    LeftJoyF.Show();
                    RightJoyF.Show();
                    LeftJoyS.Hide();
                    RightJoyS.Hide();
                    break;
            }
        }
    }


    public event Action<ChannelsInfo> OnChannelsUpdate;

    /// <summary>
    /// Full layout: right stick x and y feed channels 1 and 2, and left stick y and x feed channels
    /// 3 and 4.
    /// </summary>
    private float Ch1 { get { return RightJoyF != null ? RightJoyF.MotionDir.x : 0f; } }
    private float Ch2 { get { return RightJoyF != null ? RightJoyF.MotionDir.y : 0f; } }
    private float Ch3 { get { return LeftJoyF != null ? LeftJoyF.MotionDir.y : 0f; } }
    private float Ch4 { get { return LeftJoyF != null ? LeftJoyF.MotionDir.x : 0f; } }

    /// <summary>
    /// Simple layout: channel 1 is fixed at 0, the right stick drives channels 2 and 4, and only
    /// the left stick's y is read.
    /// </summary>
    private float Ch1S { get { return 0; } }
    private float Ch2S { get { return RightJoyS != null ? RightJoyS.MotionDir.y : 0f; } }
    private float Ch3S { get { return LeftJoyS != null ? LeftJoyS.MotionDir.y : 0f; } }
    private float Ch4S { get { return RightJoyS != null ? RightJoyS.MotionDir.x : 0f; } }
    


    private void KeyBoardAndMouse()
    {
    }


    private void TouchControl()
    {
        // Nothing is built without a subscriber; otherwise a new array is allocated every frame.
        if (OnChannelsUpdate != null)
        {
            if (m_ControlType == AirControlType.FourChannels)
            {
                OnChannelsUpdate(new ChannelsInfo() { channels = new float[] { Ch1, Ch2, Ch3, Ch4 } });
            }
            else if (m_ControlType == AirControlType.ThreeChannels)
            {
                OnChannelsUpdate(new ChannelsInfo() { channels = new float[] { Ch1S, Ch2S, Ch3S, Ch4S } });
            }
            else
            {
                OnChannelsUpdate(new ChannelsInfo() { channels = new float[] { Ch1, Ch2, Ch3, Ch4 } });
            }
        }
    }

    private void Update()
    {
        // Constant false, so every frame takes the touch path.
        bool useKeyboard = false;
        if (useKeyboard)
        {
            KeyBoardAndMouse();
        }
        else
        {
            TouchControl();
        }
    }

    public void SetFreeGasInput(bool isFree)
    {
        m_FreeSlider = isFree;
    }

    private bool m_FreeSlider = true;   

    public void SliderCostyl()
    {
    }    
}
