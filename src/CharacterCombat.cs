/*
 * Runs a character's weapon combat states: aim, attack, relax, and picking up or putting back a
 * weapon. Each LateUpdate, unless manual updating is on, ManualUpdate refreshes the target and aim
 * IK, lets the current IState read the input flags, clears them, applies the IK and auto-equip
 * checks, then advances the CombatTransition. The transition calls back into Break, Start and
 * Complete, which set aim IK weight, animator layer 1 and the movement type as CurrentState moves
 * to NextState. Weapon and combat state fall back to the defaults given to SetDefault.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class CharacterCombat : MonoBehaviour
{
    /// <summary>
    /// Target state of the running transition; CurrentState only takes this value in
    /// CompleteTransition.
    /// </summary>
    public CharacterWeaponCombat NextState;
    public CharacterWeaponCombat CurrentState;

    public InputCharacterCombat InputData;
    public ParametersCharacterCombat Parameters;

    public event Action ChangeWeapon;

    /// <summary>
    /// Аниматор независимый для каждого игрока !!
    /// </summary>
    [NonSerialized]
    public Animator Anim;

    private CharacterInfo m_CharInfo;

    public readonly CombatTransition Transition;

    /// <summary>
    /// When set, animator layer 1 is zeroed while in Relax and restored on leaving it.
    /// </summary>
    private bool disableLayerForRelax;

    IRangeWeapon m_Weapon;
    IRangeWeapon defaultWeapon;
    IState defaultCombat;
    IState currentCombat;

    /// <summary>
    /// Input and the transition are created at construction, so they are never null even before
    /// Awake runs.
    /// </summary>
    public CharacterCombat()
    {
        InputData = new InputCharacterCombat();
        Transition = new CombatTransition(this);
    }

    public AnimatorWrapper AW
    {
        get { return m_CharInfo.AW; }
    }

    public event Action AttackEvent;
    public void AttackCallEvent()
    {
        if (AttackEvent != null)
            AttackEvent();
    }

    /// <summary>
    /// Только до начала изменения состояния.
    /// </summary>
    public void BreakTransition()
    {
        // When a transition is interrupted during an aiming state, aim IK goes back to full
        // weight, undoing any zero that StartTransition set.
        switch (CurrentState)
        {
            case CharacterWeaponCombat.Aim:
            case CharacterWeaponCombat.Attack:
            case CharacterWeaponCombat.BetweenAttacks:
                m_CharInfo.IK.AimIK.IKPositionWeight = 1f;
                break;
        }
    }

    /// <summary>
    /// Только до изменения текущего состояния, то есть сначала Break затем Start.
    /// </summary>
    public void StartTransition()
    {
        switch (CurrentState)
        {
            case CharacterWeaponCombat.Aim:
            case CharacterWeaponCombat.Attack:
            case CharacterWeaponCombat.BetweenAttacks:
                {
                    // IK weight drops to 0 only when leaving the aim group for a state outside it;
                    // Aim to Attack keeps it.
                    if (NextState != CharacterWeaponCombat.BetweenAttacks &&
                        NextState != CharacterWeaponCombat.Aim &&
                        NextState != CharacterWeaponCombat.Attack)
                    {
                        m_CharInfo.IK.AimIK.IKPositionWeight = 0f;
                    }
                }
                break;

            case CharacterWeaponCombat.Relax:
                {
                    // Leaving Relax brings layer 1 back to full weight, matching the zero set on
                    // entering Relax.
                    if (disableLayerForRelax)
                        Anim.SetLayerWeight(1, 1f);
                }
                break;
        }

        switch (NextState)
        {
            case CharacterWeaponCombat.Aim:
            case CharacterWeaponCombat.Attack:
            case CharacterWeaponCombat.BetweenAttacks:
                // Aiming states switch to free 2D movement; CompleteTransition returns to linear
                // movement on reaching Relax.
                m_CharInfo.MoveControl.Input.SetTypeMove(CharacterMoveType.Free2D);
                break;

            case CharacterWeaponCombat.PickUpWeapon:
                break;

            case CharacterWeaponCombat.ReturnBackWeapon:
                break;
        }
    }

    /// <summary>
    /// В конце, то есть после изменения состояния.
    /// </summary>
    public void CompleteTransition()
    {
        switch (CurrentState)
        {
            case CharacterWeaponCombat.PickUpWeapon:
                break;

            case CharacterWeaponCombat.ReturnBackWeapon:
                // After putting a weapon away the character counts as unequipped, and with
                // auto-equip ChangeWeapon fires so the next weapon can be picked up.
                Parameters.IsEquipWeapon = false;
                if (Parameters.AutoEquipWeapon && ChangeWeapon != null)
                    ChangeWeapon();
                break;
        }

        CurrentState = NextState;

        switch (NextState)
        {
            case CharacterWeaponCombat.Aim:
            case CharacterWeaponCombat.Attack:
            case CharacterWeaponCombat.BetweenAttacks:
                // Aim IK is weighted in only when an aim target exists; with none the weight is 0.
                m_CharInfo.IK.AimIK.IKPositionWeight = m_TargAim == null ? 0f : 1f;
                break;

            case CharacterWeaponCombat.Relax:
                {
                    if (disableLayerForRelax)
                        Anim.SetLayerWeight(1, 0f);
                    m_CharInfo.MoveControl.Input.SetTypeMove(CharacterMoveType.Linear);
                }
                break;
        }
    }

    public void SetRelaxType(bool state)
    {
        disableLayerForRelax = state;
        // Turning the option off forces layer 1 back on, since Relax will no longer restore it.
        if (!state)
            Anim.SetLayerWeight(1, 1f);
    }

    /// <summary>
    /// Для аниматора, вызывается обязательно при прокручивании хоть сколько-нибудь. 
    /// </summary>
    public void CallChangeWeapon()
    {
        // Changing weapon while relaxed marks the character as unequipped before listeners run.
        if (CurrentState == CharacterWeaponCombat.Relax)
            Parameters.IsEquipWeapon = false;
        if (ChangeWeapon != null)
            ChangeWeapon();
    }

    public void UnequipWeapon()
    {
        // Both methods only raise a one-frame input flag, and only when the equip flag differs;
        // the combat state acts on it during an update.
        if (Parameters.IsEquipWeapon)
            InputData.ReturnInBackWeapon = 1;
    }

    public void EquipWeapon()
    {
        if (!Parameters.IsEquipWeapon)
            InputData.PickUpWeapon = 1;
    }

    public IRangeWeapon Weapon
    {
        get { return m_Weapon; }
        set
        {
            // Null falls back to the default weapon, so after SetDefault with a non-null weapon
            // the getter never returns null.
            m_Weapon = value == null ? defaultWeapon : value;
        }
    }

    public int CurrentTypeWeapon
    {
        get { return m_Weapon.Info.TYPE; }
    }

    public void SetDefault(IRangeWeapon defW, IState defCombat)
    {
        // Replaces the current combat without calling ExitState or StartState on it; Start calls
        // StartState once for whatever is current at that time.
        currentCombat = defaultCombat = defCombat;
        m_Weapon = defaultWeapon = defW;
    }


    #region UPDATE AND START

    void Awake()
    {
        Init();
    }

    void Start()
    {
        if (currentCombat != null)
            currentCombat.StartState();
    }

    void OnEnable()
    {
        OLOLO();
    }

    #endregion

    #region GIZMOS

    void OnDrawGizmos()
    {
        OnDrawGizmosAim();
    }
    void OnDrawGizmosAim()
    {
        if (Weapon == null) return;
        var fp = Weapon.View.FirePoint.GetPoint();
        if (fp == null) return;

        // Dispersion is the sphere radius one unit ahead, and the blue sphere scales it with
        // distance: dispersion 0.1 and distance 25 give a radius of 2.5 at 25 units out. Zero
        // dispersion is drawn as 0.01.
        float radius = Weapon.Dispersion.Value;
        var centerDist = radius > 0.0f ? radius : 0.01f;

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(fp.position + fp.forward, centerDist);

        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(fp.position + fp.forward * m_DistanceGizmoAim, centerDist * m_DistanceGizmoAim);
    }

    #endregion

    /// <summary>
    /// When true, LateUpdate does nothing and ManualUpdate must be called from elsewhere each
    /// frame.
    /// </summary>
    [SerializeField] private bool m_ManualUpdate;
    [SerializeField]
    private float m_DistanceGizmoAim = 25f;

    public void ManualUpdate(float deltaTtime)
    {
        TargetUpdate();
        // Обновляем выбранное состояние.
        if (currentCombat != null)
            currentCombat.UpdateState();
        // Flags are cleared after the state has read them but before the IK check and the
        // transition. A PickUpWeapon set by CheckAdditionalOptions therefore lasts until the next
        // frame's UpdateState, while Aim from TargetUpdate is read in the same frame.
        InputData.Reset();
        //Перед проверкой транзишена нам *надо* проверить IK.
        CheckAdditionalOptions();
        // Обновляем состояние перехода в данный момент если оно имеется
        Transition.Update();
    }

    void LateUpdate()
    {
        if (m_ManualUpdate == false)
            ManualUpdate(TimeManager.TimeDeltaTime);
    }

    public void ChangeCombat(IState combat)
    {
        // Null selects the default combat; the old state is exited before the new one starts.
        if (combat == null) combat = defaultCombat;
        if (currentCombat != null) currentCombat.ExitState();
        currentCombat = combat;
        if (currentCombat != null) currentCombat.StartState();
    }

    public void OLOLO()
    {
        // Layer 1 is zeroed when there is no weapon inventory, no subtype (-1), or the subtype is
        // fists, melee, pistol or submachine; other subtypes keep their layer weight.
        bool test = false;
        test = m_CharInfo.Inventory.Weapons == null;
        if (test == false)
        {
            var subtype = m_CharInfo.Inventory.Weapons.CurrentSubTypeWeapon;
            var sb = (WeaponsSubTypes)subtype;
            test = subtype == -1 || sb == WeaponsSubTypes.FISTS || sb == WeaponsSubTypes.MELEE || sb == WeaponsSubTypes.PISTOL || sb == WeaponsSubTypes.SUBMACHINE;
        }
        if (test && m_CharInfo.Anim.GetLayerWeight(1) > 0f)
            m_CharInfo.Anim.SetLayerWeight(1, 0f);
    }

    /// <summary>
    /// Проверки IK. 
    /// </summary>
    private void CheckAdditionalOptions()
    {
        if (m_CharInfo == null || m_CharInfo.LifeControl == null || m_CharInfo.MoveControl == null)
            return;
        // A dead or fallen character loses aim IK and its target; otherwise auto-equip requests a
        // pick-up every frame until a weapon is equipped.
        if (!m_CharInfo.LifeControl.Lived || m_CharInfo.MoveControl.IsFallState)
        {
            if (m_CharInfo.IK != null)
                m_CharInfo.IK.AimIK.IKPositionWeight = 0f;
            Target = null;
        }
        else
        {
            if (Parameters.AutoEquipWeapon && !Parameters.IsEquipWeapon)
                InputData.PickUpWeapon = 1;
        }
    }

    private void Init()
    {
        m_CharInfo = GetComponent<CharacterInfo>();
        // Anim must be cached before SetAimPoint reads it.
        Anim = m_CharInfo.Anim;

        SetAimPoint();
    }

    public Transform SelfAimPoint
    { get { return m_SelfAimPoint; } }

    private void SetAimPoint()
    {
        if (Anim.isHuman)
        {
            // Humanoid rigs get the aim point on the chest bone. Other rigs take the chest bone
            // from AimIK, create the child there and reparent it to the character root; if the
            // bone is missing an error is logged and SelfAimPoint stays null.
            m_SelfAimPoint = Anim.SetObjectOnBone("AimPoint", HumanBodyBones.Chest, default(Vector3), true);
        }
        else
        {
            Transform bone = m_CharInfo.IK.AimIK.GetBone((int)HumanBodyBones.Chest);
            if (bone == null)
                Debug.LogError("Animator is not human, then Chest need not null");
            else
            {
                m_SelfAimPoint = bone.CreateChild("AimPoint");
                m_SelfAimPoint.SetParent(transform);
            }
        }
    }


    #region Target

    public event Action<Transform> ChangeTarget;
    public Transform Target
    {
        get { return m_TargObj; }
        set
        {
            // Assigning the character's own transform is ignored.
            if (value != m_CharInfo.TF)
                InnerSetTarget(value);
        }
    }

    public Transform AimTarget
    { get { return m_TargAim; } }

    private void InnerSetTarget(Transform value)
    {
        if (m_TargObj == value)
            return;
        m_TargObj = value;
        bool flag = m_TargObj == null;
        if (flag)
            m_TargAim = null;
        else
        {
            // A target without an AimPoint child is aimed at through its own transform.
            m_TargAim = m_TargObj.FindAimTF("AimPoint");
            if (m_TargAim==null)
            {
                m_TargAim = m_TargObj;
            }
        }
        // Records whether the target was set to null, so TargetUpdate can tell a target that
        // vanished later from one that was cleared.
        dirty_IsNullTarget = flag;

        if (ChangeTarget != null)
            ChangeTarget(m_TargObj);
    }

    bool dirty_IsNullTarget;
    Transform m_SelfAimPoint;
    Transform m_TargObj;
    Transform m_TargAim;
    private void TargetUpdate()
    {
        // Unity reports a destroyed target as null; the flag lets this branch run only once for
        // each such loss.
        if (m_TargObj == null && dirty_IsNullTarget == false)
        {
            dirty_IsNullTarget = true;
            InnerSetTarget(null);
        }

        // While an aim point exists, IK follows it and the Aim input is raised every frame;
        // without one, aim IK is turned off only in Relax.
        if (m_TargAim != null)
        {
            if (m_CharInfo.IK != null)
                m_CharInfo.IK.AimIK.IKPosition = m_TargAim.position;
            InputData.Aim = 1;
            return;
        }
        else
        {
            if (m_CharInfo.IK != null && CurrentState == CharacterWeaponCombat.Relax)
                m_CharInfo.IK.AimIK.IKPositionWeight = 0f;
        }
    }

    #endregion


    #region Transition CLASS

    /// <summary>
    /// Forwards the base transition hooks to the owning CharacterCombat: OnStart goes to
    /// StartTransition, and Break and Complete go to their namesakes.
    /// </summary>
    public sealed class CombatTransition : Transition
    {
        private CharacterCombat Combat;
        public CombatTransition(CharacterCombat combat) { Combat = combat; }
        public override void Break()
        { Combat.BreakTransition(); }
        public override void Complete()
        { Combat.CompleteTransition(); }
        protected override void OnStart()
        { Combat.StartTransition(); }
    }

    #endregion
}

[Serializable]
public class InputCharacterCombat
{
    /// <summary>
    /// Flags are ints where 1 means requested; Reset clears them all on every update.
    /// </summary>
    public int Attack, Reload, Aim;
    public int ReturnInBackWeapon, PickUpWeapon;

    public void Reset()
    {
        Attack = Reload = Aim = ReturnInBackWeapon = PickUpWeapon = 0;
    }
}

[Serializable]
public class ParametersCharacterCombat
{
    /// <summary>
    /// Characters start equipped with auto-equip on, so CheckAdditionalOptions requests a pick-up
    /// only after a weapon is put away.
    /// </summary>
    public bool IsEquipWeapon = true;
    public bool AutoEquipWeapon = true;
    public bool AutoReload = true; // игнор кнопки, только для гражданских.
}
