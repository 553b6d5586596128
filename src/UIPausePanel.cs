/*
 * Coordinates the pause panel's child elements so that at most one is active and the game pauses
 * while one is shown. Init collects every IPanelElementUI under this object, including inactive
 * ones, gives each its index as ID, switches it off, and subscribes ShowPausePanel to their
 * OnActive events. When an element opens, ShowPausePanel closes the previous one, shows this
 * object and pauses unless the element's PauseOnActive is false. When the last one closes, it
 * hides this object and unpauses, and each open or close of the whole panel raises Activity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Obfuscator.Attribute;


public class UIPausePanel : MonoSingleton<UIPausePanel>
{
    public event Action<int, bool> Activity;

    public UIGemsPanel GemsPanel;
    public UIShopAndHouse ShopAndHouse;
    public TabButtonsControl InfoGame;
    public Stack stack;
    IPanelElementUI[] Elements;
    bool isActive;
    int activeElement = -1;
    bool isInit;

    readonly List<Node> m_StackActivity = new List<Node>(20);
    private bool IsEnable;



    void InitKostil()
    {
        if (ShopAndHouse != null)
        {
            // When ShopAndHouse raises ActiveGemsPanel, GemsPanel is activated.
            ShopAndHouse.ActiveGemsPanel += OnCallActiveGemsPanel;
        }

    }
    void OnCallActiveGemsPanel()
    {
        if (GemsPanel != null)
        {
            GemsPanel.Active(true);
        }
    }

    public int GetActiveElement
    {
        get { return activeElement; }
    }


    protected override void OnAwake()
    {
        stack = new Stack();
        InitKostil();
    }

    void Start()
    {
        if (isInit == false)
        {
            Init();
        }
    }

    void ShowPausePanel(int id, bool state)
    {
        int lastElement = activeElement;

        if (lastElement != id && lastElement > -1 && state == true && lastElement < Elements.Length)
        {
            // activeElement is switched before closing the old element, so the OnActive(false)
            // that closing raises hits the early return below and doesn't clear the new selection.
            activeElement = id;
            Elements[lastElement].Active(false);
        }

        if (state == false && activeElement != id && activeElement != -1)
        {
            return;
        }

        activeElement = state ? id : -1;
        int deletedID = -1;
        if (stack.Count > 0 && (int)stack.Peek() != id && state == false)
        {
        }

        // Switching straight from one element to another keeps IsEnable true and returns here, so
        // pause and Activity fire only when the panel as a whole opens or closes.
        if (IsEnable == state)
            return;

        IsEnable = state;

        if (gameObject.activeSelf != state)
        {
            gameObject.SetActive(state);
        }

        bool isPause = state;
        if (activeElement > -1)
        {
            isPause = isPause && Elements[activeElement].PauseOnActive;
        }

        GameController.Pause(isPause);


        
        if (Activity != null)
        {
            Activity(id, IsEnable);
        }

        if (deletedID > -1 && deletedID < Elements.Length)
        {
            Elements[deletedID].Active(true);
        }
    }

    public void ActivePanelByID(int id, bool status)
    {
        if (id != -1 && id < Elements.Length)
        {
            Elements[id].Active((status));
        }
    }

    private struct Node
    {
        public int ID;
        public bool State;
    }

    void Active(bool state)
    {
        if (isActive == state)
        {
            return;
        }
        isActive = state;
        if (isActive)
        {
            for (int i = 0; i < Elements.Length; i++)
            {
                Elements[i].OnActive += ShowPausePanel;
            }
        }
        else
        {
            for (int i = 0; i < Elements.Length; i++)
            {
                Elements[i].OnActive -= ShowPausePanel;
            }
        }
    }

    public void Init()
    {
        isInit = true;
        gameObject.SetActive(true);
        gameObject.SetActive(false);
        Elements = GetComponentsInChildren<IPanelElementUI>(true);
        for (int i = 0; i < Elements.Length; i++)
        {
            // Elements are switched off before Active(true) subscribes, so this setup doesn't
            // reach ShowPausePanel.
            Elements[i].SetPanelElement(i, false);
        }
        Active(true);
    }

}
