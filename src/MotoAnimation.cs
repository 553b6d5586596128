/// <summary>
/// Индексы анимаций мотоцикла; SIZE - их количество.
/// </summary>
public enum MotoAnimation
{
    SIT_DOWN_DRIVER,
    SIT_DRIVER,
    SIT_DOWN_PASS,
    SIT_PASS,
    FALL,
    DROP,
    SIZE
}
