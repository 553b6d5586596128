// Категории одежды: значение - ID категории в ClothStaticData (костюмы 0, маски 1)
public enum ClothesSubTypes
{
    BODY,
    HEAD
}
