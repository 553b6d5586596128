/*
 * Melee fight mode. StartFight stores the fight controller and starts a per-frame coroutine on the
 * NPC controller that sorts the handler's targetDist into hit, follow or lost ranges. Only a
 * change of range triggers an action: stopping and running a hit-timer coroutine that keeps the
 * NPC facing the target, chasing the target at a run through the walker, or leaving the fight
 * through the fight controller's ExitToRelevant. ExitFight stops both coroutines and resets the
 * range so that the next start reacts to the first range it sees.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Боёвка в ближнем бою
/// </summary>
public class NPC_AI_FightMelee : I_AI_FightMode
{
    private NPC_AI_FightController fight;
    private Coroutine meleeCor;

    private enum AI_NPC_MeleeRanges { Null, StartHit, FollowZone, LostTarget };
    private AI_NPC_MeleeRanges currRange;
    private AI_NPC_MeleeRanges newRange;

    private Coroutine updRangeCor;
    private const float rangeHit = 0.8f;
    private const float rangeFollow = 1.4f;
    private const float rangeLost = 2500f;

    private float timeToAttack;

    public void StartFight(NPC_AI_FightController set)
    {
        fight = set;
        // Any earlier range loop is stopped first, so repeated StartFight calls keep only one
        // running.
        if (updRangeCor != null) fight.handler.ctrl.StopCoroutine(updRangeCor);
        updRangeCor = fight.handler.ctrl.StartCoroutine(UpdRange());
    }

    public void ExitFight()
    {
        if (updRangeCor != null) fight.handler.ctrl.StopCoroutine(updRangeCor);
        if (meleeCor != null) fight.handler.ctrl.StopCoroutine(meleeCor);
        // With the range reset to Null, the first SetZone after a restart always counts as a
        // change.
        currRange = AI_NPC_MeleeRanges.Null;
    }

    private IEnumerator UpdRange()
    {
        while (true)
        {
            yield return null;
            SetZone();
        }
    }

    private void SetZone()
    {
        // Distances above 0.8 and below 1.4 match no branch, and neither does exactly 2500, so
        // newRange keeps its last value. A target at 1.0 after following stays in FollowZone with
        // no new action.
        if (fight.handler.targetDist <= rangeHit) { newRange = AI_NPC_MeleeRanges.StartHit; }
        if (fight.handler.targetDist >= rangeFollow && fight.handler.targetDist < rangeLost) { newRange = AI_NPC_MeleeRanges.FollowZone; }
        if (fight.handler.targetDist > rangeLost) { newRange = AI_NPC_MeleeRanges.LostTarget; }
        if (newRange != currRange) { 
            currRange = newRange; 
            SwitchRange(); }
    }

    private void SwitchRange()
    {
        switch (currRange)
        {
            case AI_NPC_MeleeRanges.LostTarget:
                LostTarget();
                break;
            case AI_NPC_MeleeRanges.FollowZone:
                Follow();
                break;
            case AI_NPC_MeleeRanges.StartHit:
                StartHit();
                break;
        }
    }

    /// <summary>
    /// Старт удара
    /// </summary>
    private void StartHit()
    {
        Debug.Log("AI: Start Hit");
        fight.walker.AI.TypeMove = TypeLinearMove.Idle;
        fight.walker.AI.Stop();
        // The timer starts at the attack speed, so the first check in MeleeHit passes on its first
        // frame.
        timeToAttack = fight.meleeAtkSpeed;
        if (meleeCor != null) fight.handler.ctrl.StopCoroutine(meleeCor);
        meleeCor = fight.handler.ctrl.StartCoroutine(MeleeHit());
    }

    private IEnumerator MeleeHit()
    {
        while(true)
        {
            yield return null;
            // The timer advances with TimeManager.TimeDeltaTime rather than Time.deltaTime.
            timeToAttack += TimeManager.TimeDeltaTime;
            Transform _targ = fight.handler.targetTF;
            if (_targ != null)
            {
                var rotationIT = _targ.position;
                rotationIT.y = fight.handler.ctrl.CharTF.position.y;
                fight.handler.ctrl.CharTF.LookAt(rotationIT);
            }
            else { yield return null; }
            // Each time the timer reaches meleeAtkSpeed it restarts from 0; with the fist speed of
            // 1.7 that is every 1.7 seconds.
            if (timeToAttack >= fight.meleeAtkSpeed)
            {
                int rndHit = Random.Range(1, 4);
                timeToAttack = 0;
            }
        }
    }

    /// <summary>
    /// Follow
    /// </summary>
    private void Follow()
    {
        // The hit coroutine is stopped before chasing so it no longer turns the body or counts
        // attacks while running.
        if (meleeCor != null) fight.handler.ctrl.StopCoroutine(meleeCor);
        Debug.Log("AI: Follow");
        fight.walker.AI.AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Dynamic;
        fight.walker.AI.SetTarget(fight.handler.targetTF);
        fight.walker.IgnoreWalking = true;
        fight.walker.AI.autoStopDisable = true;
        fight.walker.AI.TypeMove = TypeLinearMove.Run;
        fight.walker.AI.Move();
    }

    //выход при потере таргета
    private void LostTarget()
    {
        // ExitToRelevant calls this mode's ExitFight, stops all controller coroutines and hands
        // control to the task manager.
        fight.ExitToRelevant();
    }

}
