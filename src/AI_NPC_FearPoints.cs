/// <summary>
/// Поводы для очков страха. Fear_Never как стартовое значение отключает страх, поэтому не 0.
/// </summary>
public enum AI_NPC_FearPoints
{
    Null,
    Fear_Never,
    Fear_TakeDamage,
    Fear_LowHP,
    Fear_MassivePanic,
    Fear_OnTarget,
    Fear_StealVehicle,
    Fear_Something,
    Fear_ShootsRandomPlus
}
