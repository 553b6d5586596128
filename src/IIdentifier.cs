/// <summary>
/// Идентификация элемента каталога: номер, номер категории и имена
/// </summary>
public interface IIdentifier
{
    /// <summary>
    /// Номер элемента (вид оружия, машины, костюма)
    /// </summary>
    int ID { get; }

    /// <summary>
    /// Номер категории, в которой лежит элемент
    /// </summary>
    int Type { get; }

    /// <summary>
    /// Имя ресурса (по нему строится путь префаба)
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Имя для показа игроку
    /// </summary>
    string DisplayName { get; }
}
