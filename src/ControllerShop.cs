/*
 * Base for shop controllers. It builds the visible catalogue, acts as both the building the player
 * enters and the store the UI buys from, and maps purchase status to text. Unity's Start
 * initializes every category first and then calls the subclass Init. The subclasses shown set
 * Type, WelcomeMessage and statusMessage there, and Icon and StatusMessage read those values.
 * ActiveByID records the entered ID, hands this object to UI as building and store, and then
 * raises Enter with that ID.
 */
using System;
using UnityEngine;

/// <summary>
/// Generic suite for controllers of shops. 
/// Can work bothway: with and without categories.
/// "Without" means that the selection by category is not used - all items are available with single call;
/// For example - VehiclesController
/// </summary>
/// <typeparam name="T">Category template</typeparam>
/// <typeparam name="T2">Item model</typeparam>

public abstract class ControllerShop<T, T2> : ControllerSelection<T, T2>, IBuildingInteractive, IStore
    where T : TemplateCategory<T2>
    where T2 : Model, IShopModel
{
    #region Inspector
    public UIShopAndHouse UI;
    #endregion

    #region Events
    public event Action<int> Enter;
    #endregion

    public ShopType Type { get; set; }

    /// <summary>
    /// StatusMessage indexes this by the integer value of StatusModelShop, so it needs an entry for
    /// each status value used.
    /// </summary>
    protected string[] statusMessage;

    protected int currentID;

    #region IBuildingInteractive
    public Sprite Icon
    {
        get { return MonoSingleton<SpriteData>.I.GetShopSprite(Type); }
    }
    #endregion
    #region ControllerSelection
    /// <summary>
    /// Works in two passes. The first counts categories with Visible == 1 to size the array. The
    /// second walks backwards and fills the array from its end, which drops hidden categories and
    /// keeps list order. For visibilities [1, 0, 1], l_count is 2, index 2 goes to cat[1] and index
    /// 0 to cat[0].
    /// </summary>
    public override DataCategory[] GetCategories()
    {
        int l_count = 0;
        for (int i = categories.Count - 1; i >= 0; i--)
        {
            if (categories[i].Visible == 1)
            {
                l_count++;
            }
        }

        DataCategory[] cat = new DataCategory[l_count];

        int iter = categories.Count - 1;
        int d_ID = l_count - 1;
        while (iter >= 0)
        {
            T l_c = categories[iter];
            if (l_c.Visible != 1)
            {
                iter--;
                continue;
            }

            DataCategory l_category = new DataCategory()
            {
                Name = l_c.Name,
                ID = l_c.ID,
                Available = l_c.Available == 1
            };

            // Models get the same count-then-fill-from-the-end treatment. Each Types array holds
            // only visible models, in their original order, with only ID and ADD_ID copied.
            int count = 0;
            System.Collections.Generic.List<T2> models = l_c.Models;
            int local_count = models.Count - 1;

            for (int j = local_count; j >= 0; j--)
            {
                if (models[j].Visible == 1)
                {
                    count++;
                }
            }


            l_category.Types = new TypeData[count];

            int m_iter = local_count;
            int m_d_ID = count - 1;
            T2 m_c;
            while (m_iter >= 0)
            {
                m_c = models[m_iter];
                if (m_c.Visible != 1)
                {
                    m_iter--;
                    continue;
                }

                l_category.Types[m_d_ID--] = new TypeData()
                {
                    ID = m_c.ID,
                    ADD_ID = m_c.ADD_ID
                };
                m_iter--;
            }

            cat[d_ID--] = l_category;
            iter--;
        }

        return cat;
    }
    #endregion

    #region IBuildingInteractive
    public string WelcomeMessage { get; set; }

    /// <summary>
    /// UI is called only when assigned, and Enter fires after the UI has received the store.
    /// </summary>
    public virtual void ActiveByID(int ID)
    {
        currentID = ID;

        if (UI != null)
        {
            UI.SetStore(this, this);
        }

        if (Enter != null)
        {
            Enter(currentID);
        }
    }
    #endregion

    #region IStore
    /// <summary>
    /// A miss in SelectItem yields default(T2) and so null here.
    /// </summary>
    public IShopModel GetShopModel(int category, int id, int add_ID)
    {
        return (IShopModel)SelectItem(category, id, add_ID);
    }

    public string StatusMessage(StatusModelShop status)
    {
        return statusMessage[(int)status];
    }
    #endregion

    /// <summary>
    /// Categories run their Init before the subclass Init, so data they resolve is already in
    /// place.
    /// </summary>
    private void Start()
    {
        for (int i = categories.Count - 1; i >= 0; i--)
        {
            categories[i].Init();
        }

        Init();
    }

    protected abstract void Init();
}
