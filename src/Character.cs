/*
 * Controls a character's body in the world across its life. It shows or hides the mesh and the
 * held weapon, toggles the minimap marker, and switches the GameObject layer between its starting
 * value and layer 13 when the character falls, dies or gets up. Awake caches the CharacterInfo and
 * subscribes to the fall and get-up events, Start subscribes to death and resurrection, and Update
 * keeps NPC get-up flags and layer in step each frame. SetDefault restores collider, rigidbody,
 * movement and health so the character can be used again or respawned.
 */
using UnityEngine;
using System.Collections;
using Maps;

public class Character : MonoBehaviour
{
    /// <summary>
    /// Optional; every use checks it for null, so a character without a marker skips all minimap
    /// work.
    /// </summary>
    [SerializeField] private MappedObject MapObj;

    private CharacterInfo character;
    /// <summary>
    /// Layer captured in Awake before any fall can change it; every restore writes this value back.
    /// </summary>
    private int defaultLiveLayer;

    /// <summary>
    /// Включить/отключить отображение полигонов, а также отображение оружия в руках.
    /// </summary>
    public void ActiveVisual(bool state)
    {
        // Only the first skinned renderer found among the children is toggled.
        var TM = GetComponentInChildren<SkinnedMeshRenderer>();
        if (TM != null)
            TM.enabled = state;

        var weapon = character.CombatControl.Weapon;
        if (weapon != null)
        {
            weapon.View.ActiveView(state);
        }
    }

    void Awake()
    {
        character = GetComponent<CharacterInfo>();
        defaultLiveLayer = character.GO.layer;
        character.MoveControl.WasFall += OnWasFall;
        character.MoveControl.BeginGetUp += OnBeginGetUp;
    }

    void Start()
    {
        character.LifeControl.AfterDeath += ChangeLayerAfterDeath;
        character.LifeControl.EmptyResurrection += OnRes;
    }

    /// <summary>
    /// Включить/отключить отображение на карте.
    /// </summary>
    public void ActiveOnMiniMap(bool state)
    {
        if (MapObj != null)
            MapObj.enabled = state;
    }

    void OnEnable()
    {
        // Enabling first puts the layer back, in case the character was disabled while on the fall
        // layer.
        OnBeginGetUp();

        if (MapObj != null)
        {
            var npc = GetComponent<NPC_HumanAI_Townspeople>();
            if (npc != null)
            {
                // A townsperson's marker shows only when it is a cop, the police controller exists
                // and it has at least one star; a cop at zero stars stays hidden, and characters
                // without this NPC component keep the marker's current state.
                var police = ControllerMiscPolice.Can && ControllerMiscPolice.I.Stars > 0;
                MapObj.enabled = npc.IsCop && police;
            }
        }
    }

    void OnBeginGetUp()
    {
        if (character.GO.layer != defaultLiveLayer)
            character.GO.layer = defaultLiveLayer;
    }

    void OnWasFall()
    {
        character.GO.layer = 13;
    }

    public void BigCrash(VehicleInfo vehInfo)
    {
        // Example: a 2.4 s stand-up plus a 1.05 s second delay puts an NPC back on its task about
        // 3.45 s after the crash; for the player the coroutine only waits the first delay and does
        // nothing else.
        float timeToStandUp = Random.Range(2f, 3f);
        StartCoroutine(StandUp(timeToStandUp, Random.Range(1f, 1.1f), vehInfo));
    }

    /// <summary>
    /// Время на анимацию встания, а затем необходимое врремя для начала анимации езды на мотоцикле.
    /// </summary>
    IEnumerator StandUp(float timeToStandUp, float timeToGoInVehicle, VehicleInfo vehInfo)
    {
        yield return new WaitForSeconds(timeToStandUp);

        if (!character.IsPlayer)
        {
            yield return new WaitForSeconds(timeToGoInVehicle);

            if (character.NPC_AI != null)
            {
                // The NPC is returned to the walker controller and its lines are re-enabled before
                // its saved state, task name and force are applied again.
                MonoSingleton<WalkerMetaController>.I.InsertPeople(character.GO);
                character.NPC_AI.lines.enabled = true;
                character.NPC_AI.taskManager.TM_TaskSet(character.NPC_AI.relevantState, character.NPC_AI.relevantTaskName, character.NPC_AI.relevantForce);
            }
        }
    }

    public void SetDefault(bool isLife = true)
    {
        if (character.GO == null) return;

        // Physics is restored before the movement defaults so the body can move again, and
        // velocity is zeroed to drop any momentum left from a fall or death.
        character.GO.layer = defaultLiveLayer;
        character.CLD.enabled = true;
        character.CLD.isTrigger = false;
        character.RB.isKinematic = false;
        character.RB.velocity = Vector3.zero;
        character.MoveControl.SetDefault();

        // The player always gets health back and resumes vehicle detection and the current weapon;
        // an NPC gets health and armor only when isLife is true.
        if (character.IsPlayer)
        {
            character.LifeControl.SetMaxHealth();
            character.VehicleControl.BeginDetectVehicle();
            character.Inventory.Weapons.SetCurrentWeapon((WeaponsSubTypes)character.Inventory.Weapons.CurrentSubTypeWeapon);
        }
        else if (isLife)
        {
            character.LifeControl.SetMaxHealth();
            character.LifeControl.SetMaxArmor();
        }
    }

    public void SetDefault(Vector3 pos, Quaternion rot, bool isLife = true)
    {
        SetDefault(isLife);
        // Position and rotation are written after the reset, so the zeroed velocity applies at the
        // new spot.
        character.TF.position = pos;
        character.TF.rotation = rot;
    }

    void OnCollisionEnter(Collision coll)
    {
        CollisionHelper.CollisionEnterCharacter(character, coll, true);
    }

    void OnRes()
    {
        character.MoveControl.Parameters.AutoGetUp = true; 
    }

    void Update()
    {
        if (character.IsPlayer) return;

        // A dead NPC that is no longer falling has both get-up paths switched off so it stays
        // down; a living NPC that is standing has its layer restored every frame.
        if (!character.LifeControl.Lived && !character.MoveControl.IsFallState)
        {
            character.MoveControl.Parameters.AutoGetUp = false;
            character.MoveControl.Parameters.RagdollGetUp = false;
        }
        if (!character.MoveControl.IsFallState && character.LifeControl.Lived)
            OnBeginGetUp();
    }

    private void ChangeLayerAfterDeath(object sender, DeathArgs args)
    {
        // A dying rider is dismounted first, and only an active GameObject is pushed into the back
        // fall.
        if (character.VehicleControl != null)
        {
            character.VehicleControl.GetOutOfVehicle(MotoVisualRemove.Fall, false);
            if (character.GO.activeSelf)
                character.MoveControl.SetFallState(CharacterFallState.FallBack);

        }
        ActiveOnMiniMap(false);
        (sender as MonoBehaviour).gameObject.layer = 13;
        if (!character.IsPlayer)
        {
            // Dead NPCs stop colliding and stop being simulated; the player keeps physics.
            character.RB.isKinematic = true;
            character.CLD.enabled = false;
        }
        character.MoveControl.Parameters.AutoGetUp = false;
        character.MoveControl.Parameters.RagdollGetUp = false;
        character.AI.Stop();
        // Skipped when the body is already a ragdoll, so only an animated body gets the back fall
        // here.
        if (!character.MoveControl.IsRagdoll)
            character.MoveControl.SetFallState(CharacterFallState.FallBack);
    }

    void OnDisable()
    {
        CancelInvoke();
    }
}
