using UnityEngine;

public static class GameExtensions
{

    /// <summary>
    /// Help to place gameObject in required place and height
    /// </summary>
    /// <param name="TF">Transform of teleported object</param>
    /// <param name="target">Target object</param>
    /// <param name="gameObjectReactive">This will do gameObject deactive, change place and active again...</param>
    /// <param name="heightForRaycast">Height above TF for start raycast down</param>
    public static void TeleportOnSurface(this Transform TF, Transform target, bool gameObjectReactive = false, float heightForRaycast = 20f)
    {
        if(TF != null && target != null)
        {
            InnerTeleportOnSurface(TF.gameObject, TF, target, gameObjectReactive, heightForRaycast);
        }
        else
        {
            Error("TeleportOnSurface error");
        }
    }
    /// <summary>
    /// Help to place gameObject in required place and height
    /// </summary>
    /// <param name="go">Teleported object</param>
    /// <param name="target">Target object</param>
    /// <param name="gameObjectReactive">This will do gameObject deactive, change place and active again...</param>
    /// <param name="heightForRaycast">Height above TF for start raycast down</param>
    public static void TeleportOnSurface(this GameObject go, Transform target, bool gameObjectReactive = false, float heightForRaycast = 20f)
    {
        if(go != null && target != null)
        {
            InnerTeleportOnSurface(go, go.transform, target, gameObjectReactive, heightForRaycast);
        }
        else
        {
            Error("TeleportOnSurface error");
        }
    }
    /// <summary>
    /// Help to place gameObject in required place and height
    /// </summary>
    /// <param name="go">Teleported object</param>
    /// <param name="pos">Target pos</param>
    /// <param name="rot">Target rot</param>
    /// <param name="gameObjectReactive">This will do gameObject deactive, change place and active again...</param>
    /// <param name="heightForRaycast">Height above TF for start raycast down</param>
    public static void TeleportOnSurface(this GameObject go, Vector3 pos, Quaternion rot, 
        bool gameObjectReactive = false, float heightForRaycast = 20f)
    {
        if(go != null)
        {
            InnerTeleportOnSurface(go, go.transform, pos, rot, gameObjectReactive, heightForRaycast);
        }
        else
        {
            Error("TeleportOnSurface error");
        }
    }

    public static void TeleportFixed(this Transform TF, Transform target, bool gameObjectReactive = false)
    {
        if(TF != null && target != null)
        {
            InnerTeleportFixed(TF.gameObject, TF, target, gameObjectReactive);
        }
        else
        {
            Error("TeleportFixed error");
        }
    }
    
    /// <summary>
    /// Helps to teleport gameObject to place
    /// </summary>
    /// <param name="go">Teleported gameObject</param>
    /// <param name="target">Target place</param>
    /// <param name="gameObjectReactive">If it's true, gameObject will be deactivated and active again after teleport</param>
    public static void TeleportFixed(this GameObject go, Transform target, bool gameObjectReactive = false)
    {
        if(go != null && target != null)
        {
            InnerTeleportFixed(go, go.transform, target, gameObjectReactive);
        }
        else
        {
            Error("TeleportFixed error");
        }
    }



    public static void TeleportObj(this Transform obj, Transform target, bool copyPos = true, bool copyRot = true)
    {
        if (obj != null && target != null)
        {

            InnerReplaceObj(obj, target, copyPos, copyRot);

        }
        else
        {
            Error(" Error");
        }
    }

    public static void TeleportObj(this GameObject obj, Transform target, bool copyPos = true, bool copyRot = true)
    {
        if (obj != null && target != null)
        {
            InnerReplaceObj(obj.transform, target, copyPos, copyRot);
        }
        else
        {
            Error(" Error");
        }
    }

    static void InnerTeleportFixed(GameObject _thisGO, Transform _thisTF, Transform target, bool gameObjectReactive)
    {
        if (gameObjectReactive)
        {

            _thisGO.SetActive(false);
        }
        InnerReplaceObj(_thisTF, target, true, true);

        if (gameObjectReactive)
        {

            _thisGO.SetActive(true);
        }
    }
    static void InnerTeleportOnSurface(GameObject _thisGO, Transform _thisTF, Vector3 pos, Quaternion rot, bool gameObjectReactive, float heightForRaycast)
    {
        if(gameObjectReactive)
        {
                
            _thisGO.SetActive(false);
        }
        InnerReplaceObjWithTerrain(_thisTF, pos, rot, heightForRaycast, true, true);
            
        if(gameObjectReactive)
        {
                
            _thisGO.SetActive(true);
        }
    }
    
    static void InnerTeleportOnSurface(GameObject _thisGO, Transform _thisTF, Transform target, bool gameObjectReactive, float heightForRaycast)
    {
        if(gameObjectReactive)
        {
                
            _thisGO.SetActive(false);
        }
        InnerReplaceObjWithTerrain(_thisTF, target, heightForRaycast, true, true);
            
        if(gameObjectReactive)
        {
                
            _thisGO.SetActive(true);
        }
    }


    static void InnerReplaceObjWithTerrain(Transform obj, Vector3 pos, Quaternion rot, float heightForRaycast, bool copyPos, bool copyRot)
    {
        if(copyPos)
        {
            pos.y += heightForRaycast;
            pos.y = ControllerTerrain.GetHeightByRaycast(pos);

            obj.position = pos;
        }
        if (copyRot)
        {
            obj.rotation = rot;
        }
    }
    static void InnerReplaceObjWithTerrain(Transform obj, Transform target, float heightForRaycast, bool copyPos, bool copyRot)
    {
        InnerReplaceObjWithTerrain(obj, target.position, target.rotation, heightForRaycast, copyPos, copyRot);
    }

    static void InnerReplaceObj(Transform obj, Transform target, bool copyPos, bool copyRot)
    {
        if (copyPos)
        {
            obj.position = target.position;
        }
        if (copyRot)
        {
            obj.rotation = target.rotation;
        }
    }
    

    static void Error(string name = " Error")
    {
        Debug.LogError(typeof(GameExtensions) + name);
    }
}
