/*
 * Keeps a pool of traffic vehicles and moves them into and out of the world around the player.
 * Start builds the pool from the traffic prefabs. Update then periodically returns active cars
 * that are too far from the player to the pool. When fewer than MaxObjects cars are active, it
 * also collects free lane points in a ring around the player through NewCheckNearLanes and tries
 * to place random pooled cars on them through AddCar. A placed car reserves the lane points its
 * body covers, gets its navigation and AI state reset, and is seated with one or two passengers.
 */
using System.Collections.Generic;
using UnityEngine;

public class TSTrafficSpawner : MonoSingleton<TSTrafficSpawner>
{
    public TSMainManager manager;
    /// <summary>
    /// Upper bound on active cars; Init also divides it among the prefab types to size the pool.
    /// </summary>
    public int MaxObjects = 10;
    /// <summary>
    /// MinRadiusSpawn and MaxRadiusSpawn bound the ring around the player where new cars may
    /// appear. Only their squares are used, and these are computed once in Init, so changing the
    /// radii at runtime has no effect.
    /// </summary>
    public float MinRadiusSpawn = 30F;
    public float MaxRadiusSpawn = 40F;
    /// <summary>
    /// Cars beyond this radius times the square root of IncreaseDespawn are pooled, since the
    /// squared radius is scaled by 1.2: about 93 units with the defaults.
    /// </summary>
    public float RadiusDespawn = 85F;
    /// <summary>
    /// DespawnTime and SpawnTime are the seconds between despawn sweeps and between spawn passes,
    /// counted down with TimeManager.TimeDeltaTime.
    /// </summary>
    public float DespawnTime = 1F;
    public float SpawnTime = 10F;
    public bool IsSpawningOnDistance = true;
    public bool IsDespawningOnDistance = true;
    public bool IsMultiTimer = true;
    public float respawnUpSideDownTime = 2;

    TSTrafficAI AI;
    TSNavigation nav;
    private int countTypeVehs;
    public const float IncreaseDespawn = 1.2f;
    float despawnTimer = 1;
    /// <summary>
    /// Starts at zero, so the first Update runs a spawn pass at once, while despawnTimer starts at
    /// one second.
    /// </summary>
    float spawnTimer;
    //global
    float sqrLowDist, sqrHighDist, sqrDespawnDist, invSqrDespawnDist, increaseSqrDespawnDist;

    private int OptimizeCountPossiblePoints = 20;
    /// <summary>
    /// Candidate spawn points found by the latest NewCheckNearLanes. countPossiblePoints mirrors
    /// its count, and both shrink as AddCar consumes entries.
    /// </summary>
    List<PointsIndex> possiblePoints = new List<PointsIndex>();
    int countPossiblePoints, countActiveObjs, countDeactiveObjs;
    /// <summary>
    /// A living pooled car is in exactly one of these two lists; destroyed cars are dropped from
    /// ActiveObjs and not returned.
    /// </summary>
    List<GroundVehicle> ActiveObjs = new List<GroundVehicle>();
    List<GroundVehicle> DeactiveObjs = new List<GroundVehicle>();
    /// <summary>
    /// Do not serialize
    /// </summary>
    [HideInInspector]
    public List<GroundVehicle> AllVehs = new List<GroundVehicle>();
    private GroundVehicle t_obj;
    private Vector3 tmpV3, prevTargPos, targetPos;
    private PointsIndex pp;
    private Transform thisTrans;
    TSLaneInfo.VehicleType vehicleType;

    #region Public functions

    /// <summary>
    /// A candidate spawn position: lane indexes manager.lanes, point is the index of the first free
    /// point, and lane2 and point2 are the matching objects.
    /// </summary>
    public struct PointsIndex
    {
        public int lane;
        public int point;
        public TSLaneInfo lane2;
        public TSPoints point2;
    }

    #endregion

    /// <summary>
    /// Don't touch.
    /// </summary>
    /// <param name="vehicle"> Машина, которую нужно заспавнить на одной из подходящих точек.</param>
    /// <returns>true, если машина заспавнена</returns>
    private bool AddCar(GroundVehicle vehicle)
    {
        // Picks one candidate at random and walks forward from it far enough to fit the car body.
        // It then reserves those points and teleports the car there. It returns false before
        // touching the car if the walk would reach the lane end or meets a reserved point.
        if (countPossiblePoints == 0 || possiblePoints.Count == 0)
        {
            return false;
        }
        int r = UnityEngine.Random.Range(0, countPossiblePoints);

        pp = possiblePoints[r];
        int VehInfo_ChosenWaypoint = pp.point;
        int VehInfo_ChosenLane = pp.lane;
        TSLaneInfo VehInfo_Lane = pp.lane2;

        if (VehInfo_Lane.Ps.Length < 2) //Если точек меньше двух
        {
            return false;
        }
        //предыдущий сегмент
        float Dist = VehInfo_ChosenWaypoint > 0
            ? VehInfo_Lane.Ps[VehInfo_ChosenWaypoint - 1].A8 - VehInfo_Lane.Ps[VehInfo_ChosenWaypoint].A8
            : 0;
        // SpawnIndex counts the points the car body covers ahead of the chosen waypoint, adding A8
        // values until Dist reaches carDepth. For example, with Dist starting at 0, A8 values of 2
        // and carDepth 4.5, Dist goes 2, 4, 6 and SpawnIndex ends at 3.
        int SpawnIndex = 0;
        AI = vehicle.AI;
        nav = vehicle.Navigation;
        float depth_ = AI.carDepth; //Чтобы при вычислениях не обращаться
        TSPoints point2;
        while (Dist < depth_) //Если у машины есть длина, то мы должны туда включить и выйти из-за дорожной разметки
        {
            if (VehInfo_ChosenWaypoint + SpawnIndex >= VehInfo_Lane.CountPoints - 1)
            {
                return false; //Если вдруг машина будет перед концом сегмента
            }

            point2 = VehInfo_Lane.Ps[VehInfo_ChosenWaypoint + SpawnIndex];
            if (point2.reservationID != 0) //Если точка занята, то нет смысла проверять
                return false;

            Dist += point2.A8;
            SpawnIndex++;
        }

        // The point just past the covered stretch becomes the car's current waypoint, so it must
        // be free too.
        if (VehInfo_Lane.Ps[VehInfo_ChosenWaypoint + SpawnIndex].reservationID != 0)
        {
            return false;
        }

        // The car is placed midway along the covered stretch. With chosen waypoint 10 and
        // SpawnIndex 3, POINT_0 is 11 and POINT_Clamped is 12, so the car sits at point 11 facing
        // point 12.
        int POINT_Clamped = VehInfo_ChosenWaypoint + SpawnIndex / 2 + 1, //сама точка
            POINT_0 = VehInfo_ChosenWaypoint + SpawnIndex / 2; //Вбок       


        if (POINT_Clamped >= VehInfo_Lane.Ps.Length)
            POINT_Clamped = VehInfo_Lane.Ps.Length - 1;
        else if (POINT_Clamped < 0)
            POINT_Clamped = 0;

        if (POINT_0 >= VehInfo_Lane.Ps.Length)
            POINT_0 = VehInfo_Lane.Ps.Length - 1;
        else if (POINT_0 < 0)
            POINT_0 = 0;

        Quaternion rot;
        Vector3 pos;
        if (VehInfo_Lane.Ps.Length == 0)
        {
            rot = TransUtil.RotZero;
            pos = TransUtil.V3Zero;
        }
        else
        {
            // The position is lowered 0.1 units and pulled back one unit along the facing
            // direction from POINT_0.
            rot = Quaternion.LookRotation(VehInfo_Lane.Ps[POINT_Clamped].P - VehInfo_Lane.Ps[POINT_0].P);
            pos = manager.lanes[VehInfo_ChosenLane].Ps[POINT_0].P - TransUtil.V3Up * 0.1f - rot*TransUtil.V3Forward;
        }

        var _rb = vehicle.MainComponents;
        // Velocities are cleared before the teleport so a pooled car does not keep motion from its
        // last use.
        _rb.RB.velocity = TransUtil.V3Zero;
        _rb.RB.angularVelocity = TransUtil.V3Zero;
        _rb.TF.position = pos;
        _rb.TF.rotation = rot;
        _rb.GO.SetActive(true);

        AI.enabled = true;
        nav.enabled = true;

        vehicle.AI.CarIOData.reverseGear = false;
        vehicle.AI.CarIOData.repairNow = true;
        vehicle.LinkToController.SetInput(vehicle.AI.CarIOData);
        // Reserves every covered point, from the chosen waypoint up to and including SpawnIndex,
        // with this car's ID, and queues them in that order on the navigation.
        for (int i = 0; i <= SpawnIndex; i++)
        {
            point2 = VehInfo_Lane.Ps[VehInfo_ChosenWaypoint + i];
            point2.reservationID = nav.myID;
            TSNavigation.TSReservedPoints ReservedPoint = new TSNavigation.TSReservedPoints
            {
                point = point2,
                connector = null
            };
            nav.reservedPoints.Enqueue(ReservedPoint);
        }

        // Navigation is told the car spans from the chosen waypoint (currentWaypointOnCar) to the
        // front point (currentWaypoint) on this lane.
        nav.currentWaypoint = VehInfo_ChosenWaypoint + SpawnIndex;
        nav.currentLane = VehInfo_ChosenLane;
        nav.currentWaypointOnCar = VehInfo_ChosenWaypoint;
        nav.previousWaypointSteer = VehInfo_ChosenWaypoint;
        nav.waypoints = VehInfo_Lane.Ps;
        nav.lastWaypoints = nav.waypoints;
        nav.currentMaxSpeed = manager.lanes[VehInfo_ChosenLane].MS;
        
        AI.brakeSpeeds.Clear();
        AI.currentConnector = null;
        AI.lane = 0;
        AI.previousWaypointCurve = VehInfo_ChosenWaypoint + SpawnIndex;
        AI.currenPoint = nav.lastWaypoints[AI.previousWaypointCurve];
        AI.nextPathIndex = 0;
        AI.segDistance = 0;
        AI.Mode = TSTrafficAI.AIMode.Traffic;
        nav.SetDefault();
        TSLaneInfo LaneInfo = nav.lanes[nav.currentLane];
        float TLT = nav.lanes[nav.currentLane].TDe;
        // The lane's TO grows by (carDepth + 3) / TDe for each car placed, and NewCheckNearLanes
        // skips lanes whose TO exceeds TDy. A TDe of 0 adds nothing.
        LaneInfo.TO += TLT != 0 ? (AI.carDepth + 3) / TLT : 0; //Получаем длительность проезда (manager.lanes[nav.currentLane]) TDe
        AI.Enable(true);
        vehicle.Details.SetRandomColor();
        // The used candidate is removed so later tries in the same pass pick other points.
        possiblePoints.RemoveAt(r);

        countPossiblePoints--;
        if (VehicleHelper.IsMoto(vehicle))
        {
            vehicle.RB.constraints = RigidbodyConstraints.FreezeRotationZ;
        }

        // Seats one person, then with a 50% chance loops once more for a second, so a car gets at
        // most two. If the first person cannot be taken from the pool, the reservations are
        // undone, the AI is disabled and the spawn fails. In that case the caller leaves the car
        // in DeactiveObjs. A missing second person is ignored.
        GameObject person;
        bool CanSpawnPeop = false;
        do
        {
            if (PeopleForCarController.Instance.GetObject(out person))
            {
                person.GetComponent<WalkerController>().enabled = false;
                person.GetComponent<CharacterVehicleControl>().ForceSeatInVehicle(vehicle.GetComponent<VehicleInfo>(), TypeOfPassengers.NoMatter);
            }
            else if (!CanSpawnPeop)
            {
                nav.UnreserveAll(true);
                AI.Enable(false);
                return false;
            }

            if (!CanSpawnPeop)
            {
                if (UnityEngine.Random.value < 0.5f)
                {
                    CanSpawnPeop = true;
                }
            }
            else
            {
                CanSpawnPeop = false;
            }
        } while (CanSpawnPeop);

        return true;
    }

    /// <summary>
    /// AfterDeath handler registered in CreateVehicle; sender has to be a MonoBehaviour on a
    /// GameObject that carries the GroundVehicle.
    /// </summary>
    public void DespawnVehicle(object sender, DeathArgs args)
    {
        DespawnVehicle((sender as MonoBehaviour).gameObject.GetComponent<GroundVehicle>());
    }

    public void DespawnVehicle(GroundVehicle veh)
    {
        // Only cars currently in ActiveObjs are moved, so a repeated death event or a car already
        // pooled is ignored.
        if (ActiveObjs.Remove(veh))
        {
            veh.Navigation.UnreserveAll(true);
            veh.AI.Enable(false);
            
            veh.AI.forcedRespawn = false;
            
            DeactiveObjs.Add(veh);
        }
    }

    /// <summary>
    /// Важно не обращаться к Навигейшену т.к он выключен
    /// </summary>
    private GroundVehicle CreateVehicle(GameObject go)
    {
        // Each pooled car shares manager.lanes with its navigation and gets its own brakeSpeeds
        // list. It starts with its AI disabled and returns to the pool through DespawnVehicle when
        // it dies.
        GameObject g = Instantiate(go);
        GroundVehicle vehInfo = g.GetComponent<GroundVehicle>();
        vehInfo.Navigation.lanes = manager.lanes;
        vehInfo.AI.brakeSpeeds = new List<TSTrafficAI.TSBrakeSpeeds>();
        vehInfo.AI.Enable(false);
        vehInfo.LifeControl.AfterDeath += DespawnVehicle;
        return vehInfo;
    }

    private void Init()
    {
        // If no traffic prefabs exist, the spawner logs an error and disables itself, so Update
        // never runs.
        thisTrans = transform;
        var VehicleIns = VehiclesMiscStaticData.GetPrefabsUsedInTraffic();
        countTypeVehs = VehicleIns == null ? 0 : VehicleIns.Length;

        if (countTypeVehs == 0)
        {
            EditorDebugError.AnyError(GetType(), "CountVehs is null", false);
            enabled = false;
            return;
        } //Мы не делаем срели VehicleIns и AllVehs, чтобы не было ошибок, что машины выходят за пределы

        sqrLowDist = MinRadiusSpawn * MinRadiusSpawn;
        sqrHighDist = MaxRadiusSpawn * MaxRadiusSpawn;
        sqrDespawnDist = RadiusDespawn * RadiusDespawn;
        increaseSqrDespawnDist = sqrDespawnDist * IncreaseDespawn;
        invSqrDespawnDist = 1 / sqrDespawnDist;
        // MaxObjects is split evenly across the prefabs, with at least one car each. With 10 and 3
        // prefabs that gives 3 each, 9 in all; with 10 and 12 prefabs it gives 1 each, 12 in all.
        int maxObj = MaxObjects / countTypeVehs;   //maxObj меняется обязательно, округление.
        if (maxObj <= 0)
            maxObj = 1;
        for (int i = 0; i < VehicleIns.Length; i++)
        {
            var go = VehicleIns[i];
            for (int j = 0; j < maxObj; j++)
            {
                DeactiveObjs.Add(CreateVehicle(go));
            }
        }
        AllVehs.AddRange(DeactiveObjs);
        // DeactiveObjs cannot be empty here, because every prefab added at least one car.
        vehicleType = DeactiveObjs[0].AI.myVehicleType; //Assume that the first car in array is a GV or VB
    }

    /// <summary>
    /// Rebuilds the candidate list from scratch around targetPos, so Update must set targetPos
    /// first. Lanes with fewer than four points, or whose TO exceeds TDy, are skipped. j runs from
    /// 1 to CountPoints - 4 so that j + 3 stays in range.
    /// </summary>
    void NewCheckNearLanes()
    {
        possiblePoints.Clear();
        countPossiblePoints = 0; //На будущее, чтобы было везде зануление переменных для того, чо мы ставим их RemoveAt

        TSPoints point2;
        TSLaneInfo lane;
        var lanes = manager.lanes;

        for (int i = 0; i < lanes.Length; i++)
        {
            lane = lanes[i];
            int countPoints = lane.CountPoints;
            if (countPoints < 4 || lane.TO > lane.TDy) //Если точек слишком мало
            {
                continue;
            }
            var points = lane.Ps;
            countPoints -= 3;
            for (int j = 1; j < countPoints; j ++)
            {
                point2 = points[j];
                bool IsReserved = point2.reservationID != 0;
                int start = j;
                int j2 = j;
                // If one of the next three points is reserved, j jumps to the farthest such point
                // and the loop's j++ moves past it. For example, at j 5 with point 7 reserved and
                // point 8 free, points 6 and 7 are skipped and the scan resumes at 8. Point j
                // itself is still judged below.
                if (lane.Ps[j + 3].reservationID != 0)
                {
                    j2 = j + 3;
                }
                else if (lane.Ps[j + 2].reservationID != 0)
                {
                    j2 = j + 2; 
                }
                else if (lane.Ps[j + 1].reservationID != 0)
                {
                    j2 = j + 1;
                }

                j = j2;
                if (IsReserved)
                    continue;
                // The squared distance to the player is compared with the squared radii. With the
                // defaults, only points strictly between 30 and 40 units away (900 < d² < 1600)
                // are kept.
                float tmpVector = (targetPos.x - point2.P.x) * (targetPos.x - point2.P.x) +
                                  (targetPos.y - point2.P.y) * (targetPos.y - point2.P.y) +
                                  (targetPos.z - point2.P.z) * (targetPos.z - point2.P.z);

                if (tmpVector > sqrLowDist && tmpVector < sqrHighDist)
                {
                    possiblePoints.Add(new PointsIndex()
                    {
                        lane2 = lane,
                        point2 = point2,
                        lane = i,
                        point = start
                    });
                    countPossiblePoints++;
                }
            }
        }
    }

    public void DespawnAll(bool force = false)
    {
        // Walks backwards so RemoveAt does not shift unvisited entries. Cars flagged forcedRespawn
        // stay active unless force is set. This path also resets the controller, removes
        // passengers and deactivates the GameObject.
        for (int i = ActiveObjs.Count - 1; i >= 0; i--)
        {
            t_obj = ActiveObjs[i];
            if (!force && t_obj.AI.forcedRespawn) 
                continue;
            t_obj.Navigation.UnreserveAll(true);
            t_obj.AI.Enable(false);
            
            t_obj.AI.forcedRespawn = false;
            
            t_obj.LinkToController.Reset1(t_obj.LinkToController.GetOutput().canControl, false);
            t_obj.Details.KickAllPassengers(true, false);
            t_obj.GO.SetActive(false);
            ActiveObjs.RemoveAt(i);
            DeactiveObjs.Add(t_obj);
        }
    }

    #region Allow spawner to run with optimization

    public void ActiveAllCars(bool state, bool force)
    {
        // Disabling the component stops Update, so neither spawning nor despawning runs until it
        // is enabled again.
        enabled = state;
        if (!state)
        {
            DespawnAll(force);
        }
    }

    public void SetInstantSpawn()
    {
        // The next Update runs a spawn pass at once.
        spawnTimer = 0;
    }

    #endregion

    void Start()
    {
        Init();
    }

    void Update()
    {
        // targetPos must be refreshed before NewCheckNearLanes reads it.
        targetPos = Player.CurrentObjectPlayerControl.position;
        
        float DT = 1;
        if (IsDespawningOnDistance)
        {
            despawnTimer *= DT;
            if (despawnTimer <= 0)
            {
                despawnTimer = DespawnTime;
                // Sweeps backwards so removals keep the lower indexes valid; destroyed cars are
                // dropped without going back to the pool.
                for (int i = ActiveObjs.Count - 1; i >= 0; i--)
                {
                    t_obj = ActiveObjs[i];
                    if (t_obj.IsDestroy())
                    {
                        ActiveObjs.RemoveAt(i);
                        continue;
                    }
                    tmpV3 = t_obj.TF.position;
                    // Compares the squared distance with increaseSqrDespawnDist; cars flagged
                    // forcedRespawn are never pooled by this sweep.
                    if (
                        !t_obj.AI.forcedRespawn &&
                        (tmpV3.x - targetPos.x) * (tmpV3.x - targetPos.x) +
                        (tmpV3.y - targetPos.y) * (tmpV3.y - targetPos.y) +
                        (tmpV3.z - targetPos.z) * (tmpV3.z - targetPos.z) > increaseSqrDespawnDist)
                    {
                        ActiveObjs.RemoveAt(i);
                        DeactiveObjs.Add(t_obj);
                        t_obj.AI.NavigateToWaypoints.UnreserveAll(true);
                        t_obj.AI.Enable(false);
                        
                        t_obj.AI.forcedRespawn = false;
                        
                        t_obj.LinkToController.Reset1(t_obj.LinkToController.GetOutput().canControl, false);
                        t_obj.Details.KickAllPassengers(true, false);
                    }
                }
            }
            else
            {
                despawnTimer -= TimeManager.TimeDeltaTime;
            }
        }

        if (IsSpawningOnDistance)
        {
            spawnTimer *= DT;

            if (spawnTimer <= 0)
            {
                spawnTimer = SpawnTime;
                countActiveObjs = ActiveObjs.Count;
                
                if (countActiveObjs < MaxObjects)
                {
                    countDeactiveObjs = DeactiveObjs.Count;
                    NewCheckNearLanes();
                    {
                        if (countPossiblePoints == 0)
                        {
                            // Returning ends Update early; the spawn pass is its last step, so
                            // nothing else is skipped.
                            return;
                        }

                        // Tries are capped by both the free slots and the pool: MaxObjects 10 with
                        // 7 active and 5 pooled gives 3 tries. A failed AddCar leaves its car
                        // pooled and still uses a try. The loop also stops once candidates run
                        // out.
                        int tmpCountObjects =
                            MaxObjects < countActiveObjs ? 0 : MaxObjects - countActiveObjs; //countObjects = maxObjects - (activeObjs)

                        int countObjects = countDeactiveObjs > tmpCountObjects ? tmpCountObjects : countDeactiveObjs;
                        int x = 0;

                        for (int i = countObjects - 1; i >= 0 && countPossiblePoints > 0; i--)
                        {
                            x = UnityEngine.Random.Range(0, DeactiveObjs.Count); //выбираем одну из неактивных машин
                            t_obj = DeactiveObjs[x];

                            if (AddCar(t_obj)) 
                            {
                                ActiveObjs.Add(t_obj);
                                DeactiveObjs.RemoveAt(x);
                            }
                        }

                        // Leftover candidates are discarded; the next pass rebuilds them.
                        countPossiblePoints = 0;
                    }
                }
            }
            else
            { 
                spawnTimer -= TimeManager.TimeDeltaTime; 
            }
        }
    }
}
