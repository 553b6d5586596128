/*
 * Shared base for controllers that hold serialized categories, each with its own model list.
 * Models are looked up by category ID, model ID and ADD_ID. Subclasses decide how categories are
 * exposed through GetCategories.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Generic suite for controller with category selection
/// If need not, leave categories empty;
/// </summary>
/// <typeparam name="T"> Category template</typeparam>
/// <typeparam name="T2"> Item model</typeparam>
public abstract class ControllerSelection<T, T2> : MonoBehaviour, ISelectionCategoryItems
    where T : TemplateCategory<T2>
    where T2 : Model
{
    #region Inspector
    [SerializeField]
    protected List<T> categories;
    #endregion

    public abstract DataCategory[] GetCategories();

    #region ISelectionCategoryItems
    public List<T> GetCategoriesList()
    {
        return categories;
    }


    /// <summary>
    /// Takes a list index, not a category ID, and stores the state as given. The shown consumers
    /// treat only 1 as available.
    /// </summary>
    public void SetCategoryAvailable(int i, int state)
    {
        categories[i].Available = state;
    }

    /// <summary>
    /// Scans categories from last to first and searches only the first one whose ID matches, also
    /// from its last model. If nothing matches, it returns default(T2).
    /// </summary>
    public virtual T2 SelectItem(int category, int id, int add_ID = 0)
    {
        for (int i = categories.Count - 1; i >= 0; i--)
        {
            if (categories[i].ID == category)
            {
                T l_C = categories[i];
                
                for (int j = l_C.Models.Count - 1; j >= 0; j--)
                {
                    T2 l_M = l_C.Models[j];
                    if (l_M.ID == id && l_M.ADD_ID == add_ID)
                    {
                        return l_M;
                    }
                }

                break;
            }
        }

        return default(T2);
    }
    #endregion
}
