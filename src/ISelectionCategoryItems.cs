/// <summary>
/// Provides the array of DataCategory items for selection.
/// </summary>
public interface ISelectionCategoryItems
{
    DataCategory[] GetCategories();
}
