/*
 * Keeps a vehicle's passenger roster along with its collision-damage, force and money-drop
 * settings. Passengers are held in two lists. m_Passengers holds characters that are seated or
 * boarding, each with a seat index. QueuePassengers holds characters set aside while a non-player
 * occupies seat 0. AddPassenger picks a seat, then seats the character either at once or through a
 * motorbike seating visual; AddPassengerAfterAnimation marks it in the vehicle, notifies
 * interfacePass and raises AddPassengerEvent. RemovePassenger detaches the character and places it
 * at a ground-level point. m_Passengers, QueuePassengers, thisVehInfo and interfacePass are used
 * without null checks, so they must be assigned before any passenger call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract partial class VehicleDetails : MonoBehaviour, IPassengerEvents, IDisable, IForceControl, IVehicleCollisionControl, IColorMaker, ICollisionControl
{
    public bool CanCollisionDamage { 
        get => m_CanCollisionDamage; 
        set => m_CanCollisionDamage = value; 
    }
    public float MultiplierCollisionDamage { 
        get => m_MultiplierCollisionDamage; 
        // Negative values are clamped to 0, so the multiplier can switch collision damage off but
        // never invert it.
        set => m_MultiplierCollisionDamage = Mathf.Clamp(value, 0, float.MaxValue); 
    }

    public bool IsHeavy { get => m_IsHeavy; set => m_IsHeavy = value; }

    public virtual void SetColor(Color color) { }
    public virtual void SetRandomColor() { }
    public virtual void SetSpecialColor(int id) { }

    [SerializeField] private bool m_IsHeavy;
    /// <summary>
    /// When set, AddForce drops explosion forces, while every other force type still reaches the
    /// rigidbody.
    /// </summary>
    [SerializeField] private bool ImmuneExplosionForce;

    [SerializeField] private bool m_CanCollisionDamage = true;
    [SerializeField] private float m_MultiplierCollisionDamage = 1;
    /// <summary>
    /// Feeds CanAddForce; when false, CanAddForce is false whatever BlockForceExtern returns.
    /// </summary>
    [SerializeField] private bool m_ForceImpact = true;

    [Serializable]
    public class PassengerInfo
    {
        public int Status;
        public int State;
        public CharacterInfo CharInfo;
        /// <summary>
        /// Index into the occupancy array built in AddPassenger; GetDriver, NeedDrop and
        /// KillTheDriver all treat seat 0 as the driver seat.
        /// </summary>
        public int Seat;
        /// <summary>
        /// Stays false until AddPassengerAfterAnimation runs, so a boarding character is listed but
        /// is not counted by IsAnyPassenger.
        /// </summary>
        public bool InVeh;
        public PassengerInfo(CharacterInfo charInfo, int seat, bool inVeh)
        {
            CharInfo = charInfo;
            Seat = seat;
            InVeh = inVeh;
        }
        public bool IsStatus(int status) => Status == status;
        public bool IsState(int state) => State == state;
    }
    public class PassengerControl
    {
        public void Add(IPassenger pass, int state, int status)
        {

        }
        public void Remove(IPassenger pass)
        {

        }
    }
    public enum StatePassengers
    {
        None,
        Seat,
        ProcessSeat,
        ProcessExit
    }

    /// <summary>
    /// A subscriber returning true blocks external forces; with several subscribers only the last
    /// handler's return value counts, as with any multicast Func.
    /// </summary>
    public event Func<bool> BlockForceExtern;
    bool CanAddForceExtern => BlockForceExtern == null || !BlockForceExtern();
    public bool CanAddForce => m_ForceImpact && CanAddForceExtern;

    /// <summary>
    /// CanAddForce is not checked here; explosion immunity is the only filter before the force is
    /// applied to thisVehInfo.RB.
    /// </summary>
    public void AddForce(ForceInfo info)
    {
        if (ImmuneExplosionForce && info.TypeForce == TypeAddForce.Explosion)
            return;

        info.Add(thisVehInfo.RB);
    }
    /// <summary>
    /// Adds a random amount to the fixed base; the +1 makes Max itself reachable when Next excludes
    /// its upper bound, as System.Random does. With Value 10, Min 5 and Max 8 the result is 15 to
    /// 18.
    /// </summary>
    public int RandomDropMoney => m_DropMoneyOnDeath.Value + MasterScript.rand.Next(m_DropMoneyOnDeath.Min, m_DropMoneyOnDeath.Max + 1);

    [SerializeField] IntValue m_DropMoneyOnDeath;

    [NonSerialized] public IdentifierClass ID;

    public event Action<GameObject> OnDisableEvent;

    public bool BlockMotoFall;
    public bool BlockSeat;
    public bool BlockHowTarget;
    public bool BlockEnterToGarage;

    [NonSerialized] public Vector3 SizeVeh;

    public Vector3 CameraPosition;

    public abstract Transform GetEntrance(Transform targ);
    public abstract bool TryGetEntrance(Transform targ, out Transform outEnter);
    public abstract void SetIgnoreCollider(Collider cld, bool ignore = true);
    public abstract bool ExitPass(GameObject passenger, MotoVisualRemove mvr = MotoVisualRemove.Force, bool force = false);
    protected abstract bool ExitPassenger(GameObject passenger, MotoVisualRemove mvr, int door = 0, bool force = false);
    protected abstract bool GetExit(ref int door, out Vector3 pos, bool force);
    public abstract void KickAllPassengers(bool toPoolPassengers = false, bool crash = false);
    protected virtual void Disable() { }

    /// <summary>
    /// The subclass Disable hook runs before OnDisableEvent, so listeners fire after the vehicle's
    /// own cleanup.
    /// </summary>
    private void OnDisable()
    {
        Disable();
        OnDisableEvent?.Invoke(gameObject);
    }

    [HideInInspector]
    public Material ModelMaterial;


    [ContextMenu("DebugPassCount")]
    void DebugPassCount() => Debug.LogError($"Passengers.Count={m_Passengers.Count} QueuePassengers.Count={QueuePassengers.Count}");

    /// <summary>
    /// Seat indices in this list must stay below GroundVehDetails.Seats, because AddPassenger uses
    /// them to index a bool array of that size.
    /// </summary>
    protected List<PassengerInfo> m_Passengers;
    /// <summary>
    /// Entries here keep the seat 0 they were created with until ReplacePassengers assigns real
    /// seats.
    /// </summary>
    protected List<PassengerInfo> QueuePassengers;
    protected VehicleInfo thisVehInfo;

    [HideInInspector]
    public IPassengersLand interfacePass;

    public bool needReturnAI;

    public event Action<GameObject, GameObject> AddPassengerEvent;

    void addPass(GameObject go)
    {
        AddPassengerEvent?.Invoke(go, gameObject);
    }
    public event Action<GameObject, GameObject> RemovePassengerEvent;
    protected void removePass(GameObject go)
    {
        RemovePassengerEvent?.Invoke(go, gameObject);
    }

    /// <summary>
    /// false, если такой пассажир уже присутствует
    /// </summary>
    /// <param name="force">Смещать ли пассажира в кресло, иначе ждать конца анимации</param>
    public virtual bool AddPassenger(GameObject pass, TypeOfPassengers type = TypeOfPassengers.NoMatter, bool force = false)
    {
        // Only the main roster is searched, so a character that is already queued is not rejected
        // here.
        int findIndex = m_Passengers.FindIndex((obj) => obj.CharInfo.GO == pass);
        if (findIndex != -1)
            return false;

        // Requires a GroundVehDetails on the same object; its Seats count sizes the occupancy
        // array below.
        var grv = GetComponent<GroundVehDetails>();
        int seats = grv.Seats;
        // The player is let through even when every seat is taken.
        if (m_Passengers.Count >= seats && !pass.IsPlayer())
            return false;

        CharacterInfo ci = pass.GetComponent<CharacterInfo>();
        var pi = new PassengerInfo(ci, 0, false);
        if (NeedDrop(ci) && !force)//если есть нелегал в месте водителя и этот кто то не игрок
        {
            QueuePassengers.Add(pi);
        }
        else
        {
            // With an empty roster the seat stays 0 for every type, so even a Passenger-type
            // request takes seat 0.
            if (m_Passengers.Count > 0)
            {
                // Example: with 4 seats and passengers on seats 0 and 2, occupied is [true, false,
                // true, false].
                bool[] occupied = new bool[seats];
                for (int i = m_Passengers.Count - 1; i >= 0; i--)
                {
                    occupied[m_Passengers[i].Seat] = true;
                }
                int startSeek = 0;
                switch (type)
                {
                    case TypeOfPassengers.Driver:
                        if (!occupied[0])
                            pi.Seat = 0;
                        else
                            return false;
                        break;
                    case TypeOfPassengers.Passenger:
                        startSeek = 1;
                        break;
                    default:
                        startSeek = 0;
                        break;
                }

                // Takes the first free seat at or after startSeek; in the example above a default
                // request gets seat 1. If no seat is free, pi.Seat keeps its value.
                for (int i = startSeek; i < occupied.Length; i++)
                {
                    if (!occupied[i])
                    {
                        pi.Seat = i;
                        break;
                    }
                }
                // A Passenger request that finds no free seat from 1 upward still has Seat 0, so
                // it is refused instead of being given the driver seat.
                if (type == TypeOfPassengers.Passenger && pi.Seat == 0)
                    return false;
            }
            m_Passengers.Add(pi);
        }

        // Forced entry seats the character right away; on a motorbike the seating visual is forced
        // as well.
        if (force)
        {
            if (thisVehInfo.IsMoto())
                ci.VehicleControl.VisualSeatOnMoto(thisVehInfo, pi.Seat, true);

            AddPassengerAfterAnimation(ci);
        }
        else
        {
            // Without force, a motorbike only starts the seating visual and
            // AddPassengerAfterAnimation is not called here. For other vehicles, if anyone is
            // queued, every passenger is kicked before the new one is seated.
            if (thisVehInfo.IsMoto())
                ci.VehicleControl.VisualSeatOnMoto(thisVehInfo, pi.Seat);
            else
            {
                if (IsAnyInQueue())
                    grv.KickAllPassengers(false, false);

                AddPassengerAfterAnimation(ci);
            }
        }

        if (pass.IsPlayer() && thisVehInfo.IsCar())
        {
            MonoSingleton<UIGamePanel>.I.CarUI(true);
            MonoSingleton<PlayerController>.I.VehicleControl.VehicleIconSetActive(true);
        }
        return true;
    }
    /// <summary>
    /// Walks backwards and skips null entries and entries without a CharacterInfo. Only player
    /// passengers are killed and knocked into a back fall; then everyone is kicked with
    /// toPoolPassengers set.
    /// </summary>
    protected void KillAllPassengers(DeathArgs args)
    {
        for (int i = m_Passengers.Count - 1; i >= 0; i--)
        {
            if (m_Passengers[i] == null) continue;

            CharacterInfo foundCi = m_Passengers[i].CharInfo;
            if (foundCi == null) continue;

            // The killer is the damage owner's GameObj, or null when the damage has no owner.
            GameObject attackerGO = args.Damage.Owner != null ? args.Damage.Owner.GameObj : null;
            if (foundCi.IsPlayer)
            {
                foundCi.LifeControl.Kill(attackerGO);
                foundCi.MoveControl.SetFallState(CharacterFallState.FallBack);
            }
        }
        KickAllPassengers(true);
    }

    public bool PassengersExist { get => m_Passengers.Count > 0 || QueuePassengers.Count > 0; }
    public bool IsAnyInQueue() => QueuePassengers.Count > 0;
    /// <summary>
    /// Empties the queue into the main roster. The last queued player found goes in first and keeps
    /// its stored seat. The rest, taken from the end of the queue, get consecutive seats from 1, or
    /// from 0 when no player was queued. Example: the queue [npcA, player, npcB] adds player, then
    /// npcB on seat 1, then npcA on seat 2.
    /// </summary>
    public void ReplacePassengers()
    {
        PassengerInfo playerP = null;
        for (int i = QueuePassengers.Count - 1; i >= 0; i--)
        {
            if (QueuePassengers[i].CharInfo.IsPlayer)
            {
                playerP = QueuePassengers[i];
                break;
            }
        }
        int addSeat = 0;
        if (playerP != null)
        {
            m_Passengers.Add(playerP);
            addSeat++;
        }
        for (int i = QueuePassengers.Count - 1; i >= 0; i--)
        {
            if (QueuePassengers[i].CharInfo.IsPlayer)
            {
                QueuePassengers.RemoveAt(i);
            }
            else
            {
                playerP = QueuePassengers[i];
                playerP.Seat = addSeat;
                addSeat++;
                m_Passengers.Add(playerP);
                QueuePassengers.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// Matches by GameObject and ignores characters missing from m_Passengers, such as queued ones.
    /// Otherwise it flags the character as inside, links it to this VehicleInfo, reports its seat
    /// to interfacePass and raises AddPassengerEvent.
    /// </summary>
    public virtual void AddPassengerAfterAnimation(CharacterInfo pass)
    {
        int find = m_Passengers.FindIndex((obj) => obj.CharInfo.GO == pass.GO);
        if (find == -1) return;

        m_Passengers[find].InVeh = true;
        pass.VehicleControl.CharInVehicle = true;
        pass.VehicleControl.SetCurrentVehicle(GetComponent<VehicleInfo>());
        // The first boarder consumes needReturnAI: a player just clears it, while anyone else
        // clears it and schedules returnAI for 4 seconds later.
        if (needReturnAI && pass.IsPlayer)
            needReturnAI = false;

        if (needReturnAI && !pass.IsPlayer)
        {
            needReturnAI = false;
            StartCoroutine(returnAI(4f));
        }
        interfacePass.PassengersLand(pass, thisVehInfo, m_Passengers[find].Seat);
        addPass(pass.GO);
    }
    /// <summary>
    /// After the delay, re-enables the GroundVehicle's AI and navigation and resets its path; a
    /// vehicle without a GroundVehicle is left as it is.
    /// </summary>
    IEnumerator returnAI(float time)
    {
        yield return new WaitForSeconds(time);
        var gVeh = thisVehInfo.GO.GetComponent<GroundVehicle>();
        if (gVeh != null)
        {
            gVeh.AI.enabled = true;
            gVeh.Navigation.enabled = true;
            gVeh.AI.ResetPath();
        }
    }
    /// <summary>
    /// false если такого пассажира не было в маршрутке при попытке его высадить
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public bool RemovePassenger(CharacterInfo pass, Vector3 pos, MotoVisualRemove mvr = MotoVisualRemove.Force)
    {
        // A character missing from the roster is still flagged as outside and detached, but it is
        // placed at its own current position instead of pos, and the call returns false.
        if (pass == null) return false;

        int find = -1;
        for (int i = m_Passengers.Count - 1; i >= 0; i--)
        {
            if (m_Passengers[i].CharInfo == pass)
            {
                find = i; break;
            }
        }
        pass.VehicleControl.CharInVehicle = false;

        // Detaches TF when it is set, and the component's own transform otherwise.
        Transform newParent = pass.TF == null ? pass.transform : pass.TF;
        newParent.SetParent(null);
        if (find != -1)
        {
            m_Passengers.RemoveAt(find);
            LogicRemovePassenger(pass, pos, mvr);
            return true;
        }
        else
        {
            LogicRemovePassenger(pass, newParent.position, mvr);
            return false;
        }
    }
    public bool RemovePassenger(GameObject pass, Vector3 pos, MotoVisualRemove mvr = MotoVisualRemove.Force)
    {
        if (pass == null) return false;

        // A missing CharacterInfo reaches the overload above as null, which returns false.
        CharacterInfo ci = pass.GetComponent<CharacterInfo>();
        return RemovePassenger(ci, pos, mvr);
    }
    /// <summary>
    /// Entries whose CharInfo compares equal to null, including destroyed components under Unity's
    /// null check, are removed during the search, so the roster can shrink as a side effect.
    /// </summary>
    protected bool TryGetPassenger(GameObject passenger, out PassengerInfo passInfo)
    {
        for (int i = m_Passengers.Count - 1; i >= 0; i--)
        {
            if (m_Passengers[i].CharInfo == null)
                m_Passengers.RemoveAt(i);
            else if (m_Passengers[i].CharInfo.gameObject == passenger)
            {
                passInfo = m_Passengers[i];
                return true;
            }
        }
        passInfo = null;
        return false;
    }

    /// <summary>
    /// 0 returns the main roster and any other value returns the queue; both are the live lists
    /// that this class mutates.
    /// </summary>
    public List<PassengerInfo> GetPass(int i)
    {
        return (i == 0) ? m_Passengers : QueuePassengers;
    }
    /// <summary>
    /// удалить из маршрутки и добавить во внешний мир
    /// </summary>
    private void LogicRemovePassenger(CharacterInfo pass, Vector3 pos, MotoVisualRemove mvr)
    {
        // The exit height is replaced with the vehicle's own height, so only the x and z of pos
        // are used.
        pos.y = thisVehInfo.TF.position.y;
        pass.VehicleControl.VehicleForceOut(pos , TransUtil.RotZero);
        interfacePass.PassengersOut(pass, thisVehInfo);

    }
    /// <summary>
    /// проверяет, является ли пассажиром
    /// </summary>
    /// <param name="passenger"></param>
    /// <returns>true если наход в основной маршрутке</returns>
    public bool IsPassenger(GameObject passenger)
    {
        int find = m_Passengers.FindIndex((obj) => obj.CharInfo.GO == passenger);

        return (find == -1) ? false : true;
    }
    public bool PlayerIsPassenger()
    {
        int find = m_Passengers.FindIndex((obj) => obj.CharInfo.IsPlayer);
        return (find == -1) ? false : true;
    }
    /// <summary>
    /// Counts only entries with InVeh set, unlike PassengersExist, which also counts queued and
    /// still-boarding characters.
    /// </summary>
    public bool IsAnyPassenger()
    {
        for (int i = m_Passengers.Count - 1; i >= 0; i--)
        {
            if (m_Passengers[i].InVeh)
                return true;
        }
        return false;
    }
    /// <summary>
    /// True when any non-player holds seat 0; AddPassenger then queues newcomers unless force is
    /// set.
    /// </summary>
    public bool NeedDrop(CharacterInfo ci)
    {
        for (int i = m_Passengers.Count - 1; i >= 0; i--)
        {
            if (m_Passengers[i].Seat == 0 && !m_Passengers[i].CharInfo.IsPlayer)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Affects only the rider in seat 0 and takes the vehicle's GroundVehDetails as MotoDetails,
    /// whose IKPointLeg becomes the left foot's IK target.
    /// </summary>
    public void SetLegOnGround(bool toGround)
    {
        if (m_Passengers.Count > 0)
        {
            int find = m_Passengers.FindIndex((obj) => obj.Seat == 0);
            if (find < 0) return;
            MotoDetails moto = thisVehInfo.GO.GetComponent<GroundVehDetails>() as MotoDetails;
            var ik = m_Passengers[find].CharInfo.IK;
            ik.Local.leftFoot.DirectionIK = toGround;
            ik.Local.leftFoot.SetPosAndRot(moto.IKPointLeg, true, 0.7f, 1f);
        }

    }
    public GameObject GetDriver()
    {
        // Returns null when nobody occupies seat 0.
        var pass = m_Passengers.Find((obj) => obj.Seat == 0);
        return pass == null ? null : pass.CharInfo.GO;
    }
    /// <summary>
    /// Only an occupant of seat 0 counts: its traffic navigation and AI are turned off and true is
    /// returned, while the character stays on the roster.
    /// </summary>
    public bool KillTheDriver(GameObject pass)
    {
        int find = m_Passengers.FindIndex((obj) => obj.CharInfo.GO == pass);
        if (find == -1) return false;

        if (m_Passengers[find].Seat == 0)
        {
            GetComponent<TSNavigation>().enabled = false;
            GetComponent<TSTrafficAI>().TurnOff();
            return true;
        }
        return false;
    }
}
