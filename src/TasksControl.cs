/*
 * Builds a random list of 5 to 9 demo tasks as views laid out horizontally in ContentTransform,
 * then lets the user filter them by completion and order them by ID. A filter or order change
 * hides and shows views, resizes the content to the visible count and repacks the visible views
 * into consecutive slots one step apart. Labels come from parallel English and Russian arrays
 * indexed by the enum values and are picked by StaticData.RUL.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TasksControl : MonoBehaviour
{
    [Header("UI:")]
    public Text ChangeModeButtonText;
    public Text TasksNumberText;
    public Text TasksModeText;
    public Text ButtonOrderText;
    public RectTransform ButtonOrderTransform;
    private SortMode Mode = SortMode.ACTIVE;
    private OrderMode Order = OrderMode.ASC;

    private int currentMode;
    private int modeLength;

    public List<TasksView> taskViews;
    public List<TasksModel> taskModels;
    /// <summary>
    /// Indexed by (int)SortMode, so the order must match ACTIVE, COMPLETE, ALL.
    /// </summary>
    private string[] enModes = {"ACTIVE", "COMPLETE", "ALL" };
    private string[] ruModes = { "АКТИВНЫЕ", "ЗАВЕРШЕННЫЕ", "ВСЕ" };

    private string[] enOrder = { "ASCENDING", "DESCENDING"};
    private string[] ruOrder = { "ПО ВОЗРАСТАНИЮ", "ПО УБЫВАНИЮ" };

    private enum SortMode 
    {
        ACTIVE,
        COMPLETE,
        ALL
    }

    private enum QuestType
    {
        KILLER,
        HIJACK,
        MADNESS,
        BOMBER
    }

    private enum OrderMode
    {
        ASC,
        DESC
    }

    [Header("Test:")]
    public RectTransform ContentTransform;
    public GameObject ViewPrefab;

    public Sprite[] QuestIcons;
    public Sprite DefaultQuestIcon;

    public Dropdown CategoriesDropdown;

    /// <summary>
    /// Slot spacing along x, used for both the content size and the view positions.
    /// </summary>
    private float step = 320;

    private void Awake()
    {
        modeLength = System.Enum.GetValues(typeof(SortMode)).Length;

        // Views are first placed in ID order; the following ViewCurrentMode hides completed ones
        // and repacks the rest.
        GenerateData();

        // The mode button shows the mode that the next press will select, not the current one.
        CheckNextMode();
        ViewCurrentMode();
    }

    private void OnEnable()
    {
        SetCurrentModeText();
        SetOrderText();
    }

    private void OnDisable()
    {
    }

    public void ChangeSortMode()
    {
        currentMode++;
        if(currentMode >= modeLength)
        {
            currentMode = 0;
        }

        // Works because currentMode cycles 0, 1, 2 in the same order as the enum declares them.
        Mode = (SortMode)currentMode;

        ViewCurrentMode();
        
        SetCurrentModeText();

        CheckNextMode();
    }

    private void SetCurrentModeText()
    {
        TasksModeText.text = StaticData.RUL ? ruModes[currentMode] : enModes[currentMode];
    }

    private void ViewCurrentMode()
    {
        switch(Mode)
        {
            case SortMode.ACTIVE:
                ViewActiveQuests();
                break;
            case SortMode.ALL:
                ViewAllQuests();
                break;
            case SortMode.COMPLETE:
                ViewCompletedQuests();
                break;
        }

        ViewCurrentOrder();
    }

    private void CheckNextMode()
    {
        int indexNext = currentMode + 1;
        if (indexNext >= modeLength)
        {
            indexNext = 0;
        }

        // For example, currentMode 2 (ALL) wraps to 0, so the button reads ACTIVE.
        ChangeModeButtonText.text = StaticData.RUL ? ruModes[indexNext] : enModes[indexNext];
    }

    private void ViewActiveQuests()
    {
        int num = 0;
        foreach (var item in taskViews)
        {
            if(!item.model.isComplete)
            {
                num++;
            }

            item.SetActive(!item.model.isComplete);
        }

        SetContentHeight(num);

        TasksNumberText.text = num.ToString();        
    }

    private void ViewCompletedQuests()
    {
        int num = 0;
        foreach (var item in taskViews)
        {
            if(item.model.isComplete)
            {
                num++;
            }

            item.SetActive(item.model.isComplete);
        }

        SetContentHeight(num);

        TasksNumberText.text = num.ToString();
    }

    private void ViewAllQuests()
    {
        foreach (var item in taskViews)
        {
            item.SetActive(true);
        }

        int num = taskViews.Count;

        SetContentHeight(num);

        TasksNumberText.text = num.ToString();
    }

    public void ChangeOrderMode()
    {
        Order = (Order == OrderMode.ASC) ? OrderMode.DESC : OrderMode.ASC;

        // A half turn per toggle, so the arrow alternates between two orientations.
        ButtonOrderTransform.Rotate(0, 0, 180.0f);

        SetOrderText();
       
        ChangeOrder();

        ViewCurrentOrder();
    }

    private void ChangeOrder()
    {
        if(Order == OrderMode.ASC)
        {          
           // Replaces the list with a sorted copy; ViewCurrentOrder then walks it in this order.
           taskViews = taskViews.OrderBy(x => x.model.ID).ToList();
        } 
        else if(Order == OrderMode.DESC)
        {
            taskViews = taskViews.OrderByDescending(x => x.model.ID  ).ToList();
        }
    }

    private void ViewCurrentOrder()
    {
        int index = 0;
        foreach (var item in taskViews)
        {
            if(item.gameObject.activeSelf)
            {
                // Only active views take a slot, so hidden ones leave no gaps: slot 0 is at x 170
                // and slot 1 at 490. Only x changes.
                item.SetPosition(((float)index + 0.5f) * step + 10);
                index++;
            }
        }
    }

    private void SetOrderText()
    {
        ButtonOrderText.text = StaticData.RUL ? ruOrder[(int)Order] : enOrder[(int)Order];
    }

    private void SetContentHeight(int nums)
    {
        // Sets the x size to one step per visible view, e.g. 4 views give 1280; y is kept.
        ContentTransform.sizeDelta = new Vector2(step * nums, ContentTransform.sizeDelta.y);
    }

    private void GenerateData()
    {
        taskViews = new List<TasksView>();
        taskModels = new List<TasksModel>();

        // Integer Random.Range excludes the maximum, so this yields 5 to 9.
        int nums = Random.Range(5, 10);

        // Prepare stats
        int num_complete = 0;

        SetContentHeight(nums);

        for (int i = 0; i < nums; ++i)
        {
            GameObject go = GameObject.Instantiate(ViewPrefab);
            TasksView taskView = go.GetComponent<TasksView>();

            TasksModel model = new TasksModel();

            model.ID = i + 1;
            model.Description = "Task " + model.ID;
            model.isComplete = Random.Range(0, 100) % 2 == 0;

            // A completion is kept only while num_complete is at most nums / 2, so at most nums /
            // 2 + 1 tasks are complete, e.g. 4 of 7.
            if(model.isComplete && num_complete <= nums / 2)
            {
                num_complete++;
            } else
            {
                model.isComplete = false;
            }

            model.Reward = Random.Range(100, 500);

            // Types run from 0 to 4; any type without a matching entry in QuestIcons falls back to
            // DefaultQuestIcon.
            model.Type = Random.Range(0, 5);

            taskModels.Add(model);

            taskView.SetModel(model);

            if(model.Type >= QuestIcons.Length)
            {
                taskView.TaskIcon.sprite = DefaultQuestIcon;
            } else
            {
                taskView.TaskIcon.sprite = QuestIcons[model.Type];
            }

            taskView.transform.SetParent(ContentTransform);

            taskView.SetPosition(new Vector2((i + 0.5f) * step + 10, ContentTransform.sizeDelta.y * 0.5f + 10));
            // SetParent keeps the world transform by default, which can change the local scale
            // under a scaled parent, so the scale is reset.
            taskView.transform.localScale = Vector3.one;

            taskView.gameObject.SetActive(true);

            taskViews.Add(taskView);

        }
    }
}
