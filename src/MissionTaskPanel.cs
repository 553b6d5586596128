/*
 * Fills a panel with one mission's icon, name, giver, description, rewards, progress and optional
 * timer, and activates the panel first. Reward slots come from two parallel arrays: RewardText
 * holds the labels and RewardElements holds the objects to toggle. Skip forwards a click to the
 * TasksPanelUI stored by Init, so Init must run before Skip is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionTaskPanel : MonoBehaviour
{
    public Text Name;
    public Text Description;
    public Text Timer;
    public Text PercentProgress;
    public Text Giver;

    public Image MissionIcon;

    public Text[] RewardText;

    public Slider ProgressCount;
    public Slider ProgressTimer;

    public GameObject TimerPanel;
    public GameObject[] RewardElements;

    private TasksPanelUI panel;

    public void Init(TasksPanelUI Panel)
    {
        panel = Panel;
    }

    void Active(bool state)
    {
        gameObject.SetActive(state);
    }

    public void Hide()
    {
        Active(false);
    }

    public void Show(MissionTaskInfo Info)
    {
        Active(true);

        MissionIcon.sprite = IconsData.GetSpriteIconFormID(Info.icon);
        Name.text = Info.Name;
        Giver.text = Info.Giver;

        Description.text = Info.Description;

        //reward
        Text t;
        // The loop walks the text slots, not the rewards. Rewards beyond RewardText.Length are not
        // shown, and slots past the reward count have their element hidden. A null label still
        // toggles its element.
        for (int i = 0; i < RewardText.Length; i++)
        {
            t = RewardText[i];
            bool active = false;
            if (i < Info.Reward.Length)
            {
                active = true;
                if (t != null)
                    t.text = "+" + Info.Reward[i];
            }

            if (i < RewardElements.Length && RewardElements[i] != null)
                RewardElements[i].SetActive(active);
        }

        ProgressCount.value = Info.Progress;
        // Reads the value back from the slider, so any clamping by the slider applies. The int
        // cast truncates, so 0.456 shows as 45%.
        PercentProgress.text = ((int)(ProgressCount.value * 100)).ToString() + "%";

        TimerPanel.SetActive(Info.Timed);
        Timer.enabled = Info.Timed;

        // ProgressTimer is optional, but TimerPanel and Timer are used without a null check.
        if (ProgressTimer)
            ProgressTimer.enabled = Info.Timed;

        if (Info.Timed)
        {
            // When the mission is untimed, the old timer text is left in place but hidden.
            Timer.text = Info.Timer;

            if (ProgressTimer)
                ProgressTimer.value = Info.TimerProgress;
        }
    }

    public void Skip()
    {
        panel.ClickSkipButton();
    }
}
