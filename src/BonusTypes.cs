/// <summary>
/// Bonuses of the bonus panel and the quick-access panel. The quick-access panel casts a button id
/// to this type, so the ids of its buttons are these values.
/// </summary>
public enum BonusTypes
{
    None,
    Money,
    ClearPolice,
    Ammo,
    FirstAidKit,
    ArmorKit,
    RepairKit,
    JetPack,
    QuadroBath,
    Apache,
    Helicopter,
    Parachute,
    FlyingCarpet,
    Tank,
    FireTruck,
    SportCar,
    MonsterTruck,
    CartWithExtinguisher,
    GunCar,
    Shotgun,
    SniperRifle,
    Rifle,
    Minigun,
    RocketLauncher,
    WTFGun
}
