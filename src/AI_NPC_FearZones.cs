/// <summary>
/// Зоны вокруг опасности в состоянии страха.
/// </summary>
public enum AI_NPC_FearZones
{
    DangerZone,
    SafeZone
}
