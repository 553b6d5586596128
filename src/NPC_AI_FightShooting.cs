/*
 * Runs a ranged fight mode that sorts the target's distance into bands and switches between
 * standing to shoot, chasing and giving up. StartFight equips the NPC weapon and starts UpdRange,
 * which re-checks the band on every resume and calls SwitchRange only when the band changes. Each
 * band action then steers the walker and starts or stops the RangeHit loop. RangeHit raycasts from
 * the aim transform and passes the shared hit to CheckObstacles, which either fires or sends the
 * NPC running around whatever blocks the line. ExitFight stops every coroutine, resets the state
 * and equips fists.
 */
using UnityEngine;
using System.Collections;

public class NPC_AI_FightShooting : I_AI_FightMode {

    /// <summary>
    /// Set by StartFight; every method reaches the handler, walker and character through it, so
    /// StartFight must run before any other call.
    /// </summary>
    private NPC_AI_FightController fight;

    /// <summary>
    /// Handles to coroutines started on fight.handler.ctrl, kept so they can be stopped on that
    /// same component.
    /// </summary>
    private Coroutine updRangeCor;
    private Coroutine shootStartCor;
    private Coroutine meleeCor;

    /// <summary>
    /// Bands in order of increasing targetDist; Null is the value after ExitFight, so the next
    /// check always counts as a change.
    /// </summary>
    private enum AI_NPC_RangeRanges {
        Null = 0,
        StartHitMelee = 1,
        StartShootAndWalkBack = 2,
        PriorityShootRange = 3,
        FollowRange = 4,
        LostTarget = 5,
    }
    /// <summary>
    /// currRange is the band last acted on, and newRange is the band just measured.
    /// </summary>
    private AI_NPC_RangeRanges currRange;
    private AI_NPC_RangeRanges newRange;

    /// <summary>
    /// Upper bounds compared directly against targetDist; for example, 200 is above 150 and not
    /// above 625, so it falls in PriorityShootRange.
    /// </summary>
    private const float rangeHit = 1.0f;
    private const float rangeWalkBack = 10.0f * 15;
    private const float rangeFollow = 25.0f * 25;
    private const float rangeLost = 150.0f * 150;

    /// <summary>
    /// Last raycast result, written by RangeHit and read by CheckObstacles.
    /// </summary>
    private RaycastHit hit;
    /// <summary>
    /// Seconds since the last shot, shared by RangeHit and MeleeHit; only ShootToTarget and
    /// MeleeHit reset it.
    /// </summary>
    public float timeToAttack = 0.0f;
    /// <summary>
    /// Keeps the RangeHit loop alive; FollowRange clears it, which ends the loop on its next check.
    /// </summary>
    private bool nowShooting = false;
    /// <summary>
    /// While true, transitions into the follow, priority-shoot and walk-back bands are ignored, so
    /// the detour is not interrupted.
    /// </summary>
    private bool avoidObstacles = false;

    /// <summary>
    /// Never assigned here, so it stays null and each yield on it resumes on the next frame.
    /// </summary>
    private YieldInstruction wait;

    public void StartFight(NPC_AI_FightController set) {
        fight = set;
        // Equips the weapon the controller was configured with.
        fight.handler.ctrl.character.Inventory.Weapons.SetCurrentWeapon(fight.handler.ctrl.npcWeapon);
        // Stops any earlier range loop so two UpdRange coroutines never run at once.
        if (updRangeCor != null) {
            fight.handler.ctrl.StopCoroutine(updRangeCor);
        }
        updRangeCor = fight.handler.ctrl.StartCoroutine(UpdRange());
    }

    private void SetTarget(Transform target) {
        fight.handler.ctrl.character.CombatControl.Target = target;
    }

    public void ExitFight() {
        if (updRangeCor != null) {
            fight.handler.ctrl.StopCoroutine(updRangeCor);
            updRangeCor = null;
        }
        if (shootStartCor != null) {
            fight.handler.ctrl.StopCoroutine(shootStartCor);
            shootStartCor = null;
        }
        if (meleeCor != null) {
            fight.handler.ctrl.StopCoroutine(meleeCor);
            meleeCor = null;
        }
        // Resetting to Null makes the first SetRange after the next StartFight trigger a band
        // action even if the distance is unchanged.
        currRange = AI_NPC_RangeRanges.Null;
        SetTarget(null);
        nowShooting = false;
        avoidObstacles = false;
        fight.handler.ctrl.character.Inventory.Weapons.SetCurrentWeapon(WeaponsKinds.Fists);
    }

    private IEnumerator UpdRange() {
        while (true) {
            // Measures first and then yields, so the first classification happens one resume after
            // StartFight.
            yield return wait;
            SetRange();
        }
    }

    private void SetRange() {
        // The five ranges do not overlap and together cover every distance, so exactly one branch
        // sets newRange.
        if (fight.handler.targetDist <= rangeHit) {
            newRange = AI_NPC_RangeRanges.StartHitMelee;
        }

        if (fight.handler.targetDist > rangeHit && fight.handler.targetDist <= rangeWalkBack) {
            newRange = AI_NPC_RangeRanges.StartShootAndWalkBack;
        }
        if (fight.handler.targetDist > rangeWalkBack && fight.handler.targetDist <= rangeFollow) {
            newRange = AI_NPC_RangeRanges.PriorityShootRange;
        }
        if (fight.handler.targetDist > rangeFollow && fight.handler.targetDist <= rangeLost) {
            newRange = AI_NPC_RangeRanges.FollowRange;
        }
        if (fight.handler.targetDist > rangeLost) {
            newRange = AI_NPC_RangeRanges.LostTarget;
        }
        // Acting only on a change means each band action runs once per transition rather than on
        // every check.
        if (newRange != currRange) {
            currRange = newRange;
            SwitchRange();
        }
    }

    private void SwitchRange() {
        switch (currRange) {
            case AI_NPC_RangeRanges.LostTarget:
                LostTarget();
                break;
            case AI_NPC_RangeRanges.FollowRange:
                // Melee and lost-target transitions still run during a detour; the other three
                // wait until avoidObstacles clears.
                if (!avoidObstacles) {
                    FollowRange();
                }
                break;
            case AI_NPC_RangeRanges.PriorityShootRange:
                if (!avoidObstacles) {
                    PriorityShootRange();
                }
                break;
            case AI_NPC_RangeRanges.StartShootAndWalkBack:
                if (!avoidObstacles) {
                    StartShootAndWalkBack();
                }
                break;
            case AI_NPC_RangeRanges.StartHitMelee:
                StartHitMelee();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Stops whichever shooting or melee coroutine was last started, but leaves the handle fields
    /// set.
    /// </summary>
    private void StopCorroutineShooting() {
        if (shootStartCor != null) {
            fight.handler.ctrl.StopCoroutine(shootStartCor);
        }
        if (meleeCor != null) {
            fight.handler.ctrl.StopCoroutine(meleeCor);
        }
    }

    /// <summary>
    /// Halts movement and then runs the same RangeHit loop that is used for shooting.
    /// </summary>
    private void StartHitMelee() {
        StopCorroutineShooting();
        fight.walker.AI.TypeMove = TypeLinearMove.Idle;
        fight.walker.AI.Stop();
        nowShooting = true;
        StopCorroutineShooting();
        shootStartCor = fight.handler.ctrl.StartCoroutine(RangeHit());
    }
    private IEnumerator MeleeHit() {
        while (true) {

            yield return null;
            timeToAttack += TimeManager.TimeDeltaTime;

            Transform _targ = fight.handler.targetTF;
            if (_targ != null) {
                // Keeps the NPC's own height so LookAt turns it only around the vertical axis.
                Vector3 _vec = _targ.position;
                _vec.y = fight.handler.ctrl.CharTF.position.y;
                fight.handler.ctrl.CharTF.LookAt(_vec);
            }

            // The timer only resets while the character is alive, so it keeps growing after death.
            if (timeToAttack >= fight.meleeAtkSpeed && fight.handler.ctrl.character.LifeControl.Lived) {
                int random = Random.Range(1, 4);
                timeToAttack = 0;
            }
        }
    }

    //-------------------------------------------------------------

    private void StartShootAndWalkBack() {
        // Stands still and begins the shoot loop; the old loop is stopped first so only one
        // RangeHit runs.
        fight.walker.AI.Stop();
        nowShooting = true;
        StopCorroutineShooting();
        shootStartCor = fight.handler.ctrl.StartCoroutine(RangeHit());
    }

    private IEnumerator RangeHit() {
        // Re-checked after each resume, so clearing nowShooting lets the coroutine end by itself.
        while (nowShooting) {
            yield return wait;
            timeToAttack += TimeManager.TimeDeltaTime;

            // With rangeAtkSpeed 0.5 and a delta of 0.02 per resume, this passes on the 25th
            // resume; if no shot follows, the timer is not reset and the check passes again on
            // every later resume.
            if (timeToAttack >= fight.rangeAtkSpeed && fight.handler.ctrl.character.LifeControl.Lived) {
                Transform shootPointTF = fight.handler.ctrl.character.IK.AimIK.AimTransform;
                if (shootPointTF != null) {
                    // Casts 100 units along the aim direction against all layers and ignores
                    // triggers; with no aim transform, the hit is cleared so CheckObstacles treats
                    // the line as open.
                    Physics.Raycast(shootPointTF.position, shootPointTF.forward, out hit, 100.0f, -1, QueryTriggerInteraction.Ignore);
                } else {
                    hit = default;
                }
                CheckObstacles();
            }
        }
    }

    /// <summary>
    /// Fires when the ray hit nothing or hit the target. It starts a detour when the ray hit
    /// something other than the NPC itself and no detour is already running. Otherwise it does
    /// nothing and leaves the timer running.
    /// </summary>
    public void CheckObstacles() {
        if (hit.collider == null) {
            ShootToTarget();
            return;
        }

        GameObject objectCol = hit.collider.GameObject();

        if (objectCol == fight.handler.targetTF.gameObject) {
            ShootToTarget();
            return;
        }

        if (objectCol != fight.handler.ctrl.gameObject && !avoidObstacles) {
            avoidObstacles = true;
            AvoidObstacles();
        }
    }

    private void ShootToTarget() {
        if (avoidObstacles) {
            avoidObstacles = false;
            fight.walker.AI.Stop();
        }
        SetTarget(fight.handler.targetTF);
        fight.handler.ctrl.character.CombatControl.InputData.Attack = 1;
        // Only a shot restarts the attack timer.
        timeToAttack = 0.0f;
    }

    /// <summary>
    /// Same run-to-target setup as FollowRange, except nowShooting stays true, so RangeHit keeps
    /// casting and ShootToTarget stops the walker once the line is open.
    /// </summary>
    private void AvoidObstacles() {
        SetTarget(null);
        fight.walker.AI.AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Dynamic;
        fight.walker.AI.SetTarget(fight.handler.targetTF);
        fight.walker.IgnoreWalking = true;
        fight.walker.AI.autoStopDisable = true;
        fight.walker.AI.TypeMove = TypeLinearMove.Run;
        fight.walker.AI.Move();
    }

    //------------------------------------------------------------
    private void PriorityShootRange() {
        // Coming from the closer walk-back band, the NPC keeps shooting and only switches to idle
        // movement; otherwise it behaves as in the follow band.
        if (nowShooting) {
            fight.walker.AI.TypeMove = TypeLinearMove.Idle;
        } else
            FollowRange();
    }

    //------------------------------------------------------------

    private void FollowRange() {
        // Ends shooting entirely, clearing nowShooting so RangeHit exits, and runs after the
        // target with a dynamic walker target.
        StopCorroutineShooting();
        nowShooting = false;
        SetTarget(null);
        fight.walker.AI.AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Dynamic;
        fight.walker.AI.SetTarget(fight.handler.targetTF);
        fight.walker.IgnoreWalking = true;
        fight.walker.AI.autoStopDisable = true;
        fight.walker.AI.TypeMove = TypeLinearMove.Run;
        fight.walker.AI.Move();
    }

    //-----------------------------------------------------------
    private void LostTarget() {
        // Hands control back to the fight controller, which decides the next step.
        fight.ExitToRelevant();
    }
}
