/*
 * Static helpers that reach the camera system through singletons: shaking and blurring the main
 * camera, fetching managed cameras by type from the CameraSwitcher, and projecting world points to
 * the screen.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public static class CameraUtillity
{
    public static void Blur(this Camera cam, bool state = true)
    {
         BlurEffect.EnableEffect(cam, state);
    }

    public static void MainShake(float duration)
    {
        // Does nothing when no CameraStateManager instance is available.
        var cam_mng = MonoSingleton<CameraStateManager>.I;
        if (cam_mng != null)
            cam_mng.Shake.Shake(duration);
    }

    public static void MainShake(float duration, Vector3 power)
    {
        var cam_mng = MonoSingleton<CameraStateManager>.I;
        if (cam_mng != null)
            cam_mng.Shake.Shake(duration, power);
    }
    
    public static void MainBlur (bool state = true)
    {
        var camera = GetMainCamera();
        // Uses Unity's object truth test, which is false for a missing or destroyed camera.
        if (camera)
            camera.Blur(state);
    }

    private static CameraSwitcher Switcher { get { return MonoSingleton<CameraSwitcher>.I; } }

    public static ICameraManageable GetManageMainCamera()
    {
        return Switcher.GetCamera(CameraType.Main);
    }
    public static ICameraManageable GetManageCutSceneCamera()
    {
        return Switcher.GetCamera(CameraType.CutScene);
    }
    public static ICameraManageable GetManageWeaponShopCamera()
    {
        return Switcher.GetCamera(CameraType.WeaponShop);
    }
    /// <summary>
    /// Falls back to Camera.main when the CameraSwitcher singleton cannot be used; the other
    /// getters go to the switcher without this check.
    /// </summary>
    public static Camera GetMainCamera()
    {
        return MonoSingleton<CameraSwitcher>.Can 
            ? GetManageMainCamera().Camera 
            : Camera.main;
    }
    
    public static Camera GetCutSceneCamera()
    {
        return GetManageCutSceneCamera().Camera;
    }

    public static ICameraManageable GetManageActiveCamera()
    {
        return Switcher.GetCurrentActiveCamera();
    }
    
    public static Camera GetActiveCamera()
    {
        return GetManageActiveCamera().Camera;
    }
    
    public static IStation GetPivotActiveCamera()
    {
        return GetManageActiveCamera().Pivot;
    }
    
    public static Vector3 MainWorldToScreenPoint(Vector3 position)
    {
        var camera = GetMainCamera();
        // Returns Vector3.zero when there is no camera, so callers cannot tell that case apart
        // from a point projected to the screen origin.
        return camera == null ? 
            Vector3.zero : camera.WorldToScreenPoint(position);
    }
}
