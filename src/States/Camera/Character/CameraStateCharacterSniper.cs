/*
 * Runs a sniper camera whose single manual mode turns the root and pivot like the character
 * camera, but with turn speed divided by the zoom multiplier. Zoom turns that multiplier into a
 * field of view: StartState resets it to minimum and applies the result, each Update reapplies it
 * before moving the stations and running the mode, and ExitState restores the base FOV.
 */
using UnityEngine;

namespace States.Camera.Character {
    /// <summary>
    /// Fov divides the base FOV by the multiplier: base 60 and multiplier 4 give 15 degrees, so the
    /// multiplier must be nonzero.
    /// </summary>
    [System.Serializable]
    public class Zoom {
        [SerializeField]FloatValue m_ZoomMultiplicity;
        [SerializeField]float m_DefaultFovCamera;

        public float Value { get { return m_ZoomMultiplicity.Value; } }
        /// <summary>Изменить зум публичным способом, удобно на всякий, если добавлю колёсико мыши, к примеру</summary>
        public void SetMultiplicity (float value) {
            m_ZoomMultiplicity.Set (value);
        }
        /// <summary>Использовать в маске для радара!!</summary>
        public void SetDefault () {
            // Uses the multiplier's minimum as the default; with Min 1, Fov equals DefaultFov.
            SetMultiplicity (m_ZoomMultiplicity.Min);
        }
        public float Fov { get { return m_DefaultFovCamera / m_ZoomMultiplicity.Value; } }
        /// <summary>Тут вычисляется специально для радара с GUI, чтобы отрегулировать пропорционально размер радара</summary>
        public float DefaultFov { get { return m_DefaultFovCamera; } }
    }

    /// <summary>
    /// Its own Init creates m_Manager, so SetMode, StartState and Update need Init first.
    /// </summary>
    public class CameraStateCharacterSniper : CommonStateMono, ITimedState, IFixedState {
        [SerializeField] bool m_Log;

        /// <summary>
        /// Private parameter type, so only this state and its mode read Target, MotionDirection and
        /// Zoom.
        /// </summary>
        [System.Serializable]
        private class CameraStateCharacterSniperParameters : CommonCameraStateParameters {

            /// <summary>Корень за которым следует камера в состоянии по умолчанию</summary>
            public MonoWrapTransform Target;
            /// <summary>Для определения куда повернуть корень в своём состоянии</summary>
            public MonoWrapVector2D MotionDirection;

            public Zoom Zoom;
        }

        [SerializeField] CameraStateCharacterSniperParameters m_Parameters;
        TimedStateManager m_Manager;

        /// <summary>
        /// The only mode registered in Init.
        /// </summary>
        public const int MANUAL_TRACKING = 0;

        /// <summary>
        /// Read only in StartState; SetMode does not update it.
        /// </summary>
        int m_CurrentState;
        int m_DefaultState = MANUAL_TRACKING;
        /// <summary>int state =  STATE_NAME </summary>
        public void SetMode (int state) {
            m_Manager.SetState (state);
        }
        
        /// <summary>Для удобства</summary>
        public Zoom GetZoom { get { return m_Parameters.Zoom; } }

        protected override void Init () {
            m_Manager = new TimedStateManager ();

            CharacterSniperManualTracking characterManualTrack = new CharacterSniperManualTracking (m_Parameters, m_CommonState);

            m_Manager.AddState (MANUAL_TRACKING, characterManualTrack);

            m_CurrentState = m_DefaultState;
        }

        private abstract class CharacterSniperCommon : CommonState {
            protected CameraStateCharacterSniperParameters m_Parameters;
            protected StateComponents m_StateComponents;
            public CharacterSniperCommon (CameraStateCharacterSniperParameters param, StateComponents stateComponents) {
                m_Parameters = param;
                m_StateComponents = stateComponents;
            }
        }
        /// <summary>
        /// Manual turning from MotionDirection: x yaws the root, y tilts the pivot, both clamped
        /// and smoothed as in the character camera.
        /// </summary>
        private class CharacterSniperManualTracking : CharacterSniperCommon {
            public CharacterSniperManualTracking (CameraStateCharacterSniperParameters param, StateComponents stateComponents)
                : base (param, stateComponents) { }

            protected override void OnStartState () {
                m_Parameters.CameraPositionInfo.SetTargetDefault ();
                m_Parameters.PivotPositionInfo.SetTargetDefault ();
            }

            protected override void OnExitState () {
            }

            protected override void ManualUpdate (float deltaTime) {
                Quaternion curRootRot = m_StateComponents.RootStation.localRotation;

                Vector2 motionDir = m_Parameters.MotionDirection;

                // Dividing by zoom keeps turning in step with FOV: TurnSpeed 45 at multiplier 3
                // gives 15 degrees per input unit, a third of the rate for a third of the view.
                float speed = m_Parameters.TurnSpeed / m_Parameters.Zoom.Value;
                curRootRot *= Quaternion.Euler (0, motionDir.x * speed, 0);

                CameraParametersHelper parameters = new CameraParametersHelper (m_Parameters, deltaTime);

                m_StateComponents.RootStation.localRotation = parameters.IsSmoothTurn ? Quaternion.Slerp (m_StateComponents.RootStation.localRotation, curRootRot, parameters.SmoothTurnDelta) : curRootRot;
                if (m_Parameters.UseX) {
                    Quaternion curPivotRot = m_StateComponents.PivotStation.localRotation;
                    Vector3 curPivotRots = curPivotRot.eulerAngles;
                    // CheckLimitX wraps and clamps the pitch into RangeX before it is applied.
                    curPivotRots.x = parameters.CheckLimitX (curPivotRots.x - motionDir.y * speed);
                    // Rebuilt from x alone, so pivot yaw and roll are dropped.
                    curPivotRot = Quaternion.Euler (curPivotRots.x, 0, 0);
                    m_StateComponents.PivotStation.localRotation = parameters.IsSmoothTurn ? Quaternion.Slerp (m_StateComponents.PivotStation.localRotation, curPivotRot, parameters.SmoothTurnDelta) : curPivotRot;
                }
            }
        }

        /// <summary>
        /// Resets camera and pivot targets and snaps the pivot rotation to its default without
        /// smoothing.
        /// </summary>
        void SetBasePositions () {
            m_Parameters.CameraPositionInfo.SetTargetDefault ();
            m_Parameters.PivotPositionInfo.Target = m_Parameters.PivotPositionInfo.Def;
            m_Parameters.PivotRotationInfo.Cur = m_Parameters.PivotRotationInfo.Def;
            m_CommonState.PivotStation.localRotation = m_Parameters.PivotRotationInfo.Cur;
        }

        void UpdateBasePositions (float deltaTime) {
            m_CommonState.UpdateCameraStation (m_Parameters.CameraPositionInfo, deltaTime, Space.Self);
            m_CommonState.UpdatePivotStation (m_Parameters.PivotPositionInfo, deltaTime, Space.Self);
            m_CommonState.UpdateRootStation (m_Parameters.RootPositionInfo, deltaTime, Space.Self);
        }

        #region IState interface realization

        /// <summary>
        /// Zoom is reset before FOV is applied, so each entry starts at minimum zoom; the mode
        /// starts last, after positions are reset.
        /// </summary>
        void IFixedState.StartState () {
            SetBasePositions ();
            // То можно было передать в начало зума
            m_CommonState.Camera.nearClipPlane = m_Parameters.CameraParameters.NearClip;
            m_Parameters.Zoom.SetDefault ();
            m_CommonState.Camera.fieldOfView = m_Parameters.Zoom.Fov;

            m_Manager.SetState (m_CurrentState);
        }
        void IFixedState.ExitState () {
            // Leaves the camera at the base FOV rather than the zoomed one.
            m_CommonState.Camera.fieldOfView = m_Parameters.Zoom.DefaultFov;
        }
        void ITimedState.Update (float deltaTime) {
            CameraParametersHelper parameters = new CameraParametersHelper (m_Parameters, deltaTime);

            // Applied every update, so SetMultiplicity calls take effect on the next one.
            m_CommonState.Camera.fieldOfView = m_Parameters.Zoom.Fov;

            Vector3 rootPos = m_Parameters.Target.position;
            // Root target moves SmoothMoveSpeed times deltaTime of the way from RootStation toward
            // Target, or straight to Target when that product is not between 0 and 1.
            m_Parameters.RootPositionInfo.Target = parameters.IsSmoothMove ? Vector3.Lerp (m_CommonState.RootStation.position, rootPos, parameters.SmoothMoveDelta) : rootPos;

            UpdateBasePositions (deltaTime);

            // The mode runs after the stations are updated for this update.
            m_Manager.ManualUpdate (deltaTime);
        }

        #endregion
    }
}
