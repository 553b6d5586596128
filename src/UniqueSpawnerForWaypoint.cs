/*
 * A waypoint object whose Spawn logs an error and then raises OnSpawn with the current value of
 * go, the same field Get returns; Despawn has no effect.
 */
using UnityEngine;

public class UniqueSpawnerForWaypoint : PrilaVan.IObjectForWaypoint
{
    private GameObject go;

    [SerializeField]
    private UnityEngine.Events.UnityEvent SpawnFunction;

    public override event System.Action<GameObject> OnSpawn;

    public override GameObject Get()
    {
        return go;
    }

    public override void Spawn()
    {
        Debug.LogError("Объект которого нет. WTF???");
       

        if (OnSpawn != null)
        {
            OnSpawn(go);
        }
    }

    public override void Despawn()
    {
      
    }
}
