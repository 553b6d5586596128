/*
 * Keeps a pooled group of police, federal or army walkers around the player whose size follows the
 * current star level. Each controller registers itself by its PoliceWalkerType in a static
 * dictionary, so static calls can reach every type at once. Update runs two timers. One despawns
 * walkers that are dead or far away and spawns at most one new walker on a lane point in a ring
 * around the player. The other sets each walker's aggression from its distance to the player and
 * records whether every walker has lost the player. Walkers are calmed again once the stars fall
 * to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
    public class FMPoliceController : MonoBehaviour
    {
        /// <summary>
        /// The cast to int of these values is the key each controller uses in the controllers
        /// dictionary.
        /// </summary>
        public enum PoliceWalkerType
        {
            Police,
            FBR,
            Army,
            None
        }

        [SerializeField]
        private PoliceWalkerType Type;

        [SerializeField]
        private bool m_IsSpawningOnDistance = true;

        [SerializeField]
        private bool m_IsDespawningOnDistance = true;

        /// <summary>
        /// Spawn points must lie strictly between these two radii. With 30 and 40, the squared
        /// bounds are 900 and 1600, so a point 35 units away (1225) qualifies.
        /// </summary>
        [SerializeField]
        private float m_MinRadiusSpawn = 30f;

        [SerializeField]
        private float m_MaxRadiusSpawn = 40f;

        [SerializeField]
        private float m_RadiusDespawn = 85f;

        /// <summary>
        /// While stars are above zero, MissTarget is true only when every tracked walker is farther
        /// than this. With 50, that means every squared distance is above 2500.
        /// </summary>
        [SerializeField]
        private float m_DistanceToMissTarget = 50f;

        [SerializeField]
        private List<GameObject> m_PolicePrefabs = null;

        [SerializeField]
        private ControllerMiscPolice m_PoliceController = null;

        /// <summary>
        /// Indexed directly by the crime level, so it needs an entry for every level from 0 up to
        /// the highest level used.
        /// </summary>
        [SerializeField]
        private int[] m_CountPolicemanFromStars;

        private WalkerController m_WalkerController = null;

        private PoliceCrimeRating m_Crime;

        private int m_OldStarLevel;

        /// <summary>
        /// Dictionary.Add in Awake throws on a repeated key, so each PoliceWalkerType can have only
        /// one live controller.
        /// </summary>
        private static Dictionary<int, FMPoliceController> controllers = new Dictionary<int, FMPoliceController>(3);

        private ObjectsPool<WalkerController> m_Pool2;

        /// <summary>
        /// Walkers handed out by Spawn that have not been returned. Inactive walkers can stay here
        /// until DespawnAll or Despawn removes them.
        /// </summary>
        private List<WalkerController> m_Actives;

        private int m_PoliceCount;

        private MasterTimer mtCheckStar = new MasterTimer(0f, 1f, 1f);

        private MasterTimer mtSpawnDespawn = new MasterTimer(0f, 1f, 1f);

        /// <summary>
        /// Starts at -1 so that the first tick at level 0 counts as a change and calms every walker
        /// once.
        /// </summary>
        private int m_LastStars = -1;

        private MetaLanesController mlc;

        private List<WalkerDirectionInfo> m_PossiblePoints;

        private Vector3 m_LastPos;

        private bool m_MissTarget;

        private YieldInstruction m_WaitDespawn = new WaitForSeconds(10f);

        /// <summary>
        /// Broadcasts a full despawn to every registered controller and returns quietly when none
        /// are registered.
        /// </summary>
        public static void AllDespawn()
        {
            if (controllers == null || controllers.Count == 0)
            {
                return;
            }
            foreach (FMPoliceController controller in controllers.Values)
            {
                controller.DespawnAll();
            }
        }

        public static void SpawnStopAll(bool state)
        {
            foreach (FMPoliceController controller in controllers.Values)
            {
                controller.SpawnStop = state;
            }
        }

        /// <summary>
        /// Returns false for a null walker, for a type with no registered controller, or when that
        /// controller is not tracking the walker.
        /// </summary>
        public static bool ReturnInPool(PoliceWalkerType type, WalkerController walker)
        {
            bool result = false;
            if (walker == null)
            {
                return result;
            }
            result = controllers.ContainsKey((int)type);
            if (result)
            {
                result = controllers[(int)type].Despawn(walker);
            }
            return result;
        }

        /// <summary>
        /// Factory for the pool. It instantiates a random prefab and fails when the list is empty,
        /// the chosen entry is null or the instance lacks a WalkerController.
        /// </summary>
        private bool CreateWalker(out WalkerController walker)
        {
            walker = null;
            if (m_PolicePrefabs.Count <= 0)
            {
                return false;
            }
            GameObject gameObject = m_PolicePrefabs[MasterScript.rand.Next(0, m_PolicePrefabs.Count)];
            if (gameObject == null)
            {
                return false;
            }
            gameObject = Object.Instantiate(gameObject);
            walker = gameObject.GetComponent<WalkerController>();
            return walker != null;
        }

        public Transform MainTarget => Player.CurrentObjectPlayerControl;


        public ControllerMiscPolice PoliceCntrl
        {
            get => m_PoliceController;
            set => m_PoliceController = value;
        }

        public GameObject GetWalkerGO()
        {
            WalkerController walker = GetWalker();
            return walker != null ? walker.gameObject : null;
        }

        private WalkerController Spawn()
        {
            WalkerController walkerController = m_Pool2.Get();
            m_Actives.Add(walkerController);
            return walkerController;
        }

        /// <summary>
        /// IndexOf returns -1 for an untracked walker, so the caller gets false and nothing is
        /// returned to the pool.
        /// </summary>
        public bool Despawn(WalkerController walker)
        {
            int index = m_Actives.IndexOf(walker);
            if (index != -1)
            {
                Despawn(index, walker);
            }
            return index != -1;
        }

        private void Despawn(int indexActives, WalkerController walker)
        {
            m_Actives.RemoveAt(indexActives);
            ReturnToPool(walker);
        }

        /// <summary>
        /// The walker is deactivated before it goes back to the pool, so no pooled walker stays
        /// visible in the scene.
        /// </summary>
        private void ReturnToPool(WalkerController walker)
        {
            walker.gameObject.SetActive(false);
            m_Pool2.Return(walker);
        }

        /// <summary>
        /// Tries the pool a second time if the first walker is destroyed. Weapons are chosen by
        /// Type; for Army, chance runs from 0 to 999, so values below 10 (1 in 100) give Stack_1363
        /// and all others give Stack_1669.
        /// </summary>
        public WalkerController GetWalker()
        {
            WalkerController walkerController = Spawn();
            if (walkerController.IsDestroy())
            {
                walkerController = Spawn();
            }
            if (walkerController.IsDestroy())
            {
                return null;
            }
            NPC_HumanAI_Townspeople component = walkerController.GetComponent<NPC_HumanAI_Townspeople>();
            WeaponsKinds defaultWeapon = WeaponsKinds.G_17;
            int chance = MasterScript.rand.Next(0, 1000);
            switch (Type)
            {
                case PoliceWalkerType.FBR:
                    defaultWeapon = WeaponsKinds.Stack_1798;
                    break;
                case PoliceWalkerType.Army:
                    defaultWeapon = ((chance >= 10) ? WeaponsKinds.Stack_1669 : WeaponsKinds.Stack_1363);
                    break;
                case PoliceWalkerType.Police:
                    defaultWeapon = WeaponsKinds.G_17;
                    break;
            }
            if ((bool)component)
            {
                component.PoliceType = Type;
                component.SetDefaultWeapon(defaultWeapon);
            }
            return walkerController;
        }

        /// <summary>
        /// Counts only live, active walkers against the limit for the current level. Each call adds
        /// at most one walker and removes the chosen lane point so it is not used twice.
        /// </summary>
        public void CheckSpawn()
        {
            CheckLimit();
            int activeCount = 0;
            for (int i = m_Actives.Count - 1; i >= 0; i--)
            {
                WalkerController walkerController = m_Actives[i];
                if (!(walkerController == null) && walkerController.gameObject.activeInHierarchy)
                {
                    activeCount++;
                }
            }
            if (activeCount >= m_PoliceCount)
            {
                return;
            }
            // Cached points are reused until CheckSpawn has removed them all, and only then does a
            // new search run around the current position.
            int pointCount = NearPointRing(MainTarget.position, ref m_PossiblePoints);
            if (pointCount != 0)
            {
                WalkerController walker = GetWalker();
                int pointIndex = Random.Range(0, pointCount);
                if (walker != null && pointIndex >= 0 && pointIndex < m_PossiblePoints.Count)
                {
                    WalkerDirectionInfo walkerDirectionInfo = m_PossiblePoints[pointIndex];
                    walker.SetOnLane(walkerDirectionInfo);
                    m_PossiblePoints.RemoveAt(pointIndex);
                }
            }
        }

        private void Awake()
        {
            // The pool builds walkers through CreateWalker, with 15 passed as its second argument.
            m_Pool2 = new ObjectsPool<WalkerController>(CreateWalker, 15);
            m_Actives = new List<WalkerController>(50);
            controllers.Add((int)Type, this);
        }

        private void OnDestroy()
        {
            controllers.Remove((int)Type);
        }

        /// <summary>
        /// DespawnAll returns at once when passed true, so only Active(false) clears the current
        /// walkers, while both calls set spawning on or off.
        /// </summary>
        public void Active(bool active)
        {
            m_IsSpawningOnDistance = active;
            DespawnAll(active);
        }

        private void Start()
        {
            // Requires m_PoliceController to be assigned in the inspector, because the crime
            // rating and the miss-target query both come from it.
            m_Crime = m_PoliceController.CrimeRating;
            mlc = MetaLanesController.I;
            m_PoliceController.GlobalMissTarget += GetMissTarget;
        }

        public void DespawnAll()
        {
            for (int i = m_Actives.Count - 1; i >= 0; i--)
            {
                WalkerController walkerController = m_Actives[i];
                if (walkerController == null)
                {
                    m_Actives.RemoveAt(i);
                }
                else
                {
                    Despawn(i, walkerController);
                }
            }
        }

        public bool SpawnStop { get; set; }

        /// <summary>
        /// A dead target makes the walker agro and drop its target. A living target within 150
        /// units (squared 22500) also makes it agro, and a farther one sends it back to
        /// FreedomState. The combat target is set only within 25 units (squared 625) and cleared
        /// otherwise.
        /// </summary>
        private void DelayedAgro(WalkerController man, float sqrdist)
        {
            CharacterInfo character = man.Character;
            Transform mainTarget = MainTarget;
            bool hasAgroPoints = character.NPC_AI != null && character.NPC_AI.fightHandler != null && character.NPC_AI.fightHandler.points != null;
            if (hasAgroPoints)
            {
                if (mainTarget.GetComponent<ILifeControl>() is ILifeControl targetLife && !targetLife.Lived)
                {
                    character.NPC_AI.fightHandler.points.agroSomething = 300;
                    character.NPC_AI.fightHandler.points.PlusAgroPoint(AI_NPC_AgroPoints.Agro_Something);
                    character.CombatControl.Target = null;
                    return;
                }
                if (sqrdist < 22500f)
                {
                    character.NPC_AI.fightHandler.points.agroSomething = 300;
                    character.NPC_AI.fightHandler.points.PlusAgroPoint(AI_NPC_AgroPoints.Agro_Something);
                }
                else
                {
                    character.NPC_AI.NPC_Order(AI_NPC_States.FreedomState, 1, force: true);
                }
            }
            if (sqrdist < 625f)
            {
                character.CombatControl.Target = MainTarget;
            }
            else
            {
                character.CombatControl.Target = null;
            }
        }

        public bool MissTarget => m_MissTarget;

        private bool GetMissTarget()
        {
            return m_MissTarget;
        }

        /// <summary>
        /// SpawnStop freezes both timers' work, including aggression and calming.
        /// </summary>
        private void Update()
        {
            if (SpawnStop)
            {
                return;
            }
            if (mtSpawnDespawn.ImprovedTick())
            {
                if (m_IsDespawningOnDistance)
                {
                    CheckDespawn();
                }
                if (m_IsSpawningOnDistance)
                {
                    CheckSpawn();
                }
            }
            if (!mtCheckStar.ImprovedTick())
            {
                return;
            }
            // m_MissTarget starts true and is turned off by the first walker within range, so an
            // empty list also counts as a missed target.
            if (m_Crime.Level > 0)
            {
                m_LastStars = m_Crime.Level;
                Vector3 position = MainTarget.position;
                m_MissTarget = true;
                for (int i = m_Actives.Count - 1; i >= 0; i--)
                {
                    WalkerController walkerController = m_Actives[i];
                    if (walkerController.IsDestroy())
                    {
                        m_Actives.RemoveAt(i);
                        continue;
                    }
                    float sqrDistance = (position - walkerController.Character.TF.position).sqrMagnitude;
                    if (m_MissTarget)
                    {
                        m_MissTarget = sqrDistance > m_DistanceToMissTarget * m_DistanceToMissTarget;
                    }
                    if (walkerController.gameObject.activeInHierarchy && walkerController.Character.LifeControl.Lived)
                    {
                        DelayedAgro(walkerController, sqrDistance);
                        walkerController.Character.Character.ActiveOnMiniMap(state: true);
                    }
                }
                return;
            }
            // The stars have just dropped to zero, so every active walker is hidden from the
            // minimap, loses its target and is sent back to FreedomState once.
            if (m_LastStars != m_Crime.Level)
            {
                m_LastStars = m_Crime.Level;
                m_MissTarget = false;
                for (int i = m_Actives.Count - 1; i >= 0; i--)
                {
                    WalkerController walker = m_Actives[i];
                    if (walker == null)
                    {
                        m_Actives.RemoveAt(i);
                        continue;
                    }
                    if (!walker.gameObject.activeSelf)
                    {
                        continue;
                    }
                    walker.Character.Character.ActiveOnMiniMap(state: false);
                    walker.Character.CombatControl.Target = null;
                    walker.Character.NPC_AI.NPC_Order(AI_NPC_States.FreedomState, 1, force: true);
                }
                return;
            }
            // The stars are still zero, so any walker that gained a target since the last tick is
            // calmed again.
            for (int i = m_Actives.Count - 1; i >= 0; i--)
            {
                WalkerController walker = m_Actives[i];
                if (walker == null)
                {
                    m_Actives.RemoveAt(i);
                }
                else if (walker.gameObject.activeSelf && walker.Character.CombatControl.Target != null)
                {
                    walker.Character.CombatControl.Target = null;
                    walker.Character.NPC_AI.NPC_Order(AI_NPC_States.FreedomState, 1, force: true);
                }
            }
        }

        private void CheckLimit()
        {
            m_PoliceCount = m_CountPolicemanFromStars[m_Crime.Level];
        }

        /// <summary>
        /// Scans every lane point and collects up to 20 points inside the spawn ring.
        /// inverseDirection starts true for every point except the first on a lane, and it flips
        /// when the point and its neighbour lie at more than 90 degrees as seen from pos. For
        /// example, with pos at the origin, a point at (35,0,0) and a neighbour at (-5,0,0), the
        /// dot product is -175, so the flag flips.
        /// </summary>
        private int NearPointRing(Vector3 pos, ref List<WalkerDirectionInfo> possiblePoints)
        {
            if (possiblePoints == null || possiblePoints.Count <= 0)
            {
                possiblePoints = new List<WalkerDirectionInfo>();
            }
            else
            {
                return possiblePoints.Count;
            }
            float minSqrRadius = m_MinRadiusSpawn * m_MinRadiusSpawn;
            float maxSqrRadius = m_MaxRadiusSpawn * m_MaxRadiusSpawn;
            int maxPoints = 20;
            for (int laneIndex = mlc.CountLanes - 1; laneIndex >= 0; laneIndex--)
            {
                LaneController laneController = mlc.lanes[laneIndex];
                for (int pointIndex = laneController.CountPoints - 1; pointIndex >= 0; pointIndex--)
                {
                    Vector3 point = laneController.points[pointIndex];
                    float sqrDistance = (pos.x - point.x) * (pos.x - point.x) + (pos.y - point.y) * (pos.y - point.y) + (pos.z - point.z) * (pos.z - point.z);
                    if (sqrDistance > minSqrRadius && sqrDistance < maxSqrRadius)
                    {
                        WalkerDirectionInfo item;
                        item.lane = laneController;
                        item.curPoint = pointIndex;
                        // The first point on a lane uses the next point as its neighbour, because
                        // it has no previous one.
                        Vector3 neighbour = ((pointIndex == 0) ? laneController.points[pointIndex + 1] : laneController.points[pointIndex - 1]);
                        item.inverseDirection = pointIndex != 0;
                        if ((point.x - pos.x) * (neighbour.x - pos.x) + (point.y - pos.y) * (neighbour.y - pos.y) + (point.z - pos.z) * (neighbour.z - pos.z) < 0f)
                        {
                            item.inverseDirection = !item.inverseDirection;
                        }
                        possiblePoints.Add(item);
                    }
                    // This check also runs after points that fail the ring test, but the count
                    // only changes when a point is added.
                    if (possiblePoints.Count == maxPoints)
                    {
                        return maxPoints;
                    }
                }
            }
            return possiblePoints.Count;
        }

        private void DespawnAll(bool DontWant = false)
        {
            if (DontWant)
            {
                return;
            }
            for (int i = m_Actives.Count - 1; i >= 0; i--)
            {
                WalkerController walkerController = m_Actives[i];
                if (walkerController == null)
                {
                    m_Actives.RemoveAt(i);
                }
                else
                {
                    Despawn(i, walkerController);
                }
            }
        }

        /// <summary>
        /// Waits 10 seconds so that a dead walker's body stays visible before the walker goes back
        /// to the pool.
        /// </summary>
        private IEnumerator DeferredDespawn(WalkerController wc)
        {
            yield return m_WaitDespawn;
            if (!wc.IsDestroy())
            {
                ReturnToPool(wc);
            }
        }

        /// <summary>
        /// Dead walkers leave the list at once and go back to the pool after the delay. Walkers
        /// inside a vehicle are skipped, and live walkers beyond m_RadiusDespawn are returned; with
        /// 85, that means a squared distance above 7225.
        /// </summary>
        private void CheckDespawn()
        {
            float sqrRadius = m_RadiusDespawn * m_RadiusDespawn;
            Vector3 position = MainTarget.position;
            for (int i = m_Actives.Count - 1; i >= 0; i--)
            {
                WalkerController walkerController = m_Actives[i];
                if (walkerController.IsDestroy())
                {
                    m_Actives.RemoveAt(i);
                    continue;
                }
                if (!walkerController.gameObject.activeSelf)
                {
                    continue;
                }
                if (!walkerController.Character.LifeControl.Lived)
                {
                    m_Actives.RemoveAt(i);
                    StartCoroutine(DeferredDespawn(walkerController));
                    continue;
                }
                if (walkerController.Character.VehicleControl.CharInVehicle)
                {
                    continue;
                }
                Vector3 walkerPosition = walkerController.Character.transform.position;
                if (!((walkerPosition.x - position.x) * (walkerPosition.x - position.x) + (walkerPosition.y - position.y) * (walkerPosition.y - position.y) + (walkerPosition.z - position.z) * (walkerPosition.z - position.z) <= sqrRadius))
                {
                    Despawn(i, walkerController);
                }
            }
        }
    }
}
