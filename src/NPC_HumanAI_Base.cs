/*
 * Holds the data shared by human NPC AI components: a weapon record type, a list of equipped
 * weapons and one flag dictionary per state, scenario, task and point enum. Awake caches the
 * NPC_AI_Main on the same object, and SetRNDoptions uses it to roll a random behavior when that
 * option is turned on.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI_EquipmentWeapon {
    public WeaponsKinds name;
    public AI_EquipmentType type;
    public float attackSpeed;
    public float weapDMG;

    /// <summary>
    /// Damage arrives as an int and is stored in a float field.
    /// </summary>
    public AI_EquipmentWeapon(WeaponsKinds newName, AI_EquipmentType newType, float newAtkSpeed, int newWeapDMG) {
        name = newName;
        type = newType;
        attackSpeed = newAtkSpeed;
        weapDMG = newWeapDMG;
    }
}

public class NPC_HumanAI_Base : MonoBehaviour {

    /// <summary>
    /// Filled in Awake, so SetRNDoptions must not be called earlier.
    /// </summary>
    [HideInInspector]
    public NPC_AI_Main npc_main;

    /// <summary>
    /// Filled by AddEquipment in call order; duplicates are kept.
    /// </summary>
    public List<AI_EquipmentWeapon> weapon = new List<AI_EquipmentWeapon>();

    /// <summary>
    /// Each dictionary maps an enum value to an on/off flag and starts out empty.
    /// </summary>
    public Dictionary<AI_NPC_States, bool> dict_States = new Dictionary<AI_NPC_States, bool>();
    public Dictionary<AI_NPC_FreedomScenario, bool> dict_FreedomTasks = new Dictionary<AI_NPC_FreedomScenario, bool>();
    public Dictionary<AI_NPC_FearScenario, bool> dict_FearTasks = new Dictionary<AI_NPC_FearScenario, bool>();
    public Dictionary<AI_NPC_FightScenario, bool> dict_FightTasks = new Dictionary<AI_NPC_FightScenario, bool>();
    public Dictionary<AI_NPC_SimpleTasks, bool> dict_SimpleTasks = new Dictionary<AI_NPC_SimpleTasks, bool>();
    public Dictionary<AI_NPC_FearPoints, bool> dict_FearPoints = new Dictionary<AI_NPC_FearPoints, bool>();
    public Dictionary<AI_NPC_AgroPoints, bool> dict_AgroPoints = new Dictionary<AI_NPC_AgroPoints, bool>();

    /// <summary>
    /// Derived classes that override this must call base.Awake, or npc_main stays null.
    /// </summary>
    protected virtual void Awake() {
        npc_main = GetComponent<NPC_AI_Main>();
    }

    protected virtual void Start() {

    }

    private void NPC_HumanGetRNDBehavior() {
        // Gives an int from 0 to 98: values 0–15 (16 of them) give Aggresive, 16–50 (35) give
        // Neutral and 51–98 (48) give Cowardly.
        int roll = Random.Range(0, 99);
        if (roll <= 15) {
            npc_main.npc_AI_Behavior = NPC_AI_MBehavior.Aggresive;
        }
        if (roll > 15 && roll <= 50) {
            npc_main.npc_AI_Behavior = NPC_AI_MBehavior.Neutral;
        }
        if (roll > 50) {
            npc_main.npc_AI_Behavior = NPC_AI_MBehavior.Cowardly;
        }
    }

    private void NPC_HumanGetRNDvoice() {
    }

    public void SetRNDoptions(NPC_AI_MBehavior behaviorSet) {
        // Each roll runs only when its flag is set on NPC_AI_Main.
        if (npc_main.npc_AI_RandomBehaviorOnStart) {
            NPC_HumanGetRNDBehavior();
        }
        if (npc_main.npc_AI_RandomVoiceOnStart) {
            NPC_HumanGetRNDvoice();
        }
    }

    public void AddEquipment(WeaponsKinds name, AI_EquipmentType type, float atkSpeed, int dmg) {
        weapon.Add(new AI_EquipmentWeapon(name, type, atkSpeed, dmg));
    }
}
