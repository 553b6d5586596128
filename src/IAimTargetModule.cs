/// <summary>
/// Модуль отображения цели прицеливания (полоса здоровья, прицел).
/// </summary>
public interface IAimTargetModule
{
    /// <summary>
    /// Цели больше нет.
    /// </summary>
    void Delete();

    /// <summary>
    /// Новая цель.
    /// </summary>
    void Set(TargetInfo info);

    /// <summary>
    /// Покадровое обновление.
    /// </summary>
    void Update();
}
