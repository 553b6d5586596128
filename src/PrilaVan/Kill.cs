/*
 * Defines waypoint tasks on top of SimpleWaypoint, most paired with an IData payload type that
 * callers pass to Check. Each Check first evaluates FailedCondition and, if it is true, calls
 * Failed and stops. Most then ignore payloads of the wrong type, and all require Condition plus
 * their own test (distance, box footprint, vehicle identity, death) before calling Acivate.
 * InitConditions must run, here always in Awake, before any Check, because it builds both
 * conditions from FuncEvent and attaches the handlers that fire the activation UnityEvents.
 * FuncEvent turns a method named in the inspector into a Func<bool> by reflection, and the spawner
 * variants defer target setup until an object is spawned.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan {
    public class ChasePlayer : ChaseTarget {
        /// <summary>
        /// Start runs after every Awake, so the target is assigned after InitConditions; it reads
        /// PlayerController.I, which must exist by then.
        /// </summary>
        private void Start() {
            SetTarget(PlayerController.I.PlayerTarget.transform);
        }
    }

    public class ChaseTargetData : IData {
        private Transform m_Target;
        public ChaseTargetData(Transform target) {
            m_Target = target;
        }
        public Transform Position() {
            return m_Target;
        }
    }

    public class ChaseTarget : SimpleWaypoint {
        [SerializeField]
        private Transform m_Target;
        
        private void Awake() {
            InitConditions();
        }
        public override void SetTarget(Transform target) {
            m_Target = target;
        }
        /// <summary>
        /// Any ChaseTargetData payload activates the task when Condition holds; the payload's
        /// transform is not compared with m_Target.
        /// </summary>
        public override void Check(IData data) {
            if (FailedCondition()) { Failed(); return; }
            ChaseTargetData _data = data as ChaseTargetData;
            if (_data == null) return;

            if (Condition()) {
                Acivate();
            }
        }

        public override Transform Target() {
            return m_Target;
        }
    }

    

    public class DeliverCargoData : IData {
        private Vector3 m_Position;

        public DeliverCargoData(Vector3 position) {
            m_Position = position;
        }

        public Vector3 Position() {
            return m_Position;
        }
    }

    public class DeliverCargo : SimpleWaypoint {
        [SerializeField]
        private Transform m_Target;
        private Vector3 m_TargetPosition;
        private Transform m_Me;

        [SerializeField, Tooltip("Radius Waypoint")]
        private float m_Radius = 2f;
        /// <summary>
        /// Overwritten in Awake from m_Radius; squared distances avoid a square root. Radius 2
        /// gives 4, so a point 1.5 away (2.25) activates and one 2.5 away (6.25) does not.
        /// </summary>
        private float m_SqrRadius = 2f;

        private void Awake() {
            m_Me = transform;
            // The check point is captured once in Awake, so moving this object afterwards does not
            // move the zone.
            m_TargetPosition = m_Me.position;

            m_SqrRadius = m_Radius * m_Radius;
            InitConditions();
        }

        public override void Check(IData data) {
            if (FailedCondition()) { Failed(); return; }
            DeliverCargoData _data = data as DeliverCargoData;
            if (_data == null) return;

            if (Condition()) {
                if (Vector3.SqrMagnitude(_data.Position() - m_TargetPosition) <= m_SqrRadius) {
                    Acivate();
                }
            }
        }

        public override Transform Target() {
            return m_Me;
        }
    }

    public class DestinationData : IData {
        public Vector3 m_Position;

        public DestinationData() {
            m_Position = Vector3.zero;
        }

        public DestinationData(Vector3 position) {
            m_Position = position;
        }

        public DestinationData Set(Vector3 position) {
            m_Position = position;
            return this;
        }
    }

    public class Destination : SimpleWaypoint {
        [SerializeField, Tooltip("Radius Waypoint")]
        private float m_Radius = 2f;
        [SerializeField]
        private Transform m_Target;

        private float m_SqrRadius;

        private Transform m_Me;
        private Vector3 m_TargetPosition;

        private Transform m_TF;
        private bool dynamicTarget;

        protected void Awake() {
            m_TF = transform;

            // Uses the assigned m_Target if there is one, otherwise this transform; only a
            // separate target is followed on every Check.
            m_Me = m_Target == null ? m_TF : m_Target;
            dynamicTarget = m_Target != null;

            m_TargetPosition = m_Me.position;
            // A negative radius means no limit: float.MaxValue makes any reported position match.
            // Radius 3 gives 9.
            m_SqrRadius = m_Radius<0 ? float.MaxValue : m_Radius * m_Radius;
            InitConditions();
        }

        public override void Check(IData data) {
            if (FailedCondition()) { Failed(); return; }
            DestinationData _data = data as DestinationData;
            if (_data == null) return;

            // Unity's null comparison is true once the tracked target is destroyed; the task then
            // falls back to its own transform, which was last moved onto the target, so the zone
            // stays where the target was.
            if(m_Me==null) {
                m_Me = m_TF;
                dynamicTarget = false;
            }

            if (dynamicTarget) {
                m_TargetPosition = m_Me.position;
                // Keeps this waypoint object placed on the tracked target so it moves together
                // with it.
                m_TF.position = m_TargetPosition;
            }

            if (Condition()) {
                if (Vector3.SqrMagnitude(_data.m_Position - m_TargetPosition) <= m_SqrRadius) {
                    Acivate();
                }
            }
        }

        public override Transform Target() {
            return m_Me;
        }
    }

    public class DestinationCubic : SimpleWaypoint {
        [TooltipAttribute("IsTriggerPlease"), SerializeField]
        private BoxCollider col;
        private Transform m_Me;

        private void Reset() {
            // Reset runs in the editor when the component is added or reset, filling col from
            // children, inactive ones included.
            col = GetComponentInChildren<BoxCollider>(true);
        }

        private void Awake() {
            m_Me = transform;
            InitConditions();
        }

        public override void Check(IData data) {
            if (FailedCondition()) { Failed(); return; }
            DestinationData _data = data as DestinationData;
            if (_data == null) return;

            if (Condition()) {
                // Only x and z are tested against the collider's world-space bounds, so height is
                // ignored. With bounds x 0..4 and z 0..4, the point (2, 100, 3) activates.
                if (_data.m_Position.x >= col.bounds.min.x && _data.m_Position.z >= col.bounds.min.z
                    && _data.m_Position.x <= col.bounds.max.x && _data.m_Position.z <= col.bounds.max.z) {
                    Acivate();
                }
            }
        }

        public override Transform Target() {
            return m_Me;
        }
    }

    class DestinationTriggerZoneData : IData {
        public GameObject m_Target;

        public DestinationTriggerZoneData() {
        }

        public DestinationTriggerZoneData(GameObject target) {
            m_Target = target;
        }

        public DestinationTriggerZoneData Set(GameObject target) {
            m_Target = target;
            return this;
        }
    }

    public class DestinationTriggerZone : SimpleWaypoint {
        [SerializeField]
        private TriggerZone m_Zone;
        private DestinationTriggerZoneData m_Data;
        private Transform m_Me;
        [SerializeField]
        private bool IsTargetTriggerZone = true;

        private void Awake() {
            // Falls back to the first TriggerZone among the children. IsTargetTriggerZone decides
            // whether Target() reports the zone's transform or this one.
            if (m_Zone == null) m_Zone = GetComponentInChildren<TriggerZone>(true);
            if (IsTargetTriggerZone) {
                m_Me = m_Zone.transform;
            }
            else {
                m_Me = transform;
            }

            // One payload instance is reused for every zone entry; Check only tests its type, so
            // m_Target is left unset.
            m_Data = new DestinationTriggerZoneData();
            InitConditions();
        }

        /// <summary>
        /// OnEnable runs after Awake, so m_Zone is resolved; subscribing here and unsubscribing in
        /// OnDisable limits zone entries to while the component is enabled.
        /// </summary>
        void OnEnable() {
            m_Zone.Enter += M_Zone_Enter;
        }
        void OnDisable() {
            m_Zone.Enter -= M_Zone_Enter;
        }

        private void M_Zone_Enter() {
            Check(m_Data);
        }

        public override void Check(IData data) {
            if (FailedCondition()) { Failed(); return; }
            DestinationTriggerZoneData _data = data as DestinationTriggerZoneData;
            if (_data == null) return;

            if (Condition()) {
                Acivate();
            }
        }

        public override Transform Target() {
            return m_Me;
        }
    }

    public class GetInData : IData {
        VehicleInfo m_Veh;

        public GetInData(VehicleInfo veh) {
            SetVeh(veh);
        }

        public void SetVeh(VehicleInfo veh) {
            m_Veh = veh;
        }
        public VehicleInfo Veh() {
            return m_Veh;
        }
    }

    public class GetIn : SimpleWaypoint {
        [SerializeField]
        private VehicleInfo m_Target;

        /// <summary>
        /// InitConditions runs before OnAwake, so subclasses setting their target in OnAwake
        /// already have conditions built.
        /// </summary>
        protected void Awake() {
            InitConditions();
            OnAwake();
        }

        protected virtual void OnAwake() { }

        public override void Check(IData data) {
            if (FailedCondition()) { Failed(); return; }
            GetInData _data = data as GetInData;
            if (_data == null) return;

            if (Condition()) {
                if (_data.Veh() == m_Target) {
                    Acivate();
                }
            }
        }

        public override Transform Target() {
            return m_Target.transform;
        }

        public void SetTarget(VehicleInfo veh) {
            m_Target = veh;
        }
    }

    public class GetOutData : IData {
        private VehicleInfo m_Car;

        public GetOutData(VehicleInfo car) {
            m_Car = car;
        }

        public VehicleInfo Car() {
            return m_Car;
        }
    }

    public class GetOut : SimpleWaypoint {
        [SerializeField]
        private VehicleInfo m_Target;

        private void Awake() {
            InitConditions();
        }

        public override void Check(IData data) {
            if (FailedCondition()) { Failed(); return; }
            GetOutData _data = data as GetOutData;
            if (_data == null) return;

            if (Condition()) {
                // && binds tighter than ||. With a target set, the exact vehicle must be reported;
                // with none, any non-null vehicle activates.
                if (m_Target != null && _data.Car() == m_Target
                    ||
                    m_Target == null && _data.Car() != null) {
                    Acivate();
                }
            }
        }

        public override Transform Target() {
            if (m_Target != null) return m_Target.transform;
            return null;
        }

        /// <summary>
        /// A transform without a VehicleInfo leaves the current target unchanged.
        /// </summary>
        public override void SetTarget(Transform target) {
            VehicleInfo _t = target.GetComponent<VehicleInfo>();
            if (_t != null) SetTarget(_t);
        }

        public void SetTarget(VehicleInfo car) {
            m_Target = car;
        }
    }

    public class Kill : SimpleWaypoint {
        [SerializeField]
        private Transform m_Target;

        protected ILife m_Lifer;

        private void Awake() {
            InitConditions();
        }

        /// <summary>
        /// InitTarget is deferred to Start and is virtual so subclasses can resolve the target
        /// differently; Check reads m_Lifer.
        /// </summary>
        private void Start() {
            InitTarget();
        }

        protected virtual void InitTarget() {
            m_Lifer = m_Target.GetComponent<ILife>();
        }

        public override void SetTarget(Transform target) {
            m_Target = target;
        }

        /// <summary>
        /// The payload is ignored; the task activates once the target's ILife reports Lived as
        /// false.
        /// </summary>
        public override void Check(IData data) {
            if (FailedCondition()) { Failed(); return; }
            if (Condition()) {
                if (!m_Lifer.Lived) {
                    Acivate();
                }
            }
        }

        public override Transform Target() {
            return m_Target;
        }
    }

    public class MassiveKill : SimpleWaypoint {
        [SerializeField]
        private Transform m_Target;
        List<ILife> m_Lifers;

        private void Awake() {
            InitConditions();
        }

        private void Start() {
            InitTarget();
        }

        protected virtual void InitTarget() {
            // With no target set, this object's own hierarchy is scanned. Unity's list overload of
            // GetComponentsInChildren clears and refills m_Lifers, including inactive children and
            // the root itself; childCount is only a capacity hint.
            Transform _target = m_Target == null ? transform : m_Target;
            if (m_Lifers == null) {
                m_Lifers = new List<ILife>(_target.childCount);
            }

            _target.GetComponentsInChildren<ILife>(true, m_Lifers);
        }

        public override void SetTarget(Transform target) {
            m_Target = target;
        }

        public override Transform Target() {
            return m_Target;
        }

        public override void Check(IData data) {
            if (FailedCondition()) { Failed(); return; }
            if (Condition()) {
                // ANDs !Lived over every entry. With three lifers and one alive the result is
                // false; an empty list leaves it true, so the task activates at once.
                bool isDead = true;

                for (int i = m_Lifers.Count - 1; i >= 0; i--) {
                    isDead = isDead && !m_Lifers[i].Lived;
                }
            
                if (isDead) {
                        Acivate();
                    }
            }
        }
    }

    [System.Serializable]
    public class FuncEvent {
        [SerializeField]
        private GameObject Target;
        [SerializeField]
        private string Script;
        [SerializeField]
        private string Event;

        bool isInit;

        private System.Func<bool> Delegate;

        /// <summary>
        /// With no Target, returns a constant empty value (true for Condition, false for
        /// FailedCondition, as InitConditions passes). Otherwise it resolves the delegate once and
        /// reuses it on later calls.
        /// </summary>
        public System.Func<bool> GetFunc(bool empty) {
            System.Func<bool> rfunc;
            if (Target == null) {
                rfunc = () => empty;
            }
            else {
                if (!isInit) {
                    Init(empty);
                }
                rfunc = Delegate;
            }

            return rfunc;
        }

        bool Empty() {
            return true;
        }

        void Init(bool defaultValue) {
            if (Target == null) {
                isInit = true;
                return;
            }

            isInit = true;

            GameObject target = Target;
            // Script is resolved as a type name, and only the public instance methods declared on
            // that type itself are searched. The first method named Event is bound to the
            // component, and it must take no parameters and return bool for CreateDelegate to bind
            // it. If none matches, a constant default is used.
            System.Type t = System.Type.GetType(Script);
            Component c = target.GetComponent(t);

            System.Reflection.MethodInfo[] methods = t.GetMethods(
                System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.Instance);

            if (methods != null) {
                for (int i = 0; i < methods.Length; i++) {
                      if (methods[i].Name == Event) {
                        var del = (System.Func<bool>)System.Delegate.CreateDelegate(typeof(System.Func<bool>), c, methods[i]);
                        Delegate = del;
                        return;
                    }
                }
            }
            Delegate = () => defaultValue;

            return;
        }
    }

    public abstract class SimpleWaypoint : MonoBehaviour, IWaypointTask<System.Func<bool>> {
        public abstract Transform Target();
        public abstract void Check(IData data = null);

        /// <summary>
        /// OnDeactivation starts with an empty handler so invoking it always has a target.
        /// </summary>
        public event WaypointEvent OnActivation;
        public event WaypointEvent OnDeactivation = ()=> { };
        public event WaypointEvent OnFailed;

        [ShowDelegate("Condition", true, false)]
        
        public FuncEvent m_Condition;
        [ShowDelegate("ConditionFailed", true, false)]
        
        public FuncEvent m_ConditionFailed;

        public UnityEngine.Events.UnityEvent m_OnActivation, m_OnDeactivation;

        [SerializeField, Tooltip("Check Conditions timer")]
        protected float m_Timer;
        [SerializeField]
        private WaypointSpeed m_Speed = WaypointSpeed.Full;
        [SerializeField]
        private bool m_SpeedPriority;
        [SerializeField, Tooltip("Special tasks for returning from whole mission")]
        private bool m_ImportantTask;

        /// <summary>
        /// Make the activation and deactivation UnityEvents fire once. Activation can be re-armed
        /// through SetActivateToFalse; deactivation cannot.
        /// </summary>
        private bool m_IsActivated, m_IsDeactivated;


        public System.Func<bool> Condition { get; set; }
        public System.Func<bool> FailedCondition { get; set; }

        public virtual void SetTarget(Transform target) { }

        public virtual void Acivate() {
            OnActivation();
        }
        public virtual void Deactivate() {
            OnDeactivation();
        }
        public virtual void Failed() {
            OnFailed();
        }

        public float Timer() {
            return m_Timer;
        }

        public WaypointSpeed Speed() {
            return m_Speed;
        }

        public bool SpeedPiority() {
            return m_SpeedPriority;
        }

        /// <summary>
        /// Subclasses call this in Awake so the conditions and handlers exist before the first
        /// Check.
        /// </summary>
        protected virtual void InitConditions() {
            Condition = m_Condition.GetFunc(true);
            FailedCondition = m_ConditionFailed.GetFunc(false);

            OnActivation += () => {
                if (!m_IsActivated) {
                    m_IsActivated = true;
                    m_OnActivation.Invoke();
                }
            };

            OnDeactivation += () => {
                if (!m_IsDeactivated) {
                    m_IsDeactivated = true;
                    m_OnDeactivation.Invoke();
                }
            };
        }

        public bool IsActivated() {
            return m_IsActivated;
        }

        public bool IsImportant() {
            return m_ImportantTask;
        }

        public void SetActivateToFalse() {
            m_IsActivated = false;
        }
    }

    public sealed class GetInWithSpawner : GetIn {
        [SerializeField]
        private IObjectForWaypoint m_Spawner;

        /// <summary>
        /// If the spawner has nothing yet, waits for OnSpawn. The handler removes itself after the
        /// first non-null object, and OnDestroy removes it in case no spawn ever came.
        /// </summary>
        protected override void OnAwake() {
            GameObject target = m_Spawner.Get();
            if (target == null) {
                m_Spawner.OnSpawn += OnSpawn;
            }
            else {
                SetTarget(target.GetComponent<VehicleInfo>());
            }
        }

        private void OnSpawn(GameObject go) {
            if (go == null) return;
            m_Spawner.OnSpawn -= OnSpawn;
            SetTarget(go.GetComponent<VehicleInfo>());
        }

        private void OnDestroy() {
            m_Spawner.OnSpawn -= OnSpawn;
        }
    }

    /// <summary>
    /// Subscribes to EmptyDeath on the first ILifeEvents found in its children, fires its
    /// UnityEvent on that death, then unsubscribes so it fires once.
    /// </summary>
    public class KillEvent : MonoBehaviour {
        [SerializeField]
        private UnityEngine.Events.UnityEvent m_OnActivation;
        ILifeEvents m_Events;

        void Start() {
            m_Events = GetComponentInChildren<ILifeEvents>(true);
            InitEvents(true);
        }

        void OnDestroy() {
            InitEvents(false);
        }

        void InitEvents(bool state) {
            if (m_Events == null) return;

            // Removing before adding means repeated calls never leave a double subscription.
            m_Events.EmptyDeath -= OnDeath;

            if(state)
            m_Events.EmptyDeath += OnDeath;
        }

        private void OnDeath() {
            InitEvents(false);
            m_OnActivation.Invoke();
        }
    }

    public class KillWithSpawner : Kill {
        [SerializeField]
        private IObjectForWaypoint m_Spawner;

        /// <summary>
        /// An empty spawner defers setup to OnSpawn. base.InitTarget then reads the ILife from the
        /// spawned object's transform.
        /// </summary>
        protected override void InitTarget() {
            GameObject target = m_Spawner.Get();
            if (target == null) {
                m_Spawner.OnSpawn += OnSpawn;
                return;
            }
            SetTarget(target.transform);
            base.InitTarget();
        }

        private void OnSpawn(GameObject go) {
            if (go == null) return;
            m_Spawner.OnSpawn -= OnSpawn;
            SetTarget(go.transform);
            base.InitTarget();
        }

        private void OnDestroy() {
            m_Spawner.OnSpawn -= OnSpawn;
        }
    }

    public class TakeCargoData : IData {
        private Transform m_Target;

        public TakeCargoData(Transform target) {
            m_Target = target;
        }

        public Transform Target() {
            return m_Target;
        }
    }

    public class TakeCargo : SimpleWaypoint {
        [SerializeField]
        private Transform m_Target;

        private void Awake() {
            InitConditions();
        }

        public override void Check(IData data) {
            if (FailedCondition()) { Failed(); return; }
            TakeCargoData _data = data as TakeCargoData;
            if (_data == null) return;

            if (Condition()) {
                Acivate();
            }
        }
        public override Transform Target() {
            return m_Target;
        }
    }

    /// <summary>
    /// Activates on any Check, even with null data, whenever FailedCondition is false and Condition
    /// is true.
    /// </summary>
    public class Trigger : SimpleWaypoint {
        private Transform m_Me;

        private void Awake() {
            m_Me = transform;
           
            InitConditions();
        }

        public override void Check(IData data = null) {
            if (FailedCondition()) { Failed(); return; }

            if (Condition()) {
                Acivate();
            }
        }

        public override Transform Target() {
            return m_Me;
        }
    }

    /// <summary>
    /// Plain holder of mission state. ClearResult resets only Result to None, leaving the states,
    /// restart flag and ID as they are.
    /// </summary>
    public class WholeMissionInfo {
        public WholeState PrevState { get; set; }
        public WholeState State { get; set; }
        public WholeResult Result { get; set; }
        public bool IsAutoRestart { get; set; }
        public string ID { get; set; }

        public void ClearResult() {
            Result = WholeResult.None;
        }
    }
}
