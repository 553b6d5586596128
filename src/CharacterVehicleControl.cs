/*
 * Finds the nearest vehicle that allows boarding with a physics sphere scan, reports it through
 * SetVehicle, walks the character's AI to an entrance, and on arrival adds the character as a
 * passenger; it also handles getting out again. The Mode setter is the single switch: it enables
 * or disables the component, so Update runs only while detecting or walking to a seat, and it
 * hooks or unhooks OnEndSeat on the AI. Detect mode rescans every TimeBetweenDetect seconds, and
 * SeatProcess aborts the walk through OnBrakeSeat when the vehicle dies, a BlockSeat handler
 * returns true, or the vehicle gets too far away. SeatInVehicle needs a target, either found by a
 * scan or passed in, plus a free entrance. All instances share one static collider buffer for the
 * scans.
 */
using UnityEngine;
using UnityEngine.AI;
using System;

public class CharacterVehicleControl : MonoBehaviour, CharacterVehicleEvents {

    public event Action BrakeSeat;
    public event Action EndSeat;
    public event Action<VehicleInfo> BeforeInVehicle; //перед входом в машину
    public event Action<VehicleInfo> SetVehicle;
    public event Action<VehicleInfo> InVehicle; //ВойтиВТС
    public event Action<VehicleInfo> OutVehicle; //ВыйдитьИзТС

    private const float defaultTimeSeat = 1f;
    private const float defaultRadius = 2f; //Меняется только в коде

    /// <summary>
    /// Leaving SeatProcess always unhooks the AI first. Entering Detect sets detectTime to 0, so
    /// the first Update scans at once. Entering None disables the component and drops the target
    /// without raising SetVehicle. Entering Seat changes nothing here, so it inherits whatever
    /// enabled state the previous mode left.
    /// </summary>
    public GetVehicleMode Mode 
    {
        get { return mode; }
        set 
        {
            // The early return keeps a repeated SeatProcess assignment from subscribing OnEndSeat
            // to WasReachedTarget a second time.
            if (mode == value) {return;}
            GetVehicleMode oldMode = mode;

            //запрещаем
            if (oldMode == GetVehicleMode.SeatProcess) 
            {
                DeactiveSeatVehicle();
            }

            mode = value;
            //разрешаем
            switch(value)
            {
                case GetVehicleMode.SeatProcess:
                    ActiveSeatVehicle();
                    break;

                case GetVehicleMode.Detect:
                    enabled = true;
                    detectTime = 0f;
                    break;

                case GetVehicleMode.None:
                    enabled = false;
                    if (!m_CharInVeh) {Kostyl_IconActive(false);}
                    targetVeh = null;
                    break;
            }
        }
    }

    #region SeatManagement

    /// <summary>
    /// Does nothing while the character is already flagged as being in a vehicle.
    /// </summary>
    public void BeginDetectVehicle() 
    {
        if (m_CharInVeh) {return;}
        Mode = GetVehicleMode.Detect;
    }

    public void DisableDetect() 
    {
        Mode = GetVehicleMode.None;
    }

    /// <summary>
    /// A value of zero or less turns off the distance abort in SeatProcess.
    /// </summary>
    [SerializeField, Range(-1, float.MaxValue)] private float DistanceToBrake = 10f;
    [SerializeField, Range(1, float.MaxValue)] private float DetectRadius = defaultRadius;
    [SerializeField, Range(0, 2)] private float TimeBetweenDetect = 0.5f;
    /// <summary>
    /// Handlers added through BlockSeat and BlockDetect are kept here and read as a bool: true
    /// aborts the walk in SeatProcess or pauses scanning in DetectUpdate.
    /// </summary>
    MyFuncBool m_BlockSeat = new MyFuncBool(20);
    MyFuncBool m_BlockDetect = new MyFuncBool(20);

    public event Func<bool> BlockSeat 
    {
        add { m_BlockSeat += value; }
        remove { m_BlockSeat -= value; }
    }

    public event Func<bool> BlockDetect 
    {
        add { m_BlockDetect += value; }
        remove { m_BlockDetect -= value; }
    }

    /// <summary>
    /// This buffer is shared by every instance, so its contents are only meaningful right after a
    /// scan.
    /// </summary>
    private static Collider[] cldrs = null;
    static bool isInitHack = false;
    void InitHack() 
    {
        cldrs = new Collider[20];
        // Only colliders on layers 29 and 30 are hit by the scan.
        detectVehMask = 1 << 29 | 1 << 30;
    }

    static int detectVehMask = 0;
    /// <summary>
    /// Keeps the hit with the smallest squared distance, which skips a square root. For vehicles 1
    /// m and 1.5 m away the values are 1 and 2.25, so the nearer one wins. The comparison is strict
    /// and the loop runs backwards, so on a tie the hit with the lower index wins. Colliders
    /// without VehicleInfo and vehicles with BlockSeat are skipped.
    /// </summary>
    void DetectingVehicle() 
    {
        VehicleInfo newVeh = null;

        VehicleInfo veh;
        Vector3 charPos = characterInfo.TF.position;
        Vector3 pos;

        int count = this.OverlapSphereNonAllocEx(charPos, DetectRadius, ref cldrs, detectVehMask, QueryTriggerInteraction.Ignore);
        if (count > 0) 
        {
            float dis = float.MaxValue; //хочу 1е ТС
            float dis_new;

            for (int i = count - 1; i >= 0; i--) 
            {
                veh = cldrs[i].GetComponentEx<VehicleInfo>(true);
                if (veh == null || veh.Details.BlockSeat) {continue;}
                pos = veh.TF.position;
                dis_new = (charPos.x - pos.x) * (charPos.x - pos.x) + (charPos.y - pos.y) * (charPos.y - pos.y) + (charPos.z - pos.z) * (charPos.z - pos.z);
                if (dis_new < dis) 
                {
                    dis = dis_new;
                    newVeh = veh;
                }
            }
        }

        // Called even when nothing was found, so an empty scan clears the target.
        SetTarget(newVeh);
    }

    public VehicleInfo GetTargetVehicle() {return targetVeh;}

    /// <summary>
    /// Nothing here sets isVeh to true; it can only fall to false. A null newVeh always passes the
    /// check, so each empty scan raises SetVehicle(null) again. Setting the same non-null vehicle
    /// raises nothing.
    /// </summary>
    void SetTarget(VehicleInfo newVeh) 
    {
        bool isVeh = isTargetVeh;
        if (newVeh == null && isVeh) {isVeh = false;} //logic: если поиск был, ... 

        if (isTargetVeh != isVeh || newVeh != targetVeh || newVeh == null) //No spam, dont copy (this.)
        {
            isTargetVeh = isVeh;
            targetVeh = newVeh;

            //kostyl
            if (targetVeh != null) 
            {
                // Turning off carveOnlyStationary on the target's NavMeshObstacle makes it carve
                // the NavMesh while it moves too. EndSeatInVehicle turns it back on.
                var obst = targetVeh.GetComponent<NavMeshObstacle>();
                if (obst != null) {obst.carveOnlyStationary = false;}
            }

            if (SetVehicle != null) {SetVehicle(targetVeh);} //event
        }
    }

    #endregion //SeatManagement

    //PUBLIC
    public void SetCurrentVehicle(VehicleInfo veh) {curVeh = veh;}
    public VehicleInfo GetCurrentVehicle() {return curVeh;}

    private bool m_CharInVeh; public bool CharInVehicle 
    {
        get { return m_CharInVeh; }
        set { m_CharInVeh = value; }
    }

    /// <summary>
    /// typePass is stored once every check passes and is reset to NoMatter only by EndSeatInVehicle. A
    /// true result means the mode really became SeatProcess. TryGetEntrance fills seatTarget, which
    /// ActiveSeatVehicle then hands to the AI as its walk target.
    /// </summary>
    public bool SeatInVehicle
         (VehicleInfo veh       = null,
          TypeOfPassengers _type= TypeOfPassengers.NoMatter
          ) {
        if (m_CharInVeh) {return false;} //НеВойтиПоСписку - есть уже машина
        VehicleInfo prevVeh = targetVeh;
        if (veh != null) {SetTarget(veh);}
        if (targetVeh == null) {return RefuseSeat(prevVeh);}
        if (targetVeh.Details.BlockSeat) {return RefuseSeat(prevVeh);} //Блокировка: никто не входит
        if (mode == GetVehicleMode.Seat || targetVeh == null) {return false;} //НеВойтиВремя
        if (!targetVeh.Details.TryGetEntrance(characterInfo.TF, out seatTarget)) //No seat >:(
        {
            return RefuseSeat(prevVeh);
        }

        typePass = _type;
        if (mode == GetVehicleMode.SeatProcess) {characterInfo.AI.SetTarget(seatTarget);}
        Mode = GetVehicleMode.SeatProcess;
        return (mode == GetVehicleMode.SeatProcess); //Too seat Ok!
    }

    private bool RefuseSeat(VehicleInfo prevVeh) 
    {
        if (mode == GetVehicleMode.SeatProcess && targetVeh != prevVeh) {SetTarget(prevVeh);}
        return false;
    }

    /// <summary>
    /// Raises BrakeSeat and returns to None, but only while seated or walking to a seat.
    /// </summary>
    public void StopSeatInVehicle() 
    {
        if (mode == GetVehicleMode.Seat || mode == GetVehicleMode.SeatProcess) {OnBrakeSeat();} //For control in Input
    }

    /// <summary>
    /// Skips the walk and the entrance lookup and boards immediately. It returns false when no
    /// target is known.
    /// </summary>
    public bool ForceSeatInVehicle
        (VehicleInfo veh        = null, 
         TypeOfPassengers _type = TypeOfPassengers.NoMatter
        ) {
        typePass = _type;
        if (m_CharInVeh) {return false;} //НеВойтиПоСписку
        if (veh != null) {SetTarget(veh);}
        if (targetVeh != null && targetVeh.Details.BlockSeat) {return false;}
        return EndSeatInVehicle(true);
    }

    /// <summary>
    /// BeforeInVehicle fires even if AddPassenger then refuses. On success the mode passes through
    /// Seat, the character is moved onto the vehicle's position, and InVehicle, VechicleAddPass and
    /// EndSeat fire in that order. Every exit path resets typePass.
    /// </summary>
    private bool EndSeatInVehicle(bool force = false) 
    {
        if (targetVeh == null) 
        {
            typePass = TypeOfPassengers.NoMatter;
            return false;
        }

        var obst = targetVeh.GetComponent<NavMeshObstacle>();
        if (obst != null) {obst.carveOnlyStationary = true;}

        //дальше ЭВЕНТ
        characterInfo.CombatControl.Transition.Complete();
        if (characterInfo.MoveControl.IsFallState)
        {
            characterInfo.MoveControl.SetFallState(CharacterFallState.None);
        }

        VehicleInfo veh = targetVeh;
        if (veh != null) 
        {
            if (BeforeInVehicle != null) {BeforeInVehicle(veh);}
            if (veh.Details.AddPassenger(characterInfo.GO, typePass, force)) 
            {
                targetVeh = veh;
                curVeh = veh;
                CharInVehicle = true;
                Mode = GetVehicleMode.Seat; //считаем, что сидим в ТС
                characterInfo.TF.position = targetVeh.TF.position;
                if (InVehicle != null) {InVehicle(curVeh);}
                if (curVeh.VechicleAddPass != null) {curVeh.VechicleAddPass(this);}

                if (EndSeat != null) {EndSeat();}
                typePass = TypeOfPassengers.NoMatter;
                return true;
            }
        }

        typePass = TypeOfPassengers.NoMatter;
        return false;
    }

    //ЭКиПАЖ: Глава действий
    #region ActionsExit
    public void GetOutOfVehicle
    (MotoVisualRemove mvr = MotoVisualRemove.Standart,
        bool force = false
    ) {
        // When ExitPass accepts, the character is unparented with its world pose kept, and
        // SetTarget(null) raises SetVehicle(null) before OutVehicle gets the saved vehicle. When
        // ExitPass refuses but the flag is still set, only the flag and the parent are cleared,
        // and no exit events fire.
        if (curVeh != null && curVeh.Details.ExitPass(characterInfo.GO, mvr, force)) 
        {
            characterInfo.TF.SetParent(null, true);
            VehicleInfo veh = curVeh; //V or null
            if (curVeh.VechicleRemovePass != null) {curVeh.VechicleRemovePass(this);}
            curVeh = null;
            CharInVehicle = false;
            SetTarget(null);

            if (OutVehicle != null) {OutVehicle(veh);} //event
        }
        else if (m_CharInVeh)
        {
            CharInVehicle = false;
            SetTarget(null);
            if (characterInfo !=null && characterInfo.gameObject != null) {characterInfo.TF.SetParent(null, true);}
        }
    }
    #endregion

    #region Визули
    public void VisualSeatOnMoto
    (VehicleInfo veh,
     int seatN,
     bool force = false
     ) {
        if (!force) {veh.Details.AddPassengerAfterAnimation(characterInfo);}
    }

    public void VisualRemoveOnMoto
    (Vector3 pos,
     VehicleInfo veh,
     MotoVisualRemove mvr = MotoVisualRemove.Force
     ) {

    }
    #endregion  


    /// <summary>
    /// Has an effect only for the player character.
    /// </summary>
    void Kostyl_IconActive(bool state) 
    {
        if (characterInfo.IsPlayer) 
        {
            MonoSingleton<PlayerController>.I.VehicleControl.VehicleIconSetActive(state);
        }
    }
    

    /// <summary>
    /// Restores the physics state used on foot (solid collider, non-kinematic rigidbody, enabled
    /// agent) before scanning resumes.
    /// </summary>
    public void VehicleForceOut(Vector3 pos, Quaternion rot) 
    {
        characterInfo.TF.position = pos;
        characterInfo.TF.rotation = rot;
        characterInfo.MoveControl.Parameters.DisableRotation = false;
        ((Collider)characterInfo.CLD).isTrigger = false;
        characterInfo.RB.isKinematic = false;
        ((NavMeshAgent)characterInfo.AI.Agent).enabled = true;
        Mode = GetVehicleMode.Detect;
        characterInfo.MoveControl.OnEndAnimation(5);
    }

    GetVehicleMode mode;
    Transform seatTarget;
    CharacterInfo characterInfo;
    TypeOfPassengers typePass;

    /// <summary>
    /// The mode goes to None before BrakeSeat fires, so handlers already see None.
    /// </summary>
    void OnBrakeSeat() 
    {
        Mode = GetVehicleMode.None;
        if (BrakeSeat != null) {BrakeSeat();}
    }

    /// <summary>
    /// Runs from AI.WasReachedTarget. On success the mode goes from SeatProcess to Seat and then
    /// None, so a boarded character ends in None with CharInVehicle true and its icon left alone.
    /// </summary>
    void OnEndSeat() 
    {
        EndSeatInVehicle();
        Mode = GetVehicleMode.None;
    }

    void OnDestroy() 
    {
        StopAllCoroutines();
    }

    #region Anim.process, men
    float detectTime;
    VehicleInfo curVeh;
    VehicleInfo targetVeh;
    bool isTargetVeh;
    bool dirty_BlockDetect;

    /// <summary>
    /// detectTime starts at one second, so the first distance check in SeatProcess comes after one
    /// second of walking.
    /// </summary>
    void ActiveSeatVehicle() 
    {
        enabled = true;
        characterInfo.AI.SetTarget(seatTarget);
        detectTime = defaultTimeSeat;
        characterInfo.AI.WasReachedTarget += OnEndSeat;
    }

    void DeactiveSeatVehicle() 
    {
        enabled = false;
        characterInfo.AI.WasReachedTarget -= OnEndSeat;
        if (characterInfo.AI.isActiveAndEnabled) {characterInfo.AI.Stop();}
    }

    /// <summary>
    /// Cancels any walk first, then forces the exit.
    /// </summary>
    void EventsAfterDeath() 
    {
        OnBrakeSeat();
        GetOutOfVehicle(MotoVisualRemove.Force, true);
    }

    void Awake() 
    {
        characterInfo = GetComponent<CharacterInfo>();
        if (!isInitHack) {InitHack();}
        // Starts disabled; Update runs only after a mode change enables it.
        enabled = false;
    }

    /// <summary>
    /// While blocked, it only marks the dirty flag. On the first unblocked frame it scans at once
    /// and restarts the interval. With TimeBetweenDetect at 0.5 it then scans about twice a second.
    /// </summary>
    void DetectUpdate(float deltaTime) 
    {
        bool clrs = m_BlockDetect;

        if (clrs) 
        {
            dirty_BlockDetect = true;
            return;
        }

        if (dirty_BlockDetect) 
        {
            dirty_BlockDetect = false;
            DetectingVehicle();
            detectTime = TimeBetweenDetect;
        }
        if (detectTime <= 0f) 
        {
            detectTime = TimeBetweenDetect;
            DetectingVehicle(); //find new
        }
        else {detectTime -= deltaTime;}
    }

    bool CheckIsBadVehicle() 
    {
        return targetVeh == null || !targetVeh.LifeControl.Lived;
    }

    /// <summary>
    /// The dead-vehicle and block checks run every frame. The distance check runs once per
    /// defaultTimeSeat. With DistanceToBrake at 10 the squared limit is 100, so a vehicle 12 m away
    /// gives 144 and aborts.
    /// </summary>
    void SeatProcess(float deltaTime) 
    {
        if (CheckIsBadVehicle()) 
        {
            OnBrakeSeat();
            return;
        }

        bool clrs = m_BlockSeat;

        if (clrs) 
        {
            OnBrakeSeat();
            return;
        }

        if (detectTime <= 0f) 
        {
            detectTime = defaultTimeSeat;

            Vector3 ch = characterInfo.TF.position;
            Vector3 veh = targetVeh.TF.position;
            float dis =  (ch.x - veh.x) * (ch.x - veh.x) + (ch.y - veh.y) * (ch.y - veh.y) + (ch.z - veh.z) * (ch.z - veh.z);
            if (DistanceToBrake > 0f && dis > DistanceToBrake * DistanceToBrake) // < 0 - no 
            {
                OnBrakeSeat();
            }
        }
        else {detectTime -= deltaTime;}
    }
    #endregion

    /// <summary>
    /// Seat is handled like SeatProcess here, but Update runs only while the component is enabled.
    /// </summary>
    void Update() 
    {
        float deltaTime = TimeManager.TimeDeltaTime;

        if (mode == GetVehicleMode.Detect) 
        {
            DetectUpdate(deltaTime);
        }
        else if (mode == GetVehicleMode.Seat || mode == GetVehicleMode.SeatProcess) 
        {
            SeatProcess(deltaTime);
        }
        else if (mode == GetVehicleMode.None) 
        {
            enabled = false;
        }
    }
}
