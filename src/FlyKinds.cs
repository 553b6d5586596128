/// <summary>
/// Виды летающего транспорта. Значение - ID в FlyStaticData
/// (ControllerOfferEvents выдаёт вертолёт Apache по ID 4 и ванну по ID 1).
/// </summary>
public enum FlyKinds
{
    Jetpack,
    Bath,
    CivilHelicopter,
    Apache = 4
}
