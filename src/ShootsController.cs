/*
 * Turns each projectile created by ManagerProjectile into a Shoots event carrying the shooter's
 * GameObject. It also offers distance tests that callers use to decide whether something hears a
 * shot or a death. Squared radii are cached in OnAwake and refreshed in Validate.
 */
using UnityEngine;

public class ShootsController : MonoSingleton<ShootsController>
{
	private float sqrShootSoundRadius;
	private float sqrFightSoundRadius;

	[SerializeField] private float ShootSoundRadius = 350.0F;
	[SerializeField] private float FightingSoundRadius = 100.0F;
    [SerializeField] private bool m_EnableShootEvent = true;

    float k = 110224.0F;
    float p = 1.0F;
    float s = 1.0F;

	protected override void OnAwake()
	{
		sqrShootSoundRadius = ShootSoundRadius * ShootSoundRadius;
		sqrFightSoundRadius = FightingSoundRadius * FightingSoundRadius;
	}


    private void Start() {
        MonoSingleton<ManagerProjectile>.I.CreatedProjectile += OnCreatedProjectile;
    }

    /// <summary>
    /// A projectile with no owner raises Shoots with null. With m_EnableShootEvent off, nothing is
    /// raised.
    /// </summary>
    void OnCreatedProjectile(IProjectile proj) {
        if (!m_EnableShootEvent) return;
        IOwner own = proj.GetData.Owner;
        CheckPedestriansAfterShooting(own == null ? null : own.GameObj);
    }

    protected override void Validate()
	{
		sqrShootSoundRadius = ShootSoundRadius * ShootSoundRadius;
		sqrFightSoundRadius = FightingSoundRadius * FightingSoundRadius;
	}

    public bool CheckDistance(Transform tform1, Transform tform2)
    {
        float sqrdist = (tform1.position - tform2.position).sqrMagnitude;
        // With s at 1, p is positive inside 332 units, since 332 squared equals k, so the result
        // is always true there. Farther out, the result is random. For example, at a squared
        // distance of 1.5k, p is -0.5, giving true about half the time.
        p = 1.0F - (sqrdist / (k * s));

        if (p > 0.0F || Random.Range(0.0F, 1.0F) >= Mathf.Abs(p))
            return true;

 		return false;
    }

	public bool CheckDistanceAfterDeath(Transform tform1, Transform tform2)
	{
		float sqrdist = (tform1.position - tform2.position).sqrMagnitude;

		// The boundary counts as inside. With the default radius of 100, a squared distance of
		// exactly 10000 returns true.
		if (sqrdist <= sqrFightSoundRadius)
			return true;
		
		return false;
	}

	public void CheckPedestriansAfterShooting(GameObject owner)
	{
        if (Shoots != null)
            Shoots(owner);
	}

	public void CheckPedestriansAfterDeath(GameObject sender)
	{
        if (Death != null)
            Death(sender);
	}

    public event System.Action<GameObject> Shoots;
    public event System.Action<GameObject> Death;
}
