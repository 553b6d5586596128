// Слот на персонаже; доп. слот костюма "new ClothesSlotType[1]" по умолчанию - голова
public enum ClothesSlotType
{
    HEAD,
    BODY
}
