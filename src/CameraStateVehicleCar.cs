/*
 * Follow camera for a car-like vehicle: it moves the rig's root toward the target each frame and
 * delegates rotation to one of two sub-states held in a TimedStateManager. Automatic tracking
 * follows the vehicle's heading and banks with sideways motion; manual tracking turns from a
 * motion-direction input. SetManualTrack and SetAutoTrack switch between them, and SetAutoTrack
 * can be deferred so the camera waits after touch input ends. Init must run before StartState or
 * Update, because it creates the manager and registers both sub-states with the shared parameters
 * and m_CommonState rig.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Vector3 = UnityEngine.Vector3;
using Quaternion = UnityEngine.Quaternion;

[Serializable]
public class CameraStateVehicleCar : CommonStateMono,
    ITimedState, IFixedState
{
    [SerializeField] private bool m_Log;
    
    [SerializeField] private CameraStateVehicleParameters m_Parameters;
        
    private TimedStateManager m_Manager;
    
    public readonly int AUTO_TRACKING = 0;
    public readonly int MANUAL_TRACKING = 1;
    public readonly int LOOK_AT = 2;

    private int m_CurrentState;
    private int m_DefaultState;
    
    /// <summary>
    /// Countdown and flag for a pending return to auto tracking. SetManualTrack, an immediate
    /// SetAutoTrack and ExitState all cancel it.
    /// </summary>
    private float m_TimerWaitForSetAutoTrack;
    private bool m_IsDeferredSetAutoTrack;
    
    /// <summary>
    /// With deferredSet and a positive wait time, only the countdown starts and the state does not
    /// change yet. A wait of 0 or less falls through to an immediate switch.
    /// </summary>
    public void SetAutoTrack(bool deferredSet = false)
    {
        if(deferredSet && m_Parameters.WaitTimeForSetAutoTrackWhenEndUserTouch > 0)
        {
            m_TimerWaitForSetAutoTrack = m_Parameters.WaitTimeForSetAutoTrackWhenEndUserTouch;
            m_IsDeferredSetAutoTrack = true;
            return;
        }
        m_IsDeferredSetAutoTrack = false;
        m_Manager.SetState(AUTO_TRACKING);
    }
    public void SetManualTrack()
    {
        m_IsDeferredSetAutoTrack = false;
        m_Manager.SetState(MANUAL_TRACKING);
    }

    /// <summary>
    /// Called every Update through StateManagement. The switch happens on the first tick after the
    /// timer drops below zero: with a wait of 1 and deltaTime 0.3 the timer reads 0.7, 0.4, 0.1,
    /// -0.2, and the next Update switches.
    /// </summary>
    private void DeferredSetAutoTrack(float deltaTime)
    {
        if (m_IsDeferredSetAutoTrack)
        {
            if (m_TimerWaitForSetAutoTrack < 0)
            {
                m_IsDeferredSetAutoTrack = false;
                // Called without deferredSet, so it switches at once instead of restarting the
                // countdown.
                SetAutoTrack(); 
            }
            else
            {
                m_TimerWaitForSetAutoTrack -= deltaTime;
            }
        }
    }
    
    protected override void Init()
    {
        m_DefaultState = AUTO_TRACKING;
        
        m_Manager = new TimedStateManager();

        // Both sub-states receive the same parameter object and rig, so edits to either are shared
        // between them.
        var state_auto_t = new AutoTrackingVehicle(m_Parameters, m_CommonState);
        m_Manager.AddState(AUTO_TRACKING, state_auto_t);
        
        var state_manual_t = new ManualTrackingVehicle(m_Parameters, m_CommonState);
        m_Manager.AddState(MANUAL_TRACKING, state_manual_t);
        
        m_CurrentState = m_DefaultState;
    }

    /// <summary>
    /// Reads the camera placement from a VehicleDetails component on the target, reached through
    /// the Transform conversion of Target. Without that component it returns false and a zero size.
    /// </summary>
    private bool GetTargetSize(out Vector3 size)
    {
        var target_trans = (Transform) m_Parameters.Target;
        var vehicle_details = target_trans.GetComponent<VehicleDetails>();
        bool has_component = vehicle_details != null;
        
        size = has_component ? vehicle_details.CameraPosition : Vector3.zero;
        
        return has_component;
    }
    
    /// <summary>
    /// A target with VehicleDetails gets the pivot raised by CameraPosition.y and the camera set
    /// along z by CameraPosition.z, with x ignored. For example, (2, 1.5, -6) gives pivot (0, 1.5,
    /// 0) and camera (0, 0, -6). Otherwise the defaults are used. The pivot rotation is reset to
    /// its default in both cases.
    /// </summary>
    private void SetBasePositions()
    {
        Vector3 size;
        if (GetTargetSize(out size))
        {
            m_Parameters.PivotPositionInfo.Cur = 
                new Vector3(0, size.y, 0);
            m_Parameters.PivotRotationInfo.Cur = 
                m_Parameters.PivotRotationInfo.Def;
            
            m_Parameters.CameraPositionInfo.Cur = 
                new Vector3(0, 0, size.z);
        }
        else
        {
            m_Parameters.PivotPositionInfo.Cur = 
                m_Parameters.PivotPositionInfo.Def;
            m_Parameters.PivotRotationInfo.Cur = 
                m_Parameters.PivotRotationInfo.Def;
            m_Parameters.CameraPositionInfo.Cur = 
                m_Parameters.CameraPositionInfo.Def;
        }

        m_CommonState.PivotStation.localRotation = m_Parameters.PivotRotationInfo.Cur;
        UpdateBasePositions();
    }

    /// <summary>
    /// Reapplied every Update, so any other change to these two local positions is overwritten each
    /// frame.
    /// </summary>
    private void UpdateBasePositions()
    {
        m_CommonState.CameraStation.localPosition = m_Parameters.CameraPositionInfo.Cur;
        m_CommonState.PivotStation.localPosition = m_Parameters.PivotPositionInfo.Cur;
    }

    private void StateManagement(float deltaTime)
    {
        DeferredSetAutoTrack(deltaTime);
    }

    #region UnitState
    void IFixedState.StartState()
    {
        SetBasePositions();
        m_Manager.SetState(m_CurrentState);
    }

    /// <summary>
    /// A pending deferred switch is handled first, so the sub-state updated at the end is already
    /// the new one. Then the root follows the target, and finally the active sub-state sets
    /// rotations.
    /// </summary>
    void ITimedState.Update(float deltaTime)
    {
        StateManagement(deltaTime);

        var is_speed = m_Parameters.SmoothMoveSpeed > 0;

        // Vector3.Lerp clamps its fraction. With SmoothMoveSpeed 0.5 and deltaTime 0.02, the root
        // closes 1 percent of the gap each frame; a speed of 0 or less snaps it onto the target.
        m_Parameters.RootPositionInfo.Cur = is_speed ? Vector3.Lerp(
            m_CommonState.RootStation.position,
            m_Parameters.Target.position,
            m_Parameters.SmoothMoveSpeed * deltaTime) : m_Parameters.Target.position;
        
        UpdateBasePositions();
        
        m_CommonState.RootStation.position = m_Parameters.RootPositionInfo.Cur;
        m_Manager.ManualUpdate(deltaTime);
    }

    void IFixedState.ExitState()
    {
        m_IsDeferredSetAutoTrack = false;
    }
    #endregion
    
    [Serializable]
    private class CameraStateVehicleParameters
    {
        /// <summary>
        /// Each Info field pairs a default (Def) with a current value (Cur) that SetBasePositions
        /// chooses and UpdateBasePositions applies.
        /// </summary>
        public QuaternionInfo CameraRotationInfo;
        
        public Vector3Info RootPositionInfo;
        public QuaternionInfo RootRotationInfo;
        
        public Vector3Info PivotPositionInfo = new Vector3Info(new Vector3(0, 1, 0));
        public QuaternionInfo PivotRotationInfo = new QuaternionInfo(new Vector3(15f, 0, 0));
        
        public Vector3Info CameraPositionInfo = new Vector3Info(new Vector3(0, 0, -5));
        
        [NonSerialized] public Vector3 LookVector;
        [NonSerialized] public Vector3 RuleVector;
        [NonSerialized] public int TypeLookAt;
        
        public MonoWrapTransform Target;
        public MonoWrapVector2D MotionDirection;

        public float SmoothMoveSpeed = .5f;
                
        public float MinTiltZ = -10;
        public float MaxTiltZ = 10;
        /// <summary>
        /// Negative by default, which makes mult_tilt negative and sets the bank angle outright
        /// without smoothing.
        /// </summary>
        public float SpeedSmoothAngleTiltZ = -1;
        
        public float SmoothAutoTurnSpeed = 3;
        public float MaxRigidbodySmoothSpeed = 40;
        public float SpeedWhenVehicleMoveToBackAndNeedRotationCamera = -3.333f;
        
        public float MinTiltX;
        public float MaxTiltX;
        public float TurnSpeed = 45;
        public float SmoothManualTurnSpeed = 10;
        
        public bool UseX;
        
        public float NearPlane = 1;

        public float WaitTimeForSetAutoTrackWhenEndUserTouch = 1;
    }

    private abstract class VehicleCommonTracking
    {
        protected readonly CameraStateVehicleParameters m_Parameters;
        protected readonly StateComponents m_StateComponents;
        
        public VehicleCommonTracking(CameraStateVehicleParameters param, StateComponents stateComponents)
        {
            m_Parameters = param;
            m_StateComponents = stateComponents;
        }
    }
    
    /// <summary>
    /// Follows the target's heading and banks the root with sideways speed. It leaves the rig alone
    /// while the target or its Rigidbody is missing.
    /// </summary>
    private class AutoTrackingVehicle : VehicleCommonTracking,
        ITimedState, IFixedState
    {
        public AutoTrackingVehicle(CameraStateVehicleParameters param, StateComponents stateComponents)
            : base(param, stateComponents)
        {
        }

        #region UnitState
        void IFixedState.StartState()
        {
        }

        void ITimedState.Update(float deltaTime)
        {
            var p = m_Parameters;

            var tt = (Transform) m_Parameters.Target;
            
            if (tt == null)
                return;

            var rig = tt.GetComponent<Rigidbody>();

            if (rig == null)
                return;

            var velocity = rig.velocity;

            // A sqrMagnitude above 0.01 means a speed above 0.1; slower than that, the rig keeps
            // its last rotation.
            if (velocity.sqrMagnitude > .01f)
            {
                var tr_velocity = tt.InverseTransformDirection(velocity);

                float mult_tilt = p.SpeedSmoothAngleTiltZ * deltaTime;
                bool is_tilt_smooth = mult_tilt > 0 && mult_tilt < 1;

                // Bank angle from local sideways speed: a local x velocity of 4 gives -4 degrees,
                // and with the default limits of -10 and 10 a value of 25 gives -10.
                float z = Mathf.Clamp(-tr_velocity.x, p.MinTiltZ, p.MaxTiltZ);

               var root = m_StateComponents.RootStation;
                
                var euler = root.rotation.eulerAngles;
                euler.z = is_tilt_smooth ? 
                    Mathf.LerpAngle(euler.z, z, deltaTime * p.SpeedSmoothAngleTiltZ) : 
                    z;

                var angle_rotation_camera = tt.eulerAngles;
                // With a local z of -5 against the default -3.333, the target yaw is turned 180
                // degrees.
                if (tr_velocity.z < p.SpeedWhenVehicleMoveToBackAndNeedRotationCamera)
                {
                    angle_rotation_camera.y += 180;
                }

                var is_smooth_turn = p.SmoothAutoTurnSpeed > 0;

                if (is_smooth_turn)
                {
                    // Turn rate scales with squared speed: speed 10 gives sqrMagnitude 100, and
                    // 100 / 40 / 40 * 3.6 = 0.225, so with SmoothAutoTurnSpeed 3 the rate is
                    // 0.675. Mathf.Lerp clamps the fraction, so the full rate is reached once the
                    // ratio hits 1.
                    var state_speed = p.SmoothAutoTurnSpeed;
                    var is_smooth_speed = p.MaxRigidbodySmoothSpeed > 0;
                    if (is_smooth_speed)
                    {
                        var cur_speed = velocity.sqrMagnitude;
                        state_speed = Mathf.Lerp(
                            0,
                            state_speed,
                            cur_speed / p.MaxRigidbodySmoothSpeed / p.MaxRigidbodySmoothSpeed
                                          * 3.6f); // convert from m/s to km/h
                    }
                    
                    euler.y = Mathf.LerpAngle(euler.y,
                        angle_rotation_camera.y,
                        state_speed * deltaTime);
                }
                else
                {
                    euler = angle_rotation_camera;
                }

                // With UseX, the pivot eases back toward the pitch chosen in SetBasePositions.
                if (m_Parameters.UseX)
                {
                    var cur_pivot = m_StateComponents.PivotStation.localRotation;
                    var target_pivot = p.PivotRotationInfo.Cur;
                    m_StateComponents.PivotStation.localRotation = is_smooth_turn ? Quaternion.Slerp(cur_pivot,
                        target_pivot,
                        p.SmoothAutoTurnSpeed *
                        deltaTime) : target_pivot;
                }

                // Only yaw and bank are written, so any pitch on the root is dropped.
                root.localRotation = Quaternion.Euler(0, euler.y, euler.z);
            }
        }

        void IFixedState.ExitState()
        {
        }
        #endregion
    }
    
    private class ManualTrackingVehicle : VehicleCommonTracking,
        ITimedState, IFixedState
    {
        public ManualTrackingVehicle(CameraStateVehicleParameters param, StateComponents stateComponents) : base(param, stateComponents)
        {
        }

        #region UnitState
        void IFixedState.StartState()
        {
        }

        void ITimedState.Update(float deltaTime)
        {
            // The target starts from the current root rotation each frame, so input sets a fixed
            // offset ahead rather than accumulating. An x of 0.5 with TurnSpeed 45 aims 22.5
            // degrees ahead; with SmoothManualTurnSpeed 10 and deltaTime 0.02, the root covers 0.2
            // of that gap this frame.
            var target_rotation = m_StateComponents.RootStation.localRotation;

            var value = (Vector2) m_Parameters.MotionDirection;
            
            target_rotation *= Quaternion.Euler(0, value.x
                    * m_Parameters.TurnSpeed, 0);

            bool is_sm = m_Parameters.SmoothManualTurnSpeed > 0;
            m_StateComponents.RootStation.localRotation = is_sm ?
                Quaternion.Slerp(
                    m_StateComponents.RootStation.localRotation,
                    target_rotation,
                deltaTime * m_Parameters.SmoothManualTurnSpeed) : target_rotation;

            if (m_Parameters.UseX)
            {
                var eulerRot =
                    m_StateComponents.PivotStation.localRotation;
                
                var euler = eulerRot.eulerAngles;
                euler.x += -value.y * m_Parameters.TurnSpeed;
                // Wraps pitch into 0 to 360, so -20 becomes 340 before the limits are applied.
                euler.x -= (float) (Math.Floor(euler.x / 360f) * 360f);
                
                // Angles below 180 that reach MinTiltX are set to MinTiltX, and angles from 180 up
                // are raised to at least 360 - MaxTiltX. With MaxTiltX 20, 320 becomes 340.
                if (euler.x < 180)
                {
                    if (euler.x >= m_Parameters.MinTiltX)
                        euler.x = m_Parameters.MinTiltX;
                }
                else if (euler.x < 360 - m_Parameters.MaxTiltX)
                    euler.x = 360 - m_Parameters.MaxTiltX;
                
                eulerRot = Quaternion.Euler(euler.x, 0, 0);
                
                m_StateComponents.PivotStation.localRotation = is_sm ? 
                        Quaternion.Slerp(
                        m_StateComponents.PivotStation.localRotation,
                        eulerRot, deltaTime *
                                  m_Parameters.SmoothManualTurnSpeed
                    ) : eulerRot;
            }
        }

        void IFixedState.ExitState()
        {
        }
        #endregion
    }
}
