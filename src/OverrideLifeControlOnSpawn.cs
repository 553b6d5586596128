/*
 * Overrides health, armor and protection flags on spawned objects. With a BatchSpawnerIterative on
 * the same object, the component stays alive and applies the settings to every object that spawner
 * reports. Otherwise it applies them once at Start to the object from an
 * IInstanceGetObject<GameObject> component, then removes itself.
 */
using UnityEngine;

public class OverrideLifeControlOnSpawn : MonoBehaviour
{
    [SerializeField]
    private bool SetHP = true;
    [SerializeField]
    private float CurrentHP = 100;
    [SerializeField]
    private float MaxHP = 100;

    [SerializeField]
    private bool SetArmor = false;
    [SerializeField]
    private float CurrentArmor = 50;
    [SerializeField]
    private float MaxArmor = 50;

    [SerializeField]
    private bool SetOptions = false;
    [SerializeField]
    private bool Immortal = false;
    [SerializeField]
    private bool Invulnerable = false;
    [SerializeField]
    private bool m_DamageExplosionImmune = false;

    private void Start()
    {
        // The batch case is checked first, so a batch spawner wins even when a single-object
        // getter is also present.
        var BatchSpawner = GetComponent<BatchSpawnerIterative>();
        if (BatchSpawner == null)
        {

            var _obj = GetComponent<IInstanceGetObject<GameObject>>();
            if (_obj == null)
            {
                // There is nothing to configure, so the component removes itself instead of
                // staying idle.
                Destroy(this);
                return;
            }

            // Get must already return an object here; a SpawnerForWaypoint with spawnOnStart
            // spawns in Awake, which runs before Start.
            var lifecontrol = _obj.Get().GetComponent<ILifeControl>();
            if (lifecontrol == null)
            {
                Destroy(this);
                return;
            }

            if (SetHP)
            {
                lifecontrol.SetHealth(CurrentHP, 0, MaxHP);
            }

            if (SetArmor)
            {
                lifecontrol.SetArmor(CurrentArmor, 0, MaxArmor);
            }

            if (SetOptions)
            {
                lifecontrol.Immortal = Immortal;
                lifecontrol.Invulnerable = Invulnerable;
                lifecontrol.DamageExplosionImmune = m_DamageExplosionImmune;
            }

            Destroy(this);
        }
        else
        {
            // The component is kept so that every later spawn from the batch spawner receives the
            // same values.
            BatchSpawner.OnSpawnObj += OnSpawn;
        }    
    }

    private void OnSpawn(GameObject obj)
    {

        var lifecontrol = obj.GetComponent<ILifeControl>();
        if (lifecontrol == null)
        {
            return;
        }

        if (SetHP)
        {
            lifecontrol.SetHealth(CurrentHP, 0, MaxHP);
        }

        if (SetArmor)
        {
            lifecontrol.SetArmor(CurrentArmor, 0, MaxArmor);
        }

        if (SetOptions)
        {
            lifecontrol.Immortal = Immortal;
            lifecontrol.Invulnerable = Invulnerable;
            lifecontrol.DamageExplosionImmune = m_DamageExplosionImmune;
        }

        
    }
}
