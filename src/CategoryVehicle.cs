/// <summary>
/// Категория транспорта. Порядок важен: значение - индекс категории
/// (VehicleSpawnersController.RandomKey берёт CAR = 0 и MOTORCYCLE = 1),
/// а длина перечисления задаёт размер массивов по категориям.
/// </summary>
public enum CategoryVehicle
{
    CAR,
    MOTORCYCLE,
    FLY
}
