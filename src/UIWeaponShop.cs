/*
 * Runs a weapon shop panel. SetStore initializes the nested sections once, takes categories from
 * the selector and shows the first item of the first available category. Each item is fetched from
 * the store as a shop model: its weapon model fills the icon and ammo text and is rendered by the
 * preview camera into a RawImage, and its price fills the cost text. In the item area, buttons 0
 * and 1 step backward and forward through items, crossing into neighbouring categories with
 * wrap-around, and button 2 buys with money. The exit button reports id 0, which closes the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class UIWeaponShop : IPanelElementUI
{
    [SerializeField] private ItemArea             m_ItemArea;
    [SerializeField] private ModelView            m_ModelView;
    [SerializeField] private OtherObjects         m_Other;

    private IStore                                m_StoreControl;
    private ISelectionCategoryItems               m_SelectionCategory;
    private bool                                  m_IsInit;

    private UIDataCategoriesWindow CategoriesData = new UIDataCategoriesWindow();

    /// <summary>
    /// Base size of the preview render texture, which is created at twice this width: 2048 by 1024.
    /// </summary>
    private const int SizeRT = 1024;
    #region Data
    /// <summary>
    /// Cursor over CategoriesData: indexCategory picks the category and indexItem the entry in its
    /// Types array. ChangeItem moves them and SetCategory applies them.
    /// </summary>
    private int countItems = 0, countCategories = 0, indexCategory, indexItem;
    private DataCategory curCat;
    /// <summary>
    /// Shop model of the item on screen. TryBuy buys through it, so SetShopItem must have run at
    /// least once first.
    /// </summary>
    private IShopModel shopModel;

    #endregion

    [Serializable]
    class OtherObjects
    {
        [SerializeField] private Text                  m_Money;
        [SerializeField] private UIPointerDownUpElements  m_ExitButton;
        private Action<int>                               m_CallbackAction;
        public void Init() 
        {
            // Subscribes to money changes so the label follows the player's balance. It is called
            // once, from InnerInit.
            m_ExitButton.Callback += OnClickExit;
            PlayerController.I.ControlCurrency.ChangeMoney += OnChangeMoney;
        }
        public void SetActions(Action<int> action) { m_CallbackAction = action; }
        public void OnChangeMoney(int prev, int value) { OnChangeMoney(value); }
        public void OnChangeMoney(int value)
        {
            m_Money.text = value.ToString();
        }
        private void OnClickExit(int id, bool state)
        {
            // The callback fires on both press and release, and only the release (state false)
            // acts.
            if (state) return;
            if (m_CallbackAction != null)
                m_CallbackAction(0);
        }
    }

    [Serializable]
    class ItemArea
    {
        public UIPointerDownUpElements Buttons;
        public Text CostText, AmmoText;
        public Image ItemIcon;
        private SpriteData m_SpriteData;
        private Action<int> m_PressButtons;

        public void Init(SpriteData spriteData)
        {
            m_SpriteData = spriteData;
            Buttons.Callback += OnClick; 
        }

        public void SetCost(int cost) { CostText.text = cost.ToString(); }

        public void CanBuy(bool state)
        {
            // Button 2 is the buy button. While it cannot be clicked, the cost text drops to half
            // opacity.
            Buttons.ActiveClickable(2, state);
            Color prev = CostText.color;
            prev.a = state ? 1f : 0.5f;
            CostText.color = prev;
        }

        public void SetItem(Model item)
        {
            AmmoText.text = item.GetCount();
            ItemIcon.sprite = m_SpriteData.GetCategoryWeaponSprite(item.SUBTYPE);
        }
        public void SetActions(Action<int> action) { m_PressButtons = action; }
        private void OnClick(int id, bool state)
        {
            if (state) return;
            if (m_PressButtons != null)
                m_PressButtons(id);
        }
    }


    [Serializable]
    class ModelView
    {
        [SerializeField] private RawImage                         m_WeaponRender;
        private CameraViewModel m_CameraForViewMode;
        private GameObject                                        m_LastGO;
        /// <summary>
        /// Preview objects are keyed by model, so returning to a weapon reuses its GameObject
        /// instead of creating another one.
        /// </summary>
        private Dictionary<Model, GameObject> m_ModelsCache        = new Dictionary<Model, GameObject>(20);
        public void InitRenderTexture(CameraViewModel cam)
        {
            m_CameraForViewMode = cam;
            RenderTexture renderTexture = m_CameraForViewMode.RenderTexture;
            // A texture is created only when the camera has none, sized 2048 by 1024.
            if (renderTexture==null)
            {
                m_CameraForViewMode.SetRenderTexture(SizeRT * 2, SizeRT);
            }
            m_WeaponRender.texture = CameraViewModel.I.RenderTexture;
        }
        public void Set(Model item)
        {
            if (item == null) return;
            GameObject curGO;
            if (m_ModelsCache.TryGetValue(item, out curGO))
            {
                // A cached entry can be a destroyed Unity object, which compares equal to null. In
                // that case the object is recreated and the cache entry replaced.
                if (curGO == null)
                {
                    curGO = item.GetObject();
                    m_ModelsCache[item] = curGO;
                }
            }
            else
            {
                curGO = item.GetObject();
                m_ModelsCache.Add(item, curGO);
            }
            // Only one preview object stays active: the previous one is hidden before the camera
            // switches to the new one.
            if (m_LastGO != null)
                m_LastGO.SetActive(false);
            m_LastGO = curGO;
            if (!m_WeaponRender.gameObject.activeSelf)
                m_WeaponRender.gameObject.SetActive(true);
            m_CameraForViewMode.Set(curGO);
        }
    }

    public void SetStore(ISelectionCategoryItems selector, IStore control)
    {
        // Subsections subscribe to callbacks in InnerInit, so it runs only on the first SetStore
        // to avoid duplicate subscriptions.
        if (!m_IsInit)
            InnerInit();
        m_StoreControl = control;
        // Active(true) comes before SetData because SetCategory returns early unless isActive is
        // 1.
        Active(true);
        m_SelectionCategory = selector;
        SetData();
    }

    private void SetData()
    {
        countCategories = countItems = 0;
        CategoriesData.Categories = m_SelectionCategory.GetCategories();
        countCategories = CategoriesData.Categories.Length;
        // Only the first category flagged Available is opened. If none is, no item is shown and
        // only the money label is refreshed.
        for (int i = 0; i < CategoriesData.Categories.Length; i++)
            if (CategoriesData.Categories[i].Available)
            {
                SetCategory(i);
                break;
            }

        m_Other.OnChangeMoney(PlayerController.I.ControlCurrency.Money);
    }

    private void SetCategory(int indCateg, int indItem = 0)
    {
        // Rejects negative indexes and a category index past the end. The item index upper bound
        // is checked later, in SetShopItem.
        if (isActive != 1 || indCateg < 0 || indItem < 0 || indCateg >= CategoriesData.Categories.Length) return;
        indexCategory = indCateg;
        indexItem = indItem;
        curCat = CategoriesData.Categories[indexCategory];
        countItems = curCat.Types.Length;
        SetShopItem();
    }

    private void SetShopItem()
    {
        if (indexItem >= curCat.Types.Length) return;
        // The shop model is looked up by the category ID together with the item's ID and ADD_ID.
        shopModel = m_StoreControl.GetShopModel(curCat.ID, curCat.Types[indexItem].ID, curCat.Types[indexItem].ADD_ID);
        Model weapon = shopModel.GetModel;
        m_ItemArea.SetItem(weapon);
        m_ModelView.Set(weapon);
        var curency = shopModel.GetCurrency();
        StatusModelShop statusBuy = shopModel.GetStatus(curency);
        // The price shown is in the currency the shop model reports, while TryBuy always pays with
        // MONEY.
        m_ItemArea.SetCost(shopModel.GetPrice(curency));
    }

    private void InnerInit()
    {
        m_IsInit = true;
        m_ModelView.InitRenderTexture(CameraViewModel.I);
        m_ItemArea.Init(SpriteData.I);
        m_ItemArea.SetActions(OnClickInItemArea);
        m_Other.Init();
        m_Other.SetActions(OnClickInOther);
    }

    private void OnClickInOther(int id)
    {
        if (id == 0)
            Active(false);
    }
    private void OnClickInItemArea(int id)
    {
        if (id == 0 || id == 1)
            ChangeItem(id == 0 ? -1 : 1);
        else if (id == 2) TryBuy();
    }

    private void TryBuy()
    {
        // After a successful purchase the same item is redrawn, so the ammo text and price show
        // the new state.
        if (shopModel.Buy(CurrencyType.MONEY))
            SetShopItem();
    }

    private void ChangeItem(int direction)
    {
        indexItem += direction;
        // Stepping past either end moves to the neighbouring category, wrapping around. Example
        // with three categories: going back from item 0 of category 0 gives indexItem -1, so the
        // category becomes 2 and the item becomes that category's last index. Going forward past
        // the last item of category 2 gives category 0, item 0.
        if (indexItem < 0 || indexItem >= curCat.Types.Length)
        {
            indexCategory += direction;
            if (indexCategory < 0) indexCategory = countCategories - 1;
            else if (indexCategory >= CategoriesData.Categories.Length) indexCategory = 0;
            indexItem = indexItem < 0 ? indexItem = CategoriesData.Categories[indexCategory].Types.Length - 1 : 0;
        }
        SetCategory(indexCategory, indexItem);
    }
}
