/*
 * Spawns pooled cars and motorcycles at spawn points near the player-controlled object, and
 * returns them to the pool once they are far away. Awake copies each direct child's position and
 * forward into spawnDatas and builds a node pool and a keyed vehicle pool. Start splits the array
 * for the unrolled scan in Update. Each frame, Update marks points that come within
 * distanceToSpawn and calls Spawn once per entry, and clears the mark when they leave. It then
 * checks every tracked vehicle against distanceToDespawn. Passenger events set a node's state so
 * that a vehicle with someone aboard is not despawned by distance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class VehicleSpawnData
{
    public Vector3 position;
    public Vector3 forward;
    /// <summary>
    /// 1 while the point is inside the spawn radius and has had its one spawn attempt; 0 lets the
    /// next entry try again.
    /// </summary>
    public byte isActive;
}

/// <summary>
/// The class is its own key comparer for the vehicle pool.
/// </summary>
public class VehicleSpawnersController : MonoBehaviour, IEqualityComparer<VehicleSpawnersController.Key>
{
    [Header("Установить вручную")]
    [SerializeField] private CarInfo[] carPrefabs;
    [SerializeField] private MotoInfo[] motoPrefabs;

    [SerializeField] private bool isLog;
    [SerializeField] private float distanceToSpawn = 100f;
    [SerializeField] private float distanceToDespawn = 200f;
    /// <summary>
    /// Clamped to 0..100 in Awake.
    /// </summary>
    [SerializeField] private int spawnChancePercent = 60;
    /// <summary>
    /// Cap on tracked vehicles; Spawn does nothing once activeVehicles reaches it.
    /// </summary>
    [SerializeField] private int maxCountSpawn = 5;
    [SerializeField] private bool randomRotate = true;

    private VehicleSpawnData[] spawnDatas;
    private List<Node> activeVehicles;
    private Vector3 targetPos; 
    private Vector3 tmpV3;
    private VehicleSpawnData spawnPoint;
    private VehicleInfo tmpVeh;
    private Node tmpNode;
    private int i = 0;
    /// <summary>
    /// x, y and z hold this frame's target position. x1 and y1 hold the squared spawn and despawn
    /// radii, so no square roots are needed.
    /// </summary>
    private float x = 0f;
    private float x1 = 0f;
    private float y = 0f;
    private float y1 = 0f;
    private float z = 0f;
    private float z1 = 0f;
    /// <summary>
    /// Set in Start together with beginIndex. The unrolled scan covers beginIndex down to
    /// remainsSpawnDatas + 1, and the plain loop covers remainsSpawnDatas down to 0.
    /// </summary>
    private int remainsSpawnDatas;
    private int beginIndex;
    /// <summary>
    /// Category count left after Awake drops the ones with no prefabs; 0 or less makes RandomKey
    /// return a key with Type -1.
    /// </summary>
    private int curCategory;
    private ObjectsPoolByKey<Key, VehicleInfo> pool;
    private ObjectsPool<Node> poolNodes;
    /// <summary>
    /// Reused hit buffer for the clearance check. Spawn may replace it with a larger array.
    /// </summary>
    private Collider[] colliders = new Collider[100];

    /// <summary>
    /// Counts live instances so that the last one destroyed clears its pool.
    /// </summary>
    private static int countThisClassExemplars;
    private static int countCategory = System.Enum.GetValues(typeof(CategoryVehicle)).Length;
    private static bool isInit = false;


    [ContextMenu("Включить - Выключить детей")]
    void ActiveChilds()
    {
        // Sets every child to the opposite of the first child's active state, so a mixed set ends
        // up uniform.
        if (transform.childCount <= 0) return;
        bool state = transform.GetChild(0).gameObject.activeSelf;
        for (int i = 0; i < transform.childCount; i++) transform.GetChild(i).gameObject.SetActive(!state);
    }
    [ContextMenu("Выделить точки в боксе")]
    void SelectPointsInBox()
    {
        // Moves children whose position lies inside this object's collider bounds under a new
        // empty child. Awake reads only direct children, so afterwards that group counts as one
        // spawn point at the new object's position.
        List<Transform> trs = new List<Transform>();
        Collider cll = GetComponent<Collider>();
        if (cll == null) return;
        Bounds bb = cll.bounds;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (bb.Contains(transform.GetChild(i).position)) trs.Add(transform.GetChild(i));
        }
        GameObject p = new GameObject();
        p.transform.SetParent(transform);
        for (int i = 0; i < trs.Count; i++) trs[i].SetParent(p.transform);
    }

    void Awake()
    {
        // Starts from the number of CategoryVehicle values and subtracts one for each empty prefab
        // array, then floors the result at 0.
        curCategory = countCategory;
        if (carPrefabs.Length <= 0) curCategory--;
        if (motoPrefabs.Length <= 0) curCategory--;
        if (curCategory < 0) curCategory = 0;
        countThisClassExemplars++;
        spawnChancePercent = Mathf.Clamp(spawnChancePercent, 0, 100);
        var tr = transform;
        int countChilds = tr.childCount;
        spawnDatas = new VehicleSpawnData[countChilds];
        Transform child;
        // Only positions and directions are copied, so moving a child after Awake does not move
        // its spawn point.
        for (int i = 0; i < spawnDatas.Length; i++)
        {
            child = tr.GetChild(i);
            spawnDatas[i] = new VehicleSpawnData()
            {
                position = child.position,
                forward = child.forward
            };
        }

        activeVehicles = new List<Node>(100);

        InitPool();
    }

    /// <summary>
    /// Falls back to Player.Info.TF when nothing is under player control, although Update returns
    /// before reading it in that case.
    /// </summary>
    Vector3 Target { get { return Player.CurrentObjectPlayerControl == null ? Player.Info.TF.position : Player.CurrentObjectPlayerControl.position; } }
    private Key RandomKey()
    {
        Key k = new Key() { Type = -1 };

        if (curCategory <= 0) return k;
        // With one array empty, the other array's category is forced. Otherwise the category is a
        // random CategoryVehicle whose integer value is below FLY.
        if (carPrefabs.Length == 0) k.Category = CategoryVehicle.MOTORCYCLE;
        else if (motoPrefabs.Length == 0) k.Category = CategoryVehicle.CAR;
        else k.Category = (CategoryVehicle)MasterScript.rand.Next(0, (int)CategoryVehicle.FLY);
        
        // Any category other than CAR draws from motoPrefabs.
        if (k.Category == CategoryVehicle.CAR) k.Type = (int)carPrefabs[MasterScript.rand.Next(0, carPrefabs.Length)].Kind;
        else k.Type = (int)motoPrefabs[MasterScript.rand.Next(0, motoPrefabs.Length)].Kind;
        return k;
    }
    private GameObject Get(Key key)
    {
        if(isLog) Debug.LogError("Get prefab");

        // Linear search by kind. It returns null when no prefab in that category has the key's
        // Type, and factory then reports failure.
        if (key.Category == CategoryVehicle.CAR)
        {
            for (int j = 0; j < carPrefabs.Length; j++)
            {
                CarInfo veh = carPrefabs[j];
                if ((int)veh.Kind == key.Type) return veh.gameObject;
            }
        }
        else
        {
            for (int j = 0; j < motoPrefabs.Length; j++)
            {
                MotoInfo veh = motoPrefabs[j];
                if (isLog) Debug.LogError(veh.Kind + " " + (MotoKinds)key.Type);
                if ((int)veh.Kind == key.Type) return veh.gameObject;
            }
        }
        return null;
    }

    bool factory(Key key, out VehicleInfo value)
    {
        if (isLog) Debug.LogError("factory");
        GameObject tmpGO = Get(key);
        value = null;
        // Instantiates a fresh copy of the matching prefab. value stays null when there is no
        // prefab or it has no VehicleInfo.
        if (tmpGO != null) tmpGO = Instantiate(tmpGO);
        if (tmpGO != null) value = tmpGO.GetComponent<VehicleInfo>();
        return value != null;
    }

    /// <summary>
    /// Keys match only when both Category and Type are equal.
    /// </summary>
    public bool Equals(Key x, Key y)
    {
        return x.Category == y.Category && x.Type == y.Type;
    }

    public int GetHashCode(Key obj)
    {
        return obj.GetHashCode();
    }

    bool factoryNode(out Node node)
    {
        node = new Node();
        return true;
    }

    void InitPool()
    {
        isInit = true;
        // Both pools are built with size argument 100, and they create entries through factoryNode
        // and factory.
        poolNodes = new ObjectsPool<Node>(factoryNode, 100);
        pool = new ObjectsPoolByKey<Key, VehicleInfo>(factory, 100, this);
    }

    void OnDestroy()
    {
        countThisClassExemplars--;
        if (countThisClassExemplars == 0) pool.Clear();
    }
    
    public struct Key
    {
        public CategoryVehicle Category;
        public int Type;
    }
    /// <summary>
    /// Pooled record pairing a spawned vehicle with its state; Set returns the node so it can be
    /// passed straight into a list or pool call.
    /// </summary>
    private class Node
    {
        public VehicleInfo veh;
        /// <summary>
        /// 0 while the vehicle is subject to distance despawn, 1 while a passenger is aboard.
        /// </summary>
        public byte state;
        public Node() {}
        public Node Set(VehicleInfo v, byte s)
        {
            veh = v;
            state = s;
            return this;
        }
    }
    void Spawn(VehicleSpawnData data)
    {
        // Checked before the random roll, so a full list costs no physics query.
        if (maxCountSpawn <= activeVehicles.Count) return;
        // rand.Next(0, 101) yields 0..100, so at 60 percent 61 of 101 values pass, and at 0
        // percent the value 0 still passes.
        if (MasterScript.rand.Next(0, 101) <= spawnChancePercent)
        {
            Quaternion rotat;
            // With randomRotate, the vehicle faces along or against the point's forward with equal
            // odds.
            if (randomRotate) rotat = Quaternion.LookRotation(MasterScript.rand.Next(0, 2) == 0 ? data.forward : -data.forward, Vector3.up);
            else rotat = Quaternion.LookRotation(data.forward, Vector3.up);

            // Box centred 1.5 above the point, with half extents 1.5 by 1 by 2.5, turned like the
            // vehicle. Any collider inside it blocks the spawn.
            int h = Physics.OverlapBoxNonAlloc(data.position + new Vector3(0, 1.5f, 0), new Vector3(1.5f, 1f, 2.5f), colliders, rotat);
            // A full buffer can mean hits were cut off, so the allocating query gives the true
            // count and becomes the new buffer.
            if (h == colliders.Length)
            {
                colliders = Physics.OverlapBox(data.position + new Vector3(0, 1.5f, 0), new Vector3(1.5f, 1f, 2.5f), rotat);
                h = colliders.Length;
            }

            if (h <= 0)
            {
                VehicleInfo veh;
                Key key = RandomKey();
                if (pool.TryGet(key, out veh))
                {
                    Transform tr = veh.transform;
                    tr.position = data.position;
                    tr.rotation = rotat;
                    veh.gameObject.SetActive(true);
                    var myB = veh.GetComponent<IPassengerEvents>();
                    if (myB != null)
                    {
                        // Removing before adding keeps a single subscription when a pooled vehicle
                        // is reused.
                        myB.AddPassengerEvent -= UnwatchVehicle;
                        myB.AddPassengerEvent += UnwatchVehicle;
                        myB.RemovePassengerEvent -= OnRemovePass;
                        myB.RemovePassengerEvent += OnRemovePass;
                    }
                    // State 0 puts the new vehicle under distance despawn.
                    activeVehicles.Add(poolNodes.Get().Set(veh, 0));
                }
            }
        }
    }

    void DeactiveVehicle(VehicleInfo veh)
    {
        if (veh == null) return;

        GameObject veha = veh.GO;
        if (veha != null)
        {
            veha.SetActive(false);
            // The pool key is rebuilt from the vehicle's own type and ID, so it has to match the
            // key the vehicle was taken with.
            pool.Return(new Key() { Category = veh.VehicleType, Type = veh.ID.ID }, veh);
        }
    }

    void Despawn(VehicleInfo veh)
    {
        DeactiveVehicle(veh);
        RemoveFromActiveVeh(veh);
    }

    void RemoveFromActiveVeh(VehicleInfo veh)
    {
        // Destroyed vehicles stay in the list here; Update drops their nodes on its next pass.
        if (veh.IsDestroy()) return;

        GameObject veha = veh.GO;
        for (int i = activeVehicles.Count - 1; i >= 0; i--)
        {
            if (activeVehicles[i].veh.GO == veha)
            {
                poolNodes.Return(activeVehicles[i].Set(null, 0));
                activeVehicles.RemoveAt(i);
                return;
            }
        }
    }

    void Start()
    {
        // Example: 23 points give count 2, remainsSpawnDatas 2 and beginIndex 22. The unrolled
        // loop covers 22..3 in two passes of ten and the plain loop covers 2..0. With 0 points,
        // beginIndex is -1 and Update does nothing.
        int count = (spawnDatas.Length / 10);
        remainsSpawnDatas = spawnDatas.Length - count * 10 - 1;
        beginIndex = spawnDatas.Length - 1;
    }

    void Update()
    {
        if (Player.CurrentObjectPlayerControl == null) return;
        if (beginIndex == -1) return;
        // Squared radii: distanceToSpawn 100 gives 10000, so a point 60 and 80 units away on two
        // axes is exactly in range and spawns.
        x1 = distanceToSpawn * distanceToSpawn;
        y1 = distanceToDespawn * distanceToDespawn;
        i = beginIndex;
        targetPos = Target;
        x = targetPos.x;
        y = targetPos.y;
        z = targetPos.z;
        // Ten points per pass. The split made in Start keeps beginIndex - remainsSpawnDatas a
        // multiple of ten, so no pass reads below index 0.
        if (spawnDatas.Length >= 10)
        {
            while (i > remainsSpawnDatas)
            {
                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) + (spawnPoint.position.y - y) * (spawnPoint.position.y - y) + (spawnPoint.position.z - z) * (spawnPoint.position.z - z) > x1)
                {
                    // Leaving the radius only clears the mark; the vehicles themselves are removed
                    // by the despawn pass below.
                    if (spawnPoint.isActive == 1) spawnPoint.isActive = 0;
                }
                else
                {
                    // Spawn runs only on entry, so a point that stays in range tries once, whether
                    // or not a vehicle appears.
                    if (spawnPoint.isActive == 0)
                    {
                        spawnPoint.isActive = 1;
                        Spawn(spawnPoint);
                    }
                }

                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) + (spawnPoint.position.y - y) * (spawnPoint.position.y - y) + (spawnPoint.position.z - z) * (spawnPoint.position.z - z) > x1)
                {
                    if (spawnPoint.isActive == 1) spawnPoint.isActive = 0;
                }
                else
                {
                    if (spawnPoint.isActive == 0)
                    {
                        spawnPoint.isActive = 1;
                        Spawn(spawnPoint);
                    }
                }

                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) + (spawnPoint.position.y - y) * (spawnPoint.position.y - y) + (spawnPoint.position.z - z) * (spawnPoint.position.z - z) > x1)
                {
                    if (spawnPoint.isActive == 1) spawnPoint.isActive = 0;
                }
                else
                {
                    if (spawnPoint.isActive == 0)
                    {
                        spawnPoint.isActive = 1;
                        Spawn(spawnPoint);
                    }
                }

                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) + (spawnPoint.position.y - y) * (spawnPoint.position.y - y) + (spawnPoint.position.z - z) * (spawnPoint.position.z - z) > x1)
                {
                    if (spawnPoint.isActive == 1) spawnPoint.isActive = 0;
                }
                else
                {
                    if (spawnPoint.isActive == 0)
                    {
                        spawnPoint.isActive = 1;
                        Spawn(spawnPoint);
                    }
                }

                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) + (spawnPoint.position.y - y) * (spawnPoint.position.y - y) + (spawnPoint.position.z - z) * (spawnPoint.position.z - z) > x1)
                {
                    if (spawnPoint.isActive == 1) spawnPoint.isActive = 0;
                }
                else
                {
                    if (spawnPoint.isActive == 0)
                    {
                        spawnPoint.isActive = 1;
                        Spawn(spawnPoint);
                    }
                }

                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) + (spawnPoint.position.y - y) * (spawnPoint.position.y - y) + (spawnPoint.position.z - z) * (spawnPoint.position.z - z) > x1)
                {
                    if (spawnPoint.isActive == 1) spawnPoint.isActive = 0;
                }
                else
                {
                    if (spawnPoint.isActive == 0)
                    {
                        spawnPoint.isActive = 1;
                        Spawn(spawnPoint);
                    }
                }

                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) + (spawnPoint.position.y - y) * (spawnPoint.position.y - y) + (spawnPoint.position.z - z) * (spawnPoint.position.z - z) > x1)
                {
                    if (spawnPoint.isActive == 1) spawnPoint.isActive = 0;
                }
                else
                {
                    if (spawnPoint.isActive == 0)
                    {
                        spawnPoint.isActive = 1;
                        Spawn(spawnPoint);
                    }
                }
                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) + (spawnPoint.position.y - y) * (spawnPoint.position.y - y) + (spawnPoint.position.z - z) * (spawnPoint.position.z - z) > x1)
                {
                    if (spawnPoint.isActive == 1) spawnPoint.isActive = 0;
                }
                else
                {
                    if (spawnPoint.isActive == 0)
                    {
                        spawnPoint.isActive = 1;
                        Spawn(spawnPoint);
                    }
                }

                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) + (spawnPoint.position.y - y) * (spawnPoint.position.y - y) + (spawnPoint.position.z - z) * (spawnPoint.position.z - z) > x1)
                {
                    if (spawnPoint.isActive == 1) spawnPoint.isActive = 0;
                }
                else
                {
                    if (spawnPoint.isActive == 0)
                    {
                        spawnPoint.isActive = 1;
                        Spawn(spawnPoint);
                    }
                }

                spawnPoint = spawnDatas[i--];
                if ((spawnPoint.position.x - x) * (spawnPoint.position.x - x) + (spawnPoint.position.y - y) * (spawnPoint.position.y - y) + (spawnPoint.position.z - z) * (spawnPoint.position.z - z) > x1)
                {
                    if (spawnPoint.isActive == 1) spawnPoint.isActive = 0;
                }
                else
                {
                    if (spawnPoint.isActive == 0)
                    {
                        spawnPoint.isActive = 1;
                        Spawn(spawnPoint);
                    }
                }
            }
        }
        // Leftover points that did not fill a pass of ten, or all points when there are fewer than
        // ten.
        i = remainsSpawnDatas;
        while (i >= 0)
        {
            spawnPoint = spawnDatas[i--];
            tmpV3 = spawnPoint.position;
            if ((x - tmpV3.x) * (x - tmpV3.x) + (y - tmpV3.y) * (y - tmpV3.y) + (z - tmpV3.z) * (z - tmpV3.z) > x1)
            {
                if (spawnPoint.isActive == 1) spawnPoint.isActive = 0;
            }
            else
            {
                if (spawnPoint.isActive == 0)
                {
                    spawnPoint.isActive = 1;
                    Spawn(spawnPoint);
                }
            }
        }
        i = activeVehicles.Count - 1;
        for (; i >= 0; i--)
        {
            tmpNode = activeVehicles[i];
            // Nodes whose vehicle was destroyed or deactivated elsewhere are dropped and returned
            // to the node pool.
            if (tmpNode.veh.IsDestroy() || !tmpNode.veh.GO.activeSelf)
            {
                poolNodes.Return(tmpNode.Set(null, 0));
                activeVehicles.RemoveAt(i);
                continue;
            }
            // Vehicles with a passenger stay tracked but are skipped by the distance check.
            if (tmpNode.state == 1) continue;
            tmpV3 = tmpNode.veh.TF.position;
            // With the defaults of 100 and 200, a vehicle must get twice the spawn distance away
            // before it is removed, so it does not vanish right after appearing.
            if ((x - tmpV3.x) * (x - tmpV3.x) + (y - tmpV3.y) * (y - tmpV3.y) + (z - tmpV3.z) * (z - tmpV3.z) > y1)
            {
                DeactiveVehicle(tmpNode.veh);
                poolNodes.Return(tmpNode.Set(null, 0));
                activeVehicles.RemoveAt(i);
            }
        }
    }

    private void UnwatchVehicle(GameObject passanger, GameObject vehGO)
    {
        var myB = vehGO.GetComponent<IPassengerEvents>();
        if (myB != null) myB.AddPassengerEvent -= UnwatchVehicle;
        for (int j = activeVehicles.Count - 1; j >= 0; j--)
        {
            if (activeVehicles[j].veh.GO == vehGO)
            {
                activeVehicles[j].state = 1;
                return;
            }
        }
    }

    private void OnRemovePass(GameObject passanger, GameObject vehicle)
    {
        var myB = vehicle.GetComponent<IPassengerEvents>();
        if (myB != null) myB.RemovePassengerEvent -= OnRemovePass;
        for (int j = activeVehicles.Count - 1; j >= 0; j--)
        {
            if (activeVehicles[j].veh.GO == vehicle)
            {
                activeVehicles[j].state = 0;
                return;
            }
        }
    }
}
