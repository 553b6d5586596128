/*
 * Base for the house sections, adding an availability flag, a section type and status texts on top
 * of category selection. ControllerHouse reaches each section through IHouseElement.
 * CheckAvailable recomputes the flag from current contents, and StatusMessage reads statusMessage
 * as filled by subclasses.
 */
namespace House
{
    /// <summary>
    /// Generic suite for House controllers
    /// </summary>
    /// <typeparam name="T"> Category template</typeparam>
    /// <typeparam name="T2"> Item model</typeparam>
    public abstract class ControllerHouseElement<T, T2> : ControllerSelection<T, T2>, IHouseElement
        where T : TemplateCategory<T2>
        where T2 : Model, IHouseModel
    {
        #region Inspector
        public HouseElementType HouseType;
        /// <summary>
        /// Only 1 counts as available.
        /// </summary>
        public int Available;
        #endregion

        protected string[] statusMessage;

        #region IHouseElement
        public bool IsAvailable
        {
            get { return Available == 1; }
        }
        /// <summary>
        /// Unlike the shop version, there is no visibility filter. Every category and model is
        /// copied at the same index it has in the lists, with only ID and ADD_ID per model.
        /// </summary>
        public override DataCategory[] GetCategories()
        {
            int l_count = categories.Count;
            DataCategory[] cat = new DataCategory[l_count];
            for (int i = l_count - 1; i >= 0; i--)
            {
                T l_c = categories[i];
                DataCategory l_category = new DataCategory()
                {
                    Name = l_c.Name,
                    ID = l_c.ID,
                    Available = l_c.Available == 1
                };

                int count = l_c.Models.Count;
                l_category.Types = new TypeData[count];
                for (int j = count - 1; j >= 0; j--)
                {
                    l_category.Types[j] = new TypeData()
                    {
                        ID = l_c.Models[j].ID,
                        ADD_ID = l_c.Models[j].ADD_ID
                    };
                }

                cat[i] = l_category;
            }

            return cat;
        }

        public string Name { get; set; }
        public IHouseModel GetHouseModel(int category, int id, int add_ID)
        {
            return (IHouseModel)SelectItem(category, id, add_ID);
        }
        public string StatusMessage(StatusModelHouse status)
        {
            // Indexed by the integer value of StatusModelHouse, so statusMessage must already hold
            // enough entries.
            return statusMessage[(int)status];
        }
        public HouseElementType GetHouseType()
        {
            return HouseType;
        }
        #endregion

        /// <summary>
        /// Available becomes 1 as soon as any category has a model. With no categories, or only
        /// empty ones, it stays 0.
        /// </summary>
        protected void CheckAvailable()
        {
            Available = 0;
            for (int i = categories.Count - 1; i >= 0; i--)
            {
                if (categories[i].Models.Count > 0)
                {
                    Available = 1;
                    return;
                }
            }
        }
    }
}
