/// <summary>
/// Поводы для очков агрессии.
/// </summary>
public enum AI_NPC_AgroPoints
{
    Null,
    Agro_PushHim,
    Agro_Something,
    Agro_StealVenchile,
    Agro_TakeDMG,
    Agro_HearsShoot,
    Agro_FirstDMG
}
