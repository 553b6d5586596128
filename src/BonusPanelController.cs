using System.Collections.Generic;
using UnityEngine;
using System;
using Bonuses;

public class BonusPanelController : MonoSingleton<BonusPanelController>
{
    /// <summary>
    /// The UI view behind every call in this class: element registration, the buy window, the money
    /// label and visibility. Validate fills it through FindExclusiveObject.
    /// </summary>
    [SerializeField]
    private BonusPanelUI m_UI;
    /// <summary>
    /// Validate fills this through FindExclusiveObject. Init subscribes OnClickAtButton to its
    /// Button.Callback, so releasing it opens the panel.
    /// </summary>
    [SerializeField]
    private Bonuses.ButtonPlus m_PlusButton;
    /// <summary>
    /// Configured in the inspector. InitBonuses adds each entry as a UI container, and
    /// GetFrameColor searches these entries by Panel number.
    /// </summary>
    [SerializeField]
    private BonusContainerParameters[] m_Containers;
    /// <summary>
    /// State codes the buy window passes to OnPressedBuyBonus or OnPressedBuyLootbox. Any other
    /// value matches neither branch there, so nothing is bought.
    /// </summary>
    public const int BUY_FOR_MONEY = 1;
    public const int BUY_FOR_ADS = 2;
    #region TimersForElements
    /// <summary>
    /// Pairs a UI element with its seconds left. Update counts it down and clears the label when it
    /// runs out.
    /// </summary>
    private class TimerInfo
    {
        public BonusPanelUI.BonusPanel.Container.ContainerElement Element;
        public float RemainingTime;
        public TimerInfo(BonusPanelUI.BonusPanel.Container.ContainerElement elem, float time)
        {
            Element = elem;
            RemainingTime = time;
        }
    }
    /// <summary>
    /// Walked from the end in Update, so entries can be removed during the same loop.
    /// </summary>
    private List<TimerInfo> m_Timers = new List<TimerInfo>(10);
    #endregion
    #region ChoosedElement
    /// <summary>
    /// The selection made by the last successful OnPressedAtBonus or OnPressedAtLootbox. The buy
    /// handlers and ad callbacks dereference these, so an element must have been opened first. An
    /// ad callback acts on whatever is selected when the ad reports back.
    /// </summary>
    private UIContainerBonusInfoWithSavedParameters m_CurrentBonusChoosed;
    private UIContainerLootboxInfoWithSavedParameters m_CurrentLootboxChoosed;
    #endregion
    #region CurrentPanel
    /// <summary>
    /// Set together with the matching selection field when an element opens. OnUIEvents reads it to
    /// pick which selection's type goes into the buy window Close event.
    /// </summary>
    private TypePanel m_CurrentActivePanel;
    #endregion
    #region Containers
    /// <summary>
    /// Keyed by the id that m_UI.AddBonusElement returned. Values are per-controller copies made by
    /// GetCopy, so each copy keeps its own WatchedCount.
    /// </summary>
    private Dictionary<int, UIContainerBonusInfoWithSavedParameters> m_RegisteredBonuses
        = new Dictionary<int, UIContainerBonusInfoWithSavedParameters>(25, new IntEqualityComparer());
    private Dictionary<int, UIContainerLootboxInfoWithSavedParameters> m_RegisteredLootboxes
        = new Dictionary<int, UIContainerLootboxInfoWithSavedParameters>(3, new IntEqualityComparer());
    /// <summary>
    /// Backing store for the NeedUIUpdate event. Update converts it to bool every frame and calls
    /// m_UI.UpdateForAll when the result is true.
    /// </summary>
    private MyFuncBool m_NeedUIUpdate = new MyFuncBool(5);
    #endregion
    #region Args
    public enum TypePanel
    {
        None,
        Main,
        Bonus,
        LootBox
    }
    public enum EventType
    {
        None,
        Open,
        Close,
        Buy
    }
    public enum CurrencyBonusType
    {
        None,
        Money,
        Ads,
    }
    /// <summary>
    /// One payload shape for every outgoing event. Fields that a given event does not set keep
    /// their defaults; Close events, for example, fill only Panel, Event and Bonus or LootBox.
    /// </summary>
    public struct Args
    {
        public BonusTypes Bonus;
        public EventType Event;
        public TypePanel Panel;
        public LootboxType LootBox;
        public BuyCondition ConditionBuy;
        public CurrencyBonusType Currency;
        public AdStateResult Ads;
        public bool Buy;
        public int Count;
        public bool ShowCount;
    }
    #endregion
    public event Action<Args> Events;
    /// <summary>
    /// The null check lets events be raised while nothing is subscribed.
    /// </summary>
    private void CallEvent(Args args)
    {
        if (Events != null)
        {
            Events(args);
        }
    }

    /// <summary>
    /// Fixes Panel to Bonus and LootBox to None, so subscribers can tell bonus events from lootbox
    /// ones.
    /// </summary>
    Args BonusArgs(bool buy, BonusTypes bonus, EventType typeEvent, BuyCondition open,
        CurrencyBonusType currency = CurrencyBonusType.None, AdStateResult ads = AdStateResult.None,
        int count = 0, bool showCount = false)
    {

        return CommonArgs(buy, TypePanel.Bonus, typeEvent, bonus, LootboxType.None, open, currency, ads, count, showCount);
    }

    /// <summary>
    /// Fixes Panel to LootBox and Bonus to None.
    /// </summary>
    Args LootBoxArgs(bool buy, LootboxType type, EventType typeEvent, BuyCondition open,
        CurrencyBonusType currency = CurrencyBonusType.None, AdStateResult ads = AdStateResult.None,
        int count = 0, bool showCount = false)
    {

        return CommonArgs(buy, TypePanel.LootBox, typeEvent, BonusTypes.None, type, open, currency, ads, count, showCount);
    }

    Args CommonArgs(bool buy, TypePanel panelType, EventType eventType,
        BonusTypes bonus, LootboxType lootBox, BuyCondition open, CurrencyBonusType currency,
        AdStateResult ads = AdStateResult.None, int count = 0, bool showCount = false)
    {
        return new Args()
        {
            Bonus = bonus,
            Event = eventType,
            LootBox = lootBox,
            Panel = panelType,
            ConditionBuy = open,
            Currency = currency,
            Ads = ads,
            Buy = buy,
            Count = count,
            ShowCount = showCount
        };
    }
    #region UIAction
    /// <summary>
    /// Only ClickClose becomes an outgoing event. A close on the buy window reports the selected
    /// bonus or lootbox, depending on m_CurrentActivePanel; when that is Main or None, nothing is
    /// raised. A close on the main panel raises a Main Close event.
    /// </summary>
    private void OnUIEvents(BonusPanelUI.Args args)
    {
        if (args.Panel == BonusPanelUI.Args.TypePanel.BuyWindow)
        {
            if (args.Event == BonusPanelUI.Args.EventType.ClickClose)
            {
                // m_CurrentActivePanel becomes Bonus only in the same step that sets
                // m_CurrentBonusChoosed, so the dereference below has a selection to read.
                if (m_CurrentActivePanel == TypePanel.Bonus)
                {
                    CallEvent(new Args()
                    {
                        Panel = m_CurrentActivePanel,
                        Bonus = m_CurrentBonusChoosed.Type,
                        Event = EventType.Close
                    });
                }
                else if (m_CurrentActivePanel == TypePanel.LootBox)
                {
                    CallEvent(new Args()
                    {
                        Panel = m_CurrentActivePanel,
                        LootBox = m_CurrentLootboxChoosed.Type,
                        Event = EventType.Close
                    });
                }
            }
        }
        else if (args.Panel == BonusPanelUI.Args.TypePanel.Main)
        {
            if (args.Event == BonusPanelUI.Args.EventType.ClickClose)
            {
                CallEvent(new Args()
                {
                    Panel = TypePanel.Main,
                    Event = EventType.Close
                });
            }
        }
    }
    #endregion
    #region Control
    /// <summary>
    /// Raises the Main Open event before the UI is shown. It refreshes the money label first so the
    /// panel appears with the current balance.
    /// </summary>
    public void OpenPanel()
    {
        CallEvent(new Args()
        {
            Panel = TypePanel.Main,
            Event = EventType.Open
        });
        m_UI.SetMoney(Money);
        m_UI.Active(true);
        
    }
    /// <summary>
    /// Custom accessors store subscribers in m_NeedUIUpdate instead of a compiler-generated
    /// delegate field. Update polls them every frame.
    /// </summary>
    public event Func<bool> NeedUIUpdate
    {
        add
        {
            m_NeedUIUpdate += value;
        }
        remove
        {
            m_NeedUIUpdate -= value;
        }
    }
    /// <summary>
    /// Shows the starting time on the element at once; Update then refreshes it each frame. For
    /// example, time 75 displays "1:15".
    /// </summary>
    public void AddTimer(BonusPanelUI.BonusPanel.Container.ContainerElement elem, float time)
    {
        m_Timers.Add(new TimerInfo(elem, time));
        elem.TimerUpdate(ConvertTime(time));
    }
    /// <summary>
    /// Only hides the view; unlike a close click handled in OnUIEvents, it raises no Close event.
    /// </summary>
    public void HideUI()
    {
        m_UI.Active(false);
        
    }
    #endregion
    #region Base
    /// <summary>
    /// InitBonuses adds every container before any bonus element, whose Panel field names a
    /// container. Init subscribes to button and UI events only after all elements are registered.
    /// </summary>
    void Start()
    {
        InitBonuses();
        InitLootboxes();
        Init();
    }
    void Update()
    {
        // Going from the end means RemoveAt(i) shifts only entries already visited, so none is
        // skipped.
        for (int i = m_Timers.Count -1; i >= 0; i--)
        {
            m_Timers[i].RemainingTime -= TimeManager.UnscaledDeltaTime;
            if (m_Timers[i].RemainingTime <= 0)
            {
                // Expired: an empty string clears the element's label, and the entry is dropped.
                m_Timers[i].Element.TimerUpdate(string.Empty);
                m_Timers.RemoveAt(i);
            }
            else
            {
                // Adding 1 before formatting rounds the display up, so a running timer never shows
                // 0:00. For example, 59.4 s becomes 60.4 and displays "1:00"; 0.3 s becomes 1.3
                // and displays "0:01".
                m_Timers[i].Element.TimerUpdate(ConvertTime(m_Timers[i].RemainingTime + 1));
            }
        }
        if (m_NeedUIUpdate)
            m_UI.UpdateForAll();
    }

    /// <summary>
    /// Resolves both serialized references through FindExclusiveObject.
    /// </summary>
    protected override void Validate()
    {
        this.FindExclusiveObject(ref m_UI);
        this.FindExclusiveObject(ref m_PlusButton);
    }

    /// <summary>
    /// Called last from Start, once the bonuses and lootboxes are already registered.
    /// </summary>
    private void Init()
    {
        m_PlusButton.Button.Callback += OnClickAtButton;
        m_UI.Events += OnUIEvents;

    }
    #endregion
    #region FillContainers
    #region Lootboxes
    /// <summary>
    /// CostCount is the number of ads required and CurrentCount the number watched so far. During
    /// InitLootboxes, IDButton is still 0 because GetCopy does not set it; the real id is written
    /// back after AddLootboxElement.
    /// </summary>
    LootboxElementParameters CreateLootboxMainPanelParams(UIContainerLootboxInfoWithSavedParameters info)
    {
        return new LootboxElementParameters()
        {
            Icon = SpriteData.I.GetIconByLootboxType(info.Type, true),
            Type = (int)info.Type,
            CostCount = info.CostAds,
            CurrentCount = info.WatchedCount,
            ID = info.IDButton
        };
    }
    /// <summary>
    /// Rebuilds the tile parameters from the current info so the main panel shows the updated
    /// watched counter.
    /// </summary>
    void UpdateMainPanelLootBox(UIContainerLootboxInfoWithSavedParameters info)
    {
        LootboxElementParameters a = CreateLootboxMainPanelParams(info);
        m_UI.UpdateLootboxElement(a);
    }

    /// <summary>
    /// The press callback is set before elements are added. Each static lootbox is copied, so its
    /// counters are per controller. An id of -1 or lower means the UI did not add the element; that
    /// copy is then not registered, and presses with that id find nothing.
    /// </summary>
    private void InitLootboxes()
    {
        m_UI.SetLootboxCallback(OnPressedAtLootbox);
        var lbs = GlobalLootBoxInfo.LootBoxes;
        int id;
        for (int i = 0; i < lbs.Length; i++)
        {
            UIContainerLootboxInfoWithSavedParameters info = GetCopy(lbs[i]);
            LootboxElementParameters UIParams = CreateLootboxMainPanelParams(info);
            id = m_UI.AddLootboxElement(UIParams);
            info.IDButton = id;
            if(id > -1)
                m_RegisteredLootboxes.Add(id, info);
        }
    }
    #endregion
    #region Bonuses
    /// <summary>
    /// Availability is read once here through Can(). A bonus that cannot be bought gets its off
    /// sprite, if one exists, and is flagged Soon.
    /// </summary>
    private void InitBonuses()
    {
        m_UI.SetBonusCallback(OnPressedAtBonus);
        for (int i = 0; i < m_Containers.Length; i++)
        {
            m_UI.AddContainer(m_Containers[i]);
        }
        int id;
        Sprite bonusIcon;
        foreach (var bonus in BonusStaticData.Bonuses)
        {
            var icons = SpriteData.I.GetIconByBonusType(bonus.Type);
            bool canBuy = bonus.Can();
            // For example, Can() false with a spriteOff set shows spriteOff; Can() false with
            // spriteOff null falls back to spriteOn.
            bonusIcon = !canBuy && icons.spriteOff != null ? icons.spriteOff : icons.spriteOn;
            id = m_UI.AddBonusElement(
                new BonusElementParameters()
                {
                    Panel = bonus.PanelID,
                    Type = (int)bonus.Type,
                    Icon = bonusIcon,
                    FrameColor = GetFrameColor(bonus.PanelID),
                    Soon = !canBuy
                });
            if(id > -1)
                m_RegisteredBonuses.Add(id, GetCopy(bonus));
        }
    }
    #endregion
    #endregion

    /// <summary>
    /// Builds a new object field by field. WatchedCount and IDButton are not copied, so they start
    /// at 0.
    /// </summary>
    UIContainerLootboxInfoWithSavedParameters GetCopy(UIContainerLootboxInfo obj)
    {
        return new UIContainerLootboxInfoWithSavedParameters()
        {
            CostAds = obj.CostAds,
            CallAction = obj.CallAction,
            CanFunc = obj.CanFunc,
            Texts = obj.Texts,
            DescriptionKey = obj.DescriptionKey,
            Currency = obj.Currency,
            NameKey = obj.NameKey,
            Timer = obj.Timer,
            Type = obj.Type
        };
    }
    /// <summary>
    /// Same member-by-member copy for bonuses; WatchedCount starts at 0 on the copy.
    /// </summary>
    UIContainerBonusInfoWithSavedParameters GetCopy(UIContainerBonusInfo obj)
    {
        return new UIContainerBonusInfoWithSavedParameters()
        {
            CallAction = obj.CallAction,
            CanBuy = obj.CanBuy,
            CanFunc = obj.CanFunc,
            Cost = obj.Cost,
            Texts = obj.Texts,
            DescriptionKey = obj.DescriptionKey,
            Currency = obj.Currency,
            NameKey = obj.NameKey,
            PanelID = obj.PanelID,
            Timer = obj.Timer,
            Type = obj.Type,
            CostAds = obj.CostAds
        };
    }
    /// <summary>
    /// Returns the frame color of the first container whose Panel matches, and white when none
    /// matches.
    /// </summary>
    Color GetFrameColor(int panel)
    {
        for (int i = 0; i < m_Containers.Length; i++)
        {
            if (panel == m_Containers[i].Panel)
                return m_Containers[i].ElementFrameColor;
        }
        return Color.white;
    }
    #region PanelLogic
    #region Acction
    /// <summary>
    /// Forwards to the player's currency. In Money -= Cost, the getter reads the balance and the
    /// setter writes the result back.
    /// </summary>
    int Money
    {
        get
        {
            return PlayerController.I.ControlCurrency.Money;
        }
        set
        {
            PlayerController.I.ControlCurrency.Money = value;
        }
    }
    /// <summary>
    /// The shared buy window is re-pointed to the bonus handler on every press, even when nothing
    /// opens. An unknown id or Can() returning false leaves the selection and panel unchanged.
    /// </summary>
    void OnPressedAtBonus(int id)
    {
        m_UI.SetBuyWindowCallback(OnPressedBuyBonus);
        UIContainerBonusInfoWithSavedParameters info;
        if(m_RegisteredBonuses.TryGetValue(id, out info))
        {
            if (info.Can())
            {
                m_CurrentBonusChoosed = info;
                BuyWindowParameters param = GetBonusBuyUIParams(info);
                m_CurrentActivePanel = TypePanel.Bonus;
                // The Open event carries the money check computed by GetBonusBuyUIParams.
                CallEvent(BonusArgs(false, info.Type, EventType.Open, param.CanBuy));
                m_UI.ShowBuyWindow(param);
            }
        }
    }
    /// <summary>
    /// Lootbox counterpart of OnPressedAtBonus; its Open event always reports BuyCondition.Can.
    /// </summary>
    void OnPressedAtLootbox(int id)
    {
        m_UI.SetBuyWindowCallback(OnPressedBuyLootbox);
        UIContainerLootboxInfoWithSavedParameters info;
        if (m_RegisteredLootboxes.TryGetValue(id, out info))
        {
            if (info.Can())
            {
                m_CurrentLootboxChoosed = info;
                BuyWindowParameters param = GetLootBoxBuyUIParams(info);
                m_CurrentActivePanel = TypePanel.LootBox;
                CallEvent(LootBoxArgs(false, info.Type, EventType.Open,  BuyCondition.Can));
                m_UI.ShowBuyWindow(param);
            }
        }
    }
    #endregion
    #region Params
    /// <summary>
    /// Lootboxes have no money cost, so Cost stays 0, CanBuy is None and the frame is fully
    /// transparent.
    /// </summary>
    BuyWindowParameters GetLootBoxBuyUIParams(UIContainerLootboxInfoWithSavedParameters info)
    {
        return new BuyWindowParameters()
        {
            Currency = info.Currency,
            CanBuy = BuyCondition.None,
            Icon = SpriteData.I.GetIconByLootboxType(info.Type, true),
            FrameColor = new Color(0, 0, 0, 0),
            Name = info.GetName(),
            CostAds = info.CostAds,
            WatchCount = info.WatchedCount,
            Description = info.GetDescription()
        };
    }
    BuyWindowParameters GetBonusBuyUIParams(UIContainerBonusInfoWithSavedParameters info)
    {
        // CanBuy false gives NoCan. Otherwise the balance decides: with Money 40 and Cost 50 the
        // result is NoCurrency, and with Money 50 it is Can.
        BuyCondition cond = info.CanBuy ? (Money >= info.Cost ? BuyCondition.Can : BuyCondition.NoCurrency) : BuyCondition.NoCan;
        return new BuyWindowParameters()
        {
            Currency = info.Currency,
            CanBuy = cond,
            Icon = SpriteData.I.GetIconByBonusType(info.Type).spriteOn,
            FrameColor = GetFrameColor(info.PanelID),
            Cost = info.Cost,
            CostAds = info.CostAds,
            WatchCount = info.WatchedCount,
            Name = info.GetName(),
            Description = info.GetDescription()
        };
    }
    #endregion
    #region Update
    /// <summary>
    /// Refreshes both the main panel tile and the open buy window for the selected lootbox.
    /// </summary>
    void UpdateLootBoxPanelUI()
    {
        if (m_CurrentLootboxChoosed == null)
            return;
        BuyWindowParameters param = GetLootBoxBuyUIParams(m_CurrentLootboxChoosed);
        UpdateMainPanelLootBox(m_CurrentLootboxChoosed);
        UpdateBuyWindow(param);
    }
    /// <summary>
    /// Bonuses show no watched counter on their tiles, so only the buy window is rebuilt.
    /// </summary>
    void UpdateBonusPanelUI()
    {
        if (m_CurrentBonusChoosed == null)
            return;
        BuyWindowParameters param = GetBonusBuyUIParams(m_CurrentBonusChoosed);
        UpdateBuyWindow(param);
    }
    /// <summary>
    /// Hides then reshows the window so it redraws with the new parameters.
    /// </summary>
    void UpdateBuyWindow(BuyWindowParameters param)
    {
        m_UI.HideBuyWindow();
        m_UI.ShowBuyWindow(param);
    }
    #endregion
    #region BuyActions
    /// <summary>
    /// Can() is checked again because availability may have changed since the window opened; if it
    /// now fails, a Buy event with NoCan and the requested currency is raised. The money path
    /// completes right here, while the ads path only starts an ad and finishes in AdsCallbackBonus.
    /// </summary>
    void OnPressedBuyBonus(int state)
    {
        if (!m_CurrentBonusChoosed.Can())
        {
            CurrencyBonusType currency = CurrencyBonusType.None;
            if (state == BUY_FOR_MONEY)
            {
                currency = CurrencyBonusType.Money;
            }
            else if(state == BUY_FOR_ADS)
            {
                currency = CurrencyBonusType.Ads;
            }
            CallEvent(BonusArgs(
                    false,
                    m_CurrentBonusChoosed.Type,
                    EventType.Buy,
                    BuyCondition.NoCan,
                    currency
                    ));
            return;
        }
        if (state == BUY_FOR_MONEY)
        {
            bool canBuy = Money >= m_CurrentBonusChoosed.Cost;
            if (canBuy)
            {
                // The cost is deducted before TakeBonus, so the money label TakeBonus sets shows
                // the new balance.
                Money -= m_CurrentBonusChoosed.Cost;
                TakeBonus(m_CurrentBonusChoosed);
            }

            CallEvent(BonusArgs(
                canBuy,
                m_CurrentBonusChoosed.Type,
                EventType.Buy,
                canBuy ? BuyCondition.Can : BuyCondition.NoCurrency,
                CurrencyBonusType.Money
                ));
        }
        else if (state == BUY_FOR_ADS)
        {
            AdGenerator.Static_ShowAnyAD(true, -1, AdsCallbackBonus);
        }
    }
    /// <summary>
    /// Only the ads path exists for lootboxes, so BUY_FOR_MONEY does nothing. When Can() fails, it
    /// returns without raising an event.
    /// </summary>
    void OnPressedBuyLootbox(int state)
    {
        if (!m_CurrentLootboxChoosed.Can())
        {
            return;
        }
        if (state == BUY_FOR_ADS)
        {
            AdGenerator.Static_ShowAnyAD(true, -1, AdsCallbackLootbox);
        }
    }
    #endregion
    #region Callbacks
    /// <summary>
    /// Traced with CostAds 3 and WatchedCount 1: a Finish raises the count to 2, the windows
    /// refresh and countAfter is 2. The next Finish reaches 3, buys, resets the count to 0 and
    /// reports countAfter 3. Skip and NoLoad pass through unchanged and keep countAfter at count+1
    /// without incrementing; any other non-Finish result is reported as Error.
    /// </summary>
    void AdsCallbackLootbox(AdStateResult result)
    {
        AdStateResult resultForEvent = result;
        bool buy = false;
        int countAfter = m_CurrentLootboxChoosed.WatchedCount + 1;
        if (result == AdStateResult.Finish)
        {
            // Pre-increment, so with CostAds 1 or 0 the first finished ad already buys.
            if (++m_CurrentLootboxChoosed.WatchedCount >= m_CurrentLootboxChoosed.CostAds)
            {
                buy = true;
                countAfter = m_CurrentLootboxChoosed.WatchedCount;
                // The count is reset before TakeBonus. The tile is then redrawn to show 0; the buy
                // window is not, because TakeBonus hides it.
                m_CurrentLootboxChoosed.WatchedCount = 0;
                TakeBonus(m_CurrentLootboxChoosed);
                UpdateMainPanelLootBox(m_CurrentLootboxChoosed);
            }
            else
            {
                UpdateLootBoxPanelUI();
            }
        }
        else if (result != AdStateResult.Skip && result != AdStateResult.NoLoad)
        {
            resultForEvent = AdStateResult.Error;
        }
        // ShowCount is true only when the item needs at least one ad.
        CallEvent(
            LootBoxArgs(
            buy,
            m_CurrentLootboxChoosed.Type,
            EventType.Buy,
            BuyCondition.Can,
            CurrencyBonusType.Ads,
            resultForEvent,
            countAfter,
            m_CurrentLootboxChoosed.CostAds > 0));
    }
    /// <summary>
    /// Same counting as AdsCallbackLootbox, for the selected bonus; there is no main panel tile to
    /// refresh.
    /// </summary>
    void AdsCallbackBonus(AdStateResult result)
    {
        AdStateResult resultForEvent = result;
        bool buy = false;
        int countAfter = m_CurrentBonusChoosed.WatchedCount + 1;
        if (result == AdStateResult.Finish)
        {
            if (++m_CurrentBonusChoosed.WatchedCount >= m_CurrentBonusChoosed.CostAds)
            {
                buy = true;
                countAfter = m_CurrentBonusChoosed.WatchedCount;
                m_CurrentBonusChoosed.WatchedCount = 0;
                TakeBonus(m_CurrentBonusChoosed);
            }
            else
            {
                UpdateBonusPanelUI();
            }
        }
        else if (result != AdStateResult.Skip && result != AdStateResult.NoLoad)
        {
            resultForEvent = AdStateResult.Error;
        }
        CallEvent(
            BonusArgs(
            buy,
            m_CurrentBonusChoosed.Type,
            EventType.Buy,
            BuyCondition.Can,
            CurrencyBonusType.Ads,
            resultForEvent,
            countAfter,
            m_CurrentBonusChoosed.CostAds > 0));
    }
    #endregion
    /// <summary>
    /// Runs the item's action, then refreshes the money label and closes the buy window. Both the
    /// money path and the ads path finish through here.
    /// </summary>
    void TakeBonus(BonusBase bonus)
    {
        bonus.Call();
        m_UI.SetMoney(Money);
        m_UI.HideBuyWindow();
    }
    #endregion
    #region ExternalFunc
    /// <summary>
    /// Whole minutes unpadded, seconds two digits: 125.7 gives 2 minutes and 5 seconds, shown as
    /// "2:05".
    /// </summary>
    string ConvertTime(float time)
    {
        return string.Format("{0}:{1:d2}", (int)(time / 60), (int)(time % 60));
    }
    /// <summary>
    /// Opens the panel only when state is false; a true state is ignored.
    /// </summary>
    void OnClickAtButton(int id, bool state)
    {
        if(state == false)
        {
            OpenPanel();
        }
    }
    #endregion
}
/// <summary>
/// CostAds is how many finished ads one purchase needs; it defaults to 1.
/// </summary>
public class UIContainerLootboxInfo : UIContainerBonusElement
{
    public LootboxType Type;
    public float Timer = 30;
    public int CostAds = 1;
}
/// <summary>
/// Adds a per-copy counter of ads watched toward the next purchase.
/// </summary>
public class UIContainerBonusInfoWithSavedParameters : UIContainerBonusInfo
{
    public int WatchedCount;
}
/// <summary>
/// Also stores the UI element id that InitLootboxes assigns.
/// </summary>
public class UIContainerLootboxInfoWithSavedParameters: UIContainerLootboxInfo
{
    public int WatchedCount;
    public int IDButton;
}
/// <summary>
/// A static catalog of lootboxes plus per-type block predicates. The predicates decide each
/// lootbox's Can() result.
/// </summary>
public class GlobalLootBoxInfo
{
    private static UIContainerLootboxInfo[] m_LootBoxes;
    /// <summary>
    /// Keyed by (int)LootboxType; each entry holds the predicates registered for that type.
    /// </summary>
    private static Dictionary<int, MyFuncBool> m_Blocks = new Dictionary<int, MyFuncBool>(100);
    /// <summary>
    /// Builds the three entries: Beggar, MidClass and Rich, needing 1, 2 and 3 ads and creating
    /// lootbox indices 0, 1 and 2. Each CanFunc returns the negation of CheckBlock, so a lootbox is
    /// available unless a block reports true.
    /// </summary>
    static GlobalLootBoxInfo()
    {
        List<UIContainerLootboxInfo> lb = new List<UIContainerLootboxInfo>(3);
        string nameKey = "Name";
        string descKey = "Description";
        var a = new UIContainerLootboxInfo()
        {
            Type = LootboxType.Beggar,
            Currency = CurrencyType.ALTERMONEY,
            CostAds = 1,
            CallAction = () => { LootBoxControl.Static_CreateLootBox(0);
                ControllerOfferEvents.I.SetToEndOrderOffer(TypeOffer.GetLootbox);
            },
            CanFunc = () => { return !CheckBlock(LootboxType.Beggar); },
        };
        // Registers a Russian and an English name and description for this entry.
        InitTexts(a, nameKey, "Обычная коробка с сюрпризом", "Simple surprise box",
            descKey, "Открой коробку и получи:\n Ресурсы: 2", "Open the box and get:\n Resources: 2");
        lb.Add(a);
        var b = new UIContainerLootboxInfo()
        {
            Type = LootboxType.MidClass,
            Currency = CurrencyType.ALTERMONEY,
            CostAds = 2,
            CallAction = () => {
                LootBoxControl.Static_CreateLootBox(1);
                ControllerOfferEvents.I.SetToEndOrderOffer(TypeOffer.GetLootbox);
            },
            CanFunc = () => { return !CheckBlock(LootboxType.MidClass); }
        };
        InitTexts(b,nameKey, "Средняя коробка с сюпризом", "Middle surprise box",
            descKey, "Открой коробку и получи:\n Ресурсы: 3\n Транспорт либо оружие", "Open the box and get:\n Resources: 3\n Vehicle or weapon");
        lb.Add(b);
        var c = new UIContainerLootboxInfo()
        {
            Type = LootboxType.Rich,
            Currency = CurrencyType.ALTERMONEY,
            CostAds = 3,
            CallAction = () => {
                LootBoxControl.Static_CreateLootBox(2);
                ControllerOfferEvents.I.SetToEndOrderOffer(TypeOffer.GetLootbox);
            },
            CanFunc = () => { return !CheckBlock(LootboxType.Rich); }
        };
        InitTexts(c, nameKey, "Эпическая коробка с сюрпризом", "Epic surprise box",
            descKey, "Открой коробку и получи:\n Ресурсы: 2\n Транспорт: 1\n Оружие: 1", "Open the box and get:\n Resources: 2\n Vehicle: 1\n Weapon: 1");
        lb.Add(c);
        m_LootBoxes = lb.ToArray();
    }
    public static UIContainerLootboxInfo[] LootBoxes { get { return m_LootBoxes; } }

    /// <summary>
    /// Creates a TempLocalization when Texts is null. NameKey and DescriptionKey are then set to
    /// the keys the texts were added under.
    /// </summary>
    static void InitTexts(UIContainerLootboxInfo elem, string keyName, string nameRU, string nameEU, string keyDesc, string descRU, string descEU)
    {
        if (elem.Texts == null)
            elem.Texts = new TempLocalization(2);
        elem.Texts.Add(keyName, nameRU, SystemLanguage.Russian);
        elem.Texts.Add(keyName, nameEU, SystemLanguage.English);
        elem.NameKey = keyName;
        elem.Texts.Add(keyDesc, descRU, SystemLanguage.Russian);
        elem.Texts.Add(keyDesc, descEU, SystemLanguage.English);
        elem.DescriptionKey = keyDesc;
    }

    /// <summary>
    /// Creates the type's entry on first registration, then adds func to it.
    /// </summary>
    public static void RegisterBlock(LootboxType type, Func<bool> func)
    {
        int key = (int)type;
        MyFuncBool del;
        if (!m_Blocks.TryGetValue(key, out del))
        {
            del = new MyFuncBool(10);
            m_Blocks.Add(key, del);
        }
        del += func;
    }
    /// <summary>
    /// A type that never had a block registered is left alone.
    /// </summary>
    public static void UnRegisterBlock(LootboxType type, Func<bool> func)
    {
        int key = (int)type;
        MyFuncBool del;
        if (!m_Blocks.TryGetValue(key, out del))
        {
            return;
        }
        else
        {
            del -= func;
        }
    }

    /// <summary>
    /// A type with no entry is never blocked; otherwise the entry converted to bool decides.
    /// </summary>
    static bool CheckBlock(LootboxType type)
    {
        int key = (int)type;
        MyFuncBool del;
        if (m_Blocks.TryGetValue(key, out del))
        {
            return del;
        }
        return false;
    }
}
/// <summary>
/// Inspector settings for one container panel: its number, colors, and border and corner sprites.
/// </summary>
[Serializable]
public class BonusContainerParameters
{
    public int Panel;
    public Color BackgroundColor;
    public Color ElementFrameColor;
    public Sprite LeftBorder;
    public Sprite UpBorder;
    public Sprite RightBorder;
    public Sprite DownBorder;
    public Sprite ULCorner;
    public Sprite URCorner;
    public Sprite DLCorner;
    public Sprite DRCorner;
}
/// <summary>
/// The helper properties let the view test the state directly. IsAds means the currency is
/// ALTERMONEY, which every catalog lootbox uses.
/// </summary>
public struct BuyWindowParameters
{
    public BuyCondition CanBuy;
    public CurrencyType Currency;
    public Sprite Icon;
    public Color FrameColor;
    public int Cost;
    public int CostAds;
    public int WatchCount;
    public string Name;
    public string Description;
    public bool IsNoCurrency { get { return CanBuy == BuyCondition.NoCurrency; } }
    public bool IsCanBuy { get { return CanBuy == BuyCondition.Can; } }
    public bool NoCanBuy { get { return CanBuy == BuyCondition.NoCan; } }
    public bool IsAds { get { return Currency == CurrencyType.ALTERMONEY; } }
    public bool IsMoney { get { return Currency == CurrencyType.MONEY; } }
}
/// <summary>
/// InitBonuses fills every field except BonusID.
/// </summary>
public class BonusElementParameters
{
    public int Type;
    public Sprite Icon;
    public int Panel;
    public int BonusID;
    public Color FrameColor;
    public bool Soon;
}
public class LootboxElementParameters
{
    public int Type;
    public int ID;
    public Sprite Icon;
    public int CurrentCount;
    public int CostCount;
}
/// <summary>
/// Equality by ==, and the hash is the value itself.
/// </summary>
public class IntEqualityComparer: IEqualityComparer<int>
{

    bool IEqualityComparer<int>.Equals(int x, int y)
    {
        return x == y;
    }

    int IEqualityComparer<int>.GetHashCode(int obj)
    {
        return obj;
    }
}
