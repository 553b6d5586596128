/*
 * Keeps a pool of police vehicles near the player and drives their chase behaviour from the shared
 * crime star level. Every instance registers itself in a static list so that StopSpawn and
 * FULLDespawnAll can reach all of them. On one timer, Update despawns cars beyond the despawn
 * radius and then places at most one car on a free lane point inside the spawn ring, up to the
 * limit for the current star count. Every frame it switches nearby chasers to blocking. On a
 * second timer it retargets, empties or releases the cars.
 */
using System.Collections.Generic;
using UnityEngine;
namespace PrilaVan {
    public class FMPoliceTraffic : MonoBehaviour {
        /// <summary>
        /// Holds every live instance: Awake adds it and OnDestroy removes it.
        /// </summary>
        private static List<FMPoliceTraffic> traffics = new List<FMPoliceTraffic>();
        /// <summary>
        /// Update checks this together with SpawnStop, so StopSpawn halts spawning, despawning and
        /// chase updates on every instance, including instances created later.
        /// </summary>
        private static bool GlobalStopSpawn;
        public bool SpawnStop;
        [SerializeField] private List<GameObject> m_PolicePrefabs;
        /// <summary>
        /// Police car limit indexed by the current star count. CheckLimit indexes it directly, so
        /// it needs an entry for every possible Level value.
        /// </summary>
        [SerializeField] private int[] m_CountPoliceFromStars;
        [SerializeField] private int m_PassCount = 1;
        /// <summary>
        /// The spawn ring is in metres and compared as squared distances, so the defaults become
        /// 900 and 1600.
        /// </summary>
        [SerializeField] private float m_MinRadiusSpawn = 30f;
        [SerializeField] private float m_MaxRadiusSpawn = 40f;
        /// <summary>
        /// Cars farther than this, 7225 when squared at the default, go back to the pool unless
        /// their AI has forcedRespawn set.
        /// </summary>
        [SerializeField] private float m_RadiusDespawn = 85f;
        private TSLaneInfo[] lanes;
        [SerializeField] private ControllerMiscPolice m_PoliceController;
        private int m_PoliceCount;
        [SerializeField] private FMPoliceController m_Passangers;
        /// <summary>
        /// When set, cars within 25 metres of the player are stopped and emptied even while the
        /// player is in a vehicle.
        /// </summary>
        [SerializeField] private bool m_ForceKick;
        public bool IsSpawningOnDistance = true;
        public bool IsDespawningOnDistance = true;
        private MasterTimer mtCheckStar = new MasterTimer(1f, 1f, 1f);
        private MasterTimer mtSpawnDespawn = new MasterTimer(1f, 1f, 1f);
        private PoliceCrimeRating m_Crime;
        /// <summary>
        /// Candidate spawn points found by NewCheckNearLanes. AddCar removes each point it uses.
        /// </summary>
        private List<TSTrafficSpawner.PointsIndex> possiblePoints = new List<TSTrafficSpawner.PointsIndex>();
        private ObjectPoolGeneric<GroundVehicle> m_Pool = new ObjectPoolGeneric<GroundVehicle>(null, 5);
        private TSTrafficAI AI;
        private TSNavigation nav;
        /// <summary>
        /// Starts as null, so the first PoolBehaviourTimer pass that has stars always picks a chase
        /// target.
        /// </summary>
        private bool? m_LastInCar = null;

        /// <summary>
        /// Also copies the state into each registered instance's SpawnStop.
        /// </summary>
        public static void StopSpawn(bool state = true) {
            GlobalStopSpawn = state;

            if (traffics == null) {
                return;
            }

            for (var i = traffics.Count - 1; i >= 0; i--) {
                traffics[i].SpawnStop = state;
            }
        }

        public ControllerMiscPolice PoliceCntrl {
            get => m_PoliceController;
            set => m_PoliceController = value;
        }

        public Transform MainTarget => Player.CurrentObjectPlayerControl;

        public FMPoliceController Passangers {
            get => m_Passangers;
            set => m_Passangers = value;
        }

        //Для сохранения
        public static void FULLDespawnAll() {
            if (traffics == null) {
                return;
            }

            for (var i = traffics.Count - 1; i >= 0; i--) {
                traffics[i].DespawnAll();
            }
        }

        private void OnDestroy() {
            traffics.Remove(this);
        }

        private void Awake() {
            traffics.Add(this);
        }

        private void Start() {
            m_Pool.Init(m_PolicePrefabs);
            // The crime rating object is shared with the police controller, so the stars set there
            // decide the limits and chase modes here.
            m_Crime = m_PoliceController.CrimeRating;
            if (MonoSingleton<TSMainManager>.I) {
                lanes = MonoSingleton<TSMainManager>.I.lanes;
            }
        }

        private void Update() {
            if (SpawnStop || GlobalStopSpawn) {
                return;
            }

            // Despawning runs before spawning, so cars removed for distance free up room under the
            // limit in the same tick.
            if (mtSpawnDespawn.ImprovedTick()) {
                if (IsDespawningOnDistance) {
                    Despawner(m_Pool);
                }

                if (IsSpawningOnDistance) {
                    Spawner(m_Pool);
                }
            }

            // The blocking check runs every frame, while the retarget pass waits for the
            // mtCheckStar timer.
            PoolBehaviourBusted(m_Pool);
            if (mtCheckStar.Tick()) {
                PoolBehaviourTimer(m_Pool);
            }
        }

        private void NewCheckNearLanes() {
            // The list is rebuilt from scratch on each call, so candidates from an earlier tick
            // never carry over.
            possiblePoints.Clear();
            TSLaneInfo lane;
            TSPoints point;

            var check = MainTarget.position; //это, вводит, игрока
            for (var l = lanes.Length - 1; l >= 0; l--) {
                lane = lanes[l];
                var minSr = m_MinRadiusSpawn * m_MinRadiusSpawn;
                var maxSr = m_MaxRadiusSpawn * m_MaxRadiusSpawn;
                // Lanes with fewer than four points are skipped because the scan reads up to p +
                // 3. Lanes whose TO exceeds TDy are skipped too, and AddCar raises TO for each car
                // it places.
                if (lane.CountPoints < 4 || lane.TO > lane.TDy) {
                    continue;
                }

                // Starting at 1 and stopping three short of CountPoints keeps p + 3 inside the
                // lane.
                for (var p = 1; p < lane.CountPoints - 3; p++) {
                    point = lane.Ps[p];
                    var start = p;
                    var isBusy = point.reservationID != 0;

                    var i = p;
                    //Это скип точек, если они уже заняты, для уменьшения лагов
                    if (lane.Ps[p + 3].reservationID != 0) {
                        i = p + 3;
                    } else if (lane.Ps[p + 2].reservationID != 0) {
                        i = p + 2;
                    } else if (lane.Ps[p + 1].reservationID != 0) {
                        i = p + 1;
                    }

                    // Jumping to the farthest reserved point among the next three, plus the loop's
                    // own increment, also skips the free points before it. For example, with p = 5
                    // and only point 8 reserved, the scan resumes at 9.
                    p = i;

                    // A reserved point is never a candidate, although it still took part in the
                    // jump above.
                    if (isBusy) {
                        continue;
                    }

                    // Squared distance avoids a square root. A point 35 metres away gives 1225,
                    // which falls inside the default 900 to 1600 ring, so it is added.
                    var tr =
                        (check.x - point.P.x) * (check.x - point.P.x)
                        + (check.y - point.P.y) * (check.y - point.P.y)
                        + (check.z - point.P.z) * (check.z - point.P.z);

                    if (tr > minSr && tr < maxSr) {
                        // Stores the lane index and the point index from before the jump. AddCar
                        // starts its free-length check from that index.
                        possiblePoints.Add(new TSTrafficSpawner.PointsIndex {
                            lane2 = lane,
                            point2 = point,
                            lane = l,
                            point = start
                        });
                    }
                }
            }
        }
        private void CheckLimit() {
            // Level is the clamped star count of the shared rating, so 2 stars picks
            // m_CountPoliceFromStars[2].
            m_PoliceCount = m_CountPoliceFromStars[m_Crime.Level];
        }

        public void DespawnAll() {
            // Walks the active list backward so that removing an entry does not shift the entries
            // still to be visited. Null entries are dropped without any other work.
            for (int i = m_Pool.ActiveCount - 1; i >= 0; i--) {
                var veh = m_Pool.Index(i);
                if (!veh) {
                    m_Pool.ActiveRemoveAt(i);
                    continue;
                }
                // Reservations, AI, controller input and passengers are cleared before Despawn, so
                // a car taken from the pool again carries nothing from its last use.
                veh.Navigation.UnreserveAll(true);
                veh.AI.Enable(false);
                veh.AI.forcedRespawn = false;
                veh.LinkToController.Reset1(veh.LinkToController.GetOutput().canControl, false);
                veh.Details.KickAllPassengers(true, false);
                m_Pool.Despawn(veh);
            }
        }

        private void Spawner(ObjectPoolGeneric<GroundVehicle> pool) {
            // Nulls are cleared first so that destroyed cars do not count toward the limit.
            pool.ClearNulls(true);
            int count = pool.ActiveCount;
            CheckLimit();

            // Only one car is spawned per tick, so going from zero to a limit of four takes four
            // ticks.
            if (count < m_PoliceCount) {
                NewCheckNearLanes();

                if (possiblePoints.Count == 0) {
                    return;
                }

                var vehicle = pool.Spawn(true);
                // A car that cannot be placed goes straight back to the pool.
                if (!AddCar(vehicle)) {
                    pool.Despawn(vehicle);
                }
            }
        }

        private void Despawner(ObjectPoolGeneric<GroundVehicle> pool) {
            Vector3 check = MainTarget.position; //это, вводит, игрока
            float tr = m_RadiusDespawn * m_RadiusDespawn;

            pool.ClearNulls(true);
            for (var i = pool.ActiveCount - 1; i >= 0; i--) {
                var veh = pool.Index(i);
                if (!veh) {
                    pool.ActiveRemoveAt(i);
                    continue;
                }
                var p = veh.TF.position;
                // Cars with forcedRespawn set are kept whatever their distance.
                if (!veh.AI.forcedRespawn &&
                    (p.x - check.x) * (p.x - check.x) + (p.y - check.y) * (p.y - check.y) +
                    (p.z - check.z) * (p.z - check.z) > tr) {
                    veh.AI.NavigateToWaypoints.UnreserveAll(true);
                    veh.AI.Enable(false);
                    veh.AI.forcedRespawn = false;
                    veh.LinkToController.Reset1(veh.LinkToController.GetOutput().canControl, false);
                    veh.Details.KickAllPassengers(true, false);
                    pool.Despawn(veh);
                }
            }
        }

        //Спавн машины на свободные точки
        private bool AddCar(GroundVehicle vehicle) {
            // Refreshes the candidates only when the list is empty. If nothing is free it returns
            // false, and the caller then returns the car to the pool.
            if (possiblePoints.Count <= 0) {
                NewCheckNearLanes();
                if (possiblePoints.Count <= 0) {
                    return false;
                }
            }

            // The integer overload of Random.Range excludes its upper bound, so any index in the
            // list can be chosen.
            var spawnPointsNum = Random.Range(0, possiblePoints.Count);
            var mainpoint = possiblePoints[spawnPointsNum];

            var p = mainpoint.point;
            var l = mainpoint.lane;
            TSLaneInfo lane = mainpoint.lane2;

            if (lane.Ps.Length < 2) {
                return false;
            }


            //Чтобы проверить, что все точки не заняты, нужно учесть длину машины
            float depth = p > 0 ? lane.Ps[p - 1].A8 - lane.Ps[p].A8 : 0;
            // depth starts as the A8 difference from the previous point, or 0 at the lane start.
            // The loop then adds each following point's A8 until the total covers carDepth, and
            // fails on a reserved point or at the lane end. i ends as the number of points walked.
            int i = 0;
            AI = vehicle.AI;
            nav = vehicle.Navigation;
            float carDepth = AI.carDepth;
            while (depth < carDepth) {
                if (p + i >= lane.CountPoints - 1) {
                    return false;
                }

                TSPoints point = lane.Ps[p + i];
                if (point.reservationID != 0) {
                    return false;
                }

                depth += point.A8;

                i++;
            }

            // The point just after the covered stretch must also be free, because it is reserved
            // below as well.
            if (lane.Ps[p + i].reservationID != 0) {
                return false;
            }

            // The car is placed mid-stretch, facing the next point. For example, p = 4 and i = 3
            // give tPoint 5 and steerPoint 6 by integer division. Both indices are then clamped
            // into the array.
            var steerPoint = p + i / 2 + 1;
            var tPoint = p + i / 2;
            if (steerPoint >= lane.Ps.Length) {
                steerPoint = lane.Ps.Length - 1;
            } else if (steerPoint < 0) {
                steerPoint = 0;
            }

            if (tPoint >= lane.Ps.Length) {
                tPoint = lane.Ps.Length - 1;
            } else if (tPoint < 0) {
                tPoint = 0;
            }

            Quaternion n;
            Vector3 v;
            if (lane.Ps.Length == 0) {
                n = TransUtil.RotZero;
                v = TransUtil.V3Zero;
            } else {
                // The position is tPoint lowered by 0.1 and moved one unit back along the facing
                // direction.
                n = Quaternion.LookRotation(lane.Ps[steerPoint].P - lane.Ps[tPoint].P);
                v = lanes[l].Ps[tPoint].P - TransUtil.V3Up * 0.1f - n * TransUtil.V3Forward;
            }

            DefaultPhysicsComponents physic = vehicle.MainComponents;
            // Velocities are zeroed before the move so a reused car does not keep its old motion.
            physic.RB.velocity = TransUtil.V3Zero;
            physic.RB.angularVelocity = TransUtil.V3Zero;
            physic.TF.position = v;
            physic.TF.rotation = n;
            physic.GO.SetActive(true);

            AI.enabled = true;
            nav.enabled = true;
            // The AI input is reset to forward gear with repairNow set and passed to the
            // controller before the AI is enabled.
            vehicle.AI.CarIOData.reverseGear = false;
            vehicle.AI.CarIOData.repairNow = true;
            vehicle.LinkToController.SetInput( vehicle.AI.CarIOData );
            //RESERVATION OF POINTS
            for (var j = 0; j <= i; j++) {
                TSPoints point = lane.Ps[p + j];
                point.reservationID = nav.myID;
                var reservedPoints = new TSNavigation.TSReservedPoints {
                    point = point,
                    connector = null
                };
                nav.reservedPoints.Enqueue(reservedPoints);
            }

            var sp = p + i;

            // Navigation starts at the end of the reserved stretch, while the car's own waypoint
            // and previous steer point stay at p.
            nav.currentWaypoint = sp;
            nav.currentLane = l;
            nav.currentWaypointOnCar = p;
            nav.previousWaypointSteer = p;
            nav.waypoints = lane.Ps;
            nav.lastWaypoints = nav.waypoints;
            nav.currentMaxSpeed = lanes[l].MS;
            AI.brakeSpeeds.Clear();
            AI.currentConnector = null;
            AI.lane = 0;
            AI.previousWaypointCurve = sp;
            AI.currenPoint = nav.lastWaypoints[AI.previousWaypointCurve];
            AI.nextPathIndex = 0;
            AI.segDistance = 0;
            AI.Mode = TSTrafficAI.AIMode.Traffic;
            nav.lanes = MonoSingleton<TSMainManager>.I.lanes;
            nav.SetDefault();
            var targetLane = nav.lanes[nav.currentLane];
            // Raises the lane's TO by (carDepth + 3) / TDe, or by nothing when TDe is 0. For
            // example, a carDepth of 4 on a lane with TDe 10 adds 0.7.
            float kuper = nav.lanes[nav.currentLane].TDe;
            targetLane.TO += kuper != 0f ? (AI.carDepth + 3f ) / kuper : 0f;
            AI.Enable(true);
            vehicle.Details.SetRandomColor();
            // Removing the used point makes a later call on the same scan pick a different point.
            possiblePoints.RemoveAt(spawnPointsNum);

            if (VehicleHelper.IsMoto(vehicle)) {
                // Assigning the constraints replaces any previous ones with a frozen Z rotation
                // for motorbikes.
                vehicle.RB.constraints = RigidbodyConstraints.FreezeRotationZ;
            }

            // Seats up to m_PassCount walkers. A null walker is skipped, so a car can spawn with
            // fewer passengers than that, or none.
            for (int c = 0; c < m_PassCount; c++) {
                var walker = m_Passangers.GetWalker();
                if (walker != null) {
                    walker.enabled = false;
                    walker.GetComponent<CharacterVehicleControl>().ForceSeatInVehicle(vehicle, TypeOfPassengers.NoMatter);
                }
            }
            return true;
        }

        private void Busted(object sender, PoliceMiscEventArgs e) {
            // Unsubscribes from the police controller on the first busted event.
            if (e.Busted) {
                Debug.LogError("GG + отписка");
                m_PoliceController.Change -= Busted;
            }
        }

        private bool PlayerInVehicle => MonoSingleton<PlayerController>.I.VehicleControl.IsPlayerControlled();

        /// <summary>
        /// The player's current car, set in PoolBehaviourTimer. PoolBehaviourBusted never switches
        /// this car to blocking.
        /// </summary>
        private GroundVehicle m_CI_MaintTarget;

        private void PoolBehaviourBusted(ObjectPoolGeneric<GroundVehicle> pool) {
            // Runs only while the player drives and has at least one star.
            if (PlayerInVehicle && m_Crime.Level > 0) {
                Vector3 checkPos = MainTarget.position;
                for (var i = 0; i < pool.ActiveCount; i++) {
                    GroundVehicle vehicle = pool.Index(i);
                    if (vehicle == null) {
                        continue;
                    }

                    if (m_CI_MaintTarget != vehicle) {
                        float sqrMagnitude = Vector3.SqrMagnitude(checkPos - vehicle.TF.position);
                        // Within 25 metres (625 squared), only chasers at even pool indices switch
                        // to PoliceBlock, so about half of the close chasers block while the rest
                        // keep chasing.
                        if (i % 2 == 0 && sqrMagnitude < 625f && vehicle.AI.Mode == TSTrafficAI.AIMode.Chaser) {
                            vehicle.AI.Mode = TSTrafficAI.AIMode.PoliceBlock;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holds the star count from the last pass that had stars, so the zero-star branch runs
        /// once per drop to zero.
        /// </summary>
        private int m_LastStars;
        private Transform m_ChaseTarget;
        private void PoolBehaviourTimer(ObjectPoolGeneric<GroundVehicle> pool) {
            var cs = m_Crime.Level;
            if (cs > 0) {
                m_LastStars = cs;
                var inCar = PlayerInVehicle;
                // The target is recomputed only when the player gets in or out of a vehicle, or
                // when the old target is gone. On foot the chase follows the player transform, and
                // in a car it follows that car's transform.
                if (!inCar.Equals(m_LastInCar) || m_ChaseTarget == null) {
                    if (!inCar) {
                        m_ChaseTarget = MainTarget;
                    }
                    else {
                        var info = MonoSingleton<PlayerController>.I.PlayerTarget.VehicleControl.GetCurrentVehicle();
                        m_CI_MaintTarget = info as GroundVehicle;
                        m_ChaseTarget = info.TF;
                    }

                    m_LastInCar = inCar;
                }

                Vector3 checkPos = MainTarget.position;
                // Walks backward because destroyed cars are removed from the active list during
                // the loop.
                for (var i = pool.ActiveCount - 1; i >= 0; i--) {
                    GroundVehicle vehicle = pool.Index(i);
                    if (vehicle.IsDestroy()) {
                        pool.ActiveRemoveAt(i);
                        continue;
                    }

                    var gt = vehicle.Details as GroundVehDetails;
                    if (gt) {
                        gt.ActivePoliceFlasher(m_Crime.Level > 0);
                    }

                    var passengers = vehicle.Details.IsAnyPassenger();

                    //Эта проверка нужна для того, чтобы машались вернулись, если водительский пустой
                    if (!passengers) {
                        continue;
                    }

                    // Cars beyond 25 metres switch to Chaser. A closer car is stopped when the
                    // player is on foot and its mode is not None, or whenever m_ForceKick is set,
                    // because && binds tighter than ||.
                    var sqrMagnitude = Vector3.SqrMagnitude(checkPos - vehicle.transform.position);
                    vehicle.AI.SetChaseTarget(m_ChaseTarget);
                    if (sqrMagnitude > 625f) {
                        vehicle.AI.Mode = TSTrafficAI.AIMode.Chaser;
                        vehicle.AI.SetChaseTarget(m_ChaseTarget);
                    }
                    else if (vehicle.AI.Mode != TSTrafficAI.AIMode.None && !inCar || m_ForceKick) {
                        // The stopped car loses its passengers and its minimap icon, so later
                        // passes skip it at the passenger check.
                        vehicle.AI.Mode = TSTrafficAI.AIMode.None;
                        var gsc = vehicle.GetComponent<GtaStyleCarController>();
                        if (gsc) {
                            gsc.StopCar();
                        }

                        if (passengers) {
                            vehicle.Details.KickAllPassengers(false, false);
                            var groundVeh = vehicle.Details as GroundVehDetails;
                            if (groundVeh != null) groundVeh.ActiveMiniMapIcon(false);
                        }
                    }
                }
            }
            else if (m_LastStars != m_Crime.Level) {
                // Runs once after the stars drop to zero: flashers go off, steering is released
                // and every car returns to Traffic mode.
                m_LastStars = m_Crime.Level;
                for (var i = 0; i < pool.ActiveCount; i++) {
                    GroundVehicle vehicle = pool.Index(i);
                    if (vehicle == null) {
                        continue;
                    }

                    var gt = vehicle.Details as GroundVehDetails;
                    if (gt) {
                        gt.ActivePoliceFlasher(m_Crime.Level > 0);
                    }

                    var gsc = vehicle.GetComponent<GtaStyleCarController>();
                    if (gsc) {
                        gsc.DontTouchCurSteerAngle = false;
                    }

                    vehicle.AI.Mode = TSTrafficAI.AIMode.Traffic;
                }
            }
        }
    }
}
