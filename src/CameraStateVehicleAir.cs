/*
 * Camera state for air vehicles, whose behaviour lives in three nested sub-states that share one
 * parameter object and the StateComponents rig: automatic follow of the target's heading,
 * touch-driven orbit, and look-at. Each sub-state writes the rotation of the rig's root station
 * for yaw and, where enabled, its pivot station for pitch. On start, the outer state places base
 * positions and switches its TimedStateManager to the index in m_CurrentState. The outer Update
 * and ExitState bodies do nothing.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Vector3 = UnityEngine.Vector3;
using Quaternion = UnityEngine.Quaternion;

[Serializable]
public class CameraStateVehicleAir : CommonStateMono,
    ITimedState, IFixedState
{
    [SerializeField] private bool m_Log;
    
    [SerializeField] private CameraStateVehicleParameters m_Parameters;
        
    private TimedStateManager m_Manager;
    
    /// <summary>
    /// Indices for the sub-states in m_Manager; m_CurrentState holds one of them and StartState
    /// switches to it.
    /// </summary>
    private const int AUTO_TRACKING = 0;
    private const int MANUAL_TRACKING = 1;
    private const int LOOK_AT = 2;

    private int m_CurrentState;
    private int m_DefaultState;

    /// <summary>
    /// Write-only hook that stores a converter from world to target-local direction in the shared
    /// parameters. AutoTrackingVehicle uses it to read the target's velocity along the target's own
    /// axes.
    /// </summary>
    public Func<Vector3, Vector3> InverseTransformDirection
    {
        set { m_Parameters.InverseTransformDirection = value; }
    }

    protected override void Init()
    {
    }
    
    private void SetBasePositions()
    {
    }

    private void StateManagement()
    {
    }

    #region UnitState
    void IFixedState.StartState()
    {
        SetBasePositions();
        m_Manager.SetState(m_CurrentState);
    }

    void ITimedState.Update(float deltaTime)
    {
    }

    void IFixedState.ExitState()
    {
    }
    #endregion

    public void SetTarget(VehicleInfo veh)
    {
    }
    
    /// <summary>
    /// Settings passed by reference to every sub-state, so a change made through one is seen by the
    /// others. Fields marked HideInInspector are not edited in the inspector.
    /// </summary>
    [Serializable]
    private class CameraStateVehicleParameters
    {
        [HideInInspector] public Vector3 LookVector;
        [HideInInspector] public Vector3 RuleVector;
        [HideInInspector] public int TypeLookAt;
        [HideInInspector] public Func<Vector3, Vector3> InverseTransformDirection;
        [HideInInspector] public Transform Target;
        
        public Vector3 DefaultPivotRotation = new Vector3(15f, 0, 0);
        
        public float SmoothMoveSpeed = .5f;
        public float SmoothTurnSpeed = .1f;
        public float TurnSpeed = 45;
        
        public float MinTilt;
        public float MaxTilt;
        
        public float ShakeAmount = .1f;
        
        public bool SmoothMove;
        public bool SmoothTurn;
        public bool UseX;
    }
    
    private class AutoTrackingVehicle : ITimedState, IFixedState
    {
        private readonly CameraStateVehicleParameters m_Params;
        private readonly StateComponents m_StateComponents;
        private Rigidbody m_Rigidbody;

        /// <summary>
        /// Local forward speed below which the target counts as reversing. A local z velocity of -5
        /// is below it and flips the camera 180 degrees; -2 is not.
        /// </summary>
        private const float speedWhenVehicleMoveToBackAndNeedRotationCamera = -3.333f;
        
        public AutoTrackingVehicle(CameraStateVehicleParameters param, StateComponents stateComponents)
        {
            m_Params = param;
            m_StateComponents = stateComponents;
        }

        #region UnitState
        void IFixedState.StartState()
        {
            // Caches the Rigidbody of the current Target. Update reads its velocity every frame,
            // so Target and its Rigidbody must be present when this state starts.
            m_Rigidbody = m_Params.Target.GetComponent<Rigidbody>();
        }

        void ITimedState.Update(float deltaTime)
        {
            // Converts the velocity to target-local axes, so that z is the speed along the
            // target's own forward direction.
            var speed = m_Params.InverseTransformDirection.Invoke(m_Rigidbody.velocity);
            float offset_rot_y = speed.z < speedWhenVehicleMoveToBackAndNeedRotationCamera ? 180 : 0;
            var target_rot_root = Quaternion.Euler(0, m_Params.Target.eulerAngles.y + offset_rot_y, 0);
            
            // Slerp fraction per frame: with deltaTime 0.02 and SmoothTurnSpeed 0.1, the root
            // moves 0.002 of the remaining angle. When the fraction reaches 1 or SmoothTurn is
            // off, the target rotation is set outright.
            float time_delta = deltaTime * m_Params.SmoothTurnSpeed;
            
            bool needSmLook = m_Params.SmoothTurn && time_delta < 1;
            
            m_StateComponents.RootStation.localRotation = needSmLook
                ? Quaternion.Slerp(m_StateComponents.RootStation.localRotation, target_rot_root, time_delta)
                : target_rot_root;
        }

        void IFixedState.ExitState()
        {
        }
        #endregion
    }
    
    private class ManualTrackingVehicle : ITimedState, IFixedState
    {
        private readonly CameraStateVehicleParameters m_Parameters;
        private readonly StateComponents m_StateComponents;
        private TouchPad m_Pad;
        
        public ManualTrackingVehicle(CameraStateVehicleParameters param, StateComponents stateComponents)
        {
            m_Parameters = param;
            m_StateComponents = stateComponents;
        }

        private Quaternion m_TargetRot;
        private Quaternion m_PivotRot;

        #region UnitState
        void IFixedState.StartState()
        {
            // Targets are seeded from the rig's current rotations, so input accumulated across
            // frames starts from where the camera already points.
            m_TargetRot = m_StateComponents.RootStation.localRotation;
            m_PivotRot = m_StateComponents.PivotStation.localRotation;
        }

        void ITimedState.Update(float deltaTime)
        {
            // Input is applied per frame without deltaTime: a horizontal motion of 0.5 with
            // TurnSpeed 45 adds 22.5 degrees to the accumulated yaw target in one Update.
            m_TargetRot *= Quaternion.Euler(0f, m_Pad.MotionDir.x 
                                                * m_Parameters.TurnSpeed, 0f);   

            var time_delta = deltaTime * m_Parameters.SmoothTurnSpeed;
            m_StateComponents.RootStation.localRotation = 
                m_Parameters.SmoothTurn && time_delta < 1
                    ? Quaternion.Slerp(m_StateComponents.RootStation.localRotation, 
                        m_TargetRot, deltaTime * m_Parameters.SmoothTurnSpeed)
                    : m_TargetRot;
            
            if (m_Parameters.UseX)
            {
                var euler = m_PivotRot.eulerAngles;
                var direction = m_Pad.MotionDir;
                euler.x += -direction.y * m_Parameters.TurnSpeed;
                // Wraps the pitch into 0 to 360: -20 becomes -20 - (-1 * 360) = 340.
                euler.x -= (float) (Math.Floor(euler.x / 360f) * 360f);
                
                // Angles below 180 that reach MinTilt are set to MinTilt, and angles from 180 up
                // are raised to at least 360 - MaxTilt. With MaxTilt 30, an angle of 300 becomes
                // 330.
                if (euler.x < 180)
                {
                    if (euler.x >= m_Parameters.MinTilt)
                        euler.x = m_Parameters.MinTilt;
                }
                else if (euler.x < 360 - m_Parameters.MaxTilt)
                    euler.x = 360 - m_Parameters.MaxTilt;
                
                m_PivotRot = Quaternion.Euler(euler.x, 0f, 0f);
                
                // Unlike the yaw, the pivot is smoothed whenever SmoothTurn is set.
                // Quaternion.Slerp clamps its fraction to 1, so a large deltaTime still lands on
                // the target.
                m_StateComponents.PivotStation.localRotation = 
                    m_Parameters.SmoothTurn ? 
                        Quaternion.Slerp(
                            m_StateComponents.PivotStation.localRotation, 
                            m_PivotRot, deltaTime *
                                        m_Parameters.SmoothTurnSpeed
                            ) : m_PivotRot;
            }
        }

        void IFixedState.ExitState()
        {
        }
        #endregion
    }

    private class LookAtVehicle : ITimedState, IFixedState
    {
        private readonly CameraStateVehicleParameters m_Parameters;
        private readonly StateComponents m_StateComponents;

        private Quaternion m_RotationRoot;
        private Quaternion m_RotationPivot;
        private Quaternion m_PivotDefaultRot;
        
        public LookAtVehicle(CameraStateVehicleParameters param, StateComponents stateComponents)
        {
            m_Parameters = param;
            m_StateComponents = stateComponents;
        }

        /// <summary>
        /// Keep only the yaw or only the pitch of a rotation; both are handed to the stations while
        /// this state runs.
        /// </summary>
        private Quaternion OnlyY(Quaternion rot)
        {
            var euler = rot.eulerAngles;
            euler.x = euler.z = 0f;
            return Quaternion.Euler(euler);
        }
        private Quaternion OnlyX(Quaternion rot) 
        {
            var euler = rot.eulerAngles;
            euler.y = euler.z = 0f;
            return Quaternion.Euler(euler);
        }
        
        /// <summary>
        /// Recomputed every Update so the rotations follow a moving Target and LookVector.
        /// TypeLookAt 1 aims from the target and from the pivot toward LookVector as a point; 2
        /// uses LookVector itself as a direction; 0 holds the current rotations. Any other value
        /// keeps the previous frame's rotations.
        /// </summary>
        private void CalculationTurn()
        {
            m_PivotDefaultRot = m_StateComponents.PivotStation.localRotation;
            // Registers OnlyY on the root and OnlyX on the pivot as the second argument of
            // SetRules; ExitState clears both again.
            m_StateComponents.RootStation.SetRules(null, OnlyY);
            m_StateComponents.PivotStation.SetRules(null , OnlyX);

            if (m_Parameters.TypeLookAt == 1)
            {
                m_RotationRoot = Quaternion.LookRotation(m_Parameters.LookVector 
                                                         - m_Parameters.Target.position);
                m_RotationPivot = Quaternion.LookRotation(m_Parameters.LookVector 
                                                          - m_StateComponents.PivotStation.position);
            }
            else if (m_Parameters.TypeLookAt == 2)
            {
                m_RotationRoot = m_RotationPivot = 
                    Quaternion.LookRotation(m_Parameters.LookVector);
            }
            else if (m_Parameters.TypeLookAt == 0)
            {
                m_RotationRoot = m_StateComponents.RootStation.rotation;
                m_RotationPivot = m_StateComponents.PivotStation.localRotation;
            }
        }

        #region UnitState
        void IFixedState.StartState()
        {
        }

        void ITimedState.Update(float deltaTime)
        {
            CalculationTurn();
            
            var time_delta = deltaTime * m_Parameters.SmoothTurnSpeed;
            // angles
            if (m_Parameters.SmoothTurn && time_delta < 1)
            {
                // RuleVector acts as a per-axis switch: a non-zero y lets the root turn in world
                // space, and a non-zero x lets the pivot turn locally. A zero vector leaves both
                // untouched.
                if (m_Parameters.RuleVector.y != 0)
                    m_StateComponents.RootStation.rotation = 
                        Quaternion.Slerp(
                            m_StateComponents.RootStation.rotation, 
                            m_RotationRoot, time_delta);
                
                if (m_Parameters.RuleVector.x != 0)
                    m_StateComponents.PivotStation.localRotation = 
                        Quaternion.Slerp(
                            m_StateComponents.PivotStation.localRotation, 
                            m_RotationPivot, time_delta);
            }
            else
            {
                if (m_Parameters.RuleVector.y != 0)
                    m_StateComponents.RootStation.rotation = m_RotationRoot;

                if (m_Parameters.RuleVector.x != 0)
                    m_StateComponents.PivotStation.localRotation = m_RotationPivot;
            }
        }

        void IFixedState.ExitState()
        {
            m_StateComponents.RootStation.SetRules(null, null);
            m_StateComponents.PivotStation.SetRules(null, null);
        }
        #endregion
    }
}
