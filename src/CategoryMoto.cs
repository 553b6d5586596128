/// <summary>
/// Категории мотоциклов (MotoStaticData заводит одну категорию с ID 0).
/// </summary>
public enum CategoryMoto
{
    CHOPPER
}
