/*
 * Identity of a catalogue entry (weapon, vehicle, costume, their categories and shop models):
 * ID is the item's own number (its kind), Type the number of the category it belongs to, which
 * TemplateData writes into its items. IType/ISubType read the same pair as TYPE (the kind, = ID)
 * and SUBTYPE (the category, = Type). Name is the resource name that prefab paths are built
 * from; DisplayName is what the player sees and falls back to Name when it was never set.
 * Check compares the pair (category first); Clone copies another entry's identity into this one.
 */
using System;

[Serializable]
public class IdentifierClass : IIdentifier, IType, ISubType
{
    /// <summary>
    /// Номер элемента
    /// </summary>
    public int ID;

    /// <summary>
    /// Номер категории элемента
    /// </summary>
    public int Type;

    /// <summary>
    /// Имя ресурса
    /// </summary>
    public string Name;

    private string m_DisplayName;

    public IdentifierClass()
    {
    }

    public IdentifierClass(int id, int type, string name)
    {
        ID = id;
        Type = type;
        Name = name;
    }

    /// <summary>
    /// Имя для показа; пока не задано, совпадает с Name
    /// </summary>
    public string DisplayName
    {
        get { return string.IsNullOrEmpty(m_DisplayName) ? Name : m_DisplayName; }
        set { m_DisplayName = value; }
    }

    /// <summary>
    /// Вид элемента (то же, что ID)
    /// </summary>
    public int TYPE { get { return ID; } }

    /// <summary>
    /// Категория элемента (то же, что Type)
    /// </summary>
    public int SUBTYPE { get { return Type; } }

    int IIdentifier.ID { get { return ID; } }
    int IIdentifier.Type { get { return Type; } }
    string IIdentifier.Name { get { return Name; } }

    /// <summary>
    /// Совпадают ли категория и номер: Check((int)CategoryVehicle.CAR, (int)CarsKinds.Tank)
    /// </summary>
    public bool Check(int type, int id)
    {
        return Type == type && ID == id;
    }

    /// <summary>
    /// Копирует идентификацию src (ID, Type, Name, DisplayName) в этот объект; null не меняет ничего
    /// </summary>
    public void Clone(IdentifierClass src)
    {
        if (src == null || ReferenceEquals(src, this)) return;
        ID = src.ID;
        Type = src.Type;
        Name = src.Name;
        m_DisplayName = src.m_DisplayName;
    }
}
