/// <summary>
/// Состояние кнопки способности (приводится к byte).
/// </summary>
public enum AbilityInput : byte
{
    IDLE,
    ACTIVE
}
