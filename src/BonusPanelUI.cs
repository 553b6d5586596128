/*
 * Drives a bonus screen built from three parts: bonus elements grouped into bordered containers, a
 * lootbox panel and a purchase window. Each part is a serializable nested class with its own
 * UIPointerDownUpElements, so the outer Init must run before use; it subscribes every part to its
 * button callback and starts with the purchase window hidden. As elements are added, their buttons
 * are registered, and the id returned by AddButton is written into the parameter object. That id
 * keys later lookups and is passed to click callbacks. Clicks act only when the callback reports
 * state false, and visibility changes leave through Events as Args values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BonusPanelUI : IPanelElementUI
{
    [SerializeField]
    UILabelWithIncrementEffect m_Money;

    /// <summary>
    /// Raised for panel activity, close clicks and forwarded purchase-window events, each tagged
    /// with the panel it came from.
    /// </summary>
    public event Action<Args> Events;
    void CallEvent(Args args)
    {
        if(Events != null)
        {
            Events(args);
        }
    }

    #region Buy Window
    /// <summary>
    /// Turns a BuyWindow event into the outer Args with Panel set to BuyWindow. An event type other
    /// than ClickOnBack or Activity is forwarded as EventType.None with Activity false.
    /// </summary>
    void OnBuyWindowEvents(BuyWindow.Args args)
    {
        Args.EventType t = Args.EventType.None;
        bool a = false;
        if(args.Type == BuyWindow.Args.TypeEvent.ClickOnBack)
        {
            t = Args.EventType.ClickClose;
        }
        else if(args.Type == BuyWindow.Args.TypeEvent.Activity)
        {
            t = Args.EventType.Activity;
            a = args.Activity;
        }
        CallEvent(new Args() { Panel = Args.TypePanel.BuyWindow, Event = t, Activity = a });
    }
    #endregion
    /// <summary>
    /// Showing the panel blurs the main camera and hiding it removes the blur, and either change is
    /// reported as a Main activity event carrying the same state.
    /// </summary>
    protected override void OnInnerActive(bool state)
    {
        CameraUtillity.MainBlur(state);
        CallEvent(new Args() { Panel = Args.TypePanel.Main, Event = Args.EventType.Activity, Activity = state });
    }

    /// <summary>
    /// Lootbox elements are instantiated from a template under one parent and addressed by the
    /// button id they received on registration.
    /// </summary>
    [Serializable]
    class LootBoxPanel
    {
        [SerializeField]
        GameObject m_ElementTemplate;
        [SerializeField]
        Transform m_ParentForElements;
        [SerializeField]
        UIPointerDownUpElements m_Buttons;

        Action<int> m_BonusCallback;

        /// <summary>
        /// Keyed by the button id from RegisterButton. Dictionary.Add in AddElement throws if the
        /// same id is added twice.
        /// </summary>
        Dictionary<int, BonusUILoot> m_Elements = new Dictionary<int, BonusUILoot>(3, new IntEqualityComparer());
        public void Init()
        {
            m_Buttons.Callback += OnClick;
        }
        public void SetButtonAction(Action<int> act)
        {
            m_BonusCallback = act;
        }

        /// <summary>
        /// If the template has no BonusUILoot component, the method returns before a button is
        /// registered or an id is assigned.
        /// </summary>
        public void AddElement(LootboxElementParameters param)
        {
            var go = GameObject.Instantiate(m_ElementTemplate, m_ParentForElements);
            var loot = go.GetComponent<BonusUILoot>();
            if (loot == null) return;
            loot.transform.localScale = Vector3.one;
            InnerUpdateElement(loot, param);
            // The id is written back into param, and AddLootboxElement returns it from there after
            // this call.
            param.ID = RegisterButton(loot.PointersInfo);

            m_Elements.Add(param.ID, loot);
        }

        /// <summary>
        /// Ids that were never registered are ignored silently.
        /// </summary>
        public void UpdateElement(LootboxElementParameters param)
        {
            BonusUILoot loot;
            if (m_Elements.TryGetValue(param.ID, out loot))
            {
                InnerUpdateElement(loot, param);
            }
        }

        /// <summary>
        /// When CostCount is zero or less, the cost panel is hidden and its text is left as it was.
        /// For example, CurrentCount 2 and CostCount 5 show "2/5".
        /// </summary>
        void InnerUpdateElement(BonusUILoot loot, LootboxElementParameters param)
        {
            // Image control
            loot.Icon.sprite = param.Icon;

            // Count control
            var active = param.CostCount > 0;
            loot.CostPanel.SetActive(active);
            if (active)
            {
                loot.Cost.text = param.CurrentCount + "/" + param.CostCount;
            }
        }

        int RegisterButton(UIButtonInfoBase element)
        {
            return m_Buttons.AddButton(element);
        }

        /// <summary>
        /// Only calls with state false reach the bonus callback, which receives the id that was
        /// registered for the element.
        /// </summary>
        void OnClick(int id, bool state)
        {
            if (state) return;

            if (m_BonusCallback != null)
            {
                m_BonusCallback(id);
            }
        }
    }

    #region Bonus Panel
    /// <summary>
    /// Bonus elements are placed into containers chosen by the integer Panel type. A container must
    /// be added before any element that names its type.
    /// </summary>
    [Serializable]
    public class BonusPanel
    {
        [SerializeField]
        GameObject m_ContainerPrefab;
        [SerializeField]
        GameObject m_ElementPrefab;
        [SerializeField]
        Transform m_ParentForContainers;
        [SerializeField]
        UIPointerDownUpElements m_Buttons;

        /// <summary>
        /// Holds the type that ContainerByType compares against, so it must be assigned right
        /// before each FindIndex call that uses that predicate.
        /// </summary>
        int m_TypeForPredicate;
        Action<int> m_BonusCallback;
        /// <summary>
        /// Контейнеры модификаций по группам.
        /// </summary>
        List<Container> m_Containers = new List<Container>(2);
        /// <summary>
        /// Ключём является ID Бонуса, значением является группа модификаций.
        /// </summary>
        Dictionary<int, int> m_ElementsOnPanels = new Dictionary<int, int>(10, new IntEqualityComparer());
        public void Init()
        {
            m_Buttons.Callback += OnClick;
        }
        public void SetButtonAction(Action<int> act)
        {
            m_BonusCallback = act;
        }
        /// <summary>
        /// Containers are appended in call order and are not checked for duplicate types. When two
        /// share a type, FindIndex returns the first one. Without a BonusUIContainer component, the
        /// sprites are skipped, but the container is still added.
        /// </summary>
        public void AddContainer(BonusContainerParameters param)
        {
            var container = new Container();
            container.Type = param.Panel;
            container.GO = GameObject.Instantiate(m_ContainerPrefab,m_ParentForContainers);
            container.GO.transform.localScale = Vector3.one;
            container.UIContainer = container.GO.GetComponent<BonusUIContainer>();
            if(container.UIContainer != null)
            {
                container.UIContainer.LeftBorder.sprite = param.LeftBorder;
                container.UIContainer.RightBorder.sprite = param.RightBorder;
                container.UIContainer.UpBorder.sprite = param.UpBorder;
                container.UIContainer.DownBorder.sprite = param.DownBorder;
                container.UIContainer.ULCorner.sprite = param.ULCorner;
                container.UIContainer.URConrer.sprite = param.URCorner;
                container.UIContainer.DLCorner.sprite = param.DLCorner;
                container.UIContainer.DRCorner.sprite = param.DRCorner;
            }

            m_Containers.Add(container);
        }
        /// <summary>
        /// Returns without creating anything if no container matches param.Panel. It also returns,
        /// with no button registered, if the prefab lacks BonusUIElement.
        /// </summary>
        public void AddElement(BonusElementParameters param)
        {
            m_TypeForPredicate = param.Panel;
            var index = m_Containers.FindIndex(ContainerByType);
            if (index == -1) return;
            var go = GameObject.Instantiate(m_ElementPrefab, m_Containers[index].UIContainer.Content);
            var element = go.GetComponent<BonusUIElement>();
            if (element == null) return;
            element.transform.localScale = Vector3.one;
            element.Frame.color = param.FrameColor;
            element.Soon.SetActive(param.Soon);
            element.Icon.sprite = param.Icon;


            // Only the first entry of PointersInfo is registered. Its id becomes BonusID, which
            // AddBonusElement reads back from param.
            param.BonusID = RegisterButton(element.PointersInfo[0]);

            // Dictionary.Add throws when a BonusID is already present.
            m_ElementsOnPanels.Add(param.BonusID, param.Panel);
            m_Containers[index].AddElement(element,param);
        }

        /// <summary>
        /// Returns null if no container has the element's Panel type, or if that container holds no
        /// element with this BonusID.
        /// </summary>
        public Container.ContainerElement GetContainerElement(BonusElementParameters param)
        {
            m_TypeForPredicate = param.Panel;
            var index = m_Containers.FindIndex(ContainerByType);
            if (index == -1) return null;
            return m_Containers[index].GetElementByID(param.BonusID);
        }
        /// <summary>
        /// Recomputes the blocked state of every element in every container. UpdateForAll calls
        /// this, so Blocked predicates are re-evaluated on each call.
        /// </summary>
        public void Update()
        {
            for (var i = m_Containers.Count - 1; i >= 0; --i)
            {
                m_Containers[i].Update();
            }
        }
        public int RegisterButton(UIButtonInfoBase element)
        {
            return m_Buttons.AddButton(element);
        }
        bool ContainerByType(Container c)
        {
            return m_TypeForPredicate == c.Type;
        }
        void OnClick(int id, bool state)
        {
            if (state) return;

            if (m_BonusCallback != null)
            {
                m_BonusCallback(id);
            }
        }

        #region Container
        /// <summary>
        /// Holds one instantiated container and the elements placed into its content transform.
        /// Type is the value that elements match against.
        /// </summary>
        public class Container
        {
            public BonusUIContainer UIContainer;
            public GameObject GO;
            public int Type;

            List<ContainerElement> m_Elements = new List<ContainerElement>(10);

            /// <summary>
            /// A new element starts as opened, with the block image off and its count and timer
            /// text cleared.
            /// </summary>
            public void AddElement(BonusUIElement element, BonusElementParameters param)
            {
                m_Elements.Add(new ContainerElement()
                    .SetUI(element)
                    .SetID(param.BonusID)
                    .SetState(ContainerElement.ELEMENT_OPENED)
                    .ResetUI());
            }
            public void Update()
            {
                for (var i = m_Elements.Count - 1; i >= 0; --i)
                {
                    m_Elements[i].BlockUpdate();
                }
            }

            /// <summary>
            /// Works the same way as the predicate field in BonusPanel: GetElementByID stores the
            /// id here for FindAtID before calling List.Find.
            /// </summary>
            int m_IDForFind;
            public ContainerElement GetElementByID(int id)
            {
                m_IDForFind = id;
                return m_Elements.Find(FindAtID);
            }
            bool FindAtID(ContainerElement c)
            {
                return m_IDForFind == c.ID;
            }

            public class ContainerElement
            {
                /// <summary>
                /// Закрыт, на экран выводится соответствующий спрайт
                /// </summary>
                public const int ELEMENT_BLOCKED = 1;
                /// <summary>
                /// Открыт, можно пользоваться
                /// </summary>
                public const int ELEMENT_OPENED = 2;
                /// <summary>
                /// На иконке появляется Таймер, прелоадер, счетчик или подсказка
                /// </summary>
                public const int ELEMENT_TIMER = 3;

                public BonusUIElement UIElement;
                /// <summary>
                /// 1 - Блоктруется
                /// 2 - Открыт
                /// 3 - Действующий таймер
                /// </summary>
                public int State;
                public int ID;

                /// <summary>
                /// Set by the caller. When it is null or returns false, BlockUpdate treats the
                /// element as opened, and when it returns true, as blocked.
                /// </summary>
                public Func<bool> Blocked;

                public ContainerElement SetUI(BonusUIElement ui)
                {
                    UIElement = ui;
                    return this;
                }
                public ContainerElement SetID(int id)
                {
                    ID = id;
                    return this;
                }
                public ContainerElement SetState(int state)
                {
                    State = state;
                    return this;
                }
                /// <summary>
                /// Clearing the block image here keeps the UI in line with the opened state set
                /// just before in AddElement.
                /// </summary>
                public ContainerElement ResetUI()
                {
                    UIElement.Block.enabled = false;
                    var empty = UIElement.Count.text = UIElement.Timer.text = string.Empty;
                    return this;
                }
                /// <summary>
                /// Derives the state from Blocked alone, so an element in ELEMENT_TIMER is moved to
                /// opened or blocked on the next update.
                /// </summary>
                public void BlockUpdate()
                {
                    int state = ELEMENT_OPENED;
                    if(Blocked != null)
                    {
                        if(Blocked())
                        {
                            state = ELEMENT_BLOCKED;
                        }
                    }
                    ChangeState(state);
                }
                public void TimerUpdate(string s)
                {
                    UIElement.Timer.text = s;
                }
                /// <summary>
                /// A count of zero or less shows empty text. For example, 3 shows "3".
                /// </summary>
                public void SetCount(int c)
                {
                    UIElement.Count.text = (c > 0) ? c.ToString() : string.Empty;
                }
                /// <summary>
                /// Does nothing when the state is unchanged. Otherwise the block image is shown
                /// only for ELEMENT_BLOCKED and hidden for every other state.
                /// </summary>
                public void ChangeState(int state)
                {
                    if (state == State) return;

                    UIElement.Block.enabled = (state == ELEMENT_BLOCKED);
                    State = state;
                }
            }
        }
        #endregion

    
    }
    #endregion

    #region BuyWindow
    [Serializable]
    public class BuyWindow
    {
        [SerializeField]
        UIPointerDownUpElements m_Buttons;

        #region Base
        [SerializeField]
        Image Frame;
        [SerializeField]
        Image Icon;
        [SerializeField]
        Text Header;
        [SerializeField]
        Text Description;
        [SerializeField]
        Text MoneyText;
        [SerializeField]
        Text AdsText;
        #endregion

        #region Additional

        [SerializeField]
        GameObject m_GameObject;
        [SerializeField]
        GameObject m_AdsButtonGO;
        [SerializeField]
        GameObject m_MoneyButtonGO;
        [SerializeField]
        GameObject m_CostPanel;
        [SerializeField]
        GameObject m_LowCostPanel;
        [SerializeField]
        Text m_LowCostPanelText;
        [SerializeField]
        Text m_MoneyButtonText;
        [SerializeField]
        Text m_AdsButtonText;
        [SerializeField]
        RectTransform m_AdsButton;
        [SerializeField]
        RectTransform m_AdsButtonRightPos;
        [SerializeField]
        RectTransform m_AdsButtonCenterPos;
        [SerializeField]
        TempLocalization m_Strings;
        [SerializeField]
        MonoWrapString m_NoCurrencyStr;
        [SerializeField]
        MonoWrapString m_BuyStr;
        [SerializeField]
        MonoWrapString m_AdsGetFor;
        [SerializeField]
        MonoWrapString m_AdsView;

        [SerializeField]
        Sprite m_SpriteMoneyButtonHaveMoney;
        [SerializeField]
        Sprite m_SpriteMoneyButtonNoMoney;

        [SerializeField]
        Color m_ColorMoneyTextHaveMoney;
        [SerializeField]
        Color m_ColorMoneyTextNoMoney;
        #endregion

        /// <summary>
        /// Events sent to the outer panel: ClickOnBack when the return button is released, and
        /// Activity whenever the window's visibility actually changes.
        /// </summary>
        public struct Args
        {
            public enum TypeEvent
            {
                None,
                ClickOnBack,
                Activity
            }
            public TypeEvent Type;
            public bool Activity;
        }
        public event Action<Args> Events;

        Action<int> m_Callback;

        void CallEvent(Args args)
        {
            if(Events != null)
            {
                Events(args);
            }
        }

        /// <summary>
        /// These are the ids AddButton assigned to the window's buttons, which are expected to be
        /// registered in this order.
        /// </summary>
        const int BUTTON_RETURN = 0;
        const int BUTTON_MONEY = 1;
        const int BUTTON_ADS = 2;
        public void Init()
        {
            m_Buttons.Callback += OnClick;
        }
        public void SetCallback(Action<int> act)
        {
            m_Callback = act;
        }
        /// <summary>
        /// The ads button is shown when IsAds or IsNoCurrency is set, and the money button only
        /// when IsMoney is set and ads is not. For example, IsMoney true and IsNoCurrency true show
        /// the ads button, not the money button.
        /// </summary>
        public void ShowWindow(BuyWindowParameters param)
        {
            Frame.color = param.FrameColor;
            Icon.sprite = param.Icon;
            Header.text = param.Name;
            Description.text = param.Description;
            var noCost = string.Empty;

            var noCurrency = param.IsNoCurrency;
            var ads = param.IsAds || noCurrency;
            var money = param.IsMoney;
            var instantBuy = money && !ads;

            m_AdsButtonGO.SetActive(ads);
            m_MoneyButtonGO.SetActive(instantBuy);
            m_CostPanel.SetActive(instantBuy);
            m_LowCostPanel.SetActive(ads);
            // Кнопка с ценой за деньги
            if (instantBuy)
            {
                MoneyText.text = param.Cost.ToString();
                m_MoneyButtonText.text = m_Strings.Get(noCurrency ? m_NoCurrencyStr : m_BuyStr);
                m_MoneyButtonText.color = noCurrency ? m_ColorMoneyTextNoMoney : m_ColorMoneyTextHaveMoney;
                // The money button stays visible but is clickable only when IsCanBuy is set.
                m_Buttons.ActiveClickable(BUTTON_MONEY, param.IsCanBuy);
                m_Buttons.SetTriggerSprite(BUTTON_MONEY, noCurrency ? m_SpriteMoneyButtonNoMoney : m_SpriteMoneyButtonHaveMoney);
            }
            // Кнопка с просмотром рекламы
            if (ads)
            {
                var watchTimes = string.Empty;
                // Если необходимо что-то посмотреть (не всегда выводит количество просмотров)
                if(param.CostAds > 0)
                {
                    // With CostAds 3 and WatchCount 1, the panel shows "1/3" and the button text
                    // ends with the remaining count 2, wrapped in an orange rich-text color tag.
                    m_LowCostPanelText.text = param.WatchCount + "/" + param.CostAds;
                    watchTimes = "<color=orange>";
                    var count = param.CostAds - param.WatchCount;
                    watchTimes += count.ToString();
                    watchTimes += "</color>";

                    var s = m_Strings.Get(m_AdsGetFor) + watchTimes;
                    // When StaticData.RUL is true, a fixed suffix is appended: one for exactly one
                    // remaining view and another for any other count. Otherwise the suffix comes
                    // from the m_AdsView string.
                    if (StaticData.RUL)
                    {
                        if (count == 1)
                        {
                            s += " ПРОСМОТР";
                        }
                        else
                        {
                            s += " ПРОСМОТРА";
                        }
                    }
                    else
                    {
                        s += m_Strings.Get(m_AdsView);
                    }
                    m_AdsButtonText.text = s;
                }
                else
                {
                    // With no view cost, the ads counter panel is hidden, and the ads button text
                    // is left unchanged.
                    m_LowCostPanel.gameObject.SetActive(false);
                }
            }
            ActiveWindow(true);
        }
        public void ShowWindow2(BuyWindowParameters param)
        {


        }

        /// <summary>
        /// Returns early when the window is already in the requested state, so Activity is raised
        /// only on a real change and before the object is toggled.
        /// </summary>
        public void ActiveWindow(bool state)
        {
            if (m_GameObject.activeSelf == state) return;
            CallEvent(new Args()
            {
                Type = Args.TypeEvent.Activity,
                Activity = state
            });
            m_GameObject.SetActive(state);
        }
        public void HideWindow()
        {
            ActiveWindow(false);
        }

        /// <summary>
        /// The return button raises ClickOnBack and then hides the window, which raises Activity
        /// false if the window was visible. Other buttons map to callback id 1 for money, 2 for ads
        /// and -1 for anything else. The callback is invoked even for -1.
        /// </summary>
        void OnClick (int id, bool state)
        {
            if (state) return;
            if(id == BUTTON_RETURN)
            {
                CallEvent(new Args()
                {
                    Type = Args.TypeEvent.ClickOnBack
                });
                HideWindow();
                return;
            }

            int callbackID = -1;
            if (id == BUTTON_MONEY)
            {
                callbackID = 1;
            }
            else if (id == BUTTON_ADS)
            {
                callbackID = 2;
            }

            if (m_Callback != null)
            {
                m_Callback(callbackID);
            }
        }
    
    }
    #endregion

    #region Set New Bonus
    /// <summary>
    /// Для того, чтобы непонятные методы изменения бонусного меню клали сюда всю информацию (по типу ниже)
    /// Визуальная часть должна совать всё обратно в структуру
    /// В проверочном методе работа будет только с данной структурой.
    /// </summary>
    public struct Args
    {
        public enum TypePanel
        {
            None,
            Main,
            BuyWindow
        }
        public enum EventType
        {
            None,
            Activity,
            ClickClose
        }

        public TypePanel Panel;
        public EventType Event;
        public bool Activity;
    }

    public void SetBonusCallback(Action<int> act)
    {
        m_BonusPanel.SetButtonAction(act);
    }
    /// <summary>
    /// Returns the BonusID that AddElement assigned into param. It is only meaningful if a
    /// container of that type existed and the element was created.
    /// </summary>
    public int AddBonusElement(BonusElementParameters param)
    {
        m_BonusPanel.AddElement(param);
        return param.BonusID;
    }
    public void AddContainer(BonusContainerParameters param)
    {
        m_BonusPanel.AddContainer(param);
    }
    public BonusPanel.Container.ContainerElement GetBonusElement(BonusElementParameters param)
    {
        return m_BonusPanel.GetContainerElement(param);
    }
    #endregion

    #region Lootbox Panel

    [SerializeField]
    LootBoxPanel m_LootBoxPanel;

    public void SetLootboxCallback(Action<int> act)
    {
        m_LootBoxPanel.SetButtonAction(act);
    }
    public int AddLootboxElement(LootboxElementParameters param)
    {
        m_LootBoxPanel.AddElement(param);
        return param.ID;
    }
    public void UpdateLootboxElement(LootboxElementParameters param)
    {
        m_LootBoxPanel.UpdateElement(param);
    }
    #endregion

    #region BonusPanel
    [SerializeField]
    BonusPanel m_BonusPanel;
    [SerializeField]
    BuyWindow m_BuyWindow;
    #endregion

    #region Override
    /// <summary>
    /// The window is hidden before the Events subscription, so this initial hide is not forwarded
    /// to the outer Events. base.Init runs last, after every part is wired.
    /// </summary>
    public override void Init()
    {
        m_BonusPanel.Init();
        m_LootBoxPanel.Init();
        m_BuyWindow.Init();
        HideBuyWindow();

        m_BuyWindow.Events += OnBuyWindowEvents;

        base.Init();
    }
    public void UpdateForAll()
    {
        m_BonusPanel.Update();
    }

    public void ShowBuyWindow(BuyWindowParameters param)
    {
        m_BuyWindow.ShowWindow(param);
    }
    public void HideBuyWindow()
    {
        m_BuyWindow.HideWindow();
    }
    public void SetBuyWindowCallback(Action<int> act)
    {
        m_BuyWindow.SetCallback(act);
    }
    public void ShowAttention(string msg)
    {

    }
    #endregion
    public void SetMoney(int value)
    {
        m_Money.Set(value);
    }
    /// <summary>
    /// Raises ClickClose before deactivating, so listeners receive the close event before the
    /// Activity change that follows from Active(false).
    /// </summary>
    public void OnClickClosePanel()
    {
        // метод вызывается из Unity
        CallEvent(new Args()
        {
            Panel = Args.TypePanel.Main,
            Event = Args.EventType.ClickClose
        });
        Active(false);
    }
}
