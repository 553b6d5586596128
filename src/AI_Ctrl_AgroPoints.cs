/*
 * Accumulates an integer aggression score for one NPC and, once it reaches a limit chosen by the
 * NPC's behavior type, orders the controller into the fighting state. DefaultModule must run
 * before scoring, because it sets the limit and clears the one-shot flags kept in the controller's
 * dict_AgroPoints. PlusAgroPoint then adds points per event, reading takeDamage and agroSomething,
 * which callers set beforehand. Only NPCs whose controller reports a weapon gain aggression.
 */
using UnityEngine;

public class AI_Ctrl_AgroPoints
{
    AI_Ctrl_TasksFightHandler handler;

    public int agroCurrentLevel;
    public int agroSomething;
    /// <summary>
    /// Limit picked in DefaultModule; it is 0 until DefaultModule runs, and a 0 limit is met by any
    /// score.
    /// </summary>
    int agroMaxLVL;

    /// <summary>
    /// A lower limit means a quicker fight: aggressive 25, neutral 35, cowardly 100.
    /// </summary>
    const int agroMaxLevelAgressive = 25;
    const int agroMaxLevelNeutral = 35;
    const int agroMaxLevelCowardly = 100;

    const int agroStealVenchile = 26;
    const int agroPushHim = 5;
    const int agroFirstDMG = 15;

    public int takeDamage;

    #region Init
    public AI_Ctrl_AgroPoints(AI_Ctrl_TasksFightHandler set)
    {
        handler = set;
    }

    /// <summary>
    /// Resets the score and picks the limit from the behavior; a behavior matching none of the
    /// three cases keeps the previous limit. Only flags whose keys already exist in the dictionary
    /// are cleared, and no keys are added.
    /// </summary>
    public void DefaultModule()
    {
        agroCurrentLevel = 0;
        switch (handler.ctrl.npc_main.npc_AI_Behavior)
        {
            case NPC_AI_MBehavior.Aggresive:
                agroMaxLVL = agroMaxLevelAgressive;
                break;
            case NPC_AI_MBehavior.Neutral:
                agroMaxLVL = agroMaxLevelNeutral;
                break;
            case NPC_AI_MBehavior.Cowardly:
                agroMaxLVL = agroMaxLevelCowardly;
                break;
        }

        foreach (AI_NPC_AgroPoints pointName in System.Enum.GetValues(typeof(AI_NPC_AgroPoints)))
        {
            if(handler.ctrl.dict_AgroPoints.ContainsKey(pointName))
                handler.ctrl.dict_AgroPoints[pointName] = false;
        }
    }
    #endregion Init

    public void PlusAgroPoint(AI_NPC_AgroPoints agro)
    {
        if (handler != null && handler.ctrl != null && handler.ctrl.dict_AgroPoints != null)
        {
        }
        else
        {
            return;
        }

        if (!handler.ctrl.dict_AgroPoints.ContainsKey(agro))
        {
        }

        if (!handler.ctrl.haveWeapon)
            return;

        try
        {
            switch (agro)
            {
                // One-shot per reset: integer Random.Range(0, 10) gives 0 to 9, so this adds 15 to
                // 24. A neutral NPC (limit 35) needs a second event, e.g. 20 here plus a hit with
                // takeDamage 30 (adds 15) reaches 35.
                case AI_NPC_AgroPoints.Agro_FirstDMG:
                    if (handler.ctrl.dict_AgroPoints[AI_NPC_AgroPoints.Agro_FirstDMG] == false)
                    {
                        agroCurrentLevel += agroFirstDMG + Random.Range(0, 10);
                        handler.ctrl.dict_AgroPoints[AI_NPC_AgroPoints.Agro_FirstDMG] = true; 
                    }
                    break;
                case AI_NPC_AgroPoints.Agro_TakeDMG:
                    // Integer half of takeDamage, so 7 adds 3; this event has no flag and counts
                    // on every hit.
                    agroCurrentLevel += takeDamage / 2;
                    break;
                case AI_NPC_AgroPoints.Agro_HearsShoot:
                    // The first shot heard adds 5 and sets the flag; later shots only affect
                    // aggressive NPCs, where a roll of 7, 8 or 9 out of 0 to 9 adds another 0 to
                    // 4.
                    if (handler.ctrl.dict_AgroPoints[AI_NPC_AgroPoints.Agro_HearsShoot] == false)
                    {
                        agroCurrentLevel += 5;
                        handler.ctrl.dict_AgroPoints[AI_NPC_AgroPoints.Agro_HearsShoot] = true; 
                    }
                    else
                    {
                        if (handler.ctrl.npc_main.npc_AI_Behavior == NPC_AI_MBehavior.Aggresive)
                        {
                            int random = Random.Range(0, 10);
                            if (random >= 7)
                                agroCurrentLevel += Random.Range(0, 5);
                        }
                    }
                    break;
                case AI_NPC_AgroPoints.Agro_PushHim:
                    // Cowardly NPCs gain nothing from being pushed.
                    if (handler.ctrl.npc_main.npc_AI_Behavior != NPC_AI_MBehavior.Cowardly)
                    {
                        agroCurrentLevel += agroPushHim + Random.Range(0, 10);
                    }
                    break;
                case AI_NPC_AgroPoints.Agro_StealVenchile:
                    agroCurrentLevel += agroStealVenchile + Random.Range(0, 30);
                    break;
                case AI_NPC_AgroPoints.Agro_Something:
                    agroCurrentLevel += agroSomething;
                    break;
            }

            // The fight order is not forced and is skipped while already fighting, so further
            // events do not re-issue it.
            if (agroCurrentLevel >= agroMaxLVL)
            {
                if(handler.ctrl.currState != AI_NPC_States.FightingState)
                    handler.ctrl.NPC_Order(AI_NPC_States.FightingState, 1, false); // Not force Agro set
            }
        }
        catch
        {
        }
    }
}
