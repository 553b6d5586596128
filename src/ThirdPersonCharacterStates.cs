/*
 * Defines the character's state tree and the animator facade the states use. RootState is a
 * BehaviourState, which switches between Default and Ragdoll. Default switches between Ground and
 * Air, and Ground switches between None, Fall, Move, Damage and Attack. Every composite state's
 * update first reads queued requests from InnerInput in OnPreUpdate, updates the shared record,
 * and switches its StateManager child. It then updates that child, so one call on the root walks
 * one active path down to a leaf. Every state holds references copied from the same
 * ThirdPersonMainParams, so changes made in one state are visible to all the others.
 */
using System;
using UnityEngine;

/// <summary>
/// Heart of all states in States
/// </summary>
public partial class ThirdPersonCharacter {
    /// <summary>
    /// Container handed to every state constructor. Character is marked NonSerialized so
    /// serialization does not hold a reference back to the MonoBehaviour.
    /// </summary>
    [Serializable]
    class ThirdPersonMainParams {
        public StatesThirdCharacter Info;

        public InputData Input;

        public Parameters Parameters;

        public CharacterAnimatorWrapper Animator;

        public InnerInputData InnerInput;

        public ThirdPersonAnimation Anim;

        [NonSerialized]
        public ThirdPersonCharacter Character;

        public Transform ChestTarget;
        /// <summary>
        /// Init it , if all data in container already exists
        /// </summary>
        public void Init() {
            // ThirdPersonAnimation reads Animator on each call rather than copying it, but Init
            // must still run before any state is built, or the states copy a null Anim.
            Anim = new ThirdPersonAnimation(this);
        }
    }

    /// <summary>
    /// Base for all states: copies the shared references once at construction, so replacing a field
    /// in the main params later does not reach states that already exist.
    /// </summary>
    class ThirdPersonState {
        /// <summary>
        /// Shared no-op delegate used to build placeholder TempState leaves.
        /// </summary>
        protected static readonly Action empty = () => { };
        protected StatesThirdCharacter Info;
        protected InputData Input;
        protected Parameters Parameters;
        protected ThirdPersonAnimation Anim;
        protected InnerInputData InnerInput;
        protected ThirdPersonCharacter Character;

        public ThirdPersonState(ThirdPersonMainParams mainParams) {
            Info = mainParams.Info;
            Parameters = mainParams.Parameters;
            Input = mainParams.Input;
            InnerInput = mainParams.InnerInput;
            Anim = mainParams.Anim;
            Character = mainParams.Character;
        }
    }

    class MoveState : ThirdPersonState , IState , IFixedState {
        public MoveState(ThirdPersonMainParams mainParams) : base(mainParams) { }

        void ChangeState() {
            // MoveStates is a table indexed by stand or crouch and by move type, cross-faded over
            // 0.25 s on layer 0.
            Anim.CrossFixedPlay(CharAnimHashes.MoveStates[(int)Info.StateMove , (int)Info.TypeMove] , 0.25f , 0);
        }

        public void ExitState() {
            Anim.SetXZ(0 , 0);
        }

        public void StartState() {
            ChangeState();
        }

        void CheckInput() {
            CharacterMoveState tempState = Info.StateMove;
            CharacterMoveType tempType = Info.TypeMove;
            // A result of -1 is taken as no pending request, and the current value is kept.
            int temp = InnerInput.GetFirstType(InnerInput.StateMove);
            if(temp != -1)
                tempState = (CharacterMoveState)temp;
            temp = InnerInput.GetFirstType(InnerInput.TypeMove);
            if(temp != -1)
                tempType = (CharacterMoveType)temp;
            // Restarts the animation only when stance or move type actually changed, to avoid
            // re-triggering the cross-fade every frame.
            if(tempState != Info.StateMove || tempType != Info.TypeMove) {
                Info.StateMove = tempState;
                Info.TypeMove = tempType;
                ChangeState();
            }
        }

        public void UpdateState() {
            CheckInput();
            // The speed scale comes from the table indexed by LinearMove: 0, 0.5 or 1.
            float input = CommonCharacterInfo.Speed[(int)(Info.LinearMove)];
            // The move type is tested as bit flags. Linear drives Z forward at full speed
            // regardless of direction, and Free2D adds the local direction on both axes. For
            // example, Walk with Free2D only and a relative direction of (1,0,0) gives X 0.5 and Z
            // 0.
            float input1 = (Info.TypeMove & CharacterMoveType.Linear) == 0 ? 0 : 1;
            float input2 = (Info.TypeMove & CharacterMoveType.Free2D) == 0 ? 0 : 1;
            Anim.SetXZ(InnerInput.RelativeMoveDir.x * input2 * input ,
                       (input1 + InnerInput.RelativeMoveDir.z * input2) * input);
        }
    }

    /// <summary>
    /// Composite state: its own StateManager holds the child states, and the subclasses decide
    /// which key is active.
    /// </summary>
    abstract class ThirdPersonManyStates : ThirdPersonState , IState , IFixedState {
        protected StateManager m_States;

        public ThirdPersonManyStates(ThirdPersonMainParams mainParams) : base(mainParams) {
            m_States = new StateManager();
        }

        public void ExitState() {
            // -1 is the none key of StateManager's parameterless constructor, so leaving a
            // composite exits its active child as well.
            m_States.SetState(-1);
        }

        public void StartState() {
            ChangeState();
        }

        public void UpdateState() {
            // Requests are applied before the child updates, so a switch takes effect in the same
            // frame.
            OnPreUpdate();
            m_States.ManualUpdate();
        }

        protected virtual void ChangeState() { }

        protected virtual void OnPreUpdate() { }
    }

    class DefaultBehaviourState : ThirdPersonManyStates {
        public DefaultBehaviourState(ThirdPersonMainParams mainParams) : base(mainParams) {
            // Children are keyed by the int value of each environment enum member; the active one
            // is chosen from Info.EnvironmentState.
            m_States.AddState((int)EnvironmentCharacterState.Ground , new GroundState(mainParams));
            m_States.AddState((int)EnvironmentCharacterState.Air , new AirState(mainParams));
        }

        protected override void ChangeState() {
            m_States.SetState((int)Info.EnvironmentState);
        }

        /// <summary>
        /// Switches only when a request changes the recorded environment. A direct write to
        /// Info.EnvironmentState is not picked up here.
        /// </summary>
        protected override void OnPreUpdate() {
            //ifpossible set next statemove
            EnvironmentCharacterState tempState = Info.EnvironmentState;
            int temp = InnerInput.GetFirstType(InnerInput.EnvironmentState);
            if(temp != -1)
                tempState = (EnvironmentCharacterState)temp;
            if(Info.EnvironmentState != tempState) {
                Info.EnvironmentState = tempState;
                ChangeState();
            }
        }
    }

    /// <summary>
    /// Adds nothing to BehaviourState; it only names the top of the tree that the character creates
    /// and updates.
    /// </summary>
    class RootState : BehaviourState {
        public RootState(ThirdPersonMainParams mainParams) : base(mainParams) {
        }
    }

    class BehaviourState : ThirdPersonManyStates {
        public BehaviourState(ThirdPersonMainParams mainParams) : base(mainParams) {
            //add all states
            m_States.AddState((int)CharacterBehaviourState.Default , new DefaultBehaviourState(mainParams));
            m_States.AddState((int)CharacterBehaviourState.Ragdoll , new RagdollBehaviourState(mainParams));

        }

        protected override void ChangeState() {
            //change this state on new state
            m_States.SetState((int)Info.BehaviourState);
        }

        /// <summary>
        /// Compares against the manager's active key rather than the previous value. A direct write
        /// to Info.BehaviourState, such as the ragdoll state's return to Default, therefore
        /// switches on the next update.
        /// </summary>
        protected override void OnPreUpdate() {
            //if possible set next statemove
            int temp = InnerInput.GetFirstType(InnerInput.BehaviourState);
            if(temp != -1)
                Info.BehaviourState = (CharacterBehaviourState)temp;
            if((int)Info.BehaviourState != m_States.TypeCurrentState)
                ChangeState();
        }


    }

    /*logic Animator, wrapped in state behaviour*/
    class ThirdPersonAnimation {
        /// <summary>
        /// Reads the animator wrapper through the main params on every call, so the wrapper can be
        /// assigned after this object is created.
        /// </summary>
        private ThirdPersonMainParams m_Main;

        public ThirdPersonAnimation(ThirdPersonMainParams param) {
            m_Main = param;
        }

        public Animator GetAnimator() {
            return m_Main.Animator.Anim;
        }

        public void SetLayerWeight(int layer , float value) {
            m_Main.Animator.SetLayerWeight(layer , value);
        }

        public float GetLayerWeight(int layer) {
            return m_Main.Animator.GetLayerWeight(layer);
        }

        /// <summary>
        /// Start project animation, after transTime
        /// </summary>
        /// <param name="hash">animation name hash</param>
        /// <param name="transTime">time blend in second</param>
        /// <param name="layer"></param>
        public void CrossFixedPlay(int hash , float transTime , int layer) {
            m_Main.Animator.CrossFadeInFixedTime(hash , transTime , layer , 0);
        }

        public void CrossFixedAnyPlay(float transTime , int layer) {
            m_Main.Animator.AnyCrossFadeInFixedTime(transTime , layer , 0);
        }

        private void SetDefaultFloat(int hash , float value) {
            // Float parameters are damped over DampAnim using the frame's delta time rather than
            // being set instantly.
            m_Main.Animator.SetFloat(hash , value , m_Main.Parameters.DampAnim , TimeManager.TimeDeltaTime);
        }

        public void SetX(float value) {
            SetDefaultFloat(CharAnimHashes.X , value);
        }

        public void SetY(float value) {
            SetDefaultFloat(CharAnimHashes.Y , value);
        }

        public void SetZ(float value) {
            SetDefaultFloat(CharAnimHashes.Z , value);
        }

        public void SetXZ(float valueX , float valueZ) {
            SetDefaultFloat(CharAnimHashes.X , valueX);
            SetDefaultFloat(CharAnimHashes.Z , valueZ);
        }
        /// <summary>
        /// Устанавливает анимацию, которая будет проигрывать в соответствии
        /// с именем
        /// </summary>
        /// <param name="name">Имя анимации, которая будет проигрываться</param>
        /// <param name="clip">AnimationClip который будет проигрываться</param>
        public void OverrideAnimation(string name , AnimationClip clip) {
            m_Main.Animator.AddOverrideAnim(name , clip);
            m_Main.Animator.OverrideAnim();
        }

        public void OverrideGetUp() {
            // Looks up the chest bone once and caches it in the shared params.
            if(m_Main.ChestTarget == null)
                m_Main.ChestTarget = m_Main.Animator.Anim.GetBoneTransform(HumanBodyBones.Chest);
            var forward = m_Main.ChestTarget.forward;
            // A chest facing upward, with a positive dot product against world up, means the
            // character lies on its back. That selects the Back get-up clip, and any other pose
            // selects Front.
            float dot = Vector3.Dot(forward , TransUtil.V3Up);
            string param = dot > 0 ? "Back" : "Front";
            var clip = CharacterOverrideAnimations.Static_GetAnimationClip(CharAnimHashes.GetUp , param);
            m_Main.Animator.AddOverrideAnim(CharAnimHashes.GetUp , clip);
            m_Main.Animator.OverrideAnim();
        }
    }

    /// <summary>
    /// Waits for the body to settle, then returns to the default behaviour in the get-up phase.
    /// </summary>
    class RagdollBehaviourState : ThirdPersonState , IState , IFixedState {
        private float m_StartRagdollTime;
        private float m_StartEndRagdoll;

        public RagdollBehaviourState(ThirdPersonMainParams mainParams) : base(mainParams) {
        }

        void ChangeState() {

            Anim.CrossFixedAnyPlay(0.25f , 0);
        }

        public void ExitState() { }

        public void StartState() {
            m_StartRagdollTime = UnityEngine.Time.time;
            // Sets a two-second countdown that must run down while the body is still.
            m_StartEndRagdoll = 2;
            ChangeState();
        }

        public void UpdateState() {
            // Ignores the first 0.5 s after entering the state. After that, the countdown runs
            // only while the physics velocity stays below 0.1 and resets to 2 on any faster frame.
            // For example, 2 s of stillness after 0.5 s means get-up about 2.5 s after the hit at
            // the earliest.
            if(m_StartRagdollTime + 0.5f < UnityEngine.Time.time) {
                var force = InnerInput.PhysicsVelocity.magnitude;
                if(force < 0.1f) {
                    if(m_StartEndRagdoll <= 0) {
                        // With RagdollGetUp off, the character stays in this state indefinitely
                        // once settled.
                        if(Parameters.RagdollGetUp) {
                            Info.BehaviourState = CharacterBehaviourState.Default;
                            Info.GroundState = CharacterGroundState.Fall;
                            Info.FallState = CharacterFallState.GetUp;
                        }
                    }else
                        m_StartEndRagdoll -= TimeManager.TimeDeltaTime;
                }else
                    m_StartEndRagdoll = 2;
            }
        }
    }

    #region GroundStates

    class GroundState : ThirdPersonManyStates {
        public GroundState(ThirdPersonMainParams mainParams) : base(mainParams) {
            // None, Damage and Attack are TempState leaves. Attack only cross-fades to the first
            // fight clip when entered.
            m_States.AddState((int)CharacterGroundState.None , new TempState(empty));//if character has no ground
            m_States.AddState((int)CharacterGroundState.Fall , new GroundFallState(mainParams));//add FallState
            m_States.AddState((int)CharacterGroundState.Move , new MoveState(mainParams));//add MoveState
            m_States.AddState((int)CharacterGroundState.Damage , new TempState(empty));
            m_States.AddState((int)CharacterGroundState.Attack , new TempState(() => {
                Anim.CrossFixedPlay(CharAnimHashes.FightStates[0] , 0.25f , 0);
            }));

        }
        protected override void ChangeState() {
            m_States.SetState((int)Info.GroundState);
        }

        protected override void OnPreUpdate() {
            //check possible next value
            CharacterGroundState tempState = Info.GroundState;
            CharacterFallState tempFallState = Info.FallState;
            int temp = InnerInput.GetFirstType(InnerInput.FallState);
            if(temp != -1)
                tempFallState = (CharacterFallState)temp;
            // LinearMove is copied from the request buffer every update, not only when a request
            // is pending.
            Info.LinearMove = (TypeLinearMove)InnerInput.LinearMove;
            // Any fall phase, pending or current, puts the ground level into Fall; otherwise it is
            // Move.
            if(tempFallState != CharacterFallState.None)
                tempState = CharacterGroundState.Fall;
            else {
                tempState = CharacterGroundState.Move;
            }
            if(Info.GroundState != tempState) {
                Info.GroundState = tempState;
            }
            if((int)Info.GroundState != m_States.TypeCurrentState) {
                ChangeState();
            }
        }
    }

    /// <summary>
    /// Lying on the ground: mutes the upper body layer and blocks movement for the whole
    /// fall-and-get-up sequence.
    /// </summary>
    class GroundFallState : ThirdPersonState , IState , IFixedState {
        private float prevWeight;

        public GroundFallState(ThirdPersonMainParams mainParams) : base(mainParams) { }

        void ChangeState() {
            if(Info.FallState != CharacterFallState.None) {
                // GetUp first swaps in the clip for the body's orientation, so the cross-fade
                // plays it.
                if(Info.FallState == CharacterFallState.GetUp) {
                    Anim.OverrideGetUp();
                }
                Anim.CrossFixedPlay(CharAnimHashes.FallStates[(int)Info.FallState] , 0.25f , 0);
            }
        }

        public void ExitState() {
            // Clears the fall phase in the shared record, then restores the saved upper layer
            // weight and movement. It also calls OLOLO on a CharacterCombat on the animator's
            // object when one exists.
            Info.FallState = CharacterFallState.None;
            Anim.SetLayerWeight(CommonCharacterInfo.UpLayer , prevWeight);
            Parameters.DisableMove = false;
            var cmt = Anim.GetAnimator().GetComponent<CharacterCombat>();
            if(cmt != null)
                cmt.OLOLO();
        }

        public void StartState() {

            // Saves the upper layer weight so ExitState can restore it.
            prevWeight = Anim.GetLayerWeight(CommonCharacterInfo.UpLayer);
            Anim.SetLayerWeight(CommonCharacterInfo.UpLayer , 0);
            Parameters.DisableMove = true;
            ChangeState();
        }

        void CheckInput() {
            CharacterFallState tempState = Info.FallState;
            // Unlike GetFirstType, this takes the lowest fall index whose request count is
            // positive.
            for(int i = 0; i < InnerInput.FallState.Length; i++) {
                if(InnerInput.FallState[i] > 0) {
                    tempState = (CharacterFallState)i;
                    break;
                }
            }
            if(tempState != Info.FallState) {
                Info.FallState = tempState;
                ChangeState();
            }
        }

        public void UpdateState() {
            CheckInput();
            Animator anim = Anim.GetAnimator();
            AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);
            AnimatorStateInfo nextState = anim.GetNextAnimatorStateInfo(0);
            int statehash = state.shortNameHash;
            int nextstatehash = nextState.shortNameHash;
            bool inFallState = false;
            // Checks whether the current or next animator state is one of the fall clips, skipping
            // the None slot.
            for(int i = 0; i < CharAnimHashes.FallStates.Length; i++) {
                if(i == (int)CharacterFallState.None) {
                    continue;
                }
                if(statehash == CharAnimHashes.FallStates[i]
                  || (nextstatehash != 0
                  && nextstatehash == CharAnimHashes.FallStates[i])) {
                    inFallState = true;
                    break;
                }
            }
            // When the animator has left every fall clip, the fall animation is replayed, so the
            // character stays posed while the fall phase lasts.
            if(!inFallState) {
                ChangeState();
            }
        }
    }
    #endregion

    class AirState : ThirdPersonManyStates {
        public AirState(ThirdPersonMainParams mainParams) : base(mainParams) {
            // Each air sub-state is an empty placeholder.
            m_States.AddState((int)CharacterAirState.Climb , new TempState(empty));
            m_States.AddState((int)CharacterAirState.Jump , new TempState(empty));
            m_States.AddState((int)CharacterAirState.None , new TempState(empty));
        }

        protected override void ChangeState() {
            m_States.SetState((int)Info.AirState);
        }

        /// <summary>
        /// Compares the recorded air state with a copy of itself, so no request switches the air
        /// child here.
        /// </summary>
        protected override void OnPreUpdate() {
            //check possible next value
            CharacterAirState tempState = Info.AirState;
            if(Info.AirState != tempState) {
                Info.AirState = tempState;
                ChangeState();
            }
        }
    }

}

/// <summary>
/// Constants shared by the character code: animator layer indices and movement speed scales.
/// </summary>
public class CommonCharacterInfo {
    public const int UpLayer = 1;//weight 0-1
    public const int DownLayer = 0;//weight 0-1
    public const float IdleSqr = 0f;
    /// <summary>
    /// Walk speed 0.5 squared gives 0.25, and run speed 1 squared gives 1.
    /// </summary>
    public const float WalkSqr = 0.25f;// *0.5
    public const float RunSqr = 1f;// *1
    /// <summary>
    /// Indexed by the int value of TypeLinearMove in MoveState.
    /// </summary>
    public static readonly float[] Speed = new float[] { 0f, 0.5f, 1f };
    //Idle 0
    //Walk 0.5
    //Run 1
}
