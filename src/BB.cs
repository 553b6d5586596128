/*
 * Builds live position and rotation sources for the player-controlled object and the main camera,
 * then hands them to the map, crosshair and audio listener singletons. Set needs those singletons
 * to exist when it runs.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class BB
{
    private Transform GetCurrentObjectPlayerControl()
    {
        return Player.CurrentObjectPlayerControl;
    } 
     
    private Transform GetCameraTrans()
    {
        return CameraUtillity.GetMainCamera().transform;
    }

    public void Set()
    {
        // Each lambda looks the transform up again on every call. The wrappers therefore follow
        // whichever object is current and whichever camera the switcher returns, not the ones
        // present when Set ran.
        System.Func<Transform> get_player_trans = () => GetCurrentObjectPlayerControl();
        System.Func<Transform> get_camera_trans = () => GetCameraTrans(); 
        
        System.Func<Vector3> get_player_pos = () => GetCurrentObjectPlayerControl().position;
        System.Func<Quaternion> get_player_rot = () => GetCurrentObjectPlayerControl().rotation;
        
        System.Func<Vector3> get_camera_pos = () => GetCameraTrans().position;
        System.Func<Quaternion> get_camera_rot = () => GetCameraTrans().rotation;

        var pos_rot_player = new TransformBase(get_player_pos, get_player_rot, get_player_trans);
        var pos_rot_camera = new TransformBase(get_camera_pos, get_camera_rot, get_camera_trans);
        
        MonoSingleton<Maps.MapObjectController>.I.SetTarget(pos_rot_camera);
        MonoSingleton<Maps.MapObjectController>.I.SetTargetPlayer(pos_rot_player);

        MonoSingleton<PlayerCrosshair>.I.SetViewDirectionTarget(pos_rot_camera);
        MonoSingleton<AudioListenerController>.I.SetTarget(new TransformBase(get_camera_pos, get_camera_rot, null));
    }
}
