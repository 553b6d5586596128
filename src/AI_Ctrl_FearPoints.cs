/// <summary>
/// Accumulates a fear score for one NPC and, once it reaches a behavior-dependent limit, orders the
/// controller into the fear state with either a panic-run or a stop-and-scream task. DefaultModule
/// sets the limit and clears the one-shot flags in the controller's dict_FearPoints; PlusFearPoint
/// adds points per event, reading takeDamage and fearSomething set by callers beforehand. Events
/// with no dictionary entry, or whose flag is already set, add nothing.
/// </summary>
public class AI_Ctrl_FearPoints
{
    AI_Ctrl_TasksFearHandler handler;

    public int fearCurrentLevel;
    public int fearSomething;
    int fearMaxLVL;

    /// <summary>
    /// The inverse of the aggression limits: aggressive 100, neutral 50, cowardly 25, so a cowardly
    /// NPC is scared soonest.
    /// </summary>
    const int fearMaxLevelAgressive = 100;
    const int fearMaxLevelNeutral = 50;
    const int fearMaxLevelCowardly = 25;

    const int fearLowHP = 51;
    const int fearMassivePanic = 50;
    const int fearStealVehicle = 26;
    const int fearOnTarget = 26;

    public int takeDamage;

    #region Init
    /// <summary>
    /// Must run before DefaultModule, which reads handler.ctrl.
    /// </summary>
    public void InitModule(AI_Ctrl_TasksFearHandler set)
    {
        handler = set;
    }
    public void DefaultModule()
    {
        fearCurrentLevel = 0;
        switch (handler.ctrl.npc_main.npc_AI_Behavior)
        {
            case NPC_AI_MBehavior.Aggresive:
                fearMaxLVL = fearMaxLevelAgressive;
                break;
            case NPC_AI_MBehavior.Neutral:
                fearMaxLVL = fearMaxLevelNeutral;
                break;
            case NPC_AI_MBehavior.Cowardly:
                fearMaxLVL = fearMaxLevelCowardly;
                break;
        }

        foreach (AI_NPC_FearPoints pointName in System.Enum.GetValues(typeof(AI_NPC_FearPoints)))
        {
            if (handler.ctrl.dict_FearPoints.ContainsKey(pointName))
                handler.ctrl.dict_FearPoints[pointName] = false;
        }
    }
    #endregion Init

    /// <summary>
    /// start is only compared with Fear_Never, which blocks every event. Fear_TakeDamage,
    /// Fear_ShootsRandomPlus and Fear_Something never set their flag and so can repeat; the other
    /// cases count once until DefaultModule clears the flags.
    /// </summary>
    public void PlusFearPoint(AI_NPC_FearPoints fear, AI_NPC_FearPoints start)
    {
        if (start == AI_NPC_FearPoints.Fear_Never) return;
        if (handler == null)
            return;
        if (!handler.ctrl.dict_FearPoints.ContainsKey(fear))
            return;
        if (handler.ctrl.dict_FearPoints[fear])
            return;
        switch (fear)
        {
            case AI_NPC_FearPoints.Fear_TakeDamage:
                fearCurrentLevel += takeDamage / 2 + UnityEngine.Random.Range(0, 3);
                break;
            case AI_NPC_FearPoints.Fear_LowHP:
                // 51 alone exceeds the neutral (50) and cowardly (25) limits, so low health scares
                // those NPCs at once.
                fearCurrentLevel += fearLowHP;
                handler.ctrl.dict_FearPoints[fear] = true;
                break;
            case AI_NPC_FearPoints.Fear_MassivePanic:
                // Adds 50 plus 0 to 99, i.e. 50 to 149: this always reaches the neutral and
                // cowardly limits and reaches the aggressive limit of 100 when the roll is 50 or
                // more.
                fearCurrentLevel += fearMassivePanic + UnityEngine.Random.Range(0, fearMaxLevelAgressive);
                handler.ctrl.dict_FearPoints[fear] = true;
                break;
            case AI_NPC_FearPoints.Fear_OnTarget:
                fearCurrentLevel += fearOnTarget;
                handler.ctrl.dict_FearPoints[fear] = true;
                break;
            case AI_NPC_FearPoints.Fear_StealVehicle:
                fearCurrentLevel += fearStealVehicle + UnityEngine.Random.Range(0, 30);
                handler.ctrl.dict_FearPoints[fear] = true;
                break;
            case AI_NPC_FearPoints.Fear_ShootsRandomPlus:
                fearCurrentLevel += UnityEngine.Random.Range(0, 3);
                break;
            case AI_NPC_FearPoints.Fear_Something:
                fearCurrentLevel += fearSomething;
                break;
        }

        if (fearCurrentLevel >= fearMaxLVL)
        {
            // Стопоры на страх.
            if (handler.ctrl.currState == AI_NPC_States.FearState && handler.ctrl.currTask == 1) return; //стоп если уже скримит

            if (fear == AI_NPC_FearPoints.Fear_MassivePanic || fear == AI_NPC_FearPoints.Fear_OnTarget)
                handler.ctrl.NPC_Order(AI_NPC_States.FearState, 4, false); //PanicRun
            else
                handler.ctrl.NPC_Order(AI_NPC_States.FearState, 1, false); //StopAndScream

        }
    }
}
