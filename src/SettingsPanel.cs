/*
 * A settings screen that mirrors and edits two global states: the sound and music volumes of
 * AudioController, shown as on/off button pairs, and the look sensitivities of LookSensitivity,
 * shown as two sliders. Init reads both into the UI, and the slider listeners write changes back.
 * Start runs the first Init and attaches the listeners, and later activations refresh the UI
 * through OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject SoundOnButton;
    [SerializeField]
    private GameObject SoundOffButton;
    [SerializeField]
    private GameObject MusicOnButton;
    [SerializeField]
    private GameObject MusicOffButton;

    /// <summary>
    /// Set in Start. OnEnable fires before Start on first activation, so this flag makes the first
    /// refresh happen in Start.
    /// </summary>
    private bool m_IsStart;

    [SerializeField]
    private Slider m_LookSlider;

    [SerializeField]
    private Slider m_LookAttackSlider;

    private void OnEnable()
    {
        if (m_IsStart)
        {
            Init();
        }
    }

    private void Init()
    {
        CheckAudio();
        CheckSensitivity();
    }

    #region Start
    private void Start()
    {
        m_IsStart = true;
        Init();
        // Listeners are attached after Init has filled the sliders, so that first fill does not
        // write back to LookSensitivity.
        InitSensitivity(true);
    }

    #endregion

    #region Audio Panel

    private void CheckAudio()
    {
        float val = AudioController.SoundVolume;
        // Volumes at or below 0.00001 count as off, and only one button of each pair is visible.
        bool state = val > 0.00001f;
        SoundOnButton.SetActive(state);
        SoundOffButton.SetActive(!state);

        val = AudioController.MusicVolume;
        state = val > 0.00001f;

        MusicOnButton.SetActive(state);
        MusicOffButton.SetActive(!state);
    }

    public void SwitchSound()
    {
        // Toggles between 0 and 1, so a prior volume of 0.4 becomes 0, and turning it back on
        // gives 1, not 0.4.
        AudioController.SoundVolume = AudioController.SoundVolume > 0.00001f ? 0.0f : 1.0f;
        CheckAudio();
    }

    public void SwitchMusic()
    {
        AudioController.MusicVolume = AudioController.MusicVolume > 0.00001f ? 0.0f : 1.0f;
        CheckAudio();
    }

    #endregion

    #region Sensitivity

    private void InitSensitivity(bool state)
    {
        if (m_LookSlider != null)
        {
            // Clearing first keeps repeated calls from stacking duplicate listeners; passing false
            // only clears them.
            m_LookSlider.onValueChanged.RemoveAllListeners();
        }

        if (m_LookAttackSlider != null)
        {
            m_LookAttackSlider.onValueChanged.RemoveAllListeners();
        }
        
        if (!state)
        {
            return;
        }

        if (m_LookSlider != null)
        {
            m_LookSlider.onValueChanged.AddListener(OnLookSliderChange);
        }

        if (m_LookAttackSlider != null)
        {
            m_LookAttackSlider.onValueChanged.AddListener(OnLookAttackSliderChange);
        }
    }

    private void CheckSensitivity()
    {
        if (m_LookSlider != null)
        {
            LookSensitivity.GetLookInfo(out FloatValue valueX, out FloatValue valueY);

            // One slider drives both axes, so it shows their average; for example, X at 2 and Y at
            // 4 give 3.
            m_LookSlider.minValue = (valueX.Min + valueY.Min) * 0.5f;
            m_LookSlider.maxValue = (valueX.Max + valueY.Max) * 0.5f;
            m_LookSlider.value = (valueX.Value + valueY.Value) * 0.5f;
        }

        if (m_LookAttackSlider != null)
        {
            LookSensitivity.GetLookAttackInfo(out FloatValue valueAtkX, out FloatValue valueAtkY);

            m_LookAttackSlider.minValue = (valueAtkX.Min + valueAtkY.Min) * 0.5f;
            m_LookAttackSlider.maxValue = (valueAtkX.Max + valueAtkY.Max) * 0.5f;
            m_LookAttackSlider.value = (valueAtkX.Value + valueAtkY.Value) * 0.5f;
        }
    }

    private void OnLookSliderChange(float value)
    {
        // Writes the same value to both axes, so after any change X and Y are equal.
        LookSensitivity.LookX = LookSensitivity.LookY = value;
    }

    private void OnLookAttackSliderChange(float value)
    {
        LookSensitivity.LookAttackX = LookSensitivity.LookAttackY = value;
    }

    #endregion
}
