/// <summary>
/// Тип оружия NPC: ближний бой или стрельба.
/// </summary>
public enum AI_EquipmentType
{
    MeleeWeap,
    RangeWeap
}
