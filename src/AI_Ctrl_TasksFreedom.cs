/*
 * Implements the freedom-state scenarios an NPC runs when it is not under other orders. Most
 * scenario methods adjust the walker's movement, start coroutines on the controller and record
 * themselves through RegisterTask. The handler calls InitTaskModule first, which caches the
 * handler and the controller's walker. Zone changes reported by the handler either pick a scenario
 * at random or schedule a return to relevant behaviour, and the delayed coroutines later call the
 * task manager to chain into another scenario or to exit. Head-look state is shared through the
 * controller's npc_AI_IKSettings, which LookAtIt sets and ExitLookAtIt clears.
 */
using System.Collections;
using UnityEngine;

public class AI_Ctrl_TasksFreedom
{
    //таск основной клас
    private AI_Ctrl_TasksFreedomHandler handler;
    private WalkerController walker;
    /// <summary>
    /// Handle of the aggressive random-attack loop; non-null means a loop is running, so
    /// RandomAttack starts at most one.
    /// </summary>
    private Coroutine randFight;

    public void InitTaskModule(AI_Ctrl_TasksFreedomHandler set)
    {
        handler = set;
        walker = handler.ctrl.lines;
    }

    #region DefaultTask
    /// <summary>
    /// DefaultModule
    /// </summary>
    public void DefaultModule()
    {
        // This stops every coroutine started on the controller, including the attack loop, so
        // randFight is nulled to let RandomAttack start it again.
        handler.ctrl.StopAllCoroutines();
        randFight = null;
        InnerExit();
    }

    public void RegisterTask(AI_NPC_FreedomScenario type)
    {
        handler.ctrl.currFreedomTask = type;
        // Stores both the typed scenario and its integer form on the controller.
        handler.ctrl.currTask = (int)type;
    }

    /// <summary>
    /// Почистить эвенты
    /// </summary>
    private void InnerExit()
    {
        ExitLookAtIt();
    }

    //Ожидания для выхода
    private IEnumerator ExitToRelevantDelay(float timeDelay, bool needLine)
    {
        // Both delay coroutines run on the controller, so a StopAllCoroutines call before the wait
        // ends cancels the pending transition.
        yield return new WaitForSeconds(timeDelay);
        handler.ctrl.taskManager.TM_Relevant(needLine);
    }
    private IEnumerator ExitToOtherDelay(AI_NPC_FreedomScenario type, float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        // Re-enters FreedomState with the given scenario, passing the controller's relevantForce
        // as the force flag.
        handler.ctrl.taskManager.TM_TaskSet(AI_NPC_States.FreedomState, (int)type, handler.ctrl.relevantForce);
    }
    #endregion

    /// <summary>
    /// Цикл таска смотреть на таргет
    /// </summary>
    /// <returns></returns>
    private IEnumerator LookTFupdate()
    {
        //ищем актуального таргета по указанной позиции
        float counter = 0;
        if (handler.freedomTargetTF == null)
        { handler.freedomTargetTF = Player.CurrentObjectPlayerControl; }
        // Turns the body every frame for about 4 seconds of accumulated frame time, then ends on
        // its own.
        while (counter < 4f)
        {
            // The target's height is replaced by the character's own, so LookAt rotates the body
            // only around the vertical axis.
            Vector3 targetPostition = new Vector3(handler.freedomTargetTF.position.x, 
                                                handler.ctrl.CharTF.position.y,
                                                handler.freedomTargetTF.position.z);
            handler.ctrl.CharTF.LookAt(targetPostition);
            counter += Time.deltaTime;
            yield return null;
        }
    }

    public void FreedomZoneChanged(AI_NPC_FreedomZones zone)
    {
        switch (zone)
        {
            case AI_NPC_FreedomZones.PersonalSpace: PersonalZoneScenaryGet(); break;
            case AI_NPC_FreedomZones.FreeSpace: FreeZoneScenaryGet(); break;
        }
    }

    private void PersonalZoneScenaryGet()
    {
        // Random.Range with ints excludes the upper bound, so each roll is 0 to 3. The first roll
        // goes on only on 0 (1 in 4). On the second roll, 0 gives StopAndAfterSay (1 in 16
        // overall) and 1 to 3 give LookAtTF (3 in 16 overall). Otherwise nothing happens.
        int rndType = Random.Range(0, 4);
        if (rndType == 0)
        {
            rndType = Random.Range(0, 4);
            if (rndType == 0) { handler.ctrl.taskManager.TM_TaskSet(AI_NPC_States.FreedomState, (int)AI_NPC_FreedomScenario.ScenarioStopAndAfterSay, false); }
            if (rndType > 0) { handler.ctrl.taskManager.TM_TaskSet(AI_NPC_States.FreedomState, (int)AI_NPC_FreedomScenario.ScenarioLookAtTF, false); }
        }
    }

    private void FreeZoneScenaryGet()
    {
        ExitLookAtIt();
        // Leaving personal space drops the head look, and after 2 seconds the NPC asks the task
        // manager for relevant behaviour without needing a line.
        handler.ctrl.StartCoroutine(ExitToRelevantDelay(2.0f, false));
    }

    public void LookAtIt(AI_NPC_FreedomScenario type)
    {
        // запуск процедуры IK
        handler.ctrl.npc_AI_IKSettings = AI_NPC_IK_Settings.LookAtTF;
        // The coroutine keeps running until npc_AI_IKSettings becomes Nothing, which ExitLookAtIt
        // sets.
        handler.ctrl.StartCoroutine(LookIKChecking());
    }

    // корутина изменения IK
    private IEnumerator LookIKChecking()
    {
        while(true)
        {
            yield return null;
            // The check comes after the yield, so the loop ends within one frame of ExitLookAtIt.
            if (handler.ctrl.npc_AI_IKSettings == AI_NPC_IK_Settings.Nothing) { yield break; }
            if (handler.freedomTargetTF == null)
            { handler.freedomTargetTF = Player.CurrentObjectPlayerControl; }
            Vector3 targetDir = handler.freedomTargetTF.position - handler.ctrl.CharTF.position;
            float angle = Vector3.Angle(targetDir, handler.ctrl.CharTF.forward);
            // Head IK is used only when the target is within 90 degrees of the facing direction.
            // For example, a target at 150 degrees, behind the NPC, resets the IK instead.
            if (angle <= 90) {
                //наклоняем голову к таргету
                handler.ctrl.character.IK.tl.LookOn = true;
                handler.ctrl.character.IK.tl.Target = handler.freedomTargetTF;
                handler.ctrl.character.IK.tl.Weight = 1.0f;
                handler.ctrl.character.IK.tl.Clamp = 0.5f;
            }
            else if (angle > 90) {
                handler.ctrl.character.IK.tl.Reset();
            }
        }
    }

    public void ExitLookAtIt()
    {
        handler.ctrl.npc_AI_IKSettings = AI_NPC_IK_Settings.Nothing;
        handler.ctrl.character.IK.tl.Reset();
    }

    public void StopAndAfterSay(AI_NPC_FreedomScenario type)
    {
        walker.AI.TypeMove = TypeLinearMove.Idle;
        walker.AI.Stop();
        // The body turns toward the target for 4 seconds, while after 1 second the task manager is
        // asked to switch to ScenarioSaySomething.
        handler.ctrl.StartCoroutine(LookTFupdate());
        handler.ctrl.StartCoroutine(ExitToOtherDelay(AI_NPC_FreedomScenario.ScenarioSaySomething, 1.0f));
        RegisterTask(type);
    }

    public void SaySomething()
    {
        //случайный звук
        if (handler.ctrl.npc_main.npc_AI_Behavior == NPC_AI_MBehavior.Aggresive)
        {
            handler.ctrl.npc_SoundController.SoundPlaySayAgro();
        }
        else
        {
            // Non-aggressive NPCs pick hello or question with equal chance.
            int rndType = Random.Range(0, 2);
            if (rndType == 0) { handler.ctrl.npc_SoundController.SoundPlaySayHello(); }
            if (rndType > 0) { handler.ctrl.npc_SoundController.SoundPlaySayQuestion(); }
        }
        // After 3.5 seconds control returns to relevant behaviour.
        handler.ctrl.StartCoroutine(ExitToRelevantDelay(3.5f, false));
    }

    public void Idle(AI_NPC_FreedomScenario type)
    {
        walker.AI.Stop();
        walker.AI.TypeMove = TypeLinearMove.Idle;
        RegisterTask(type);
    }

    /// <summary>
    /// Дефолтный таск
    /// </summary>
    /// <param name="type"></param>
    public void DefaultTask(AI_NPC_FreedomScenario type)
    {
        walker.AI.Stop();
        walker.AI.TypeMove = TypeLinearMove.Idle;
        walker.MoveNearLane();
        RegisterTask(type);
    }

    /// <summary>
    /// задача идти близко к линии
    /// </summary>
    public void LineWalking(AI_NPC_FreedomScenario type)
    {
        InnerExit();
        walker.AI.TypeMove = TypeLinearMove.Walk;
        walker.AI.Move();
        walker.GoNext();
        RegisterTask(type);
    }

    #region Случайное действие
    public void RandomAttack()
    {
        // The loop starts only for aggressive NPCs and only when none is running.
        if(handler.ctrl.npc_main.npc_AI_Behavior == NPC_AI_MBehavior.Aggresive && randFight == null)
        { randFight = handler.ctrl.StartCoroutine(RandomAttackAgressive()); }
    }

    private IEnumerator RandomAttackAgressive()
    {
        while (true)
        {
            yield return new WaitForSeconds(10.0f);
            // Every 10 seconds it rolls 0 to 14. Values 0 to 2 give a 3 in 15 (1 in 5) chance to
            // scan 9 units around for a target.
            int rnd = Random.Range(0, 15);
            if (rnd<= 2)
            {
                Collider[] hitColliders = Physics.OverlapSphere(handler.ctrl.CharTF.position, 9f);
                for (int i = 0; i < hitColliders.Length; i++)
                {
                    GameObject target = hitColliders[i].gameObject;
                    if (target.tag == "Player" || target.tag == "AI")
                    {
                        // Moving i past the length ends the loop after this hit, so only the first
                        // Player- or AI-tagged collider becomes the fight target.
                        i = hitColliders.Length + 1;
                        handler.ctrl.fightHandler.targetTF = target.transform;
                        Debug.Log(target);
                        handler.ctrl.NPC_Order(AI_NPC_States.FightingState, 1, false);
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Попросить стоящего впереди воина отойти/подвинуться
    /// </summary>
    /// <param name="type"></param>
    public void PushWithTarget(AI_NPC_FreedomScenario type)
    {
        InnerExit();

        // The push sound plays on half of the calls.
        int rndSound = Random.Range(0, 2);
        if (rndSound == 0) handler.ctrl.npc_SoundController.SoundPlayPush();

        walker.AI.TypeMove = TypeLinearMove.Idle;
        walker.AI.Stop();
        // After 2 seconds the task manager is asked for relevant behaviour again.
        handler.ctrl.StartCoroutine(ExitToRelevantDelay(2, false));
        RegisterTask(type);
    }
}
