/*
 * Drives a human NPC at runtime by turning game events into task orders. Awake caches components
 * and builds the delegates that OnEnable and OnDisable add and remove. Start initializes the
 * handler modules, subscribes to shot events and marks init done, so later re-enables reset the
 * modules themselves. Damage, shots, collisions and vehicle theft add fear and agro points to the
 * handlers. Update runs three timers that share count and end by issuing orders to taskManager.
 */
using System;
using System.Collections;
using UnityEngine;

public class NPC_HumanAI_Controller : NPC_HumanAI_Base {
    #region Variables
    /// <summary>
    /// False during the first OnEnable, which runs before Start; after that, every re-enable resets
    /// the modules and resubscribes.
    /// </summary>
    private bool initDone = false;

    public AI_Ctrl_TaskManager taskManager = new AI_Ctrl_TaskManager();
    public AI_Ctrl_TasksFreedomHandler freedomHandler = new AI_Ctrl_TasksFreedomHandler();
    public AI_Ctrl_TaskSimpleHandler simpleTaskHandler = new AI_Ctrl_TaskSimpleHandler();
    public AI_Ctrl_TasksFearHandler fearHandler = new AI_Ctrl_TasksFearHandler();
    /// <summary>
    /// Built in InitModule, unlike the other handlers, so it is null until Start.
    /// </summary>
    public AI_Ctrl_TasksFightHandler fightHandler;


    public bool debugON = false;
    public bool irresistibleForce = false;
    /// <summary>
    /// Cleared by PushCar, which then resumes the paused task.
    /// </summary>
    public bool irresistibleForceActive = false;
    /// <summary>
    /// The task order that ExitCar and StartRelevant reissue once their timers finish.
    /// </summary>
    public AI_NPC_States relevantState;
    public int relevantTaskName = 0;
    public bool relevantForce = false;

    [HideInInspector]
    public bool exitCar = false;
    [HideInInspector]
    public bool pushCar = false;
    [HideInInspector]
    public float count = 0.0f;
    private bool startRelevant;


    #endregion

    #region
    public AI_NPC_States currState;
    public AI_NPC_States nextState;
    public int currTask;

    public AI_NPC_SimpleTasks currSimpleTask;
    public AI_NPC_SimpleTasks nextSimpleTask;

    public AI_NPC_FearScenario currFearTask;
    public AI_NPC_FearScenario setFearTask;
    public AI_NPC_FearScenario nextFearTask;

    public AI_NPC_FreedomScenario currFreedomTask;
    public AI_NPC_FreedomScenario setFreedomTask;
    public AI_NPC_FreedomScenario nextFreedomTask;

    public AI_NPC_FightScenario currFightTask;
    public AI_NPC_FightScenario setFightTask;
    public AI_NPC_FightScenario nextFightTask;

    public AI_NPC_FearPoints fearPoints;
    public AI_NPC_ExitOrderTypo exitOrderTypo;
    #endregion

    #region Defaults
    [HideInInspector]
    public AI_NPC_IK_Settings npc_AI_IKSettings;
    [HideInInspector]
    public CharacterSoundControl npc_SoundController;
    [HideInInspector]
    public CharacterInfo character;
    [HideInInspector]
    public WalkerController lines;
    [HideInInspector]
    public Transform CharTF;
    [HideInInspector]
    public AudioSource npc_AudioSource;
    [HideInInspector]
    public Collider npc_collider;
    #endregion

    #region Weapon

    public bool haveWeapon = false;
    public WeaponsKinds npcWeapon;

    #endregion

    //--------- Crossfade

    public void CrossFade(int hash, float TransDurat, int _layer = -1, float fixedTime = 0.0f) {
        // Skipped while dead or falling; a negative layer is mapped to layer 0.
        if (!character.LifeControl.Lived || character.MoveControl.IsFallState) {
            return;
        }
        character.AW.CrossFadeInFixedTime(hash, TransDurat, _layer < 0 ? 0 : _layer, fixedTime);
    }

    #region MonoBegaviour
    protected override void Awake() {
        // base.Awake must run first so npc_main is set, and character must be fetched before its
        // collider and transform are read.
        base.Awake();
        npc_SoundController = GetComponent<CharacterSoundControl>();
        character = GetComponent<CharacterInfo>();
        npc_collider = character.CLD;
        CharTF = character.TF;
        lines = GetComponent<WalkerController>();
        // Awake runs before OnEnable, so these delegates already exist when they are first
        // subscribed.
        Optimization();
    }

    protected void OnEnable() {
        // Subscribed on every enable and removed in OnDisable, so there is at most one
        // subscription at a time.
        character.LifeControl.AfterTakenDamage += m_NPC_EventTakeDamage;
        character.LifeControl.EmptyDeath += m_NPC_EventDeath;
        if (initDone) {
            DefaultModule();
            DefaultSet();
            ExternEvents(true);
        }
    }

    private Action<GameObject> m_NPC_EventFearShooting;
    private MonoBehaviourEventHandler<DamageArgs> m_NPC_EventTakeDamage;
    private Action m_NPC_EventDeath;

    private void Optimization() {
        m_NPC_EventFearShooting = new Action<GameObject>(NPC_EventFearShooting);
        m_NPC_EventTakeDamage = new MonoBehaviourEventHandler<DamageArgs>(NPC_EventTakeDamage);
        m_NPC_EventDeath = new Action(NPC_EventDeath);
    }

    private void OnDisable() {
        character.LifeControl.AfterTakenDamage -= m_NPC_EventTakeDamage;
        character.LifeControl.EmptyDeath -= m_NPC_EventDeath;
        ExternEvents(false);
        // Also cancels a pending SetDead, so an NPC disabled early is not deactivated later by
        // that coroutine.
        StopAllCoroutines();
    }

    private void ExternEvents(bool state) {
        // Does nothing when no ShootsController exists; both shot and death events go to the same
        // fear handler.
        if (ShootsController.Can) {
            if (state) {
                ShootsController.I.Shoots += m_NPC_EventFearShooting;
                ShootsController.I.Death += m_NPC_EventFearShooting;
            } else {
                ShootsController.I.Shoots -= m_NPC_EventFearShooting;
                ShootsController.I.Death -= m_NPC_EventFearShooting;
            }
        }
    }

    protected override void Start() {
        base.Start();
        InitModule();
        ExternEvents(true);
        initDone = true;
    }

    private void InitModule() {
        freedomHandler.InitModule(this);
        simpleTaskHandler.InitModule(this);
        taskManager.InitModule(this);
        fearHandler.InitModule(this);
        // Created before DefaultModule runs, because DefaultModule calls it.
        fightHandler = new AI_Ctrl_TasksFightHandler(this);

        DefaultModule();
        DefaultSet();
    }

    private void DefaultModule() {
        freedomHandler.DefaultModule();
        simpleTaskHandler.DefaultModule();
        taskManager.DefaultModule();
        fearHandler.DefaultModule();
        fightHandler.DefaultModule();
    }

    private void DefaultSet() {
        npc_main.npc_Alive = character.LifeControl.Lived;
        npc_AI_IKSettings = AI_NPC_IK_Settings.Nothing;
    }
    #endregion // MonoBehaviour

    #region Custom Methods
    public void GoRelevant() {
        // Resets the shared count; Update then issues the relevant task after 0.1 seconds.
        count = 0.0f;
        startRelevant = true;
    }

    public void NPC_Order(AI_NPC_States typo, int task, bool force) {
        taskManager.TM_TaskSet(typo, task, force);
    }

    public void NPC_OrderExitTaskManager(AI_NPC_States typo, int task, AI_NPC_ExitOrderTypo exitTypo) {
        taskManager.TM_ExitProcess(typo, task, exitTypo);
    }
    #endregion

    //---- Collision
    private void OnCollisionEnter(Collision col) {
        // Reacts only to a player-tagged object that has CharacterVehicleControl and is on foot;
        // it sets the freedom target, adds push agro and orders freedom task 4 without force.
        if (col.gameObject.tag == "Player") {
            CharacterVehicleControl compVehicle = col.gameObject.GetComponent<CharacterVehicleControl>();
            if (compVehicle != null) {
                if (compVehicle.CharInVehicle == true) {
                    return;
                }
                freedomHandler.freedomTargetTF = Player.CurrentObjectPlayerControl;
                fightHandler.points.PlusAgroPoint(AI_NPC_AgroPoints.Agro_PushHim);
                taskManager.TM_TaskSet(AI_NPC_States.FreedomState, 4, false);
            }
        }
    }


    private void NPC_EventFearShooting(GameObject sender) {
        // Ignores a missing sender, senders that fail the controller's distance check and this
        // NPC's own shots.
        if (sender != null && ShootsController.I.CheckDistance(character.TF, sender.transform)) {
            if (sender == gameObject) {
                return;
            }
            fearHandler.points.PlusFearPoint(AI_NPC_FearPoints.Fear_MassivePanic, fearPoints);
            fightHandler.points.PlusAgroPoint(AI_NPC_AgroPoints.Agro_HearsShoot);
        }
    }

    private void NPC_EventTakeDamage(MonoBehaviour sender, DamageArgs args) {
        // Damage after death is ignored.
        if (!character.LifeControl.Lived) {
            return;
        }

        float receivedDamage = args.Output.ReceiverDmg;

        // Only the player's damage counts: an owner must be the player, and otherwise a GameObject
        // source must be tagged Player; a source that is not a GameObject passes.
        if (args.Owner != null) {
            GameObject obj = args.Owner.GameObj;
            if (!obj.IsPlayer()) {
                return;
            }
        } else {
            GameObject sourceObj = args.Source as GameObject;
            if (sourceObj != null) {
                if (sourceObj.tag != "Player") {
                    return;
                }
            }
        }

        // Truncated toward zero, so 12.7 damage becomes 12.
        fearHandler.points.takeDamage = (int)receivedDamage;
        fearHandler.points.PlusFearPoint(AI_NPC_FearPoints.Fear_TakeDamage, fearPoints);
        // Runs after the damage is applied, so health at or below 25 adds low-HP fear.
        if (character.LifeControl.CurrentHealth <= 25.0f) {
            fearHandler.points.PlusFearPoint(AI_NPC_FearPoints.Fear_LowHP, fearPoints);
        }

        fightHandler.points.takeDamage = (int)receivedDamage;
        fightHandler.points.PlusAgroPoint(AI_NPC_AgroPoints.Agro_TakeDMG);
        // Both agro points are added on every counted hit.
        fightHandler.points.PlusAgroPoint(AI_NPC_AgroPoints.Agro_FirstDMG);

        npc_SoundController.SoundPlayHurt();
    }

    private void NPC_EventDeath() {
        // Forces task 0 on the current state and then deactivates the object after 10 seconds.
        taskManager.TM_TaskSet(AI_NPC_States.CurrentState, 0, true);
        StartCoroutine(SetDead());
    }

    private IEnumerator SetDead() {
        yield return new WaitForSeconds(10.0f);
        gameObject.SetActive(false);
    }

    public void NPC_ExitFromCar() {
        count = 0.0f;
        // Update finishes the exit 3.4 seconds later.
        exitCar = true;
    }

    #region Updates
    void Update() {
        // Checked in this order on every frame, all advancing the same count.
        if (pushCar) {
            PushCar();
        }
        if (exitCar) {
            ExitCar();
        }
        if (startRelevant) {
            StartRelevant();
        }
    }

    private void PushCar() {
        count += TimeManager.TimeDeltaTime;
        if (count >= 2.5f) {
            pushCar = false;
            // After 2.5 seconds the paused task resumes only if the irresistible force was active
            // and the NPC is alive.
            if (irresistibleForceActive == true && character.LifeControl.Lived) {
                irresistibleForceActive = false;
                taskManager.TM_ResumeTask();
            }
        }
    }

    private void ExitCar() {
        count += TimeManager.TimeDeltaTime;
        if (count >= 3.4f) {
            exitCar = false;
            // Puts the NPC back into the walker system on the nearest lane and restores the saved
            // task before adding the stolen-vehicle fear and agro.
            WalkerMetaController.I.InsertPeople(gameObject);
            lines.enabled = true;
            character.MoveControl.SetDefault();
            lines.MoveNearLane();
            taskManager.TM_TaskSet(relevantState, relevantTaskName, relevantForce);
            fearHandler.points.PlusFearPoint(AI_NPC_FearPoints.Fear_StealVehicle, fearPoints);
            fightHandler.points.PlusAgroPoint(AI_NPC_AgroPoints.Agro_StealVenchile);
        }
    }

    private void StartRelevant() {
        count += TimeManager.TimeDeltaTime;
        if (count >= 0.1f) {
            startRelevant = false;
            taskManager.TM_TaskSet(relevantState, relevantTaskName, relevantForce);
        }
    }
    #endregion
}
