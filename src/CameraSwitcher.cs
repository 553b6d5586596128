/*
 * Keeps track of registered cameras by integer ID and keeps one of them switched on, falling back
 * to a configured default camera. Cameras join through Registry or RegistryStatic. Registrations
 * made before the singleton can be used wait in a static list, which OnAwake replays after it
 * subscribes to AbstractCamera.Change. An ActiveState event turns off every registered camera with
 * a different ID, records the camera as current and raises Change. Unregistering or deactivating
 * can switch the default camera back on. Lookups that find no camera return a logging EmptyCam
 * instead of null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CameraSwitcher : MonoSingleton<CameraSwitcher>
{
    public struct Args
    {
        public bool ChangeCurrentActiveCamera;
    }
    public event Action<CameraSwitcher, Args> Change;
    /// <summary>
    /// One shared instance is reused for every Change call, so its flag must be reset after each
    /// call.
    /// </summary>
    private Args m_Args = new Args();


    [SerializeField]
    private CameraType m_DefaultCamera;
    private ICameraManageable m_CurrentActive;
    /// <summary>
    /// Null-object returned by GetCamera when no registered camera has the requested ID; each of
    /// its members logs an error.
    /// </summary>
    private ICameraManageable m_Empty = new EmptyCam();

    private List<ICameraManageable> m_Cams = new List<ICameraManageable>(5);
    public ICameraManageable GetCurrentActiveCamera()
    {
        // Before the first activation this falls back to the default camera, or to m_Empty if that
        // one is not registered.
        return m_CurrentActive == null ? GetCamera(m_DefaultCamera): m_CurrentActive;
    }
    public ICameraManageable GetCamera(CameraType type)
    {
        int id = (int)type;

        // OnRegistry never adds a second camera with an ID already in the list, so the first match
        // found here is the only one.
        for (int i = m_Cams.Count - 1; i >= 0; --i)
        {
            if (m_Cams[i].ID == id)
            {
                return m_Cams[i];
            }
        }
        return m_Empty;
    }

    /// <summary>
    /// While true, OnDeactive ignores deactivation events, so turning the other cameras off inside
    /// OnActive cannot switch the default camera back on.
    /// </summary>
    private bool m_IsListDeactive;
    /// <summary>
    /// A camera whose ID is already taken is not added; the camera already registered under that ID
    /// is turned on instead.
    /// </summary>
    private void OnRegistry(ICameraManageable camera)
    {
        int id = camera.ID;
        for (int i = m_Cams.Count - 1; i >= 0; --i)
        {
            if (m_Cams[i].ID == id)
            {
                m_Cams[i].TurnOn();
                return;
            }
        }
        m_Cams.Add(camera);
    }
    /// <summary>
    /// Removes the camera and turns it off, then turns on the registered default camera, unless the
    /// removed camera was the default itself.
    /// </summary>
    private void OnUnregistry(ICameraManageable camera)
    {
        m_Cams.Remove(camera);
        camera.TurnOff();
        int defaultCamera = (int)m_DefaultCamera;
        if (defaultCamera != camera.ID)
        {
            for (int i = m_Cams.Count - 1; i >= 0; --i)
            {
                if (m_Cams[i].ID == defaultCamera)
                {
                    m_Cams[i].TurnOn();
                    break;
                }
            }
        }
    }
    private void CallChange()
    {
        if(Change != null)
        {
            Change(this, m_Args);
        }
    }
    private void OnActive(ICameraManageable camera)
    {
        int id = camera.ID;

        m_IsListDeactive = true;

        for (int i = m_Cams.Count - 1; i >= 0; --i)
        {
            if (m_Cams[i].ID != id)
            {
                m_Cams[i].TurnOff();
            }
        }

        m_IsListDeactive = false;

        m_CurrentActive = camera;
        // The flag is true only while subscribers run, then goes back to false so later Change
        // calls do not report a switch.
        m_Args.ChangeCurrentActiveCamera = true;
        CallChange();
        m_Args.ChangeCurrentActiveCamera = false;
    }
    /// <summary>
    /// Turns on the default camera only when no registered camera reports IsActive; if the default
    /// is not registered, EmptyCam only logs an error.
    /// </summary>
    private void OnDeactive(ICameraManageable camera)
    {
        if (m_IsListDeactive)
            return;

        int id = camera.ID;
        bool haveActiveOtherCam = false;

        for (int i = m_Cams.Count - 1; i >= 0; --i)
        {
            haveActiveOtherCam = haveActiveOtherCam || m_Cams[i].IsActive;
        }
        if (!haveActiveOtherCam)
        {
            GetCamera(m_DefaultCamera).TurnOn();
        }

    }
    /// <summary>
    /// Unregistration is handled first, and one event can both unregister and activate or
    /// deactivate a camera.
    /// </summary>
    private void OnChange(ICameraManageable camera, AbstractCamera.Args args)
    {
        if (args.Registry == AbstractCamera.RegistryStatus.Unregistry)
        {
            OnUnregistry(camera);
        }
        if (args.State == AbstractCamera.CameraState.ActiveState)
        {
            OnActive(camera);
        }
        else if (args.State == AbstractCamera.CameraState.DeactivateState)
        {
            OnDeactive(camera);
        }
    }
    public void Registry(ICameraManageable camera, bool state)
    {
        if (state)
        {
            OnRegistry(camera);
        }
        else
        {
            OnUnregistry(camera);
        }
    }
    /// <summary>
    /// When MonoSingleton&lt;CameraSwitcher&gt;.Can is false, the camera is queued in the static
    /// list and OnAwake registers it later.
    /// </summary>
    public static void RegistryStatic(ICameraManageable camera)
    {
        if (MonoSingleton<CameraSwitcher>.Can)
        {
            m_I.Registry(camera,true);
        }
        else
        {
            m_DeferredRegstry.Add(camera);
        }
    }


    /// <summary>
    /// Queued cameras are registered from last to first, then the queue is emptied so they are not
    /// registered twice.
    /// </summary>
    protected override void OnAwake ()
    {
        AbstractCamera.Change += OnChange;

        for (int i = m_DeferredRegstry.Count - 1; i >= 0; --i)
        {
            Registry(m_DeferredRegstry[i], true);
        }
        m_DeferredRegstry.Clear();
    }
    void Start()
    {
        CameraUtillity.GetMainCamera().opaqueSortMode = UnityEngine.Rendering.OpaqueSortMode.NoDistanceSort;
    }
    /// <summary>
    /// Unsubscribes from AbstractCamera.Change and also calls AbstractCamera.ClearChange.
    /// </summary>
    protected override void Destroy()
    {
        AbstractCamera.Change -= OnChange;
        AbstractCamera.ClearChange();
    }

    /// <summary>
    /// Its Pivot follows Camera.main's transform. Its ID is -1 and IsActive is always false.
    /// </summary>
    private class EmptyCam : ICameraManageable
    {
        private IStation m_Pivot = new TransformWrapperToStationing(()=>UnityEngine.Camera.main.transform);
        UnityEngine.Camera ICameraManageable.Camera
        {
            get 
            {
                Debug.LogError("Camera Nothing");
                return UnityEngine.Camera.main;
            }
        }

        int ICameraManageable.ID
        {
            get 
            {
                Debug.LogError("ID Nothing");
                return -1;
            }
        }

        void ICameraManageable.TurnOff()
        {
            Debug.LogError("TurnOff Nothing");
        }

        void ICameraManageable.TurnOn()
        {
            Debug.LogError("TurnOn Nothing");
        }

        IStation ICameraManageable.Pivot
        {
            get {
                return m_Pivot; }
        }


        bool ICameraManageable.IsActive
        {
            get
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Static, so it can collect registrations before any CameraSwitcher exists and keeps them
    /// until an instance's OnAwake.
    /// </summary>
    private static List<ICameraManageable> m_DeferredRegstry = new List<ICameraManageable>(5);
}
