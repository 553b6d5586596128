/*
 * Runs one window that browses either shop items or house items. SetStore or SetHouse first calls
 * SetTypeObject, which shows the matching header and buttons and points SetItem at SetShopItem or
 * SetHouseItem. Next, SetSelection loads categories from the selector, and SetData opens the first
 * available category. Category and prev/next clicks update indexCategory and indexItem and then
 * call SetItem, which asks the store or house controller for a model by category ID, type ID and
 * ADD_ID. It then fills the item panel, the 3D preview and the action buttons. Each click handler
 * acts on release, when status is false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using House;

public class UIShopAndHouse : IPanelElementUI
{
    #region WindowCategories

    [System.Serializable]
    public class WindowCategories
    {
        public UIShopContainer[] Categories;
        public UIPointerDownUpElements CategoryButtons;

        public TypeSwitchImage SwitchImg;
        public Sprite ActiveSprite;
        public Sprite DeactiveSprite;
        public Color ActiveColor;
        public Color DeactiveColor;

        public WindowCategories() { }

        /// <summary>
        /// Subscribes the window's handler to the category buttons and passes the shared styling to
        /// every container.
        /// </summary>
        public void Init(System.Action<int, bool> callback)
        {
            CategoryButtons.Callback += callback;

            for (int i = 0; i < Categories.Length; i++)
            {
                Categories[i].Init(SwitchImg, ActiveSprite, DeactiveSprite, ActiveColor, DeactiveColor);
            }
        }

        /// <summary>
        /// Containers beyond the category count are hidden. For example, with 5 containers and 3
        /// categories, the last 2 are hidden.
        /// </summary>
        public void Set(UIDataCategoriesWindow data)
        {
            int count = data.Categories.Length;

            for (int i = 0; i < Categories.Length; i++)
            {
                if (i < count)
                    Categories[i].Set(data.Categories[i]);
                else
                    Categories[i].Active(false);
            }
        }

        public void SetActiveCategory(int activeCategory)
        {
            // An out-of-range index leaves the current highlight unchanged.
            if (activeCategory < 0 || activeCategory >= Categories.Length)
                return;


            for (int i = 0; i < Categories.Length; i++)
            {
                Categories[i].SetActiveSprite(false);
            }

            Categories[activeCategory].SetActiveSprite(true);
        }
    }

    #endregion

    #region WindowItems

    [System.Serializable]
    public class WindowItems
    {
        public UIPointerDownUpElements PrevNextButtons;

        public ItemsInfo InfoItems;
        public PropertyItems Property;

        public Text Count;

        public WindowItems() { }

        public void Init(System.Action<int, bool> PrevNextCallback)
        {
            PrevNextButtons.Callback += PrevNextCallback;
        }


        public void Set(Model item, int ind, int count)
        {
            // Only Available == 1 counts as unlocked; any other value shows the lock icon.
            InfoItems.Set(item.DisplayName, item.Available == 1 ? false : true, item.GetCount());
            Property.Set(item.ViewStats());

            SetCount(ind, count);
        }

        public void SetCount(int current, int count)
        {
            // Не выводим текст, если элемент один
            if (count < 2)
            {
                Count.text = string.Empty;
                return;
            }

            // A zero-based index is shown one-based, so current 0 of 3 reads "1/3".
            Count.text = (current + 1) + "/" + count;
        }

        #region PropertyItems

        [System.Serializable]
        public class PropertyItems
        {
            [System.Serializable]
            public class PropertyStats
            {
                public Text Name;
                public Slider Slider;


                public void Set(Stats _stats)
                {
                    Name.text = _stats.Name;
                    Slider.value = _stats.Value;

                    Active(true);
                }

                public void Active(bool status)
                {
                    GameObject go = Slider.gameObject;
                    // The state is written only when it differs from the current one.
                    if (go.activeSelf != status)
                        go.SetActive(status);

                    if (Name.enabled != status)
                        Name.enabled = status;
                }

            }


            public PropertyStats[] stats;


            public PropertyItems() { }

            /// <summary>
            /// A null array leaves every slot as it was. Slots beyond the array, or whose stat has
            /// an empty name, are hidden.
            /// </summary>
            public void Set(Stats[] local_stats)
            {
                if (local_stats == null)
                    return;

                for (int i = 0; i < stats.Length; i++)
                {
                    if (i < local_stats.Length && !string.IsNullOrEmpty(local_stats[i].Name))
                        stats[i].Set(local_stats[i]);
                    else
                        stats[i].Active(false);
                }
            }
        }

        #endregion

        #region ItemsInfo

        [System.Serializable]
        public class ItemsInfo
        {
            public Text Name;

            public Image LockImg;
            public Image IconItem;
            public Text Count;

            public ItemsInfo() { }

            public void Set(string _name, bool isLock, string count = "")
            {
                Name.text = _name;

                // The icon is shown only when there is count text, so items without a count show
                // neither.
                IconItem.enabled = !string.IsNullOrEmpty(count);
                Count.text = count;

                LockImg.enabled = isLock;
            }
        }

        #endregion
    }
    #endregion

    #region ShopHeadLine

    [System.Serializable]
    public class ShopHeadLine
    {
        public GameObject HeadLinePanel;

        public UILabel Money;
        public UILabel Gems;

        public ShopHeadLine() { }

        public void Active(bool status)
        {
            if (HeadLinePanel.activeSelf != status)
                HeadLinePanel.SetActive(status);
        }

        public void SetMoney(int count)
        {
            Money.Set(count);
        }

        public void SetGems(int count)
        {
            Gems.Set(count);
        }
    }
    #endregion

    #region BuyButtons

    [System.Serializable]
    public class BuyButtons
    {
        [System.Serializable]
        public class BuyButton
        {
            public Text PriceText;
            public Image IconCurrency;
            public Text Message;

            /// <summary>
            /// The value -1 means unknown, so the first Active call always applies, whatever its
            /// argument.
            /// </summary>
            int isActive = -1;

            public BuyButton() { }

            public bool IsActive
            {
                get
                {
                    return isActive == 1;
                }
            }

            public void Active(bool status)
            {
                int s = status ? 1 : 0;
                // A repeated call with the same state does nothing, thanks to the cached flag.
                if (isActive == s)
                    return;

                PriceText.enabled = status;
                IconCurrency.enabled = status;
                Message.enabled = status;

                isActive = s;

            }

            /// <summary>
            /// When withIcon is true, the price and currency icon are shown; when false, only the
            /// message is shown. The button is marked active directly, so a later Active(true) is
            /// skipped.
            /// </summary>
            public void Set(string str, Sprite sprite, bool withIcon)
            {
                PriceText.enabled = withIcon;
                Message.enabled = !withIcon;
                IconCurrency.enabled = withIcon;

                if (withIcon)
                {
                    IconCurrency.sprite = sprite;
                    PriceText.text = str;
                }
                else
                {
                    Message.text = str;
                }

                isActive = 1;
            }
        }

        public BuyButton[] Buttons;
        public UIPointerDownUpElements BuyButtonsTrigger;

        public TypeSwitchImage SwitchImg;
        public Sprite ActiveSprite;
        public Sprite DeactiveSprite;
        public Color ActiveColor;
        public Color DeactiveColor;

        private System.Action<int> callback;

        public BuyButtons() { }

        public void Init(System.Action<int> call)
        {
            callback = call; 
            BuyButtonsTrigger.Callback += OnClickButtonTrigger; 
        }

        void OnClickButtonTrigger(int id, bool status)
        {
            // The purchase fires on release, passing the pressed button's index as the currency.
            if(!status)
            {
                if (callback != null)
                    callback(id);
            }
        }

        /// <summary>
        /// First every button is hidden and made unclickable, then only Buttons[id] is shown.
        /// Because id is the currency cast to int, the Buttons order must match the CurrencyType
        /// values. The active argument picks the sprite and color and sets whether the button can
        /// be clicked.
        /// </summary>
        public void Set(int id, string str, bool active, bool withIcon, Sprite sprite)
        {
            for (int i = 0; i < Buttons.Length; i++)
            {
                Buttons[i].Active(false);
                BuyButtonsTrigger.ShowVisual(i, false);
                BuyButtonsTrigger.ActiveClickable(i, false);
            }

            Buttons[id].Active(true);
            Buttons[id].Set(str, sprite, withIcon);
            BuyButtonsTrigger.ShowVisual(id, true);


            if (SwitchImg == TypeSwitchImage.Sprite || SwitchImg == TypeSwitchImage.SpriteAndColor)
                BuyButtonsTrigger.SetTriggerSprite(id, active ? ActiveSprite : DeactiveSprite);

            if (SwitchImg == TypeSwitchImage.Color || SwitchImg == TypeSwitchImage.SpriteAndColor)
                BuyButtonsTrigger.SetColorTriggerSprite(id, active ? ActiveColor : DeactiveColor);


            BuyButtonsTrigger.ActiveClickable(id, active);
        }

        public void Active(bool status)
        {
            // Only trigger element 0 has its visual toggled here, while every button's text and
            // icon are toggled.
            BuyButtonsTrigger.ShowVisual(0, status);

            for (int i = 0; i < Buttons.Length; i++)
            {
                Buttons[i].Active(status);
            }
        }
    }

    #endregion

    #region HouseHeadLine

    [System.Serializable]
    public class HouseHeadLine
    {
        public GameObject HeadLinePanel;

        public Text[] Names;
        public UIPointerDownUpElements Buttons;

        public TypeSwitchImage SwitchImg;
        public Sprite ActiveSprite;
        public Sprite DeactiveSprite;
        public Color ActiveColor;
        public Color DeactiveColor;

        private System.Action<int> callback;

        public HouseHeadLine() { }

        public void Init(System.Action<int> call, string[] names)
        {
            Buttons.Callback += OnClickButtons;

            // Names beyond the given array keep their existing label text.
            for (int i = 0; i < Names.Length; i++)
            {
                if (i < names.Length)
                    Names[i].text = names[i];
            }

            callback = call;
        }

        void OnClickButtons(int id, bool status)
        {
            if (!status)
            {
                if (callback != null)
                    callback(id);
            }
        }

        public void Active(bool status)
        {
            if (HeadLinePanel.activeSelf != status)
                HeadLinePanel.SetActive(status);
        }

        /// <summary>
        /// Every header button is reset to the inactive look, then only the button at id is
        /// highlighted.
        /// </summary>
        public void Set(int id)
        {
            if (SwitchImg == TypeSwitchImage.Sprite || SwitchImg == TypeSwitchImage.SpriteAndColor)
            {
                Buttons.SetAllTriggerSprite(DeactiveSprite);
                Buttons.SetTriggerSprite(id, ActiveSprite);
            }

            if (SwitchImg == TypeSwitchImage.Color || SwitchImg == TypeSwitchImage.SpriteAndColor)
            {
                Buttons.SetAllColorTriggerSprite(DeactiveColor);
                Buttons.SetColorTriggerSprite(id, ActiveColor);
            }
        }
    }

    #endregion

    #region HouseButtons

    [System.Serializable]
    public class HouseButtons
    {
        public Text Message;
        public UIPointerDownUpElements ButtonTrigger;

        public TypeSwitchImage SwitchImg;
        public Sprite ActiveSprite;
        public Sprite DeactiveSprite;
        public Color ActiveColor;
        public Color DeactiveColor;

        private System.Action callback;

        public HouseButtons() { }

        public void Init(System.Action call)
        {
            callback = call;
            ButtonTrigger.Callback += OnClickButtonTrigger;
        }

        void OnClickButtonTrigger(int id, bool status)
        {
            if (!status)
            {
                if (callback != null)
                    callback();
            }
        }

        /// <summary>
        /// Only trigger element 0 is styled and made clickable, according to active.
        /// </summary>
        public void Set(string str, bool active)
        {
            Message.text = str;

            if (SwitchImg == TypeSwitchImage.Sprite || SwitchImg == TypeSwitchImage.SpriteAndColor)
                ButtonTrigger.SetTriggerSprite(0, active ? ActiveSprite : DeactiveSprite);

            if (SwitchImg == TypeSwitchImage.Color || SwitchImg == TypeSwitchImage.SpriteAndColor)
                ButtonTrigger.SetColorTriggerSprite(0, active ? ActiveColor : DeactiveColor);

            ButtonTrigger.ActiveClickable(0, active);
        }

        public void Active(bool status)
        {
            ButtonTrigger.ShowVisual(0, status);
            Message.enabled = status;
        }
    }

    #endregion

    #region ViewModel

    [System.Serializable]
    public class ViewModel
    {
        /// <summary>
        /// Pairs a cached preview object with its model.
        /// </summary>
        class InnerCacheItem
        {
            public GameObject GO;
            public Model Model;
        }


        public RawImage Img;

        /// <summary>
        /// SizeRT is used only when the preview camera has no render texture yet; it creates a
        /// square texture with a 24-bit depth buffer.
        /// </summary>
        public int SizeRT = 256;
        const int cacheCount = 20;
        /// <summary>
        /// Each cached object is destroyed after a random delay between beginDestroy and endDestroy
        /// seconds, 5 to 15.
        /// </summary>
        const float beginDestroy = 5;
        const float endDestroy = 15;


        RenderTexture rt;


        /// <summary>
        /// Caches one preview object per model, so reselecting an item reuses its object instead of
        /// building it again.
        /// </summary>
        Dictionary<Model, GameObject> models = new Dictionary<Model, GameObject>(cacheCount);

        GameObject lastGO;


        public void Init()
        {
            RenderTexture rTex = CameraViewModel.I.RenderTexture;

            if (rTex == null)
            {
                CameraViewModel.I.SetRenderTexture(SizeRT, SizeRT, 24);
            }

            Img.texture = CameraViewModel.I.RenderTexture;
        }

        public void Set(Model item)
        {
            if (item == null)
                return;

            GameObject go;

            // A cached entry whose object has since been destroyed reads as null, so the object is
            // rebuilt and the entry replaced.
            if (!models.TryGetValue(item, out go))
            {
                go = item.GetObject();
                models.Add(item, go);
            }
            else
            {
                if (go == null)
                {
                    go = item.GetObject();
                    models[item] = go;
                }
            }

            // The previous preview is hidden before the new object is given to the camera.
            if (lastGO != null)
                lastGO.SetActive(false);

            lastGO = go;

            CameraViewModel.I.Set(go);
        }

        /// <summary>
        /// Entries stay in the dictionary after destruction is scheduled, so once they are
        /// destroyed, Set rebuilds them through its null check.
        /// </summary>
        void DeferredClear()
        {
            if (models.Count == 0)
                return;

            foreach (var item in models.Values)
            {
                DeferredReleaseObjects.I.DeferredDestroy(item, Random.Range(beginDestroy, endDestroy));
            }
        }

        /// <summary>
        /// Reopening before the delays expire shows the last preview again and cancels every
        /// pending destruction.
        /// </summary>
        void StopClear()
        {
            if (models.Count == 0)
                return;

            if (lastGO != null)
                lastGO.SetActive(true);

            foreach (var item in models.Values)
            {
                DeferredReleaseObjects.I.StopDestroy(item);
            }
        }

        public void Clear()
        {
            if (lastGO != null)
                lastGO.SetActive(false);

            DeferredClear();
        }

        public void Active(bool state)
        {
            // The camera is toggled only when CameraViewModel.Can is true. The cache is still
            // restored or scheduled either way.
            if (CameraViewModel.Can)
                CameraViewModel.I.Active(state);

            if (state)
                StopClear();
            else
                Clear();
        }
    }

    #endregion

    public WindowItems Items;
    public WindowCategories Categories;

    private System.Action SetItem; // магический делегат, который сам выбирает, как выводить айтем: из магазина или из дома


    // контейнер обрабатывает эту информацию
    ISelectionCategoryItems cntr; // полученный контейенр в окне
    int indexCategory = 0; // текущая выбранная категория окна
    /// <summary>
    /// Index into curCat.Types for the item on display.
    /// </summary>
    int indexItem;
    int countCategories = 0;
    int countItems = 0;
    DataCategory curCat;

    UIDataCategoriesWindow CategoriesData = new UIDataCategoriesWindow();



    #region UI фрейма

    public ShopHeadLine ShopHead;
    public BuyButtons ButtonsStore;
    IStore storeCntrl;
    IShopModel shopModel;

    public HouseHeadLine HouseHead;
    public HouseButtons ButtonsHouse;
    IHouseElement houseCntrl;
    IHouseModel houseModel;

    #region ViewModel

    public ViewModel ModelView;

    #endregion

    #endregion


    #region ManageInOnClick

    void OnClickNextPrevButton(int id, bool status)
    {
        // если кнопка в неактивном состоянии
        if (status)
            return;

        // если нет категорий, то не зашикливать
        if (countCategories == 0 || countItems == 0)
            return;

        // Button id 1 moves by +1 and id 0 moves by -1. Stepping below 0 wraps to the last type,
        // and reaching Types.Length wraps to 0.
        indexItem += id + id - 1;

        // за ноль
        if (indexItem < 0)
            indexItem = curCat.Types.Length - 1;

        else if (indexItem == curCat.Types.Length)
            indexItem = 0;

        SetItem();
    }

    void OnClickCategoryButtons(int id, bool status)
    {
        if (status)
            return;

        // Out-of-range category ids are ignored.
        if (id < 0 || id >= CategoriesData.Categories.Length)
            return;

        SetCategory(id);
    }

    /// <summary>
    /// Activates the panel, stores the selector, then loads its categories and opens the first
    /// available one.
    /// </summary>
    public void SetSelection(ISelectionCategoryItems control)
    {
        Active(true);
        cntr = control;
        SetData(); // установить данные для внутреннего контроллера
    }

    public void SetCategory(int indCateg, int indItem = 0)
    {
        // Nothing happens unless the panel's isActive flag equals 1.
        if (isActive != 1)
            return;

        if (indCateg < 0 || indItem < 0)
            return;
        if (indCateg >= CategoriesData.Categories.Length)
            return;

        indexCategory = indCateg;
        // indItem is not checked against Types.Length here; SetShopItem and SetHouseItem return
        // early when it is out of range.
        indexItem = indItem;

        curCat = CategoriesData.Categories[indexCategory];
        countItems = curCat.Types.Length;

        Categories.SetActiveCategory(indexCategory);

        SetItem();
    }

    void OnClickBuyButton(int currencyType)
    {
        // After a successful purchase the item is redrawn to show its new status. If a gem item
        // cannot be bought for lack of gems, ActiveGemsPanel is raised instead.
        if(shopModel.Buy((CurrencyType)currencyType))
        {
            SetShopItem();
        }
        else
        {
            if(shopModel.GetCurrency() == CurrencyType.GEMS &&
                shopModel.GetStatus(CurrencyType.GEMS) == StatusModelShop.NoCanBuyForCurrency)
            {
                if (ActiveGemsPanel != null)
                    ActiveGemsPanel();
            }
        }
    }

    public event System.Action ActiveGemsPanel;

    #endregion


    #region ManageSelection

    public void SetStore(ISelectionCategoryItems selector, IStore control)
    {
        storeCntrl = control;

        SetTypeObject(MyObjectType.SHOP);

        // Unsubscribing before subscribing keeps exactly one subscription per handler across
        // repeated SetStore calls.
        PlayerController.I.ControlCurrency.ChangeMoney -= OnChangeMoney;
        PlayerController.I.ControlCurrency.ChangeGems -= OnChangeGems;

        PlayerController.I.ControlCurrency.ChangeMoney += OnChangeMoney;
        PlayerController.I.ControlCurrency.ChangeGems += OnChangeGems;


        // The handlers are called with the current values so the header shows the balances at
        // once.
        int currValue = PlayerController.I.ControlCurrency.Money;
        OnChangeMoney(currValue, currValue);

        currValue = PlayerController.I.ControlCurrency.Gems;
        OnChangeGems(currValue, currValue);

        SetSelection(selector);
    }

    void SetShopItem()
    {
        if (indexItem >= curCat.Types.Length)
            return;

        // Every call fetches a fresh model from the store controller, keyed by category ID, type
        // ID and ADD_ID.
        shopModel = storeCntrl.GetShopModel(curCat.ID, curCat.Types[indexItem].ID, curCat.Types[indexItem].ADD_ID);

        var item = shopModel.GetModel;

        Items.Set(item, indexItem, curCat.Types.Length);
        ModelView.Set(item);

        CurrencyType currency = shopModel.GetCurrency();
        StatusModelShop sms = shopModel.GetStatus(currency);

        // CanBuy and NoCanBuyForCurrency show the price with the currency icon; other statuses
        // show the store's status message.
        bool withIcon = sms == StatusModelShop.CanBuy || sms == StatusModelShop.NoCanBuyForCurrency;

        string str = withIcon ? shopModel.GetPrice(currency).ToString() : storeCntrl.StatusMessage(sms);

        // The button stays clickable for a gem item the player cannot afford, so a click reaches
        // OnClickBuyButton and opens the gems panel. A money item in the same status is not
        // clickable.
        ButtonsStore.Set((int)currency, str, sms == StatusModelShop.CanBuy || (currency == CurrencyType.GEMS && sms == StatusModelShop.NoCanBuyForCurrency), withIcon, (currency == CurrencyType.MONEY) ? SpriteData.I.Money : SpriteData.I.Gems);
    }

    void OnChangeMoney(int prev, int count)
    {
        ShopHead.SetMoney(count);
    }

    void OnChangeGems(int prev, int count)
    {
        ShopHead.SetGems(count);
    }



    void OnClickHouseButton()
    {
        // Select receives whether the item can be used; the window is redrawn only when Select
        // returns true and the window is still active.
        bool state = houseModel.Select(houseModel.GetStatus() == StatusModelHouse.CanUse);

        // взятая из гаража машина закрывает окно: обновлять нечего
        if (state && IsActive)
        {
            SetHouseItem();
        }
    }


    public void SetHouse(ISelectionCategoryItems selector, IHouseElement control)
    {
        houseCntrl = control;

        SetTypeObject(MyObjectType.HOUSE);

        // The header highlights the button whose index equals the house type.
        HouseHead.Set((int)(control.GetHouseType()));

        SetSelection(selector);
    }

    void SetHouseItem()
    {
        if (indexItem >= curCat.Types.Length)
            return;

        houseModel = houseCntrl.GetHouseModel(curCat.ID, curCat.Types[indexItem].ID, curCat.Types[indexItem].ADD_ID);

        var item = houseModel.GetModel;

        Items.Set(item, indexItem, curCat.Types.Length);
        ModelView.Set(item);

        StatusModelHouse status = houseModel.GetStatus();

        // The message comes from the house status, and clickability comes from the model's
        // CanSelect.
        ButtonsHouse.Set(houseCntrl.StatusMessage(status), houseModel.CanSelect(status == StatusModelHouse.CanUse));
    }

    #endregion


    #region MonoBeh

    void Awake()
    {
        // Each button group is wired once here; their handlers then route clicks back into this
        // window.
        Items.Init(OnClickNextPrevButton);
        Categories.Init(OnClickCategoryButtons);

        ButtonsStore.Init(OnClickBuyButton);

        ButtonsHouse.Init(OnClickHouseButton);
    }

    private void OnEnable()
    {
        ModelView.Active(true);
    }

    private void OnDisable()
    {
        ModelView.Active(false);

        // Unsubscribing is skipped when no PlayerController is available. The preview is still
        // released before that check.
        if (!PlayerController.Can)
            return;

        PlayerController.I.ControlCurrency.ChangeMoney -= OnChangeMoney;
        PlayerController.I.ControlCurrency.ChangeGems -= OnChangeGems;
    }

    #endregion

    #region Heap

    void SetData()
    {
        // Counts are reset so navigation clicks do nothing until the new categories are loaded.
        countCategories = countItems = 0;

        ModelView.Init();

        CategoriesData.Categories = cntr.GetCategories();
        countCategories = CategoriesData.Categories.Length;
        Categories.Set(CategoriesData);

        // This is overwritten below: the preview image ends up enabled only if some category is
        // available.
        ModelView.Img.enabled = countCategories > 0;

        bool isActive = false;

        // The first available category is opened at item 0; locked categories are skipped.
        for (int i = 0; i < CategoriesData.Categories.Length; i++)
        {
            if (CategoriesData.Categories[i].Available)
            {
                SetCategory(i, 0);
                isActive = true;
                break;
            }
        }


        ModelView.Img.enabled = isActive;
    }

    void SetTypeObject(MyObjectType type)
    {
        ButtonsHouse.Active(type == MyObjectType.HOUSE);
        ButtonsStore.Active(type == MyObjectType.SHOP);

        HouseHead.Active(type == MyObjectType.HOUSE);
        ShopHead.Active(type == MyObjectType.SHOP);


        // A type other than SHOP or HOUSE leaves SetItem as it was.
        if (type == MyObjectType.SHOP)
            SetItem = SetShopItem;

        if (type == MyObjectType.HOUSE)
            SetItem = SetHouseItem;
    }

    #endregion
}
