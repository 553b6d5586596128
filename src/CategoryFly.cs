/// <summary>
/// Категории летающего транспорта (FlyStaticData заводит одну категорию с ID 0).
/// </summary>
public enum CategoryFly
{
    FlyVehicles
}
