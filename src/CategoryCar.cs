/// <summary>
/// Категории машин (CarStaticData заводит одну категорию с ID 0).
/// </summary>
public enum CategoryCar
{
    Cars
}
