namespace PrilaVan
{
    /// <summary>
    /// Данные для проверки задания (SimpleWaypoint.Check): позиция, машина, цель и т.п.
    /// </summary>
    public interface IData
    {
    }
}
