/*
 * Plain data carriers for the shop and house window: one item, a list of categories, and each
 * category's name, ID, types and availability.
 */
using UnityEngine;

public class UIDataItemsWindow
{

    public Model Item;


    public UIDataItemsWindow() { }
}

public class UIDataCategoriesWindow
{
    public DataCategory[] Categories;

    public UIDataCategoriesWindow() { }
}

public class DataCategory
{
    public string Name;
    public int ID;
    public TypeData[] Types;
    public bool Available;

    public DataCategory() { }
}
