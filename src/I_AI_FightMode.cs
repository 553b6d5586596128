/// <summary>
/// AI fight mode that starts with a fight controller and can be exited.
/// </summary>
public interface I_AI_FightMode
{
    void StartFight(NPC_AI_FightController set);
    void ExitFight();
}
