/*
 * Keeps one tab panel open at a time: each button press reaches CheckPanels, which closes every
 * other panel. While the tasks panel reports no task, the Tasks tab is blocked and the first
 * button, treated as the map, is clicked instead.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class TabButtonsControl : IPanelElementUI
{
    [SerializeField] private TasksPanelUI m_TasksUI = default;

    [Header("Buttons")]
    public TabButton[] TabButtons;

    private TabButton tmpBtn;
    private int count;

    private void Awake()
    {
        Signing();

        if (m_TasksUI != null)
        {
            m_TasksUI.NotAvailableMissionActiveUI += BlockTasksUI;
        }
    }

    /// <summary>
    /// Changes only the first button of the given type; blocking any non-map tab also switches to
    /// the map.
    /// </summary>
    private void ActiveBlockTab(TypeTabButton type, bool state)
    {
        for (int i = 0; i < TabButtons.Length; i++)
        {
            if (TabButtons[i].TypeButton == type)
            {
                TabButtons[i].Block = state;
                if (state && type != TypeTabButton.Map)
                    ActiveMap();
                return;
            }
        }
    }

    private void ActiveMap()
    {
        // Relies on the map tab sitting at index zero of the array.
        TabButtons[0].OnClick();
    }

    public void OpenInventory()
    {
        Active(true);
        for (int i = 0; i < TabButtons.Length; i++)
        {
            if (TabButtons[i].TypeButton == TypeTabButton.Inventory)
            {
                TabButtons[i].OnClick();
                return;
            }
        }
    }

    private void BlockTasksUI(bool state)
    {
        ActiveBlockTab(TypeTabButton.Tasks, state);
    }

    private void OnEnable()
    {
        // count stays zero when there are no buttons, so this guard keeps ActiveMap from indexing
        // an empty array.
        if (count == 0) return;
        ActiveMap();
        if (m_TasksUI != null)
            BlockTasksUI(!m_TasksUI.CheckIsTask);
    }

    private void Signing()
    {
        count = TabButtons.Length;
        for (int i = 0; i < count; i++)
        {
            TabButtons[i].ButtonPressed += CheckPanels;
        }
    }

    [Obfuscator.Attribute.DoNotRename]
    public void OnClickButtonReload()
    {
        GameController.Instance.RESTART();
    }

    private void CheckPanels(TabButton sender)
    {
        for (int i = 0; i < count; i++)
        {
            tmpBtn = TabButtons[i];
            // The pressed button keeps its panel open.
            if (sender != tmpBtn)
                tmpBtn.ClosePanel();
        }
    }
}
