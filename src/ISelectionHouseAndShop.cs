/// <summary>
/// Provides data categories and selects a Model by category and ID.
/// </summary>
public interface ISelectionHouseAndShop
{
    DataCategory[] GetDataCategories();

    Model SelectModel(int category,int id);
}
