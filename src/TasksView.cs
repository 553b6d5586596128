/*
 * Displays one TasksModel as a list entry: a completed task shows CompleteImage with gray text,
 * and others get black text. TasksControl moves it and toggles it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TasksView : MonoBehaviour
{
    public Text DescriptionText;
    public Image CompleteImage;
    public Image TaskIcon;

    private RectTransform rect;

    public TasksModel model;

    public void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

    public void SetModel(TasksModel __model)
    {
        model = __model;

        CompleteImage.gameObject.SetActive(model.isComplete);
        DescriptionText.text = model.Description;

        DescriptionText.color = model.isComplete ? Color.gray : Color.black;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetPosition(Vector2 pos)
    {
        // Fetches the RectTransform lazily for calls made before Awake has run.
        if(rect == null)
        {
            rect = GetComponent<RectTransform>();
        }

        rect.anchoredPosition = pos;
    }

    /// <summary>
    /// Moves only along x, keeping the current y.
    /// </summary>
    public void SetPosition(float pos)
    {
        if (rect == null)
        {
            rect = GetComponent<RectTransform>();
        }

        rect.anchoredPosition = new Vector2(pos, rect.anchoredPosition.y);
    }
}
