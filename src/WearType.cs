/// <summary>
/// Виды слотов персонажа (CharacterSlots создаёт слот на каждое значение). Одежда кладётся в слоты
/// по ClothesSlotType (0, 1), оружие - по WeaponInfo.SlotType (5, у миниган 4), и WeaponInventory
/// очищает слоты 5 и 4, поэтому эти номера должны существовать.
/// </summary>
public enum WearType
{
    Skin = 0,
    Rent = 1,
    PremiumAnGift = 2,
    StarterPack = 4,
    Weapon = 5
}
