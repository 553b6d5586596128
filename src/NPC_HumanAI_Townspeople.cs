/*
 * Sets up a townsperson NPC each time its main AI component raises its default-init event. It
 * seeds random behaviour options and may arm the NPC. It then fills the base component's tables of
 * allowed states, simple tasks, freedom, fear and fight scenarios, and fear and aggression
 * triggers, each key set to true. The inspector's state and task go to the controller in Awake,
 * before any event can arrive. The police type decides whether arming is certain, and
 * SetDefaultWeapon must run before the init event to change the equipped weapon.
 */
using UnityEngine;
using PrilaVan;

public class NPC_HumanAI_Townspeople : MonoBehaviour
{
    /// <summary>
    /// Sibling components on the same GameObject, fetched once in Awake; every later method
    /// dereferences them without a null check.
    /// </summary>
    NPC_AI_Main npc_main;
    NPC_HumanAI_Base human_base;
    NPC_HumanAI_Controller ctrl;

// PRIVATE VARIABLE

    FMPoliceController.PoliceWalkerType m_PoliceType = FMPoliceController.PoliceWalkerType.None;
    /// <summary>
    /// Weapon to equip; G_17 also serves as the "no override" default of SetWeaponEquip's
    /// parameter.
    /// </summary>
    WeaponsKinds weapon = WeaponsKinds.G_17;

// PUBLIC VARIABLE VIEW IN INSPECTOR

    public AI_NPC_States relevantState = AI_NPC_States.FreedomState;
    /// <summary>
    /// Copied to the controller's relevantTaskName only once, in Awake, so later edits here do not
    /// reach the controller.
    /// </summary>
    public int relevantTask = 1;

// VARIABLE

    public FMPoliceController.PoliceWalkerType PoliceType
    {
        get { return m_PoliceType; }
        set { m_PoliceType = value; }
    }

    /// <summary>
    /// True for every police type other than None; a cop skips the random roll in SetWeaponEquip
    /// and is always armed.
    /// </summary>
    public bool IsCop
    {   
        get
        {
            if (PoliceType != FMPoliceController.PoliceWalkerType.None)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

// UNITY

    void Awake()
    {
        npc_main = GetComponent<NPC_AI_Main>();
        human_base = GetComponent<NPC_HumanAI_Base>();
        ctrl = GetComponent<NPC_HumanAI_Controller>();
        // Runs after ctrl is fetched just above; calling it before GetComponent would dereference
        // a null controller.
        SetRelevantTask();
    }

    void SetRelevantTask()
    {
        ctrl.relevantState = relevantState;
        ctrl.relevantTaskName = relevantTask;
    }

// UNITY EVENTS

    void OnEnable()
    {
        // Awake runs before OnEnable, so npc_main is already set here; the handler runs each time
        // the main AI raises its default event.
        npc_main.NPC_AI_EventSetDefault += NPC_InitDefault;
    }

    void OnDisable()
    {
        // Unsubscribing keeps a disabled NPC from being reinitialised and stops a later re-enable
        // from adding the handler twice.
        npc_main.NPC_AI_EventSetDefault -= NPC_InitDefault;
    }

    void NPC_InitDefault(NPC_AI_MLifeForm formSet, NPC_AI_MOccupation jobSet, NPC_AI_MBehavior behaviorSet)
    {
        human_base.SetRNDoptions(behaviorSet);
        // Called with no argument, so the override branch never runs from here; the stored weapon
        // field decides what is equipped.
        SetWeaponEquip();
        AddStates();
        AddAllStatesTasks();
        AddTasksFreedom();
        AddTasksFears();
        AddTaskFight();
        AddFearPoints();
        AddAgroPoints();
    }

// WEAPONS

    void SetWeaponEquip(WeaponsKinds _weapon = WeaponsKinds.G_17)
    {
        // Only a non-G_17 argument overrides the field; passing G_17 explicitly behaves exactly
        // like passing nothing.
        if(_weapon != WeaponsKinds.G_17)
        {
            weapon = _weapon;
        }
        else if(!IsCop)
        {
            // NPC no have weapon
            int rnd = Random.Range(0,10);
            // Range(0,10) yields 0 to 9, so 0 to 6 (7 of 10 values) leave a non-cop unarmed and 7
            // to 9 arm it, a 30% chance.
            if(rnd<=6) return;
        }

        ctrl.haveWeapon = true;
        ctrl.npcWeapon = weapon;

        // The weapon, 100 rounds and unlimited ammo are added to the inventory before GetWeapon
        // fetches the entry whose spread is tuned below.
        ctrl.character.Inventory.Weapons.AddWeapon(weapon);
        ctrl.character.Inventory.Weapons.AddWeaponAmmo(weapon, 100, true);
        ctrl.character.Inventory.Weapons.SetUnlimitedAmmo(weapon, true);
        var npcActiveWeapon = ctrl.character.Inventory.Weapons.GetWeapon(weapon);
        // Only three kinds get a spread setting; Stack_1798 uses exactly twice the G_17 and M_2004
        // values, e.g. .08 becomes .16, and any other kind keeps whatever spread it already has.
        if(weapon == WeaponsKinds.G_17)
        {
            npcActiveWeapon.Info.SetDispersion(.08f,.12f,.008f,.04f);
        }
        else if(weapon == WeaponsKinds.Stack_1798)
        {
            npcActiveWeapon.Info.SetDispersion(.16f,.24f,.016f,.08f);
        }
        else if(weapon == WeaponsKinds.M_2004)
        {
            npcActiveWeapon.Info.SetDispersion(.08f,.12f,.008f,.04f);
        }
    }

    public void SetDefaultWeapon(WeaponsKinds _weapon)
    {
        // Only stores the weapon; it takes effect the next time the init event equips the NPC, and
        // a non-cop still faces the 30% roll.
        weapon = _weapon;
    }

// SETS

    void AddStates()
    {
        human_base.dict_States.Add(AI_NPC_States.CurrentState, true);
        human_base.dict_States.Add(AI_NPC_States.FearState, true);
        human_base.dict_States.Add(AI_NPC_States.FightingState, true);
        human_base.dict_States.Add(AI_NPC_States.FreedomState, true);
        human_base.dict_States.Add(AI_NPC_States.NullState, true);
    }

    void AddAllStatesTasks()
    {
        human_base.dict_SimpleTasks.Add(AI_NPC_SimpleTasks.TaskDeath, true);
        human_base.dict_SimpleTasks.Add(AI_NPC_SimpleTasks.NullTask, true);
        human_base.dict_SimpleTasks.Add(AI_NPC_SimpleTasks.TaskInverseLine, true);
        human_base.dict_SimpleTasks.Add(AI_NPC_SimpleTasks.TaskLostLine, true);
        human_base.dict_SimpleTasks.Add(AI_NPC_SimpleTasks.TaskExitCar, true);
        human_base.dict_SimpleTasks.Add(AI_NPC_SimpleTasks.TaskCarPushMe, true);
    }

    void AddTasksFreedom()
    {
        human_base.dict_FreedomTasks.Add(AI_NPC_FreedomScenario.ScenarioWalkOnCity, true);
        human_base.dict_FreedomTasks.Add(AI_NPC_FreedomScenario.ScenarioLookAtTF, true);
        human_base.dict_FreedomTasks.Add(AI_NPC_FreedomScenario.ScenarioPushWithTarget, true);
        human_base.dict_FreedomTasks.Add(AI_NPC_FreedomScenario.ScenarioStopAndAfterSay, true);
        human_base.dict_FreedomTasks.Add(AI_NPC_FreedomScenario.Null, true);
        human_base.dict_FreedomTasks.Add(AI_NPC_FreedomScenario.ScenarioIdle, true);
        human_base.dict_FreedomTasks.Add(AI_NPC_FreedomScenario.ScenarioSaySomething, true);
        human_base.dict_FreedomTasks.Add(AI_NPC_FreedomScenario.ScenarioDefaulTask, true);
    }

    void AddTasksFears()
    {
        human_base.dict_FearTasks.Add(AI_NPC_FearScenario.ScenarioFearAndLineRun, true);
        human_base.dict_FearTasks.Add(AI_NPC_FearScenario.ScenarioFearAndNotLineRun, true);
        human_base.dict_FearTasks.Add(AI_NPC_FearScenario.ScenarioFearStopAndScream, true);
        human_base.dict_FearTasks.Add(AI_NPC_FearScenario.Null, true);
        human_base.dict_FearTasks.Add(AI_NPC_FearScenario.ScenarioRandomFear, true);
    }

    void AddTaskFight()
    {
        human_base.dict_FightTasks.Add(AI_NPC_FightScenario.Null, true);
        human_base.dict_FightTasks.Add(AI_NPC_FightScenario.ScenarioFight, true);
    }

    void AddFearPoints()
    {
        human_base.dict_FearPoints.Add(AI_NPC_FearPoints.Fear_TakeDamage, true);
        human_base.dict_FearPoints.Add(AI_NPC_FearPoints.Fear_LowHP, true);
        human_base.dict_FearPoints.Add(AI_NPC_FearPoints.Fear_MassivePanic, true);
        human_base.dict_FearPoints.Add(AI_NPC_FearPoints.Fear_OnTarget, true);
        human_base.dict_FearPoints.Add(AI_NPC_FearPoints.Fear_StealVehicle, true);
        human_base.dict_FearPoints.Add(AI_NPC_FearPoints.Fear_Something, true);
        human_base.dict_FearPoints.Add(AI_NPC_FearPoints.Fear_ShootsRandomPlus, true);
        human_base.dict_FearPoints.Add(AI_NPC_FearPoints.Null, true);
    }

    void AddAgroPoints()
    {
        human_base.dict_AgroPoints.Add(AI_NPC_AgroPoints.Null, true);
        human_base.dict_AgroPoints.Add(AI_NPC_AgroPoints.Agro_PushHim, true);
        human_base.dict_AgroPoints.Add(AI_NPC_AgroPoints.Agro_Something, true);
        human_base.dict_AgroPoints.Add(AI_NPC_AgroPoints.Agro_StealVenchile, true);
        human_base.dict_AgroPoints.Add(AI_NPC_AgroPoints.Agro_TakeDMG, true);
        human_base.dict_AgroPoints.Add(AI_NPC_AgroPoints.Agro_HearsShoot, true);
        human_base.dict_AgroPoints.Add(AI_NPC_AgroPoints.Agro_FirstDMG, true);
    }
}
