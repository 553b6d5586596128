/// <summary>
/// Зоны вокруг цели в состоянии свободы (приводятся к int).
/// </summary>
public enum AI_NPC_FreedomZones
{
    FreeSpace,
    PersonalSpace
}
