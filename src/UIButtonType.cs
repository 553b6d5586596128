/// <summary>
/// Номера кнопок в UIPointerDownUpElements: NoButton/YesButton как iCancel/iAccept окон сообщений,
/// Fire - кнопка атаки в транспорте (ButtonAttack.Vehicle)
/// </summary>
public enum UIButtonType
{
    NoButton = 0,
    YesButton = 1,
    Fire = 2
}
