/*
 * Spawns visual effect prefabs by name and places them in the scene. DefaultParameters bundles a
 * prefab name, a pose, a coordinate space and an optional parent. The Add methods set the name and
 * call AddGO to apply the transform. The two damage-carrying explosion methods take objects from a
 * static pool keyed by prefab name and track them in a static list. Each Update returns any
 * tracked object that has become inactive to the pool, while the other Add methods instantiate a
 * new object on every call.
 */
using System.Collections.Generic;
using UnityEngine;

public struct DefaultParameters
{
    public string namePrefab;
    public Vector3 position;
    public Quaternion rotation;
    /// <summary>
    /// Space.Self makes AddGO write position and rotation as local values relative to the parent;
    /// Space.World writes them in world space.
    /// </summary>
    public Space space;
    public Transform parent;

    public DefaultParameters(string s, Vector3 p, Quaternion r, Space sp, Transform par)
    {
        namePrefab = s;
        position = p;
        rotation = r;
        space = sp;
        parent = par;
    }

    public DefaultParameters(string s, Vector3 p, Quaternion r)
    {
        namePrefab = s;
        position = p;
        rotation = r;
        space = Space.World;
        parent = null;
    }

    public DefaultParameters(Vector3 p, Quaternion r)
    {
        namePrefab = string.Empty;
        position = p;
        rotation = r;
        space = Space.World;
        parent = null;
    }

    /// <summary>
    /// A parent-only setup places the effect at the parent's origin with no extra rotation.
    /// </summary>
    public DefaultParameters(Transform par)
    {
        namePrefab = string.Empty;
        position = Vector3.zero;
        rotation = Quaternion.identity;
        space = Space.Self;
        parent = par;
    }

    public DefaultParameters(string s, Transform par, Vector3 p, Quaternion r)
    {
        namePrefab = s;
        position = p;
        rotation = r;
        space = Space.Self;
        parent = par;
    }
}

public class VisualEffectController : MonoBehaviour
{
    public const string explosion = "Explosion";
    public const string RocketExplosion = "RocketExplosion";
    public const string sparks = "Sparks";
    public const string CONTACT_SPARKLES = "Contact Sparkles";

    static List<GameObject>
        m_ListActives = new List<GameObject>(20);

    static ObjectsPoolByKey<string, GameObject>
        m_Pool = new ObjectsPoolByKey<string, GameObject>(Factory, 20);

    private static bool Factory(string key, out GameObject go)
    {
        // The object is named after its key because Update returns it to the pool under go.name.
        // It starts inactive until InnerAddExplosion has configured it.
        go = Object.Instantiate(VehiclesMiscStaticData.Get(key));
        go.name = key;
        go.SetActive(false);
        return go != null;
    }

    void Update()
    {
        // Iterating backwards keeps indices valid while entries are removed. Destroyed objects
        // compare equal to null and are dropped without pooling; active ones are left until they
        // switch themselves off.
        for (int i = m_ListActives.Count - 1; i >= 0; i--)
        {
            var go = m_ListActives[i];
            if (go == null)
                m_ListActives.RemoveAt(i);
            else if (go.activeSelf)
                continue;
            else
            {
                m_ListActives.RemoveAt(i);
                m_Pool.Return(go.name, go);
            }
        }
    }

    void OnDestroy()
    {
        // The list and the pool are static and outlive this component, so both are emptied when it
        // is destroyed.
        m_ListActives.Clear();
        m_Pool.Clear();
    }

    public static GameObject AddExplosion(DefaultParameters dp, IncomeDamageInfo dmg, bool useForce = false, float force = 0, float scale = 1.0f)
    {
        // The caller's prefab name is overwritten, so dp supplies only the pose, space and parent.
        dp.namePrefab = explosion;
        var go = m_Pool.Get(dp.namePrefab);
        AddGO(go, dp);
        return InnerAddExplosion(go, dmg, useForce, force, scale);
    }

    public static GameObject AddRocketExplosion(DefaultParameters dp, IncomeDamageInfo dmg, bool useForce = false, float force = 0, float scale = 1.0f)
    {
        dp.namePrefab = RocketExplosion;
        var go = m_Pool.Get(dp.namePrefab);
        AddGO(go, dp);
        return InnerAddExplosion(go, dmg, useForce, force, scale);
    }

    /// <summary>
    /// A pooled object can still carry settings from its last use, so the scale, the damage info
    /// and the force component are all set again here.
    /// </summary>
    private static GameObject InnerAddExplosion(GameObject go, IncomeDamageInfo dmg, bool useForce = false, float force = 0, float scale = 1.0f)
    {
        go.transform.localScale = scale * Vector3.one;
        var expDmg = go.GetComponent<ExplosionDamage>();
        if (expDmg != null)
        {
            expDmg.DamageInfo = dmg;
        }
        var expPhysic = go.GetComponent<ExplosionPhysicsForce>();
        if (useForce)
        {
            if (expPhysic == null)
            {
                expPhysic = go.AddComponent<ExplosionPhysicsForce>();
            }
            expPhysic.explosionForce = force;
        }
        else if (expPhysic != null)
        {
            // Unity's Destroy takes effect at the end of the frame, after the object has already
            // been activated below.
            Destroy(expPhysic);
        }
        // Activating last lets the object's enable logic see its final pose and settings, and
        // listing it lets Update reclaim it once it deactivates.
        go.SetActive(true);
        m_ListActives.Add(go);
        return go;
    }

    /// <summary>
    /// Unlike the other overload, this one instantiates a new object on each call and neither pools
    /// nor tracks it.
    /// </summary>
    public static GameObject AddExplosion(DefaultParameters dp, bool useDmg = false, bool useForce = false, float force = 0, float scale = 1.0f)
    {
        dp.namePrefab = explosion;
        var go = AddGO(dp);
        go.transform.localScale = scale * Vector3.one;
        ExplosionDamage exp = go.GetComponent<ExplosionDamage>();
        // Damage is opt-in: with useDmg false, the prefab's ExplosionDamage is removed.
        if (!useDmg && exp != null)
        {
            Destroy(exp);
        }
        if (useForce)
        {
            var push = go.AddComponent<ExplosionPhysicsForce>();
            push.explosionForce = force;
        }
        return go;
    }

    public static GameObject AddSparks(DefaultParameters dp)
    {
        dp.namePrefab = sparks;
        return AddGO(dp);
    }

    public static GameObject AddContactSparks(DefaultParameters dp)
    {
        dp.namePrefab = CONTACT_SPARKLES;
        return AddGO(dp);
    }

    public static GameObject AddGO(GameObject go, DefaultParameters dp)
    {
        var tr = go.transform;
        // When dp has no parent, the object keeps whatever parent it already has, including one
        // left from an earlier pooled use.
        if (dp.parent != null)
        {
            tr.SetParent(dp.parent);
        }
        if (dp.space == Space.Self)
        {
            tr.localPosition = dp.position;
            tr.localRotation = dp.rotation;
        }
        else
        {
            tr.position = dp.position;
            tr.rotation = dp.rotation;
        }
        return go;
    }

    public static GameObject AddGO(DefaultParameters dp)
    {
        var go = Object.Instantiate(VehiclesMiscStaticData.Get(dp.namePrefab));
        var tr = go.transform;
        if (dp.parent != null)
        {
            tr.SetParent(dp.parent);
        }
        if (dp.space == Space.Self)
        {
            tr.localPosition = dp.position;
            tr.localRotation = dp.rotation;
        }
        else
        {
            tr.position = dp.position;
            tr.rotation = dp.rotation;
        }
        return go;
    }

    public static void DestroyGO(GameObject go)
    {
        if (go != null)
        {
            Destroy(go);
        }
    }
}
