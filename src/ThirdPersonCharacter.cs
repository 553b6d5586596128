/*
 * Drives a third-person character from animator root motion and a tree of nested states. Each
 * frame PrepareToMove reads the animator's motion, turns move and rotate input into local
 * direction and target rotation, probes the ground and updates the state tree, then clears the
 * pending requests. Move and Update then apply the result to the transform and rigidbody. One
 * ThirdPersonMainParams instance links the public Input, the Parameters, the request buffer and
 * the state record, and every state holds references to it. Fall, get-up and ragdoll are requested
 * through Input, and animation-end callbacks close them out.
 */
using System;
using UnityEngine;

/// <summary>
/// Main Logic and Interface for character
/// </summary>
public partial class ThirdPersonCharacter : MonoBehaviour {

    public event Action WasFall;
    public event Action BeginGetUp;
    public event Action WasGetUp;
    /// <summary>
    /// Shared record of which branch each state level is in; the states read and write it directly,
    /// and the public properties here only read it.
    /// </summary>
    [Serializable]
    class StatesThirdCharacter {
        public CharacterBehaviourState BehaviourState;
        public CharacterRagdollState RagdollState;
        public EnvironmentCharacterState EnvironmentState;
        public CharacterGroundState GroundState;
        public CharacterMoveState StateMove;
        public CharacterAirState AirState;
        public CharacterFallState FallState;
        public CharacterMoveType TypeMove = CharacterMoveType.Linear;
        public TypeLinearMove LinearMove = TypeLinearMove.Walk;
        public bool IsRagdollBehaviour {
            get { return BehaviourState == CharacterBehaviourState.Ragdoll; }
        }
    }
    /// <summary>
    /// Scales the capsule's height and center to half for crouching.
    /// </summary>
    private const float k_Half = 0.5f;

    public readonly InputData Input;
    public readonly Parameters Parameters;
    // parameters
    [SerializeField]
    private ThirdPersonMainParams m_MainParams;
    private CharacterInfo character;
    [NonSerialized]
    private bool m_IsGrounded = true;

    /// <summary>
    /// Builds the object graph in the constructor so Input and Parameters can be readonly. The same
    /// InnerInputData instance goes into InputData and into the main params, which lets requests
    /// made through Input reach the states.
    /// </summary>
    public ThirdPersonCharacter() {
        InnerInputData innerInput = new InnerInputData();
        Parameters parameters = new Parameters();
        Parameters = parameters;
        InputData input = new InputData(innerInput);
        Input = input;
        m_MainParams = new ThirdPersonMainParams {
            Info = new StatesThirdCharacter(),
            InnerInput = innerInput,
            Parameters = parameters,
            Input = input,
            Character = this
        };
    }

    private bool b_Jump;
    public bool IsFallState {
        get {
            // A character counts as fallen while any fall phase is set, including GetUp, or while
            // it is in ragdoll behaviour.
            return m_MainParams.Info.FallState != CharacterFallState.None || IsRagdoll;
        }
    }

    /// <summary>
    /// If character in normal move
    /// </summary>
    public CharacterMoveType MoveType {
        get { return m_MainParams.Info.TypeMove; }
    }

    public CharacterGroundState StateGround {
        get { return m_MainParams.Info.GroundState; }
    }
    public CharacterAirState StateAir {
        get { return m_MainParams.Info.AirState; }
    }

    public bool IsJump {
        set { b_Jump = value; }
        get { return b_Jump; }
    }

    private MasterTimer mt = new MasterTimer(1f, 1f, 1f);
    public bool CheckSpeed = true;

    private bool b_Crouch;
    private bool m_Crouching;

    private float m_HalfCapsuleHeight;
    private float capsule_Height;
    private Vector3 m_HalfCapsuleCenter;
    private Vector3 capsule_Center;

    private CharacterFallState prevFall;

    public bool IsCrouch {
        set {
            // Crouch changes only while grounded and only when the value changes. Assigning the
            // current value does not push the move state again.
            if(m_IsGrounded&&b_Crouch!=value) {
                b_Crouch = value;
                character.CLD.height = value
                    ? m_HalfCapsuleHeight
                    : capsule_Height;
                character.CLD.center = value
                    ? m_HalfCapsuleCenter
                    : capsule_Center;
                if(value)
                    Input.SetStateMove(CharacterMoveState.Crouch);
                else
                    Input.SetStateMove(CharacterMoveState.Stand);
              
            }
        }
        get {
            return b_Crouch;
        }
    }

    private void SetHalfHeightCapsule() {
        character.CLD.height = m_HalfCapsuleHeight;
    }
    private void SetFullHeightCapsule() {
        character.CLD.height = capsule_Height;
    }

    private bool CantStandUp = false;

    Vector3 exten = new Vector3(.2f, .5f, .5f);
    private Vector3 _pos;
    [ContextMenu("FallBack")]
    void CallFallBack() {
        SetFallState(CharacterFallState.FallBack);
    }
    [ContextMenu("Ragdoll")]
    void CallRagdoll() {
        SetRagdoll(2, new Vector3(1f, 1f, 0f), Space.Self);
    }

    /// <summary>
    /// Local forward and backward directions; the parameterless SetFallState picks one at random.
    /// </summary>
    private static readonly Vector3 DEFAULT_DIR_FALLBACK1 = new Vector3(0, 0,  1f);
    private static readonly Vector3 DEFAULT_DIR_FALLBACK2 = new Vector3(0, 0, -1f);

    public void SetFallState(CharacterFallState _fallstate) {
        // Next(0, 2) yields 0 or 1, so the local forward and backward directions are about equally
        // likely.
        int rand = MasterScript.rand.Next(0, 2);
        SetFallState(_fallstate, rand == 0 ? DEFAULT_DIR_FALLBACK1 : DEFAULT_DIR_FALLBACK2, Space.Self);
    }

    /// <summary>
    /// Set state when character can't contol and must lay
    /// </summary>
    /// <param name="_fallstate"></param>
    public void SetFallState(CharacterFallState _fallstate , Vector3 dir , Space space = Space.World) {
        // Ignores a repeat of the current fall phase and any request during ragdoll. The clip is
        // chosen in local space with force 0 and overrides the FallBack slot before the state
        // request goes out.
        if(m_MainParams.Info.FallState != _fallstate && !IsRagdoll) {
            if(space == Space.World)
                dir = character.TF.InverseTransformDirection(dir);
            AnimationClip fallclip = AnimationByDirection.Static_GetRandomClip(0, dir);
            character.AW.AddOverrideAnim(CharAnimHashes.FallBack , fallclip);
            Input.SetFallState(_fallstate);
        }
    }

    /// <summary>
    /// Returns early when character is still null, that is before Start has run Init. A ragdoll
    /// that is already active ignores new hits.
    /// </summary>
    public void SetRagdoll(int force , Vector3 dir, Space space = Space.World) {
        if(character == null)
            return;
        if(!m_MainParams.Info.IsRagdollBehaviour) {
            Transform tf = character.TF;
            if(space == Space.World) {
                dir = tf.InverseTransformDirection(dir);
            }
            // The force argument picks the clip set, and the local direction picks the clip within
            // it.
            AnimationClip clip = AnimationByDirection.Static_GetRandomClip(force, dir);
            character.AW.AddOverrideAnyAnim(clip, 0);
            Input.SetBehaviour(CharacterBehaviourState.Ragdoll);
        }
    }

    public bool IsRagdoll {
        get { return m_MainParams.Info.IsRagdollBehaviour; }
    }

    private int RagdollStateID = CharCountEnums.CountEnvironmentStates + 1;

    void CheckSpeedUnit() {
        Vector3 vel = character.RB.velocity;
        // Squared speed avoids a square root. The threshold of 30 equals about 5.48 units per
        // second, so a speed of 6 gives 36 and knocks the character back.
        float top = vel.x * vel.x + vel.y * vel.y + vel.z * vel.z;
        if(top > 30) {
            character.MoveControl.SetFallState(CharacterFallState.FallBack);
        }
    }

    /// <summary>
    /// Returns true as soon as one hash differs from the current state's hash, or from a next-state
    /// hash that is non-zero. A single hash that matches a state with no transition gives false.
    /// </summary>
    bool CheckAnimationState(AnimatorStateInfo state , AnimatorStateInfo nextState , int[] hashes , int layer=0) {
        int statehash = state.shortNameHash;
        int nextstatehash = nextState.shortNameHash;
        bool result = false;
        for(int i = 0; i < hashes.Length; i++) {
            if(statehash != hashes[i] || (nextstatehash != 0 && nextstatehash != hashes[i])) {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Закончилась анимация
    /// </summary>
    /// <param name="id">Id from CharacterEventAnimator.cs </param>
    void OnExitAnimation(int id) {
        var val = (CharacterEventAnimator)id;
        switch(val) {
            default:
                break;
        }
    }
    /// <summary>
    /// Начала проигрываться анимация
    /// </summary>
    /// <param name="id">Id from CharacterEventAnimator.cs </param>
    void OnStartAnimation(int id) {
        var val = (CharacterEventAnimator)id;
        switch(val) {
            default:
                break;
        }
    }

    private MyFuncBool m_BlockGetUp = new MyFuncBool(20);

    /// <summary>
    /// Custom accessors forward subscribers to the MyFuncBool container with its += and -=
    /// operators.
    /// </summary>
    public event Func<bool> BlockGetUp {
        add {
            m_BlockGetUp += value;
        }
        remove {
            m_BlockGetUp -= value;
        }
    }

    /// <summary>
    /// Called by the animator wrapper's AnimEnd event. The end of a fall animation asks for GetUp
    /// when AutoGetUp is on. The end of GetUp clears the fall and behaviour states. The end of
    /// getting out of a vehicle restarts the root state.
    /// </summary>
    public void OnEndAnimation(int id) {
        var val = (CharacterEventAnimator)id;
        switch(val) {
            case CharacterEventAnimator.FallState:
                if(m_MainParams.Parameters.AutoGetUp)
                    SetFallState(CharacterFallState.GetUp);
                break;
            case CharacterEventAnimator.GetUp:
                EndGetUp();
                break;
            case CharacterEventAnimator.VehicleGetOut:
                if(m_RootState != null)
                    m_RootState.StartState();
                break;
        }
    }

    /// <summary>
    /// Sets m_IsGrounded before IsCrouch = false because the crouch setter ignores changes while
    /// not grounded, and uncrouching restores the full capsule. EndGetUp then requests no fall
    /// phase and resets the behaviour to Default.
    /// </summary>
    public void SetDefault() {
        //Simple default values
        Input.MoveDir = TransUtil.V3Zero;
        Input.RotDir = TransUtil.V3Zero;
        m_IsGrounded = true;
        IsCrouch = false;
        m_MainParams.Parameters.AutoGetUp = true;
        m_MainParams.Parameters.DisableRotation = false;
        m_MainParams.Parameters.DisableMove = false;
        m_MainParams.Parameters.RagdollGetUp = true;
        EndGetUp();
        m_MainParams.Info.LinearMove = TypeLinearMove.Idle;
        m_MainParams.Info.StateMove = CharacterMoveState.Stand;
        m_MainParams.Info.TypeMove = CharacterMoveType.Linear;
    }

    /// <summary>
    /// Moves the tracked position only on X and Z, then turns the frame delta into a velocity. For
    /// example, 0.05 in 0.02 s gives 2.5 units per second. The velocity is zero when the time step
    /// is near zero, which avoids dividing by it.
    /// </summary>
    public void Move() {
        Input.CurPos.x += Input.DeltaMove.x;
        Input.CurPos.z += Input.DeltaMove.z;
        float deltaTime = TimeManager.TimeDeltaTime;
        if(deltaTime > 0.00001f) {
            Input.VelocityMove.x = Input.DeltaMove.x / deltaTime;
            Input.VelocityMove.y = Input.DeltaMove.y / deltaTime;
            Input.VelocityMove.z = Input.DeltaMove.z / deltaTime;
        }else
            Input.VelocityMove = TransUtil.V3Zero;
        character.TF.rotation = Input.CurRotate;
    }

    /// <summary>
    /// Not use
    /// </summary>
    private void FixedUpdate2() {
        // Integrates the stored velocity over the fixed step from the rigidbody's position and
        // moves the body kinematically.
        float deltaTime = TimeManager.TimeFixedDeltaTime;
        Input.CurPos = character.RB.position;
        Input.CurPos.x += Input.VelocityMove.x * deltaTime;
        Input.CurPos.y += Input.VelocityMove.y * deltaTime;
        Input.CurPos.z += Input.VelocityMove.z * deltaTime;
        character.RB.MovePosition(Input.CurPos);
    }

    /// <summary>
    /// Get Movement from animator , with all staff
    /// </summary>
    void GetMoveInfo(Animator anim , Rigidbody rb , Transform tf) {
        // Movement comes from one of three sources. DisableMove gives zero. With UseMoveSpeed and
        // a positive MoveSpeed, input is scaled by MoveSpeed per second. Otherwise the animator's
        // root motion is used.
        Vector3 delta;
        if(m_MainParams.Parameters.DisableMove)
            delta = TransUtil.V3Zero;
        else if(m_MainParams.Parameters.UseMoveSpeed && m_MainParams.Parameters.MoveSpeed > 0) {
            Vector3 move = Input.MoveDir;
            // Input shorter than 0.1 is raised to length 0.1 in the same direction; for example,
            // 0.05 becomes 0.1. Zero input stays zero because normalizing a zero vector in Unity
            // returns zero.
            if(Input.SqrMoveDir < 0.01f)
                move = Input.MoveDir.normalized * 0.1f;
            delta = move * (m_MainParams.Parameters.MoveSpeed * TimeManager.TimeDeltaTime);
        }else
            delta = anim.deltaPosition;
        Input.DeltaMove = delta;
        Input.DeltaRot = anim.deltaRotation;
        Input.CurPos = rb.position;
        m_MainParams.Parameters.MatchTarget = anim.isMatchingTarget;
    }

    /// <summary>
    /// The order is required. Animator motion must be read before the direction and state update
    /// that uses it, and InnerInput is cleared only after UpdateStates has read the pending
    /// requests.
    /// </summary>
    public void PrepareToMove() {
        GetMoveInfo(character.Anim , character.RB , character.TF);
        Inner_PrepareToMove();
        m_MainParams.InnerInput.Clear();
    }

    /// <summary>
    /// Requests no fall phase through Input, but writes the Default behaviour straight into the
    /// state record.
    /// </summary>
    void EndGetUp() {
        Input.SetFallState(CharacterFallState.None);
        m_MainParams.Info.BehaviourState = CharacterBehaviourState.Default;
    }

    /// <summary>
    /// Turns the world move direction into the character's local space, where MoveState reads X as
    /// strafe and Z as forward.
    /// </summary>
    void Inner_PrepareToMove() {
        //only walk if not attack
        if(m_MainParams.Parameters.DisableMove)
            m_MainParams.InnerInput.RelativeMoveDir = TransUtil.V3Zero;
        else
            //else transform move dir to local
            m_MainParams.InnerInput.RelativeMoveDir = character.TF.InverseTransformDirection(Input.MoveDir);
        UpdateStates();
        // Only the horizontal part of RotDir counts, and Y is zeroed before LookRotation. When
        // there is no horizontal input or rotation is disabled, the target and current rotation
        // snap to the transform's rotation.
        float sqr = Input.RotDir.x * Input.RotDir.x + Input.RotDir.z * Input.RotDir.z;
        if(sqr > 0.00001f && !m_MainParams.Parameters.DisableRotation) {
            Input.RotDir.y = 0;
            if(m_MainParams.Parameters.UseRotDir)
                Input.TargetRotate = Quaternion.LookRotation(Input.RotDir , TransUtil.V3Up);
            // The slerp factor is delta time times TurnSpeed, so 0.02 s at TurnSpeed 10 closes 20%
            // of the remaining angle each frame.
            Input.CurRotate = m_MainParams.Parameters.SmoothRot
                ? Quaternion.Slerp(character.RB.rotation , Input.TargetRotate , TimeManager.TimeDeltaTime * m_MainParams.Parameters.TurnSpeed)
                : Input.TargetRotate;
        }else
            Input.TargetRotate = Input.CurRotate = character.TF.rotation;
        // While the animator is matching a target, its root rotation delta is added on top of the
        // computed rotation.
        if(m_MainParams.Parameters.MatchTarget) {
            Input.CurRotate *= Input.DeltaRot;
        }
    }

    /// <summary>
    /// Block all states depend of some Conditions
    /// </summary>
    void UpdateStates() {
        // Casts 0.2 down from 0.1 above the feet, so ground up to 0.1 below the feet is found. The
        // mask removes the character's own layer so its collider does not count.
        Vector3 pos = Input.CurPos;
        pos.y += 0.1f;
        int lmask = ~(1 << character.GO.layer);
        bool input1 = Physics.Raycast(
                        pos ,
                        TransUtil.V3Down ,
                        0.2f ,
                        LayerClass.MaskForLayer(12) & lmask ,
                        QueryTriggerInteraction.Ignore);
        int input = input1 ? 1 : 0;
        // When the ray misses, a sphere of 0.8 times the capsule radius at the same point checks
        // for ground beside the feet.
        if(input == 0)
            input = Physics.CheckSphere(
                        pos ,
                        character.CLD.radius * 0.8f ,
                        LayerClass.MaskForLayer(12) & lmask ,
                        QueryTriggerInteraction.Ignore)
                            ? 1 : 0;

        //or raycast
        int input2 = 0;
        // input2 stays 0, so input is unchanged and input3 = 1 - input. Ground contact gives 0,
        // and no contact gives 1.
        input *= 1 - input2;
        int input3 = 1 - (input + input2);

        // The cast value is 0 when ground is found and 1 when it is not. Any result equal to Air
        // is reported as Ground, so this probe never requests Air.
        var newState = (EnvironmentCharacterState)(0 * input
                        + 2 * input2
                        + input3);
        if(newState == EnvironmentCharacterState.Air)
            newState = EnvironmentCharacterState.Ground;


        m_MainParams.Input.SetEnvironmentState(newState);

        // Runs the whole state tree after the environment request has been queued, so this frame's
        // DefaultBehaviourState sees it.
        m_RootState.UpdateState();
    }

    /// <summary>
    /// Crouching halves both height and center, which keeps the capsule bottom in place. Height 2
    /// with center y 1 becomes height 1 with center y 0.5, and both have their bottom at 0.
    /// </summary>
    private void SetColliderSize() {
        capsule_Height = character.CLD.height;
        m_HalfCapsuleHeight = capsule_Height * k_Half;
        m_HalfCapsuleCenter = character.CLD.center * k_Half;
        capsule_Center = character.CLD.center;
    }

    private Transform checkBoxTarget;
    private RootState m_RootState;
    /// <summary>
    /// Draws, only while CantStandUp is set, a box of size exten times 2 at the hips bone, or at
    /// the root when no hips bone exists.
    /// </summary>
    void OnDrawGizmos() {
        if(CantStandUp) {
            if(checkBoxTarget == null)
                checkBoxTarget = character.Anim.GetBoneTransform(HumanBodyBones.Hips);
            Gizmos.DrawWireCube((checkBoxTarget == null ? character.TF : checkBoxTarget).position , exten * 2);
        }
    }

    /// <summary>
    /// The order matters. CharacterInfo must be fetched first because every later step uses it.
    /// m_MainParams.Init must create the animation wrapper before StatesInit, because each state
    /// copies the Anim reference in its constructor.
    /// </summary>
    void Init() {
        character = GetComponent<CharacterInfo>();
        PhysicInit();
        AnimInit();
        
        m_MainParams.Animator = character.AW;
        m_MainParams.Init();
        StatesInit();
    }

    void PhysicInit() {
        // Rotation is frozen on the rigidbody because rotation is set directly from CurRotate.
        character.RB.constraints = RigidbodyConstraints.FreezeRotation;
        SetColliderSize();
    }

    void AnimInit() {
        character.Anim.applyRootMotion = true;
        // Animation callbacks are subscribed only when an animator wrapper exists; without one,
        // fall and get-up never finish through OnEndAnimation.
        if(character.AW != null) {
            character.AW.AnimEnd += OnEndAnimation;
            character.AW.AnimStart += OnStartAnimation;
            character.AW.AnimExit += OnExitAnimation;
        }
    }

    void StatesInit() {
        m_MainParams.Info.BehaviourState = CharacterBehaviourState.Default;
        m_RootState = new RootState(m_MainParams);
        m_RootState.StartState();
    }

    void Start() {
        Init();
    }

    /// <summary>
    /// Root motion is switched off while movement is disabled. The rigidbody gets the horizontal
    /// animation velocity but keeps its own vertical velocity, so gravity still applies.
    /// </summary>
    void Update() {
        bool input = m_MainParams.Parameters.DisableMove;
        character.Anim.applyRootMotion = !input;
        Vector3 inputVal = input ? TransUtil.V3Zero : Input.VelocityMove;
        inputVal.y = character.RB.velocity.y;
        character.RB.velocity = inputVal;
        Input.CurPos = character.TF.position;
        m_MainParams.InnerInput.PhysicsVelocity = inputVal;
        // A dead or fallen character is forced back to the default move type every frame.
        if(!character.LifeControl.Lived||character.MoveControl.IsFallState)
            character.MoveControl.Input.SetTypeMove(m_MainParams.Parameters.DefaultTypeMove);
        // Raises the fall events only on frames where the fall phase differs from the last one
        // seen. GetUp raises BeginGetUp, None raises WasGetUp, and Fall and FallBack raise
        // WasFall.
        if(prevFall != m_MainParams.Info.FallState) {
            prevFall = m_MainParams.Info.FallState;
            m_MainParams.Parameters.DisableRotation = true;
            switch(m_MainParams.Info.FallState) {
                case CharacterFallState.GetUp:
                    if(BeginGetUp != null)
                        BeginGetUp();
                    break;
                case CharacterFallState.None:
                    m_MainParams.Parameters.DisableRotation = false;
                    if(WasGetUp != null)
                        WasGetUp();
                    break;
                case CharacterFallState.Fall:
                case CharacterFallState.FallBack:
                    if(WasFall != null)
                        WasFall();
                    break;
            }
        }
        // Overrides the DisableRotation values set above, so rotation stays disabled exactly while
        // IsFallState is true.
        m_MainParams.Parameters.DisableRotation = IsFallState;
    }
}
