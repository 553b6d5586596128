/*
 * Shows a text panel for a limited time. Awake publishes the instance through a static field and
 * hides the panel. SetText shows the text and restarts the single hide coroutine, so each new
 * message gets its full time. ClosePanel, which also runs on disable, stops that coroutine and
 * hides the panel.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;



public class QuickMessageController : MonoBehaviour
{
    public static QuickMessageController Instance;
    public GameObject QuickMessagePanel;
    public Text MessageText;
    Coroutine ViewMessageCoroutine;
    YieldInstruction yi;

    void Awake()
    {
        Instance = this;
        if (QuickMessagePanel)
            QuickMessagePanel.SetActive(false);
    }
    void OnDisable()
    {
        ClosePanel();
    }

    public void SetText(string txt, float timer = 5f)
    {
        if (QuickMessagePanel)
        {
            QuickMessagePanel.SetActive(true);
            MessageText.text = txt;
            if (ViewMessageCoroutine != null) StopCoroutine(ViewMessageCoroutine);
            ViewMessageCoroutine = StartCoroutine(ViewMessage(timer));
        }
    }

    IEnumerator ViewMessage(float timer)
    {
        // A zero or negative timer falls back to 5 seconds.
        if (timer <= 0) timer = 5f;
        yi = new WaitForSeconds(timer);
        yield return yi;
        ClosePanel();
    }

    public void ClosePanel()
    {
        if (ViewMessageCoroutine != null) StopCoroutine(ViewMessageCoroutine);
        if (QuickMessagePanel)
            QuickMessagePanel.SetActive(false);
    }
}
