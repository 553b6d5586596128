/// <summary>
/// Виды машин. Значение - ID машины в CarStaticData (Tank = 19, остальные с 21 по порядку).
/// </summary>
public enum CarsKinds
{
    Tank = 19,
    VanDeliver = 21,
    SUV,
    Passied,
    NotPolice,
    Lolvo,
    Lingo,
    HotRod,
    Caprise,
    SportCar,
    FBR,
    PoliceRetro,
    MonsterTrack,
    MilitaryJeep,
    FireEngine,
    Avenger
}
