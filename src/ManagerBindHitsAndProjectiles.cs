/*
 * Runs hit checks and projectiles in one manager update, with priority and enabled state read from
 * serialized settings.
 */
using UnityEngine;

public class ManagerBindHitsAndProjectiles : MonoBehaviour, IMyManager
{
    [SerializeField]
    private PriorityInfo Info;

    [SerializeField]
    private ManagerHits hits;

    [SerializeField]
    private ManagerProjectile projectiles;

    public  /*IMyManager Members*/ int Priority
    {
        get
        {
            return Info.Priority;
        }
    }

    public  /*IMyManager Members*/ bool IsUsed
    {
        get
        {
            return Info.Use;
        }
    }

    private void Update()
    {
        // Nothing else calls IMyManager, so the component advances its managers itself.
        if (IsUsed)
            ManualUpdate();
    }

    public void  /*IMyManager Members*/ ManualUpdate()
    {
        // Projectiles are prepared first, then hits are resolved, then projectiles advance, in
        // this order on every call.
        projectiles.PreUpdate();

        hits.ManualUpdate();

        projectiles.ManualUpdate();
    }
}
