/*
 * Singleton at the top of the camera: it owns the top-level state manager (character or vehicle
 * view) and the shared rig, and it holds shake, look-at and wall-clip protection. Start sets up
 * the camera and registers the states. Each ManualUpdate first updates the current state and then
 * runs shake, wall protection and look-at in that order. A nested LockCameraManagement lets one
 * caller at a time hold a camera lock.
 */
using System;
using UnityEngine;

using UnityStandardAssets.Cameras;

public class CameraStateManager : MonoSingleton<CameraStateManager>
{
    public MonoWrapTransform AimTarget;
    [SerializeField]
    StateComponents m_StateComponents;
    [SerializeField]
    CameraStates m_States;
    [SerializeField]
    ProtectCameraFromWallClip m_WallProtect;
    [SerializeField]
    ShakeManager m_Shake;
    [SerializeField]
    LookAtManager m_LookAt;

    public LookAtManager LookAt
    {
        get { return m_LookAt; }
    }

    public LockCameraManagement Lock
    {
        get { return m_Lock; }
    }
    LockCameraManagement m_Lock;

    public ShakeManager Shake
    {
        get { return m_Shake; }
    }

    public StateComponents StateComponents
    {
        get
        {
            return m_StateComponents;
        }
    }

    private BindBase m_VehicleBind;
    /// <summary>
    /// Keys are CameraStates.TypeStates values cast to int; it is filled by m_States.Init in Start.
    /// </summary>
    TimedStateManager m_StateManager = new TimedStateManager();
    public void SetMode(int state)
    {
        m_StateManager.SetState(state);
    }

    public void SetCharacterMode(int mode)
    {
        m_States.SetCharacterMode(mode);
    }

    /// <summary>
    /// ロック管理
    /// </summary>
    public class LockCameraManagement
    {
        public event Action<bool> LockTheCamera;
        public bool IsLocked
        {
            get { return m_Locked; }
        }
        object m_LockObject;
        bool m_Locked;

        /// <summary>
        /// Returns a fresh key object, or null if the camera is already locked. The caller must
        /// keep the key to release the lock later.
        /// </summary>
        public object LockCameraState()
        {
            if (m_Locked)
            {
                return null;
            }

            object key = new object();

            if (LockCameraState(key))
            {
                return key;
            }

            return null;
        }

        /// <summary>
        /// Succeeds only when unlocked, storing the key and raising LockTheCamera(true). Any later
        /// attempt returns false, whatever its key.
        /// </summary>
        public bool LockCameraState(object key)
        {
            if (m_Locked == false)
            {
                m_LockObject = key;
                m_Locked = true;

                if (LockTheCamera != null)
                {
                    LockTheCamera(true);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// A lock taken with a null key can be released by any caller. Otherwise the same key
        /// reference is required. LockTheCamera(false) fires before m_Locked is cleared, so
        /// handlers still see IsLocked true.
        /// </summary>
        public bool UnlockCameraState(object key)
        {
            if (m_LockObject == null && m_Locked == true)
            {
                if (LockTheCamera != null)
                {
                    LockTheCamera(false);
                }

                m_Locked = false;

                return true;
            }

            // 同一のロック実行者なら解除
            if (m_LockObject != null && m_LockObject == key)
            {
                m_LockObject = null;

                if (LockTheCamera != null)
                {
                    LockTheCamera(false);
                }

                m_Locked = false;

                return true;
            }

            return false;
        }
    }

    protected override void OnAwake()
    {
        // Created in OnAwake so that Lock is available to other objects before any Start runs.
        m_Lock = new LockCameraManagement();
    }

    void Start()
    {
        m_Shake.TargetPosition = m_StateComponents.CameraStation;
        m_StateComponents.Camera.opaqueSortMode = UnityEngine.Rendering.OpaqueSortMode.Default;
        // A zero entry falls back to the camera's far clip plane, so only layer 27 gets a separate
        // limit of 500 units.
        float[] camDistances = new float[32];
        camDistances[27] = 500;
        m_StateComponents.Camera.layerCullDistances = camDistances;
        // States are registered and the default state is entered here. Both ManualUpdate and the
        // look-at manager depend on this setup having run.
        m_States.Init(m_StateComponents, m_StateManager);
        m_LookAt.Init(m_StateComponents);
    }

    /// <summary>
    /// Shake, wall protection and look-at run after the state has moved the stations, and they use
    /// Unity's bool conversion to skip a component that is missing or destroyed.
    /// </summary>
    public void ManualUpdate(float deltaTime)
    {
        m_StateManager.ManualUpdate(deltaTime);

        if (m_Shake)
        {
            m_Shake.ManualUpdate(deltaTime);
        }

        if (m_WallProtect)
        {
            m_WallProtect.ManualUpdate(deltaTime);
        }

        if (m_LookAt)
        {
            m_LookAt.ManualUpdate(deltaTime);
        }
    }

    void LateUpdate2()
    {
        ManualUpdate(TimeManager.TimeDeltaTime);
    }
}

/// <summary>
/// Look-at mode identifiers: none, look at a point, or look along a direction.
/// </summary>
public class LookAtConstants
{
    public const int LOOK_NONE = 0;
    public const int LOOK_POINT = 1;
    public const int LOOK_DIRECTION = 2;
}
