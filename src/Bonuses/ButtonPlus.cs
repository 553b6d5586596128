/*
 * Pulses a button image's scale between 1 and MaxSize in repeating windows, and stops for good
 * once the button has been pressed enough times. Start takes the image transform for m_ButtonID
 * and builds two timers. Update animates only while m_TimerOn.Tick() reports true and
 * m_TimerPreogress.Tack() reports false, then resets both timers and the scale. Releasing the
 * button applies the same reset and adds one to the "PlusScaling" counter in PlayerPrefs, which
 * outlives the scene. When that counter reaches CountScaleBetweenSession, End turns true and the
 * component disables itself on its next Update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bonuses
{
    public class ButtonPlus : MonoBehaviour
    {
        [SerializeField] private UIPointerDownUpElements m_Button;
        [SerializeField] private int m_ButtonID;
        [SerializeField] private float MaxSize = 2;
        [SerializeField] private float RestartSeconds = 180;
        [SerializeField] private float Duration = 30;
        [SerializeField] private int CountScaleBetweenSession = 5;

        private Transform Knopka;
        /// <summary>
        /// Pulse direction. It starts false, so the first Animation call shrinks the scale just
        /// below 1 and flips it to growing.
        /// </summary>
        private bool Inc;
        private MasterTimer m_TimerOn;
        private MasterTimer m_TimerPreogress;
        private bool End;

        public UIPointerDownUpElements Button { get { return m_Button; } }

        void Start()
        {
            Knopka = m_Button.GetButtonInfo(m_ButtonID).Image.transform;
            m_TimerOn = new MasterTimer(0, RestartSeconds, 1.0f);
            m_TimerPreogress = new MasterTimer(0, Duration, 1.0f);
            CheckEnd();
        }

        void CheckEnd()
        {
            var count = PlayerPrefs.GetInt("PlusScaling", 0);
            End = count >= CountScaleBetweenSession;
        }

        void OnEnable()
        {
            m_Button.Callback += OnClickButton;
        }

        void OnDisable()
        {
            m_Button.Callback -= OnClickButton;
        }

        void OnClickButton(int id, bool state)
        {
            // Only the release (state false) of this button's own id counts as a press.
            if (id != m_ButtonID || state == true) return;
            m_TimerPreogress.Timer = 0;
            m_TimerOn.SetTimerToMax();
            Knopka.localScale = Vector3.one;
            // The count is read back and compared at once, so End reflects this press before the
            // next frame.
            PlayerPrefs.SetInt("PlusScaling", PlayerPrefs.GetInt("PlusScaling", 0) + 1);
            CheckEnd();
        }

        void Animation(float deltaTime)
        {
            if (Inc)
            {
                // Scale changes by one unit per second of TimeManager time, so with MaxSize 2 each
                // grow or shrink pass takes about a second.
                Knopka.localScale += Vector3.one * deltaTime;
                if (Knopka.localScale.x >= MaxSize) Inc = false;
            }
            else
            {
                Knopka.localScale -= Vector3.one * deltaTime;
                if (Knopka.localScale.x <= 1) Inc = true;
            }
        }

        void Update()
        {
            if (End)
            {
                enabled = false;
                return;
            }
            if (m_TimerOn.Tick() == true)
            {
                if (m_TimerPreogress.Tack() == false) Animation(TimeManager.TimeDeltaTime);
                else
                {
                    // When the progress timer finishes, the timers and scale reset exactly as they
                    // do on a press.
                    m_TimerPreogress.Timer = 0;
                    m_TimerOn.SetTimerToMax();
                    Knopka.localScale = Vector3.one;
                }
            }
        }
    }
}
