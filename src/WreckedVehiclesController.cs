/*
 * Keeps wrecked vehicles in the world for a limited time and reuses their objects through a pool
 * keyed by vehicle type and ID. PutWreckAtPos takes a wreck from the pool and places it at the
 * destroyed vehicle's transform. It copies over the vehicle's dented meshes and velocity,
 * activates the wreck and adds it to the active list. Each frame, Update hides every listed wreck
 * that has outlived timeToHideWrecks or is farther than DistOff from the player, and returns it to
 * the pool. Clear does the same for all wrecks at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Управление уничтожением машин
/// </summary>
public class WreckedVehiclesController : MonoSingleton<WreckedVehiclesController>
{
    private Dictionary<int, Dictionary<int, List<WreckedVeh>>> VehiclesPools;
    private ObjectsPoolByKey<Keys, WreckedVeh> m_Pool;
    private const int defaultWrecked = 3;
    private int[][] optimiseKeys;
    private int[] array;
    /// <summary>
    /// A pool entry for one wreck. It holds the instantiated hull, its cached transform, the time
    /// it has been shown, and the key it was built for, which is needed to return it to the right
    /// pool bucket.
    /// </summary>
    private class WreckedVeh
    {
        public Keys    Key;
        public GameObject    hull;
        public Transform     thisTrans;
        public float lifeTimer;
        public bool isActive;

        public WreckedVeh(){}

        public void Destroy()
        {
            if(hull != null)
            UnityEngine.Object.Destroy(hull);
        }
        public void SetActive (bool state)
        {
            // Activating resets lifeTimer to zero, so a reused wreck gets the full
            // timeToHideWrecks again instead of whatever time was left from its last use.
            if (state) lifeTimer = 0.0f;
            isActive = state;
            hull.SetActive(state);
        }
    }

    #region Pool
    /// <summary>
    /// Builds a new wreck when the pool has none for the key. Vehicle data is looked up by
    /// key.OtherID, which holds the vehicle type (see PutWreckAtPos), and the prefab inside it by
    /// key.ID. Missing data, a missing prefab or a failed Instantiate all return false with obj
    /// null.
    /// </summary>
    private bool FactoryMethod(Keys key, out WreckedVeh obj)
    {
        BasicTemplateData info = StaticDataObjects.VehicleData(key.OtherID);
        if (info == null)
        {
            obj = null;
            return false;
        }
        GameObject pref = info.GetPrefab(key.ID, (int)PrefabTypeVehicle.Wrecked);
        if (pref == null)
        {
            obj = null;
            return false;
        }
        pref = Instantiate(pref);
        if (pref != null)
        {
            obj = new WreckedVeh { hull = pref, thisTrans = pref.transform, Key = key };
            return true;
        }
        obj = null;
        return false;
    }

    private void InitPool()
    {
        // FactoryMethod builds missing wrecks and Keys.Comparer matches keys. The pool must exist
        // before InnerPutWreckAtPos or Clear run.
        m_Pool = new ObjectsPoolByKey<Keys, WreckedVeh>(FactoryMethod, 100, Keys.Comparer);
    }
    #endregion

    //время, в течении которого машины находятся в мире до того, как спрятаться
    public float timeToHideWrecks = 30.0f;
    //время, в течении которого машины спрятаны до того, как окончательно удалиться
    public float timeToDeleteWrecks = 60.0f;
    //дистанция отключения в случае удаления от игрока
    public float DistOff = 100.0f;

    /// <summary>
    /// Holds the wrecks currently shown in the world. Only entries in this list are aged and
    /// checked by Update, and each one goes back to m_Pool when it leaves the list.
    /// </summary>
    List<WreckedVeh> wreckList;
    WreckedVeh wreck;

    protected override void OnAwake()
    {
        InitPool();
        wreckList = new List<WreckedVeh>(100);
    }

    private void Update()
    {
        var playerPos = Player.CurrentObjectPlayerControl.position;
        float deltaTime = TimeManager.TimeDeltaTime;
        // Distances are compared squared to avoid a square root. With DistOff 100 the limit is
        // 10000, so a wreck 120 units away (14400) is hidden.
        float DistOffSqr = DistOff * DistOff;
        // Walks backwards so that RemoveAt(i) does not shift entries that have not been checked
        // yet.
        for (int i = wreckList.Count - 1; i >= 0; i--)
        {
            var wreck = wreckList[i];
            var branchPos = wreck.thisTrans.position;
            if (wreck.lifeTimer > timeToHideWrecks ||
                (branchPos.x - playerPos.x) * (branchPos.x - playerPos.x) + (branchPos.y - playerPos.y) * (branchPos.y - playerPos.y) + (branchPos.z - playerPos.z) * (branchPos.z - playerPos.z) > DistOffSqr)
            {
                wreck.SetActive(false);
                wreckList.RemoveAt(i);
                m_Pool.Return(wreck.Key, wreck);
            }
            // This also advances the timer of a wreck that was just returned; SetActive(true) sets
            // it back to zero when the wreck is reused.
            wreck.lifeTimer += deltaTime;
        }
    }

    private void Update2()
    {
        Vector3 playerPos = Player.CurrentObjectPlayerControl.position;
        int counterCategory = VehiclesMiscStaticData.CountCategoryVehicle;
        float DistOffSqr = DistOff * DistOff;
        for (int category = 0; category < counterCategory; category++)
        {
            if (!VehiclesPools.ContainsKey(category))
                continue;
            var types = VehiclesPools[category];
            array = optimiseKeys[category];
            for (int type = 0; type < array.Length; type++)
            {
                wreckList = types[array[type]];
                for (int i = wreckList.Count - 1; i >= 0; i--)
                {
                    wreck = wreckList[i];
                    wreck.lifeTimer += TimeManager.TimeDeltaTime;
                    if (wreck.isActive)
                    {
                        var branchPos = wreck.thisTrans.position;
                        if (wreck.lifeTimer > timeToHideWrecks
                            || (branchPos.x - playerPos.x) * (branchPos.x - playerPos.x) + (branchPos.y - playerPos.y) * (branchPos.y - playerPos.y) + (branchPos.z - playerPos.z) * (branchPos.z - playerPos.z) > DistOffSqr)
                        {
                            wreck.hull.SetActive(false);
                            wreck.isActive = false;
                        }
                    }
                    else if (wreck.lifeTimer > timeToDeleteWrecks)
                    {
                        Destroy(wreck.hull);
                        wreckList.RemoveAt(i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides every shown wreck and returns it to the pool, leaving wreckList empty. The pooled
    /// objects are kept, not destroyed.
    /// </summary>
    public void Clear()
    {
        for (int i = wreckList.Count - 1; i >= 0; i--)
        {
            var wreck = wreckList[i];
            wreck.SetActive(false);
            wreckList.RemoveAt(i);
            m_Pool.Return(wreck.Key, wreck);
        }
    }
    public static void Static_Clear()
    {
        if (Can)
            m_I.Clear();
    }
    private GameObject GetPrefab(int category, int id)
    {
        return StaticDataObjects.VehicleData(category).GetPrefab(id, (int)PrefabTypeVehicle.Wrecked);
    }
    private bool Get(int id, int category, out WreckedVeh wreck)
    {
        wreck = null;

        Dictionary<int, List<WreckedVeh>> types;
        if (!VehiclesPools.TryGetValue(category, out types))
        {
            EditorDebugError.AnyError(GetType(), "Category wreck vehicle not exist", false);
            return false;
        }
        List<WreckedVeh> temp;
        if (!types.TryGetValue(id, out temp))
        {
            EditorDebugError.AnyError(GetType(), "Type wreck vehicle not exist", false);
            return false;
        }

        bool find = false;
        for (int i = temp.Count - 1; i >= 0; i--)
        {
            if (!temp[i].isActive)
            {
                wreck = temp[i];
                find = true;
                break;
            }
        }
        if (!find)
        {
            wreck = new WreckedVeh();
            wreck.hull = Instantiate(GetPrefab(category, id));
            if (wreck.hull == null)
            {
                EditorDebugError.AnyError(GetType(), "Wreck vehicle is not Instantiate", false);
                return false;
            }
            wreck.thisTrans = wreck.hull.transform;
            wreck.lifeTimer = 0.0f;
            temp.Add(wreck);
        }
        return true;
    }

    static public void PutWreckAtPos(VehicleInfo veh, MeshFilter[] deformMeshes)
    {
        if(!Can)
        return;
        // The key is built from the vehicle's ID and its type cast to int, matching how
        // FactoryMethod reads ID and OtherID. The vehicle's current Rigidbody velocity is passed
        // on so the wreck keeps moving.
        m_I.InnerPutWreckAtPos(new Keys() { ID = veh.ID.ID, OtherID = (int)veh.VehicleType }, veh.TF, deformMeshes, veh.RB.velocity);
    }

    /// <summary>
    /// Shared buffers for GetComponentsInChildren, so placing a wreck does not allocate new lists.
    /// They are cleared after each use, so no references to a wreck's components stay behind.
    /// </summary>
    static List<Rigidbody> m_RigidbodyCacheList = new List<Rigidbody>(100);
    static List<MeshFilter> m_MeshFilterCacheList = new List<MeshFilter>(100);

    private void InnerPutWreckAtPos(Keys key, Transform posTransform, MeshFilter[] deformMeshes, Vector3 velocity = default(Vector3))
    {
        // A null result means the pool could not supply or build a wreck for this key, and nothing
        // is placed.
        WreckedVeh wreck = m_Pool.Get(key);
        if (wreck == null)
        {
            return;
        }
        // Draws again while the hull reports null, which skips pooled entries whose GameObject has
        // been destroyed.
        while (wreck.hull == null)
            wreck = m_Pool.Get(key);

        wreck.thisTrans.position = posTransform.position;
        wreck.thisTrans.rotation = posTransform.rotation;
        // Dents are carried over by name: each child MeshFilter whose name equals a deformed
        // mesh's name gets that mesh, and unmatched children keep the prefab mesh. Inactive
        // children are included because the pooled hull is still inactive here.
        if (deformMeshes != null && deformMeshes.Length > 0)
        {
            wreck.hull.GetComponentsInChildren<MeshFilter>(true, m_MeshFilterCacheList);

            for (int i = m_MeshFilterCacheList.Count - 1; i >= 0; i--)
            {
                MeshFilter mesh = m_MeshFilterCacheList[i];
                for (int j = 0; j < deformMeshes.Length; ++j)
                {
                    if (mesh.name == deformMeshes[j].name)
                    {
                        mesh.mesh = deformMeshes[j].mesh;
                        break;
                    }
                }
            }
            m_MeshFilterCacheList.Clear();
        }
        // Every Rigidbody this call returns gets the destroyed vehicle's velocity.
        wreck.hull.GetComponentsInChildren<Rigidbody>(true, m_RigidbodyCacheList);
        for (int i = m_RigidbodyCacheList.Count - 1; i >= 0; i--)
            m_RigidbodyCacheList[i].velocity = velocity;
        m_RigidbodyCacheList.Clear();

        // Activation comes only after position, meshes and velocities are set, and it restarts the
        // hide timer. Adding the wreck to wreckList is what makes Update track it.
        wreck.SetActive(true);

        wreckList.Add(wreck);

        return;
    }
}
