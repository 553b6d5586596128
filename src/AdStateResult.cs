/// <summary>
/// Итог показа рекламы, который получает callback: Finish - досмотрена, Skip - пропущена,
/// Error - ошибка или нет сервиса рекламы, NoCan - показ сейчас заблокирован (пауза между
/// показами), NoLoad - реклама не загружена, NoShow - показ начат, итога ещё нет.
/// </summary>
public enum AdStateResult
{
    None,
    Finish,
    Skip,
    Error,
    NoCan,
    NoLoad,
    NoShow
}
