/// <summary>
/// Команды привязки: REMOVE отвязывает (0), ADD привязывает (1); совпадают с BindBase.UNBIND и BindBase.BIND
/// </summary>
public enum BindState
{
    REMOVE = 0,
    ADD = 1
}
