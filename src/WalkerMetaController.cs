/*
 * Spawns and despawns pedestrians around the player, like TSTrafficSpawner does for cars. Every
 * SpawnTime seconds it tops the walkers up to MaxPeople on lane points in the ring between
 * MinRadiusSpawn and MaxRadiusSpawn; every DespawnTime seconds it takes back walkers farther than
 * RadiusDespawn and those that went inactive (dead ones hide themselves 10 s after death).
 * Taken-back walkers wait in a pool, which also hands out walkers not linked to lanes (car
 * passengers); InsertPeople links such a walker again when it gets out.
 */
using System.Collections.Generic;
using UnityEngine;

public class WalkerMetaController : MonoSingleton<WalkerMetaController>
{
    /// <summary>
    /// Префабы пешеходов; если пусто, берётся PrefabsData "AIUnit"
    /// </summary>
    [SerializeField]
    private List<GameObject> m_Prefabs = new List<GameObject>();

    [SerializeField]
    private int m_MaxPeople = 15;

    [SerializeField]
    private float m_MinRadiusSpawn = 30f;

    [SerializeField]
    private float m_MaxRadiusSpawn = 40f;

    [SerializeField]
    private float m_RadiusDespawn = 85f;

    [SerializeField]
    private float m_SpawnTime = 1f;

    [SerializeField]
    private float m_DespawnTime = 1f;

    public bool IsSpawningOnDistance = true;
    public bool IsDespawningOnDistance = true;

    private const int maxPossiblePoints = 20;

    private ObjectsPool<WalkerController> m_Pool;
    private List<WalkerController> m_Actives;
    private List<WalkerDirectionInfo> m_PossiblePoints = new List<WalkerDirectionInfo>(maxPossiblePoints);
    private float m_SpawnTimer;
    private float m_DespawnTimer;

    protected override void OnAwake()
    {
        m_Pool = new ObjectsPool<WalkerController>(CreateWalker, m_MaxPeople);
        m_Actives = new List<WalkerController>(m_MaxPeople);
        if (m_Prefabs.Count == 0)
            m_Prefabs.Add(PrefabsData.Get("AIUnit"));
    }

    private bool CreateWalker(out WalkerController walker)
    {
        walker = null;
        if (m_Prefabs.Count <= 0)
            return false;
        GameObject prefab = m_Prefabs[Random.Range(0, m_Prefabs.Count)];
        if (prefab == null)
            return false;
        walker = Instantiate(prefab).GetComponent<WalkerController>();
        return walker != null;
    }

    /// <summary>
    /// Пешеход без полосы (для пассажиров машин); не отслеживается, пока его не вернут через InsertPeople
    /// </summary>
    public GameObject RespawnNotLinkedMan()
    {
        WalkerController walker = m_Pool.Get();
        if (walker == null)
            return null;
        // из пула может прийти погибший: оживить
        walker.Character.Character.SetDefault();
        return walker.gameObject;
    }

    /// <summary>
    /// Вернуть пешехода (например, вышедшего из машины) под управление контроллера
    /// </summary>
    public void InsertPeople(GameObject people)
    {
        WalkerController walker = people.GetComponent<WalkerController>();
        if (walker == null || m_Actives.Contains(walker))
            return;
        // полицейские остаются в пуле FMPoliceController
        NPC_HumanAI_Townspeople townspeople = people.GetComponent<NPC_HumanAI_Townspeople>();
        if (townspeople != null && townspeople.IsCop)
            return;
        m_Actives.Add(walker);
    }

    public void DespawnAll()
    {
        for (int i = m_Actives.Count - 1; i >= 0; i--)
        {
            Despawn(i);
        }
    }

    public void SetInstantSpawn()
    {
        m_SpawnTimer = 0f;
    }

    private void Despawn(int index)
    {
        WalkerController walker = m_Actives[index];
        m_Actives.RemoveAt(index);
        if (walker.IsDestroy())
            return;
        walker.gameObject.SetActive(false);
        m_Pool.Return(walker);
    }

    private void Update()
    {
        if (Player.CurrentObjectPlayerControl == null)
            return;
        Vector3 targetPos = Player.CurrentObjectPlayerControl.position;
        if (IsDespawningOnDistance)
        {
            m_DespawnTimer -= TimeManager.TimeDeltaTime;
            if (m_DespawnTimer <= 0f)
            {
                m_DespawnTimer = m_DespawnTime;
                CheckDespawn(targetPos);
            }
        }
        if (IsSpawningOnDistance)
        {
            m_SpawnTimer -= TimeManager.TimeDeltaTime;
            if (m_SpawnTimer <= 0f)
            {
                m_SpawnTimer = m_SpawnTime;
                CheckSpawn(targetPos);
            }
        }
    }

    private void CheckDespawn(Vector3 targetPos)
    {
        float sqrRadius = m_RadiusDespawn * m_RadiusDespawn;
        for (int i = m_Actives.Count - 1; i >= 0; i--)
        {
            WalkerController walker = m_Actives[i];
            if (walker.IsDestroy() || !walker.gameObject.activeSelf)
            {
                Despawn(i);
                continue;
            }
            // мёртвый прячется сам через 10 с, в машине не трогаем
            if (!walker.Character.LifeControl.Lived || walker.Character.VehicleControl.CharInVehicle)
                continue;
            Vector3 pos = walker.Character.TF.position;
            if ((pos.x - targetPos.x) * (pos.x - targetPos.x) + (pos.y - targetPos.y) * (pos.y - targetPos.y) + (pos.z - targetPos.z) * (pos.z - targetPos.z) > sqrRadius)
                Despawn(i);
        }
    }

    private void CheckSpawn(Vector3 targetPos)
    {
        int count = m_MaxPeople - m_Actives.Count;
        if (count <= 0)
            return;
        NearPointRing(targetPos);
        while (count > 0 && m_PossiblePoints.Count > 0)
        {
            WalkerController walker = m_Pool.Get();
            if (walker == null)
                return;
            int index = Random.Range(0, m_PossiblePoints.Count);
            walker.SetOnLane(m_PossiblePoints[index]);
            m_PossiblePoints.RemoveAt(index);
            m_Actives.Add(walker);
            count--;
        }
    }

    /// <summary>
    /// Точки полос в кольце вокруг позиции (не больше maxPossiblePoints), направление случайное
    /// </summary>
    private void NearPointRing(Vector3 pos)
    {
        m_PossiblePoints.Clear();
        if (!MetaLanesController.Can)
            return;
        MetaLanesController mlc = MetaLanesController.I;
        float minSqrRadius = m_MinRadiusSpawn * m_MinRadiusSpawn;
        float maxSqrRadius = m_MaxRadiusSpawn * m_MaxRadiusSpawn;
        for (int i = 0; i < mlc.CountLanes; i++)
        {
            LaneController lane = mlc.lanes[i];
            if (lane == null || lane.points == null || lane.points.Length < 2)
                continue;
            for (int j = 0; j < lane.points.Length; j++)
            {
                Vector3 point = lane.points[j];
                float sqrDist = (pos.x - point.x) * (pos.x - point.x) + (pos.y - point.y) * (pos.y - point.y) + (pos.z - point.z) * (pos.z - point.z);
                if (sqrDist > minSqrRadius && sqrDist < maxSqrRadius)
                {
                    WalkerDirectionInfo info;
                    info.lane = lane;
                    info.curPoint = j;
                    info.inverseDirection = Random.Range(0, 2) == 0;
                    m_PossiblePoints.Add(info);
                    if (m_PossiblePoints.Count == maxPossiblePoints)
                        return;
                }
            }
        }
    }
}
