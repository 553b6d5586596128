/*
 * Base MonoBehaviour for an aircraft. It takes control channel values through IReceiver, scales
 * them by per-channel sensitivities, and publishes telemetry through ITransmitter on each physics
 * step. The Unity lifecycle messages are kept private. Each one does the shared setup (Rigidbody
 * lookup, resizing the sensitivity array, altimeter init, centre-of-mass refresh) and then calls a
 * protected virtual hook such as OnAwake, Enable, ManualFixedUpdate or ManualUpdate, which
 * subclasses override. Whenever UpdateInfo is called, the channel input is replaced as a whole. It
 * is read back through Roll, Pitch, Gas and Yav.
 */
using System;
using UnityEngine;

namespace Air
{
    /// <summary>
    /// Это базовый класс, чтобы создать свой самолет. Позволяет хранить основную логику связанную с состоянием самолета.
    /// </summary>
    public class AircraftBase : MonoBehaviour, IReceiver<ChannelsInfo>, ITransmitter<TelemetryInfo>
    {
        /// <summary>
        /// Номер канала управления (индекс в sens и Channels)
        /// </summary>
        public enum ChannelNums
        {
            /// <summary>
            /// The values map to indices 0 to 3, the same ones Roll, Pitch, Gas and Yav read from
            /// Channels and sens.
            /// </summary>
            Roll,
            Pitch,
            Gas,
            Yav
        }

        #region SerializeFields
        
        [SerializeField] private AirControlType m_ControlType;
        [SerializeField] private Rigidbody m_Rb;
        [SerializeField] private Transform m_COM;
        [SerializeField] private ChannelsInfo m_Input;
        /// <summary>
        /// Awake pads or trims this array to exactly four entries, filling missing ones with 1, so
        /// the channel properties can index 0 to 3 safely.
        /// </summary>
        [SerializeField, Range(0, 1), Tooltip("[0]-крен; [1]-тангаж; [2]-газ; [3]-рыскание")] protected float[] sens;
        #endregion
        

        #region Getter

        public AirControlType ControlType => m_ControlType;

        protected Rigidbody Rb => m_Rb;
        
        /// <summary>
        /// Точка центра масс, имеет приоритет над m_Rb.centerOfMass
        /// </summary>
        protected Transform COM => m_COM;

        /// <summary>
        /// The altimeter is created with the object and initialised in Awake with this transform;
        /// FixedUpdate reads Height and Altitude from it for telemetry.
        /// </summary>
        protected Altimeter Alt => m_Altimeter;
        #endregion

        #region FrequentUsedMethods

        /// <summary>
        /// Leaves the Rigidbody's centre of mass unchanged when either reference is unassigned.
        /// localPosition is parent-relative while centerOfMass is Rigidbody-local, so the two match
        /// when COM is a direct child of the Rigidbody's object.
        /// </summary>
        protected void RefreshCom()
        {
            if (m_Rb != null && m_COM != null)
            {
                m_Rb.centerOfMass = m_COM.localPosition;
            }
        }

        /// <summary>
        /// OnEnable calls the other overload, so a point set here is replaced on the next enable
        /// whenever COM is assigned.
        /// </summary>
        protected void RefreshCom(Vector3 localPosition)
        {
            m_Rb.centerOfMass = localPosition;
        }

        /// <summary>
        /// Возвращает положение клавишь.
        /// Те клавиши которым не атрибутировали ось входа всегда возвращают 0.
        /// Данные положений клавишь нормируются от -1 до 1.
        /// </summary>
        protected ChannelsInfo Channels => m_Input;

        private Altimeter m_Altimeter = new Altimeter();
        
        /// <summary>
        /// Setting enabled makes Unity run OnEnable or OnDisable only when the value changes; the
        /// OnActive/OnDeactive hook and its event run on every call, even if the state was already
        /// the same.
        /// </summary>
        public void SetActive(bool state)
        {
            enabled = state;
            if (state)
            {
                OnActive();
                OnActiveEvent?.Invoke(this);
            }
            else
            {
                OnDeactive();
                OnDeactiveEvent?.Invoke(this);
            }
        }

        public event Action<AircraftBase> OnActiveEvent;
        
        protected virtual void OnActive()
        {
        }

        protected virtual void OnDeactive()
        {
        }

        #endregion

        #region Channels
        /// <summary>
        /// Each axis is the raw channel value (-1 to 1, or 0 if the channel is absent) times its
        /// sensitivity; a pitch input of 0.5 with sens[1] = 0.4 gives 0.2.
        /// </summary>
        protected float Roll => Channels[0] * sens[0];
        protected float Pitch => Channels[1] * sens[1];
        protected float Gas => Channels[2] * sens[2];
        protected float Yav => Channels[3] * sens[3];
        #endregion

        #region Events

        /// <summary>
        /// Reused between physics steps; all five fields are overwritten before each publish.
        /// </summary>
        private TelemetryInfo m_Telemetry;

        /// <summary>
        /// Explicit implementation, so channel input can be pushed only through an IReceiver
        /// reference, for example by an InfoBinder.
        /// </summary>
        void IReceiver<ChannelsInfo>.UpdateInfo(ChannelsInfo info)
        {
            ChannelsUpdate(info);
        }

        private void ChannelsUpdate(ChannelsInfo channels)
        {
            // The struct is copied, but its channels array is a reference, so the array stays
            // shared with whoever built the ChannelsInfo.
            m_Input = channels;
        }
        #endregion


        #region UnityStartups
        /// <summary>
        /// Runs in the editor on inspector changes and always overwrites m_Rb with this object's
        /// own Rigidbody, replacing any reference set by hand.
        /// </summary>
        private void OnValidate()
        {
            m_Rb = GetComponent<Rigidbody>();
            Validate();
        }

        private void Awake()
        {
            if (m_Rb == null)
            {
                m_Rb = GetComponent<Rigidbody>();
            }

            // Example: an inspector array {0.5, 0.8} becomes {0.5, 0.8, 1, 1}, and a six-element
            // array keeps only its first four values.
            if (sens.Length != 4)
            {
                sens = new float[]
                {
                    sens.Length > 0 ? sens[0] : 1f,
                    sens.Length > 1 ? sens[1] : 1f,
                    sens.Length > 2 ? sens[2] : 1f,
                    sens.Length > 3 ? sens[3] : 1f
                };
            }
            
            // Initialised before OnAwake so that subclass hooks can already read Alt.
            m_Altimeter.Init(transform);
            
            OnAwake();
        }

        private void OnEnable()
        {
            // Refreshes the centre of mass before the Enable hook, so subclass code sees the
            // updated value; on the first enable this runs after Awake.
            RefreshCom();
            Enable();
        }

        private void Start()
        {
            OnStart();
        }

        private void FixedUpdate()
        {
            // Telemetry is gathered only while a listener is attached. It is sent before
            // ManualFixedUpdate, so it reflects the Rigidbody state before this step's subclass
            // forces.
            if (m_OnInfoUpdate != null)
            {
                m_Telemetry.Position = Rb.position;
                m_Telemetry.Rotation = Rb.rotation;
                m_Telemetry.Velocity = Rb.velocity;
                m_Telemetry.Height = Alt.Height;
                m_Telemetry.Altitude = Alt.Altitude;
                m_OnInfoUpdate(m_Telemetry);
            }
            // Subclasses receive TimeManager's fixed delta as deltaTime instead of reading Time
            // themselves.
            ManualFixedUpdate(TimeManager.TimeFixedDeltaTime);
        }

        private void Update()
        {
            ManualUpdate(TimeManager.TimeDeltaTime);
        }

        private void OnDisable()
        {
            Disable();
        }

        private void OnDestroy()
        {
            Destroy();
        }
        #endregion
        

        #region VirtualMethods
        protected virtual void Validate()
        {
            
        }

        protected virtual void OnAwake()
        {
            
        }

        protected virtual void Enable()
        {
            
        }

        protected virtual void OnStart()
        {
            
        }

        protected virtual void ManualFixedUpdate(float deltaTime)
        {
        
        }

        protected virtual void ManualUpdate(float deltaTime)
        {
            
        }

        protected virtual void Disable()
        {
            
        }

        protected virtual void Destroy()
        {
            
        }
        #endregion
        

        #region ITransmitter
        /// <summary>
        /// The accessors forward to a private event, so listeners attach only through an
        /// ITransmitter reference, and FixedUpdate can test the backing delegate for null.
        /// </summary>
        event Action<TelemetryInfo> ITransmitter<TelemetryInfo>.OnInfoUpdate
        {
            add => m_OnInfoUpdate += value;
            remove => m_OnInfoUpdate -= value;
        }

        private event Action<TelemetryInfo> m_OnInfoUpdate;

        public event Action<AircraftBase> OnDeactiveEvent;
        #endregion
        
    }


    
    /// <summary>
    /// The indexer returns 0 for a null array or an out-of-range index; with a two-element array,
    /// channels 2 and 3 read 0, so Gas and Yav stay 0.
    /// </summary>
    [Serializable]
    public struct ChannelsInfo
    {
        [Range(-1f, 1f)] public float[] channels;

        public float this[int k]
        {
            get { return (channels != null && k > -1 && k < channels.Length) ? channels[k] : 0; }
        }
    }
}
