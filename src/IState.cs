/// <summary>
/// Интерфейс активного состояния, работает по принципу IDisposable,
/// Вызов start перед активным состоянием
/// Вызов exit перед его окончанием
/// </summary>
public interface IState:IFixedState
{
    /// <summary>
    /// Обновление состояния
    /// </summary>
    void UpdateState();
}
