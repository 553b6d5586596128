/*
 * Runs a timed mission on a UI panel. SetMissionPanel resets the timer and the required progress,
 * shows the panel and starts the RunTask coroutine, which every 0.1 seconds lowers the remaining
 * time and redraws both sliders and texts. A run ends when currentProgress reaches needProgress,
 * which leaves the panel shown, or when time runs out, which hides it. OnEnable and OnDisable stop
 * and restart the coroutine around activation, and currentTime is kept so the countdown resumes
 * where it stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MissionPanel : MonoBehaviour
{
    public GameObject QuestPanel;
    public Slider MissionProgressSlider;
    public Slider MissionTimeSlider;
    public Text MissionTimeText;
    public Text MissionProgressText;
    public Image MissionIcon;
    public Image MiniMissionIcon;
    [Header("Sprites:")]
    public Sprite[] MissionSprites;

    /// <summary>
    /// Full duration; the time slider shows currentTime as a fraction of this.
    /// </summary>
    private float startSliderTime;
    private float currentTime;
    private float currentProgress;
    private float needProgress;

    private bool isMissionStarted = false;
    private Coroutine runTaskRoutine;
    
    private void Start()
    {
        SetMissionPanel(20.0f, 20.0f);
    }

    private void OnEnable()
    {
        if(isMissionStarted)
        {                                 
            // Unity stops coroutines when the object is deactivated, so the countdown is restarted
            // here from the stored currentTime.
            runTaskRoutine = StartCoroutine(RunTask());
        }
    }

    private void OnDisable()
    {
        if(isMissionStarted)
        {
            if (runTaskRoutine != null) StopCoroutine(runTaskRoutine);
        }
    }

    //Начало исполнения задачи (Главный метод задачи)
    public void SetMissionPanel(float time, float val)
    {
        MissionTimeSlider.value = 1;

        startSliderTime = time;

        currentTime = time;
        needProgress = val;
        currentProgress = 0;

        MissionProgressSlider.value = currentProgress / needProgress;

        MissionProgressText.text = currentProgress.ToString("0") + "/" + needProgress.ToString("#0");

        QuestPanel.SetActive(true);

        isMissionStarted = true;

        // Stops any earlier run so two coroutines never count down the same timer.
        if (runTaskRoutine != null) StopCoroutine(runTaskRoutine);
        runTaskRoutine = StartCoroutine(RunTask());
    }


    private IEnumerator RunTask()
    {
        while(currentTime > 0)
        {
            yield return new WaitForSeconds(0.1f);

            currentTime -= 0.1f;

            // Seconds are truncated before splitting, e.g. 75.3 gives 1 minute and 15 seconds,
            // drawn as "01:15".
            int cmin = (int)currentTime / 60;
            int cs = (int)currentTime % 60;

            MissionTimeSlider.value = currentTime / startSliderTime;

            MissionTimeText.text = (cmin >= 10 ? cmin.ToString("00") : "0" + cmin.ToString("0")) + ":" + (cs >= 10 ? cs.ToString("00") : "0" + cs.ToString("0"));

            MissionProgressSlider.value = currentProgress / needProgress;

            MissionProgressText.text = currentProgress.ToString("0") +  "/" + needProgress.ToString("#0");

            // Success is checked first, so reaching the goal on the last tick counts as success
            // and the panel stays visible.
            if(currentProgress >= needProgress)
            {
                Debug.LogError("Congratulations!");
                isMissionStarted = false;
                break;
            } else
            if(currentTime <= 0)
            {                            
                Debug.LogError("Fail, fuckin bastard!");
                isMissionStarted = false;
                QuestPanel.SetActive(false);
                break;
            }
        }
    }
}
