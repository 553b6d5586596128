/*
 * Debug MonoBehaviour that expects an NPC_HumanAI_Controller on the same GameObject, which Awake
 * fetches. Its public methods issue orders, equipment and point changes to that controller, taking
 * targets and parameters from inspector fields. Update can log the squared distance to the player
 * each frame and, while panicRUN is set, keeps sending the agent away from the player.
 */
using UnityEngine;

/// <summary>
/// Скрипт с дебаг сценами, консолью и прочим
/// </summary>
public class AI_Debug : MonoBehaviour
{
    private AI_Debug debugScr;
    private NPC_HumanAI_Controller ctrl;

    [SerializeField]
    public bool forceTask;
    [SerializeField]
    public int fearPoint;
    [SerializeField]
    public int damage;

    public Transform attackTF;
    public Transform dangerTF;
    public Transform moveTF;
    public Transform followTF;
    public Transform lookTF;

    public WeaponsKinds weapADD;
    public AI_NPC_States states;
    public AI_NPC_ExitOrderTypo exitTypo;
    public int task;

    public UIGamePanel pan;

    public bool panicRUN;
    public bool showAngle;
    public bool showDistance;

    private void Awake()
    {
        ctrl = GetComponent<NPC_HumanAI_Controller>();
    }

    private void Update()
    {
        if (showAngle)
        {
            Vector3 targetDir = Player.CurrentObjectPlayerControl.position - transform.position;
        }

        if (showDistance)
        {
            float x, y, z;
            x = Player.CurrentObjectPlayerControl.position.x;
            y = Player.CurrentObjectPlayerControl.position.y;
            z = Player.CurrentObjectPlayerControl.position.z;
            // This is the same squared distance as NPC_GetDistance, so logged values compare
            // directly with its 17.0 personal-space threshold.
            float targetDist = ((ctrl.CharTF.position.x - x) * (ctrl.CharTF.position.x - x))
                          + ((ctrl.CharTF.position.y - y) * (ctrl.CharTF.position.y - y))
                          + ((ctrl.CharTF.position.z - z) * (ctrl.CharTF.position.z - z));
            Debug.Log(targetDist);
        }

        if (!panicRUN) { return; }

        // The destination is the NPC's position plus 75 times the vector from the player to the
        // NPC. A player 2 units west gives a point 150 units east. It is recomputed every frame
        // while panicRUN stays on.
        Vector3 panicTarget = transform.position + ((transform.position - Player.CurrentObjectPlayerControl.position) * 75f);
        ctrl.lines.AI.TypeMove = TypeLinearMove.Run;
        ctrl.lines.AI.Agent.SetDestination(panicTarget);
    }

    public void AddWeapon()
    {
        ctrl.AddEquipment(WeaponsKinds.G_17, AI_EquipmentType.RangeWeap, 2.0f, 15);
        // ReInit recomputes the fight mode and melee stats so the newly added equipment takes
        // effect.
        ctrl.fightHandler.fightCtrl.ReInit();
    }

    public void WeaponBTN()
    {
        ctrl.haveWeapon = true;
        ctrl.npcWeapon = weapADD;

        CharacterInventory inventory = ctrl.character.Inventory;
        inventory.Weapons.AddWeapon(weapADD);
        GlobalWeapon weapon = inventory.Weapons.GetWeapon(weapADD);
        // Ammo is added and then made unlimited. SetAvialableFightMode then reads the haveWeapon
        // set above, switching the fight controller to ranged.
        inventory.Weapons.AddWeaponAmmo(weapADD, 100, false);
        inventory.Weapons.SetUnlimitedAmmo(weapADD, true);
        ctrl.fightHandler.fightCtrl.SetAvialableFightMode();
    }

    public void TestBTN()
    {
        Debug.Log("TEST");
        Debug.Log(ctrl.character.AI.Agent.updateRotation);
        ctrl.character.MoveControl.SetDefault();
    }

    public void OrderDebug()
    {
        // Each call toggles the controller's debug flag and logs the new state.
        if (ctrl.debugON) { Debug.Log("Debug OFF"); ctrl.debugON = false; }
        else { Debug.Log("Debug ON"); ctrl.debugON = true; }
    }

    public void OrderFindLine()
    {
        // CurrentState is paired with a simple-task id here, unlike the state-specific orders
        // below.
        ctrl.NPC_Order(AI_NPC_States.CurrentState, (int)AI_NPC_SimpleTasks.TaskLostLine, forceTask);
    }

    public void OrderGoWalk()
    {
        Debug.Log("Order: Go walk");
        ctrl.NPC_Order(AI_NPC_States.FreedomState, 1, forceTask);
    }

    public void OrderInverseLine()
    {
        ctrl.NPC_Order(AI_NPC_States.CurrentState, (int)AI_NPC_SimpleTasks.TaskInverseLine, forceTask);
    }

    public void OrderFear()
    {
        ctrl.fearHandler.dangerTF = dangerTF;
        Debug.Log("Order:Fear on Lines");
        ctrl.NPC_Order(AI_NPC_States.FearState, 1, forceTask);
    }

    public void OrderIdle()
    {
        Debug.Log("Order:Idle");
        // Passes raw freedom scenario id 7 as the task integer.
        ctrl.NPC_Order(AI_NPC_States.FreedomState, 7, forceTask);
    }

    public void OrderPlusAgro()
    {
        ctrl.fightHandler.points.agroSomething = 25;
        ctrl.fightHandler.points.PlusAgroPoint(AI_NPC_AgroPoints.Agro_Something);
    }

    public void OrderPlusFear()
    {
        ctrl.fearHandler.points.fearSomething = fearPoint;
        // The fearPoint integer is also cast to AI_NPC_FearPoints for the second argument.
        ctrl.fearHandler.points.PlusFearPoint(AI_NPC_FearPoints.Fear_Something, (AI_NPC_FearPoints)fearPoint);
    }

    public void OrderMinusFear()
    {
        ctrl.fearHandler.points.fearSomething = -fearPoint;
        // The stored amount is negated, but the second argument is the same positive cast as in
        // OrderPlusFear.
        ctrl.fearHandler.points.PlusFearPoint(AI_NPC_FearPoints.Fear_Something, (AI_NPC_FearPoints)fearPoint);
    }

    public void OrderLookAtTarget()
    {
        ctrl.simpleTaskHandler.lookTF = lookTF;
    }

    public void OrderAttackIt()
    {
        ctrl.NPC_Order(AI_NPC_States.FightingState, (int)AI_NPC_FightScenario.ScenarioFight, forceTask);
    }

    public void OrderEnterProcess()
    {
        // The state, task and exit type come from the inspector fields, so any state and task pair
        // can be tried without code.
        ctrl.NPC_Order(states, task, forceTask);
    }

    public void OrderExitProcess()
    {
        ctrl.NPC_OrderExitTaskManager(states, task, exitTypo);
    }

}
