/*
 * Drives the character camera through a TimedStateManager of sub-modes for automatic and manual
 * tracking and aiming, plus an optional sniper state. All modes share one parameter object and one
 * StateComponents, so targets written by one mode are seen by the others. Each Update moves the
 * root target toward Target, refreshes the stations, then runs the active mode, which yaws the
 * root and pitches the pivot.
 */
using UnityEngine;

namespace States.Camera.Character {
    /// <summary>Параметры камеры для персонажа.</summary>
    [System.Serializable]
    public class CameraStateCharacterParameters : CommonCameraStateParameters {
        /// <summary>Корень за которым следует камера в состоянии по умолчанию</summary>
        public MonoWrapTransform Target;
        /// <summary>Для определения куда повернуть корень в своём состоянии</summary>
        public MonoWrapVector2D MotionDirection;
        /// <summary>Цель камеры для ротации камеры при приближении цели в своём состоянии</summary>
        public MonoWrapTransform AimTarget;
        /// <summary>Поворот объекта Корня до вращения объекта Pivot-а, чтобы камера могла находить сразу цель без доворотов.</summary>
        public Transform HelpEmpty;

        /// <summary>Чтобы камера подлетела ближе к центру персонажа, если эта машина имеет огромнейшие габариты в 30 метров до 300, 
        /// то так не будет происходить, это всего лишь имитация для игровой грани и масштаба</summary>
        public MonoWrapTransform ApproachCameraTargetForAttack;
    }

    /// <summary>
    /// Init is the only place m_Manager is created, so SetMode, StartState and Update depend on
    /// Init having run first.
    /// </summary>
    public class CameraStateCharacter : CommonStateMono, ITimedState, IFixedState {
        [SerializeField] bool m_Log;
        [SerializeField] CameraStateCharacterParameters m_Parameters;
        TimedStateManager m_Manager;

        [SerializeField] CameraStateCharacterSniper CharacterSniperState;
        /// <summary>
        /// Mode keys for SetMode and the manager; SNIPER_MODE is registered only when
        /// CharacterSniperState is assigned in the inspector.
        /// </summary>
        public const int AUTO_DEFAULT = 0;
        public const int MANUAL_DEFAULT = 1;

        public const int AUTO_AIM_MODE = 2;
        public const int MANUAL_AIM_MODE = 3;

        public const int SNIPER_MODE = 4;

        /// <summary>
        /// Read only by StartState; SetMode switches the manager without updating it, so
        /// re-entering this state returns to this mode.
        /// </summary>
        int m_CurrentState;
        int m_DefaultState = MANUAL_DEFAULT;
        public void SetMode (int state) {
            m_Manager.SetState (state);
        }
        /// <summary>
        /// Only v3.x reaches the pivot target.
        /// </summary>
        public void SetPivotPosition (Vector3 v3) {
            m_Parameters.PivotPositionInfo.Target.x = v3.x;
        }
        /// <summary>
        /// Only v3.z reaches the camera target.
        /// </summary>
        public void SetCameraPosition (Vector3 v3) {
            m_Parameters.CameraPositionInfo.Target.z = v3.z;
        }
        public void SetDefaultPivotPosition () {
            m_Parameters.PivotPositionInfo.SetTargetDefault ();
        }
        /// <summary>
        /// Writes the reset rotation to PivotStation at once, without smoothing.
        /// </summary>
        public void SetDefaultPivotRotation () {
            m_Parameters.PivotRotationInfo.SetFullDefault ();
            m_CommonState.PivotStation.localRotation = m_Parameters.PivotRotationInfo.Cur;
        }
        public void SetDefaultCameraPosition () {
            m_Parameters.CameraPositionInfo.SetTargetDefault ();
        }
        /// <summary>
        /// Snaps RootStation to the Target's world rotation and stores it as the root rotation.
        /// </summary>
        public void SetDefaultRootRotation () {
            var rot = m_Parameters.Target.rotation;
            m_Parameters.RootRotationInfo.SetFull (rot);
            m_CommonState.RootStation.rotation = rot;
        }

        /// <summary>
        /// Every built-in mode gets the same m_Parameters and m_CommonState; the sniper component
        /// is added only if assigned.
        /// </summary>
        protected override void Init () {
            m_Manager = new TimedStateManager ();
            CharacterAutoTracking characterAuroTrack = new CharacterAutoTracking (m_Parameters, m_CommonState);
            CharacterManualTracking characterManualTrack = new CharacterManualTracking (m_Parameters, m_CommonState);

            CharacterAutoAim characterAutoAim = new CharacterAutoAim (m_Parameters, m_CommonState);
            CharacterManualAim characterManualAim = new CharacterManualAim (m_Parameters, m_CommonState);

            m_Manager.AddState (MANUAL_DEFAULT, characterManualTrack);
            m_Manager.AddState (AUTO_DEFAULT, characterAuroTrack);

            m_Manager.AddState (AUTO_AIM_MODE, characterAutoAim);
            m_Manager.AddState (MANUAL_AIM_MODE, characterManualAim);
            if (CharacterSniperState != null) {
                CharacterSniperState.Init (m_CommonState);
                m_Manager.AddState (SNIPER_MODE, CharacterSniperState);
            }

            m_CurrentState = m_DefaultState;
        }

        private abstract class CharacterCommonTracking : CommonState {
            protected CameraStateCharacterParameters m_Parameters;
            protected StateComponents m_StateComponents;
            public CharacterCommonTracking (CameraStateCharacterParameters param, StateComponents stateComponents) {
                m_Parameters = param;
                m_StateComponents = stateComponents;
            }
        }

        /// <summary>
        /// Follows the Target's world rotation on the root and leaves pivot pitch untouched.
        /// </summary>
        private class CharacterAutoTracking : CharacterCommonTracking {
            public CharacterAutoTracking (CameraStateCharacterParameters param, StateComponents stateComponents)
                : base (param, stateComponents) { }

            protected override void ManualUpdate (float deltaTime) {
                CameraParametersHelper parameters = new CameraParametersHelper (m_Parameters, deltaTime);
                Quaternion targetTurn = m_Parameters.Target.rotation;

                Quaternion toRot;
                // Smoothing applies only when SmoothTurnSpeed times deltaTime is strictly between
                // 0 and 1: 0.1 and 0.02 give 0.002 of the way per update, otherwise the rotation
                // snaps to the target.
                if (parameters.IsSmoothTurn) {
                    toRot = Quaternion.Slerp (m_StateComponents.RootStation.localRotation, targetTurn, parameters.SmoothTurnDelta);
                } else {
                    toRot = targetTurn;
                }
                m_StateComponents.RootStation.localRotation = toRot;
            }
        }

        /// <summary>
        /// While active, camera distance and pivot offset come from ApproachCameraTargetForAttack.
        /// </summary>
        private class CharacterAutoAim : CharacterCommonTracking {
            public CharacterAutoAim (CameraStateCharacterParameters param, StateComponents stateComponents)
                : base (param, stateComponents) { }

            protected override void OnStartState () {
                // Copies the approach point's local z into the camera target and local x into the
                // pivot target; OnExitState restores both defaults.
                Vector3 pos = m_Parameters.ApproachCameraTargetForAttack.localPosition;
                m_Parameters.CameraPositionInfo.Target.z = pos.z;
                m_Parameters.PivotPositionInfo.Target.x = pos.x;
            }

            protected override void OnExitState () {
                m_Parameters.CameraPositionInfo.SetTargetDefault ();
                m_Parameters.PivotPositionInfo.SetTargetDefault ();
            }

            protected override void ManualUpdate (float deltaTime) {
                // Для ограничения камеры по X
                m_Parameters.HelpEmpty.position = m_StateComponents.CameraStation.position;
                // HelpEmpty, placed at the camera station and facing AimTarget, yields the yaw and
                // pitch from camera to target without moving the real stations.
                m_Parameters.HelpEmpty.LookAt (m_Parameters.AimTarget);
                Vector3 eulers = m_Parameters.HelpEmpty.rotation.eulerAngles;
                CameraParametersHelper parameters = new CameraParametersHelper (m_Parameters, deltaTime);

                Quaternion curRot = m_StateComponents.RootStation.localRotation;
                Vector3 curRots = curRot.eulerAngles;
                // Root takes only the yaw; pitch goes to the pivot so it can be clamped.
                Quaternion toRot = Quaternion.Euler (0, eulers.y, 0);
                m_StateComponents.RootStation.localRotation = parameters.IsSmoothTurn ? Quaternion.Slerp (curRot, toRot, parameters.SmoothTurnDelta) : toRot;
                if (m_Parameters.UseX) {
                    Quaternion curPivotRot = m_StateComponents.PivotStation.localRotation;
                    Vector3 curPivotRots = curPivotRot.eulerAngles;
                    // CheckLimitX wraps into 0..360, caps angles under 180 at RangeX.Min and lifts
                    // angles below 360 minus RangeX.Max: with Min 60 and Max 30, 75 becomes 60 and
                    // 300 becomes 330.
                    Quaternion toPivotRot = Quaternion.Euler (parameters.CheckLimitX (eulers.x), 0, 0);
                    m_StateComponents.PivotStation.localRotation = parameters.IsSmoothTurn ? Quaternion.Slerp (curPivotRot, toPivotRot, parameters.SmoothTurnDelta) : toPivotRot;
                }
            }
        }

        /// <summary>
        /// Manual turning from CharacterManualTracking with the same approach offsets as
        /// CharacterAutoAim.
        /// </summary>
        private class CharacterManualAim : CharacterManualTracking {
            public CharacterManualAim (CameraStateCharacterParameters param, StateComponents stateComponents)
                : base (param, stateComponents) { }

            protected override void OnStartState () {
                Vector3 pos = m_Parameters.ApproachCameraTargetForAttack.localPosition;
                m_Parameters.CameraPositionInfo.Target.z = pos.z;
                m_Parameters.PivotPositionInfo.Target.x = pos.x;
            }

            protected override void OnExitState () {
                m_Parameters.CameraPositionInfo.SetTargetDefault ();
                m_Parameters.PivotPositionInfo.SetTargetDefault ();
            }
        }

        /// <summary>
        /// MotionDirection.x yaws the root and y tilts the pivot, both scaled by TurnSpeed.
        /// </summary>
        private class CharacterManualTracking : CharacterCommonTracking {
            public CharacterManualTracking (CameraStateCharacterParameters param, StateComponents stateComponents)
                : base (param, stateComponents) { }

            protected override void OnStartState () {
                m_Parameters.CameraPositionInfo.SetTargetDefault ();
                m_Parameters.PivotPositionInfo.SetTargetDefault ();
            }

            protected override void ManualUpdate (float deltaTime) {
                Quaternion curRootRot = m_StateComponents.RootStation.localRotation;

                Vector2 motionDir = m_Parameters.MotionDirection;

                // No deltaTime factor here: input 0.5 at TurnSpeed 45 adds 22.5 degrees to the
                // target, and deltaTime only sets how much of it the slerp covers.
                curRootRot *= Quaternion.Euler (0, motionDir.x * m_Parameters.TurnSpeed, 0);

                CameraParametersHelper parameters = new CameraParametersHelper (m_Parameters, deltaTime);

                m_StateComponents.RootStation.localRotation = parameters.IsSmoothTurn ? Quaternion.Slerp (m_StateComponents.RootStation.localRotation, curRootRot, parameters.SmoothTurnDelta) : curRootRot;
                if (m_Parameters.UseX) {
                    Quaternion curPivotRot = m_StateComponents.PivotStation.localRotation;
                    Vector3 curPivotRots = curPivotRot.eulerAngles;
                    // Current 10 with input 0.5 gives -12.5, which CheckLimitX wraps to 347.5 and
                    // keeps with RangeX.Max 30.
                    curPivotRots.x = parameters.CheckLimitX (curPivotRots.x - motionDir.y * m_Parameters.TurnSpeed);
                    // Rebuilt from x alone, dropping any pivot yaw or roll.
                    curPivotRot = Quaternion.Euler (curPivotRots.x, 0, 0);
                    m_StateComponents.PivotStation.localRotation = parameters.IsSmoothTurn ? Quaternion.Slerp (m_StateComponents.PivotStation.localRotation, curPivotRot, parameters.SmoothTurnDelta) : curPivotRot;
                }
            }
        }

        /// <summary>
        /// Always reports no size, so SetBasePositions uses PivotPositionInfo.Def.
        /// </summary>
        private bool GetTargetSize (out Vector3 size) {
            size = Vector3.zero;
            return false;
        }

        void StateManagement () {
        }

        /// <summary>
        /// Resets camera and pivot targets and snaps pivot rotation to default so each entry starts
        /// from the same framing.
        /// </summary>
        void SetBasePositions () {
            Vector3 bounds;
            Vector3 target = GetTargetSize (out bounds) ? new Vector3 (0, bounds.y * 0.75f, 0) : m_Parameters.PivotPositionInfo.Def;

            m_Parameters.CameraPositionInfo.SetTargetDefault ();
            m_Parameters.PivotPositionInfo.Target = target;
            m_Parameters.PivotRotationInfo.Cur = m_Parameters.PivotRotationInfo.Def;
            m_CommonState.PivotStation.localRotation = m_Parameters.PivotRotationInfo.Cur;
        }

        /// <summary>
        /// Passes each position info with deltaTime to m_CommonState in local space: camera, pivot,
        /// then root.
        /// </summary>
        void UpdateBasePositions (float deltaTime) {
            m_CommonState.UpdateCameraStation (m_Parameters.CameraPositionInfo, deltaTime, Space.Self);
            m_CommonState.UpdatePivotStation (m_Parameters.PivotPositionInfo, deltaTime, Space.Self);
            m_CommonState.UpdateRootStation (m_Parameters.RootPositionInfo, deltaTime, Space.Self);
        }

        #region IState interface realization

        /// <summary>
        /// Positions are reset before m_Manager.SetState, so a mode started there can overwrite the
        /// targets just restored.
        /// </summary>
        void IFixedState.StartState () {
            SetBasePositions ();
            // То можно было передать в начало зума
            m_CommonState.Camera.nearClipPlane = m_Parameters.CameraParameters.NearClip;

            m_Manager.SetState (m_CurrentState);
        }

        void ITimedState.Update (float deltaTime) {
            StateManagement ();

            CameraParametersHelper parameters = new CameraParametersHelper (m_Parameters, deltaTime);

            // SmoothMoveSpeed 0.5 at deltaTime 0.02 puts the root target 1 percent of the way from
            // RootStation to Target; a product of 1 or more uses Target directly.
            Vector3 rootPos = m_Parameters.Target.position;
            m_Parameters.RootPositionInfo.Target = parameters.IsSmoothMove ? Vector3.Lerp (m_CommonState.RootStation.position, rootPos, parameters.SmoothMoveDelta) : rootPos;
            UpdateBasePositions (deltaTime);

            // Modes run after this update's station positions are set.
            m_Manager.ManualUpdate (deltaTime);
        }

        void IFixedState.ExitState () {
        }

        #endregion
    }
}
