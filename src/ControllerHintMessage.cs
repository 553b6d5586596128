/*
 * Shows a hint through a UIUserDialogMessage and hides it once a timer runs out in real time. Only
 * one timer coroutine runs, so registering a new hint restarts the countdown. The static Registry
 * ignores null parameters and replaces a non-positive timer with 5 seconds. It does nothing when
 * no instance exists.
 */
using System.Collections;
using UnityEngine;

using UserMessages;

public class ControllerHintMessage : MonoBehaviour
{
    private class HintInfo
    {
        public string Text;
        public float Timer;

        public HintInfo(string text, float timer)
        {
            Text = text;
            Timer = timer;
        }
    }

    private static ControllerHintMessage I;

    public static bool Can { get { return I != null && I.gameObject != null; } }

    [SerializeField]
    private UIUserDialogMessage UI;
    private Coroutine hintCoroutine;

    private void Awake()
    {
        I = this;
    }

    private void Start()
    {
        UI.OnActive += OnActivity;
    }
    /// <summary>
    /// When the UI reports it has been closed, the pending timer is stopped so it will not call
    /// Active(false) later.
    /// </summary>
    private void OnActivity(int id, bool status)
    {
        if (!status && hintCoroutine != null)
        {
            StopCoroutine(hintCoroutine);
        }
    }

    public void HideHint()
    {
        if (hintCoroutine != null) StopCoroutine(hintCoroutine);
        if (UI) UI.Active(false);
    }

    public static void Registry(UserMessageUIParams prms, float timer = 5f)
    {
        if (prms == null) return;
        if (timer <= 0f) timer = 5f;
        if (Can)
            I.InnerRegistry(prms, timer);
    }
    private void InnerRegistry(UserMessageUIParams prms, float timer)
    {
        // Stopping the older timer first keeps it from hiding the new hint early.
        if (hintCoroutine != null) StopCoroutine(hintCoroutine);
        hintCoroutine = StartCoroutine(HintTimer(timer));
        if (UI) UI.SetParameters(prms);
    }

    private IEnumerator HintTimer(float timer)
    {
        // Uses realtimeSinceStartup, so the countdown keeps running while the game is paused or
        // the time scale is zero.
        float pauseEndTime = Time.realtimeSinceStartup + timer;

        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return null;
        }
        UI.Active(false);
    }
}
