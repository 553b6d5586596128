/*
 * Drives a four-wheel Unity car through its WheelColliders and handles the car's sounds, tyre dust
 * and collision dents. Input arrives through SetInput or SetInputParam. Each FixedUpdate reads the
 * wheel ground hits, applies steering, motor torque and brake torque, and derives the speed in
 * km/h, the engine RPM and the steering limit for that speed. Update runs the automatic gearbox,
 * poses the wheel meshes, drives the engine and skid sounds, applies repairs and switches the dust
 * particles. Unity calls Awake before OnEnable, and OnEnable relies on rb and comPos being set in
 * Awake; Start then creates the audio sources and particles and stores the original mesh vertices
 * that OnCollisionEnter deforms.
 */
using System;
using UnityEngine;
using VEHICLES.VisualEffects;

/// <summary>
///     Система передачи управления к контроллеру
/// </summary>
public class GtaStyleCarController : MonoBehaviour, ILinkToController<CarInputOutputData> {
    /// <summary>
    /// Source of the settings that Change copies. It is NonSerialized, so Unity does not keep it,
    /// and it stays null unless code assigns it.
    /// </summary>
    [NonSerialized] private GtaStyleCarController targ;

    /*CarControllers*/
    [SerializeField]
    private bool AIController;
 
    /* Car Config */
    [Header("Car Settings")]
    [SerializeField]
    private float accelarationBrake = 10f;
    [SerializeField]
    private float AutoAccelarationBrake = 6.0f;
    /// <summary>
    /// In this class it is only written by Reset1 and reported by GetOutput.
    /// </summary>
    [SerializeField] private bool CanControl = true;
    /// <summary>
    /// Awake converts its position into the car's local space. That point becomes the rigidbody
    /// centre of mass and the reference height for each wheel's force point; without it comPos
    /// stays at the local origin.
    /// </summary>
    [SerializeField] private Transform COM;

    /// <summary>
    /// Gates GearBox, the engine and skid sounds, the drive and brake logic in FixedUpdate, and the
    /// dust particles.
    /// </summary>
    [SerializeField] private bool engineRunning;
    /// <summary>
    /// Full steering applies below minspeedMaxSteerAngle km/h and highspeedsteerAngle applies above
    /// highspeedsteerAngleAtspeed; between the two speeds the angle is blended linearly. With the
    /// defaults at 55 km/h the result is 40 + (10 - 40) * 0.5 = 25 degrees.
    /// </summary>
    public float steerAngle = 40f;
    public float highspeedsteerAngle = 10.0f;
    public float highspeedsteerAngleAtspeed = (80f);
    public float minspeedMaxSteerAngle = 30;

    /* Engine Config Settings */
    [Header("Engine Settings")]
    [SerializeField]
    private float engineTorque = 3000;
    [SerializeField]
    private float maxEngineRPM = 7000;
    [SerializeField]
    private float MinEngineRPM = 1000;
    [SerializeField]
    private float maxspeed = (160f);
    [SerializeField]
    private float maxBackSpeed = (55f);
    /// <summary>
    /// Awake overwrites it with gearSpeed.Length.
    /// </summary>
    private int totalGears = 6;

    // время переключения передачи
    [Range(0.0f, 0.5f)]
    [SerializeField]
    private float gearShiftingDelay = .35f;
    /// <summary>
    /// Time ResetCar has seen the car tipped over while slow. Once past 3 seconds it starts sending
    /// damage.
    /// </summary>
    private float resetTime;

    /// <summary>
    /// highspeedsteerAngle - steerAngle, which is -30 with the defaults. It is computed once in
    /// Awake.
    /// </summary>
    [HideInInspector] private float deltaSteerAngle;

    [HideInInspector]
    private float mass;
    /// <summary>
    /// Computed at the end of FixedUpdate and applied to the front wheels at the start of the next
    /// one, so steering uses the previous step's speed.
    /// </summary>
    private float curSteerAngle;


    private Vector3 curRigVel;
    private float curMagnRigVel;

    private AnimationCurve curEngineCurve;
    /// <summary>
    /// Speed of the current gear in km/h. GearBox refreshes it only while no shift is pending, so
    /// during a shift the RPM ratio and the upshift check still use the old gear's value.
    /// </summary>
    private float curGearSpeed;

    // инпуты передощие управление
    private float gasInput;
    private float brakeInput;
    private float steerInput;

    [NonSerialized] public float handbrakeInput;



    /// <summary>
    /// Converts the averaged rpm times radius of the motor wheels into wheelRPMToSpeed.
    /// </summary>
    public const float RPMtoSpeed = 0.3809524f;
    private float EngineRPM;
    /// <summary>
    /// True when the car is almost motionless (below 0.01 m/s) while both steer and gas are
    /// nonzero. In that state Update does not move the wheel meshes.
    /// </summary>
    private bool sleepingRigid;
    /// <summary>
    /// km/h taken from the magnitude of the rigidbody velocity, so it is never negative; direction
    /// is tracked only by ReverseGear.
    /// </summary>
    private float Speed;

    /// <summary>
    /// Index into both gearSpeed and engineTorqueCurve, starting at 0 in OnEnable.
    /// </summary>
    private int currentGear;
    private bool changingGear;
    private bool ReverseGear;

    // время переключения передачи
    private float timeChangeGear;
    private float wheelRPMToSpeed;

    /* Engine Configuration */
    [SerializeField]
    private AnimationCurve[] engineTorqueCurve;
    [SerializeField]
    private float[] gearSpeed;

    /// <summary>
    /// Engine On gets louder as the throttle rises and Engine Off gets quieter, so the two looped
    /// clips crossfade.
    /// </summary>
    [Header("Audio Settings")]
    private AudioSource engineSoundOn;
    private AudioSource engineSoundOff;
    [SerializeField]
    private AudioClip engineClipOn;
    [SerializeField]
	private AudioClip engineClipOff;

    private AudioSource crashSound;
    private AudioSource brakeSound;
    [SerializeField]
    private AudioClip[] crashClips;
    [SerializeField]
    private AudioClip brakeClip;

    /// <summary>
    /// Plays the asphalt skid clip when the combined rear-wheel slip exceeds 0.7.
    /// </summary>
    private AudioSource skidSound;
    [SerializeField]
    private AudioClip asphaltSkidClip;
    [SerializeField]
    private AudioClip grassSkidClip;
    [SerializeField]
    private AudioClip sandSkidClip;

    /// <summary>
    /// Child object that holds every audio source created in InitAudio.
    /// </summary>
    private Transform allAudioSources;

    /// <summary>
    /// For example, at EngineRPM 4000 of 7000 the pitch is 0.75 + 1 * 4000 / 7000 ≈ 1.32, and at
    /// gas 0.5 both engine volumes are 0.05 + 0.8 * 0.5 = 0.45.
    /// </summary>
    [Range(0.25f, 1f)]
    [SerializeField]
    private float minEngineSoundPitch = .75f;
    [Range(1f, 2f)]
    [SerializeField]
    private float maxEngineSoundPitch = 1.75f;
    [Range(0.0F, 1f)]
    [SerializeField]
    private float minEngineSoundVolume = .05f;
    [Range(0.0f, 1f)]
    [SerializeField]
    private float maxEngineSoundVolume = .85f;
    [Range(0.0f, 1f)]
    [SerializeField]
    private float maxSkidSoundVolume = 1f;
    [Range(0.0f, 1f)]
    [SerializeField]
    private float maxCrashSoundVolume = 1f;
    [Range(0.0f, 1f)]
    [SerializeField]
    private float maxBrakeSoundVolume = .2f;

    /* Wheel Settings*/
    [SerializeField]
    [HeaderAttribute("Wheels Settings")]
    private float torqueDriftForce = 5000;


    [SerializeField] private bool isSetDriftTorque = true;
    [SerializeField]
    private bool useSuspDistClamp = false;

    [SerializeField]
    private float suspDistClamp = 0.5f;
    [SerializeField]
    [Range(0.0f, 20.0f)]
    private float naturalFrequency = 10.0f;
    [SerializeField]
    [Range(0.0f, 3.0f)]
    private float dampingRatio = 0.8f;
    [SerializeField]
    [Range(-1.0f, 1.0f)]
    private float forceShift = 0.03f;
    [SerializeField]
    private bool setSuspensionDistance = true;

    [SerializeField]
    private bool drawSkidmarks = true;

    [SerializeField]
    private GtaStyleCarController.MyWheel FrontLeft;
    [SerializeField]
    private GtaStyleCarController.MyWheel RearLeft;
    [SerializeField]
    private GtaStyleCarController.MyWheel FrontRight;
    [SerializeField]
    private GtaStyleCarController.MyWheel RearRight;

    /// <summary>
    /// Read-only aliases; both sets return the same serialized wheel objects.
    /// </summary>
    public MyWheel p_FrontLeft => FrontLeft;
    public MyWheel p_RearLeft => RearLeft;
    public MyWheel p_FrontRight => FrontRight;
    public MyWheel p_RearRight => RearRight;
    public MyWheel GetFrontLeft => FrontLeft;
    public MyWheel GetRearLeft => RearLeft;
    public MyWheel GetFrontRight => FrontRight;
    public MyWheel GetRearRight => RearRight;
    /// <summary>
    /// Built in Awake in the order FL, FR, RL, RR. CountMotorWheel expects exactly four entries.
    /// </summary>
    private MyWheel[] AllWheels;

    /// <summary>
    /// 1 / number of wheels flagged motorWheel. With two rear driven wheels it is 0.5 and each
    /// wheel gets half the torque; with none it is 0, so no drive torque is applied.
    /// </summary>
    private float invCountMotorWheels;
    [Header("VusialEffect Settings")]
    public bool useDamage = true;
    /// <summary>
    /// DeformMesh divides this by 500 to get the random jitter added to each dented vertex.
    /// </summary>
    public float randomizeVertices = 1f;
    /// <summary>
    /// Radius, in the mesh's local units, around a contact point within which vertices move. The
    /// push falls off linearly to zero at the edge.
    /// </summary>
    public float damageRadius = .5f;
    private float minimumVertDistanceForDamagedMesh = .002f;
    /// <summary>
    /// Largest distance a vertex may move from its original position; 0 or less disables the cap.
    /// </summary>
    public float maximumDamage = .5f;
    /// <summary>
    /// Relative collision speed below which OnCollisionEnter ignores a hit. It is compared squared:
    /// 5 becomes 25.
    /// </summary>
    private float minimumCollisionForce = 5f;
    /// <summary>
    /// Divided by 50 to scale the local impact vector used for denting.
    /// </summary>
    public float damageMultiplier = 1f;
    /// <summary>
    /// 1 / wheel count, which is 0.25 for four wheels; it spreads brake torque evenly.
    /// </summary>
    private float m_InverseCountWheels;
    /// <summary>
    /// If left empty, DamageInit fills it with the model renderer's MeshFilter.
    /// </summary>
    public MeshFilter[] deformableMeshFilters;

    public bool contactSparkle = true;
    public int maximumContactSparkle = 5;
    private System.Collections.Generic.List<ParticleSystem> contactSparkeList = new System.Collections.Generic.List<ParticleSystem>(); 

    /// <summary>
    /// Original vertices for each filter, kept in the same index order as deformableMeshFilters.
    /// Damage and DeformMesh rely on that matching order.
    /// </summary>
    private originalMeshVerts[] originalMeshData;
    /// <summary>
    /// Update resets it to Asphalt every frame, so asphalt dust is the only dust that can appear.
    /// </summary>
    public GtaStyleCarController.GroundMaterial
        _groundMaterial = GtaStyleCarController.GroundMaterial.Asphalt;
    public enum GroundMaterial { Asphalt, Grass, Sand }
    public enum WheelType { FWD, RWD, AWD }
    /// <summary>
    /// When true, the next Update restores every deformable mesh and clears the flag. SetInput can
    /// also set it.
    /// </summary>
    public bool RepairNow;

    public bool UseParticle = true;
    private Transform allContactParticles;
    /// <summary>
    /// Impact vector in the car's local space, written by OnCollisionEnter just before the
    /// DeformMesh calls that read it.
    /// </summary>
    private Vector3 localVector;

    private Transform selfTrans;
    private GroundVehicle info;

    private Rigidbody rb;
    private Vector3 comPos;
    /// <summary>
    /// Copied from TimeManager in each Update. ResetCar uses TimeDeltaTime for its tip-over timer.
    /// </summary>
    private float TimeDeltaTime;
    private float TimeFixedDeltaTime;
    /// <summary>
    /// Set once the four wheel dust effects exist; it prevents them from being created again.
    /// </summary>
    private bool particleInit;
    [HideInInspector] private YieldInstruction yi_gear;
    private float motorBrake;
    private float motorTorque;
    /// <summary>
    /// True in player mode, where the dust objects stay active and only emission is toggled. False
    /// in AI mode, where the objects themselves are switched on and off with emission left enabled.
    /// </summary>
    private bool psWheelsPlayer;
    /// <summary>
    /// Detects changes in engine state: it starts true, so the first running step plays the engine
    /// sounds. Each on-to-off change stops the sounds and applies the holding brake once.
    /// </summary>
    private bool isEndEngineRunning = true;
    /// <summary>
    /// When true, FixedUpdate leaves the WheelCollider steer angles alone.
    /// </summary>
    public bool DontTouchCurSteerAngle;
    private InputCar curInput;

    [Serializable]
    public class MyWheel
    {
        public float Radius;
        public WheelCollider WC;
        public Transform WCTransform;
        public Transform VisualModelTransform;
        public bool motorWheel = false;

        // ReSharper disable once StructLeak
        [NonSerialized]public bool IsGrounded = default;
        [NonSerialized]public float SuspensionDistance = default;
        [NonSerialized]public float ForwardSlip = default;
        [NonSerialized]public float SideSlip = default;
        [NonSerialized]public WheelHit Hit = default; 

        /// <summary>
        /// Dust effect spawned by ParticlesInit; SmokeWeedEveryday returns early while it is null.
        /// </summary>
        [NonSerialized] public GameObject Asphalt;
        [NonSerialized] public GameObject Sand;
        [NonSerialized] public GameObject Grass;
        /// <summary>
        /// Copy of the particle system's emission module handle; setting enabled on it switches
        /// emission on the underlying system.
        /// </summary>
        [NonSerialized] public ParticleSystem.EmissionModule emisMod = default;

        public void InitGame()
        {
            // Resets Hit to a default WheelHit.
            this.Hit = new WheelHit();
        }
    }

    [ContextMenu("CopyToTarg")]
    private void Change()
    {
        // Does nothing unless a source controller has been assigned.
        if (targ == null)
        {
            return;
        }

        this.engineTorque = targ.engineTorque;
        this.maxEngineRPM = targ.maxEngineRPM;
        this.torqueDriftForce = targ.torqueDriftForce;
        this.isSetDriftTorque = targ.isSetDriftTorque;
        this.useSuspDistClamp = targ.useSuspDistClamp;
        this.suspDistClamp = targ.suspDistClamp;
        this.naturalFrequency = targ.naturalFrequency;
        this.dampingRatio = targ.dampingRatio;
        this.gearShiftingDelay = targ.gearShiftingDelay;
        this.highspeedsteerAngle = targ.highspeedsteerAngle;
    }

    public bool IsCarRiding()
    {
        // Speed is in km/h, so this means faster than 1 km/h.
        return Speed > 1;
    }

    public void StopCar()
    {
        // Clears only the linear velocity; angular velocity and wheel torques stay as they are.
        rb.velocity = TransUtil.V3Zero;
    }

    public CarInputOutputData GetOutput()
    {
        // Snapshot of the gearbox, engine and control state for the linked controller.
        CarInputOutputData ciod = new CarInputOutputData()
        {
            reverseGear = this.ReverseGear,
            speed = this.Speed,
            engineRPM = this.EngineRPM,
            canControl = this.CanControl,
            minEngineRPM = this.MinEngineRPM,
            repairNow = this.RepairNow
        };
        // forPivot is the world height of the front-left wheel transform. Without it, 0.3 is used
        // and an error is logged.
        if (FrontLeft.WCTransform != null)
        {
            ciod.forPivot = FrontLeft.WCTransform.position.y;
        }
        else
        {
            ciod.forPivot = 0.3f;
            Debug.LogError($"{GetType()} error: Нет transforma левого колеса");
        }
        return ciod;
    }

    public void SetInput(CarInputOutputData ciod)
    {
        // ReverseGear from outside overrides the gearbox state until GearBox changes it again.
        this.brakeInput = ciod.brakeInput;
        this.gasInput = ciod.gasInput;
        this.steerInput = ciod.steerInput;
        this.ReverseGear = ciod.reverseGear;
        this.RepairNow = ciod.repairNow;
    }

    public void SetAIController(bool AIC)
    {
        AIController = AIC;
    }

    public MeshFilter[] GetDeformableMeshFilter()
    {
        return deformableMeshFilters;
    }

    public void SetPassIn(bool passIn)
    {
    }

    public void Reset1(bool canContr, bool changingGear)
    {
        this.changingGear = changingGear;
        CanControl = canContr;
    }

    public void BigCrash()
    {
    }

    public bool GetFall()
    {
        return false;
    }

    public void SetFall(bool fall)
    {
    }

    public GameObject GetChassis()
    {
        return null;
    }

    public void AlignMoto()
    {
    }

    /// <summary>
    /// Звук двигателя и скольжения шин
    /// </summary>
    public void Sounds()
    {
        // Uses the magnitude of the throttle, so full reverse sounds the same as full forward.
        float curInput = gasInput;
        if (curInput < 0)
        {
            curInput = -curInput;
        }

        if (AIController)
        {
            // AI throttle eases toward the new value by deltaTime of the gap each frame. For
            // example, from 0 to 1 with dt 0.02 it moves to 0.02, which avoids abrupt sound jumps.
            curInput = Mathf.Lerp(m_LastCurInputForSound, curInput, Time.deltaTime);
            m_LastCurInputForSound = curInput;
        }

        // cSemVoOff goes to Engine On and cSemVoOn goes to Engine Off. On rises with input while
        // Off falls, and both share one RPM-based pitch.
        var cSemVoOff = (minEngineSoundVolume + (maxEngineSoundVolume - minEngineSoundVolume) * curInput);
        var cSemVoOn = (minEngineSoundVolume + (maxEngineSoundVolume - minEngineSoundVolume) * (1f - curInput));
        var currSpeedPit = (minEngineSoundPitch + (maxEngineSoundPitch - minEngineSoundPitch) * (EngineRPM / maxEngineRPM));
        engineSoundOn.volume = cSemVoOff;
        engineSoundOff.volume = cSemVoOn;
        engineSoundOn.pitch = currSpeedPit;
        engineSoundOff.pitch = currSpeedPit;

        // Skid sound needs more than 10 km/h with both rear wheels on the ground. It sums the
        // absolute side and forward slips of the two rear wheels.
        if (Speed > 10 && RearLeft.IsGrounded && RearRight.IsGrounded)
        {
            float sS = RearLeft.SideSlip;
            if (sS < 0)
            {
                sS = -sS;
            }
            float rFS = RearLeft.ForwardSlip;
            if (rFS < 0)
            {
                rFS = -rFS;
            }

            sS += rFS;

            rFS = RearRight.SideSlip;
            if (rFS < 0)
            {
                rFS = -rFS;
            }

            sS += rFS;

            rFS = RearRight.ForwardSlip;
            if (rFS < 0)
            {
                rFS = -rFS;
            }

            sS += rFS;

            // Capped at 1. A sum of 0.3 + 0.2 + 0.25 + 0.1 = 0.85 passes 0.7 and plays at volume
            // 0.85.
            var fSS = sS > 1 ? 1 : sS;
            if (fSS > 0.7f)
            {
                if (!skidSound.isPlaying)
                {
                    skidSound.Play();
                }

                skidSound.volume = fSS;
            }
            else
            {
                if (skidSound.isPlaying)
                {
                    skidSound.Stop();
                }
            }
        }
        else
        {
            if (skidSound.isPlaying)
            {
                skidSound.Stop();
            }
        }
    }

    /// <summary>
    /// Остановка машины выключение звука дает команду на выключение двигателя
    /// </summary>
    public void FullStop()
    {
        // Clears the input and drops RPM to the minimum. Clearing engineRunning makes the next
        // FixedUpdate run its shutdown branch, which brakes all wheels and stops the engine
        // sounds.
        ResetInput();
        EngineRPM = MinEngineRPM;
        engineRunning = false;
        RearLeft.WC.motorTorque = 0;
        RearRight.WC.motorTorque = 0;
        FrontLeft.WC.motorTorque = 0;
        FrontRight.WC.motorTorque = 0;
        rb.velocity = TransUtil.V3Zero;
    }

    /// <summary>
    /// Создание источников звука
    /// </summary>
    private void InitAudio()
    {
        // All sources sit one unit forward of the car. The engine sources loop and start on
        // creation at volume 0 until Sounds sets them.
        var allAS = new GameObject("All ASs");
        allAudioSources = allAS.transform;
        allAudioSources.SetParent(selfTrans, true);
        allAudioSources.localPosition = new Vector3(0, 0, 1.0f);
        allAudioSources.localRotation = TransUtil.RotZero;

        engineSoundOn = NewAudioSource(allAudioSources, selfTrans, "Engine On", 5, 100, 0, engineClipOn, true, true);
        engineSoundOff = NewAudioSource(allAudioSources, selfTrans, "Engine Off", 5, 100, 0, engineClipOff, true, true);

        skidSound = NewAudioSource(allAudioSources, selfTrans, "Skid", 5, 50, 0, asphaltSkidClip);
        // One crash clip is chosen at random here and kept; it is null when crashClips is empty.
        crashSound = NewAudioSource(allAudioSources, selfTrans, "Crash", 5, 20, maxCrashSoundVolume,
            crashClips.Length > 0 ? crashClips[UnityEngine.Random.Range(0, crashClips.Length)] : null);
    }

    /// <summary>
    /// Настройка подвески колеса
    /// </summary>
    /// <param name="_wh">Колесо</param>
    private void SuspensionWheel(GtaStyleCarController.MyWheel _wh)
    {
        // Tunes one wheel from naturalFrequency and dampingRatio using that wheel's current
        // sprungMass, which the WheelCollider updates.
        var wc = _wh.WC;
        var spring = wc.suspensionSpring; // естественная частота и демпфирование
        var sprungMass = wc.sprungMass;
        var s = sprungMass * this.naturalFrequency;
        spring.spring = s * this.naturalFrequency;
        spring.damper = (this.dampingRatio + this.dampingRatio) * s;
        spring.targetPosition = 0.5f;
        wc.suspensionSpring = spring;
        // Force application distance is the centre-of-mass height minus the wheel's local height,
        // plus the radius and minus forceShift.
        var localPosition = this.transform.InverseTransformPoint(wc.transform.position);
        var num = this.comPos.y - localPosition.y + wc.radius;
        wc.forceAppPointDistance = num - this.forceShift;
        if (this.setSuspensionDistance && spring.targetPosition > 0f)
        {
            // Rest travel is m·g / (0.5·k). Because k = m·f², the mass cancels to 2·MagnGravity /
            // f²; with MagnGravity 9.81 and f 10 that is about 0.196.
            _wh.SuspensionDistance = sprungMass * TimeManager.MagnGravity / (spring.targetPosition * spring.spring);
            if (useSuspDistClamp)
            {
                _wh.SuspensionDistance = Mathf.Clamp(_wh.SuspensionDistance, 0.0f, suspDistClamp);
            }

            wc.suspensionDistance = _wh.SuspensionDistance;
        }
    }

    /// <summary>
    /// Called from Awake and, for non-AI cars, from every Update, so suspension tuning follows
    /// sprungMass and inspector changes.
    /// </summary>
    public void InitSuspensionWheels()
    {
        this.SuspensionWheel(this.FrontLeft);
        this.SuspensionWheel(this.FrontRight);
        this.SuspensionWheel(this.RearLeft);
        this.SuspensionWheel(this.RearRight);
    }

    
    private void Awake()
    {
        // Requires a GroundVehicle on the same object, since info.AI is read without a null check.
        totalGears = gearSpeed.Length;
        info = this.GetComponent<GroundVehicle>();
        if (!info.AI)
        {
            AIController = false;
        }

        selfTrans = info.TF;
        // Must exist before CountMotorWheel runs.
        this.AllWheels = new[] {this.FrontLeft, this.FrontRight, this.RearLeft, this.RearRight};
        yi_gear = new WaitForSeconds(this.gearShiftingDelay);
        rb = info.RB;
        if (COM != null)
        {
            // Computed before InitSuspensionWheels, which reads comPos to place each wheel's force
            // point.
            comPos = (selfTrans.InverseTransformPoint(COM.position));
        }

        mass = rb.mass;
        InitSuspensionWheels();
        CountMotorWheel();
        m_InverseCountWheels = (AllWheels.Length > 0) ? 1f / AllWheels.Length : 0f;
        deltaSteerAngle = highspeedsteerAngle - steerAngle;
    }

    private void CountMotorWheel()
    {
        var count = 0;
        // Assumes exactly four wheels in AllWheels.
        for (int i = 0; i < 4; i++)
        {
            if (AllWheels[i].motorWheel) count++;
        }
        invCountMotorWheels = (count > 0) ? 1f / count : 0f;
    }

    /// <summary>
    /// вкл
    /// </summary>
    private void OnEnable()
    {
        // Applies the Awake-computed centre of mass and caps spin at 12 rad/s. It restarts in
        // first gear with a full shift timer; ReverseGear and changingGear keep their values.
        this.rb.centerOfMass = this.comPos;
        this.rb.maxAngularVelocity = 12f;
        this.timeChangeGear = this.gearShiftingDelay;
        this.currentGear = 0;
        this.curGearSpeed = this.gearSpeed[this.currentGear];
    }

    /// <summary>
    /// Создание нового источника звука
    /// </summary>
    private AudioSource NewAudioSource(Transform Parent, Transform tf, string audioName, float minDistance, float maxDistance,
        float volume, AudioClip audioClip, bool loop = false, bool playOnAwake = false)
    {
        GameObject go = new GameObject(audioName);
        Transform tr = go.transform;
        // Falls back to tf when no parent is given.
        tr.SetParent(Parent != null ? Parent : tf, true);

        tr.localPosition = TransUtil.V3Zero;
        tr.localRotation = TransUtil.RotZero;
        AudioSource AS = go.AddComponent<AudioSource>();
        AS.priority = 128;
        AS.minDistance = minDistance;
        AS.maxDistance = maxDistance;
        AS.volume = volume;
        AS.playOnAwake = playOnAwake;
        AS.clip = audioClip;
        AS.loop = loop;
        AS.spatialBlend = 1;
        AS.rolloffMode = AudioRolloffMode.Linear;
        // These replace the minDistance and maxDistance set above, so every source made here ends
        // with a linear rolloff from 3 to 30.
        AS.maxDistance = 30f;
        AS.minDistance = 3f;
		// Each source is handed to AudioController when it is created.
		AudioController.RegisterSource(AS);

        return AS;
    }
    

    private void Start()
    {
        /* Инициализация */
        InitAudio();
        // Runs before DamageInit, because the sparks are parented to the allContactParticles
        // container created here.
        ParticlesInit();

        if (useDamage)
        {
            DamageInit(); // Повреждения авто
        }
    }

    public void ResetInput()
    {
        gasInput = 0;
        brakeInput = 0;
        steerInput = 0;
    }
    
    private void InitPSWheel(GtaStyleCarController.MyWheel mw,out GameObject psw, string typePS)
    {
        // Lowers the wheel's local position by Radius to the contact height and spawns the effect
        // there under allContactParticles.
        Vector3 gtCont = mw.WCTransform.localPosition;
        gtCont.y -= mw.Radius;
        psw = CarVisualEffectController.AddWheelEffect(new DefaultParameters(
            typePS,
            allContactParticles, gtCont, Quaternion.identity));
    }


    /// <summary> Визуальный эффект частиц циркулирующих от машины
    /// - скольжение автомобиля на асфальте
    /// </summary>
    public void ParticlesInit()
    {
        // A new container is made on every call, while the wheel effects are made only once
        // because of particleInit.
        GameObject allP = new GameObject("All Contact Particles");
        allContactParticles = allP.transform;
        allContactParticles.SetParent(selfTrans, true);
        allContactParticles.localPosition =Vector3.zero;
        allContactParticles.localRotation = Quaternion.identity;

        /* Инициализация частиц по колесам*/
        if (UseParticle && !particleInit)
        {
            InitPSWheel(FrontLeft,out FrontLeft.Asphalt,"wheelSlipAsphalt");
            InitPSWheel(FrontRight, out FrontRight.Asphalt, "wheelSlipAsphalt");
            InitPSWheel(RearLeft, out RearLeft.Asphalt, "wheelSlipAsphalt");
            InitPSWheel(RearRight, out RearRight.Asphalt, "wheelSlipAsphalt");

            // Keeps each emission handle so the effects can be toggled later without another
            // GetComponent.
            FrontLeft.emisMod = FrontLeft.Asphalt.GetComponent<ParticleSystem>().emission;
            FrontRight.emisMod = FrontRight.Asphalt.GetComponent<ParticleSystem>().emission;
            RearLeft.emisMod = RearLeft.Asphalt.GetComponent<ParticleSystem>().emission;
            RearRight.emisMod = RearRight.Asphalt.GetComponent<ParticleSystem>().emission;

            particleInit = true;
        }        
        
    }

    /// <summary>
    /// Визуальный эффект повреждения автомобиля
    /// </summary>
    public void DamageInit()
    {
        if (deformableMeshFilters.Length == 0)
        {
            // Falls back to the model renderer's MeshFilter when none are assigned; info.Details
            // must be a GroundVehDetails.
            var detais = info.Details as GroundVehDetails;
            if (detais.ModelRenderer)
            {
                deformableMeshFilters = new[] { detais.ModelRenderer.GetComponent<MeshFilter>() };
            }

           
        }


        // Stores the undamaged vertices used both for repair and for the damage cap.
        LoadOriginalMeshData();


        if (contactSparkle)
        {
            // Spawns maximumContactSparkle spark effects under the contact-particle container.
            for (int i = 0; i < maximumContactSparkle; i++)
            {
                VisualEffectController.AddSparks(new DefaultParameters(
                     allContactParticles));
            }
        }
    }

    private void LoadOriginalMeshData()
    {
        // MeshFilter.mesh gives each filter its own mesh instance, so the vertices cached here
        // belong to that instance.
        originalMeshData = new originalMeshVerts[deformableMeshFilters.Length];
        for (int i = 0; i < deformableMeshFilters.Length; i++)
        {
            originalMeshData[i].meshVerts = deformableMeshFilters[i].mesh.vertices;
        }
    }

    private void Damage()
    {
        // Repair runs once per request: it copies every original vertex back, rebuilds normals and
        // bounds, then clears RepairNow. It assumes the vertex counts still match.
        if (RepairNow)
        {
            for (int m = 0; m < deformableMeshFilters.Length; m++)
            {
                var meshVerts = deformableMeshFilters[m].mesh.vertices;

                if (originalMeshData == null)
                {
                    LoadOriginalMeshData();
                }

                for (int i = 0; i < meshVerts.Length; i++)
                {
                    meshVerts[i] = originalMeshData[m].meshVerts[i];
                }

                deformableMeshFilters[m].mesh.vertices = meshVerts;
                deformableMeshFilters[m].mesh.RecalculateNormals();
                deformableMeshFilters[m].mesh.RecalculateBounds();
            }
            RepairNow = false;
        }
    }

    /// <summary>
    /// Деформация поверхности машины в точках столкновения
    /// </summary>
    /// <param name="mesh">Меш авто</param>
    /// <param name="originalMesh">Исходные вершины меша</param>
    /// <param name="collision"></param>
    /// <param name="cos">Угол</param>
    /// <param name="meshTransform">Трансфор меша</param>
    /// <param name="rot">Поворот смещения вершин</param>
    private void DeformMesh(Mesh mesh, Vector3[] originalMesh, Collision collision, float cos, Transform meshTransform,
        Quaternion rot)
    {
        // For each contact, converts the point into mesh space and pushes the vertices within
        // damageRadius. The push is rot * (localVector * falloff * cos plus a small random
        // jitter).
        Vector3[] vertices = mesh.vertices;

        foreach (var contact in collision.contacts)
        {
            Vector3 point = meshTransform.InverseTransformPoint(contact.point);
            for (int i = 0; i < vertices.Length; i++)
            {
                if ((point - vertices[i]).magnitude < damageRadius)
                {
                    // Falloff is (radius - distance) / radius. With radius 0.5 a vertex 0.25 away
                    // moves half as far as one at the contact point.
                    vertices[i] += rot * (localVector * ((damageRadius - (point - vertices[i]).magnitude) / damageRadius) * cos + UnityEngine.Random.onUnitSphere * (randomizeVertices / 500f));

                    if (maximumDamage > 0f)
                    {
                        if ((vertices[i] - originalMesh[i]).magnitude > maximumDamage)
                        {
                            // Pulls an overstretched vertex back along the same direction to
                            // exactly maximumDamage from its original position.
                            vertices[i] = originalMesh[i] + (vertices[i] - originalMesh[i]).normalized * maximumDamage;
                        }
                    }
                }
            }
        }

        mesh.vertices = vertices;
        // Only the bounds are recalculated after a dent; normals are left unchanged.
        mesh.RecalculateBounds();
    }


    private void CollisionParticles(Vector3 contactPoint)
    {
        int count = contactSparkeList.Count;
        // Every idle system in the list moves to this contact point and plays, while busy ones are
        // left to finish.
        for (int i = 0; i < count; i++)
        {
            var item = contactSparkeList[i];
            if (item.isPlaying)
            {
                continue;
            }

            item.transform.position = contactPoint;
            var emmustep = item.emission;
            emmustep.enabled = true;
            item.Play();

        }
    }

    private void Update()
    {
        // Non-AI cars retune their suspension every frame.
        if (AIController==false)
        {
            InitSuspensionWheels();
        }

        TimeFixedDeltaTime = TimeManager.TimeFixedDeltaTime;
        TimeDeltaTime = TimeManager.TimeDeltaTime;
        
        /* Если двигатель запущен */
        if (engineRunning)
        {
            // Gear changes are timed by frame time and only happen while the engine runs.
            GearBox();
        }


        /* Wheel Alignment, allign meshes to wheel colliders */
        if (!sleepingRigid)
        {
            // Copies each collider's world pose onto its visual wheel, skipped while sleepingRigid
            // is set.
            Quaternion quat;
            Vector3 position;

            FrontLeft.WC.GetWorldPose(out position, out quat);
            FrontLeft.VisualModelTransform.position = position;
            FrontLeft.VisualModelTransform.rotation = quat;

            FrontRight.WC.GetWorldPose(out position, out quat);
            FrontRight.VisualModelTransform.position = position;
            FrontRight.VisualModelTransform.rotation = quat;

            RearLeft.WC.GetWorldPose(out position, out quat);
            RearLeft.VisualModelTransform.position = position;
            RearLeft.VisualModelTransform.rotation = quat;

            RearRight.WC.GetWorldPose(out position, out quat);
            RearRight.VisualModelTransform.position = position;
            RearRight.VisualModelTransform.rotation = quat;
        }



        // Forced to asphalt every frame before SmokeWeedEveryday reads it.
        _groundMaterial = GroundMaterial.Asphalt;
        
        if (engineRunning)
        {
            Sounds();
        }
        
        
        if (useDamage)
        {
            Damage();
        }

        if (!AIController)
        {
            // The change to player mode happens once: objects are activated with emission off, and
            // from then on SmokeWeedEveryday toggles emission.
            if (!psWheelsPlayer && particleInit)
            {
                psWheelsPlayer = true;
                FrontLeft.emisMod.enabled = FrontRight.emisMod.enabled =
                    RearLeft.emisMod.enabled = RearRight.emisMod.enabled = false;
                FrontLeft.Asphalt.SetActive(true);
                FrontRight.Asphalt.SetActive(true);
                RearLeft.Asphalt.SetActive(true);
                RearRight.Asphalt.SetActive(true);
            }
        }


        if (AIController)
        {
            // The change back to AI mode hides the objects and turns emission on, and from then on
            // dust is shown by activating the objects.
            if (psWheelsPlayer)
            {
                psWheelsPlayer = false;
                FrontLeft.Asphalt.SetActive(false);
                FrontRight.Asphalt.SetActive(false);
                RearLeft.Asphalt.SetActive(false);
                RearRight.Asphalt.SetActive(false);
                FrontLeft.emisMod.enabled = FrontRight.emisMod.enabled =
                    RearLeft.emisMod.enabled = RearRight.emisMod.enabled = true;
            }
        }


        if (UseParticle && engineRunning)
        {
            SmokeWeedEveryday(this.FrontLeft);
            SmokeWeedEveryday(this.FrontRight);
            SmokeWeedEveryday(this.RearLeft);
            SmokeWeedEveryday(this.RearRight);
        }
        else if (particleInit)
        {
            // When the engine is off or particles are disabled, any active dust object is hidden.
            if (FrontLeft.Asphalt.activeSelf == true)
            {
                FrontLeft.Asphalt.SetActive(false);
            }

            if (FrontRight.Asphalt.activeSelf == true)
            {
                FrontRight.Asphalt.SetActive(false);
            }

            if (RearLeft.Asphalt.activeSelf == true)
            {
                RearLeft.Asphalt.SetActive(false);
            }

            if (RearRight.Asphalt.activeSelf == true)
            {
                RearRight.Asphalt.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Включение и выключение двигателя
    /// </summary>
    public bool EngineRunning { get { return engineRunning; } set { engineRunning = value; } }

    private InputCar PrevInput;
    // FixedUpdate is called in sync with the physics engine
    /// <summary>
    /// проверка передачи ввода на состояние авто
    /// </summary>
    private void FixedUpdate()
    {
        // добавляет wheelColider'у вращение
        if (isSetDriftTorque && !AIController)
        {
            // Yaw torque from steer * gas, so there is no spin without throttle.
            rb.AddRelativeTorque(TransUtil.V3Up * (steerInput * gasInput) * torqueDriftForce);
        }


        curRigVel = rb.velocity;
        curMagnRigVel = (float) Math.Sqrt(
            curRigVel.x * curRigVel.x + curRigVel.y * curRigVel.y + curRigVel.z * curRigVel.z);

        // Near-zero velocity while both steer and gas are nonzero counts as stuck. Update then
        // stops posing the wheels.
        if (curMagnRigVel < 0.01f && steerInput != 0 && gasInput != 0)
        {
            sleepingRigid = true;
        }
        else
        {
            sleepingRigid = false;
        }

        // Converts m/s to km/h.
        Speed = curMagnRigVel * 3.6f;

        /* Engine Running */
        if (!this.engineRunning)
        {
            // Runs once per shutdown: it removes drive torque, holds every wheel with mass *
            // accelarationBrake / 4 and stops the engine sounds. The early return then skips slip,
            // steering and RPM updates until the engine runs again.
            if (!isEndEngineRunning)
            {
                isEndEngineRunning = true;
                FrontLeft.WC.motorTorque = 0;
                FrontRight.WC.motorTorque = 0;
                RearLeft.WC.motorTorque = 0;
                RearRight.WC.motorTorque = 0;
                FrontRight.WC.brakeTorque = mass * accelarationBrake * m_InverseCountWheels;
                FrontLeft.WC.brakeTorque = mass * accelarationBrake * m_InverseCountWheels;
                RearLeft.WC.brakeTorque = mass * accelarationBrake * m_InverseCountWheels;
                RearRight.WC.brakeTorque = mass * accelarationBrake * m_InverseCountWheels;
                engineSoundOff.Stop();
                engineSoundOn.Stop();
            }

            return;
        }

        // First running step after start-up or shutdown restarts both engine loops.
        if (isEndEngineRunning)
        {
            isEndEngineRunning = false;
            engineSoundOff.Play();
            engineSoundOn.Play();
        }

        WheelHit outH;
        // Slip values come from this step's ground hit; when a wheel is airborne the returned hit
        // is the default.
        FrontLeft.IsGrounded = FrontLeft.WC.GetGroundHit(out outH);
        FrontLeft.Hit = outH;
        FrontLeft.ForwardSlip = FrontLeft.Hit.forwardSlip;
        FrontLeft.SideSlip = FrontLeft.Hit.sidewaysSlip;

        RearLeft.IsGrounded = RearLeft.WC.GetGroundHit(out outH);
        RearLeft.Hit = outH;
        RearLeft.ForwardSlip = RearLeft.Hit.forwardSlip;
        RearLeft.SideSlip = RearLeft.Hit.sidewaysSlip;

        FrontRight.IsGrounded = FrontRight.WC.GetGroundHit(out outH);
        FrontRight.Hit = outH;
        FrontRight.ForwardSlip = FrontRight.Hit.forwardSlip;
        FrontRight.SideSlip = FrontRight.Hit.sidewaysSlip;


        RearRight.IsGrounded = RearRight.WC.GetGroundHit(out outH);
        RearRight.Hit = outH;
        RearRight.ForwardSlip = RearRight.Hit.forwardSlip;
        RearRight.SideSlip = RearRight.Hit.sidewaysSlip;
        /* Steering */

        if (!DontTouchCurSteerAngle)
        {
            // Uses curSteerAngle from the previous step, scaled by steerInput in the range -1..1.
            FrontLeft.WC.steerAngle = curSteerAngle * steerInput;
            FrontRight.WC.steerAngle = curSteerAngle * steerInput;
        }

        /*Speed и Engine */
        float curSpeedEng = engineTorque * engineTorqueCurve[currentGear].Evaluate(this.Speed); // AnimationCurve

        motorBrake = 0;
        // Default drive torque whenever drive is withheld: when over the speed limit, during a
        // gear shift, while braking or while idle.
        motorTorque = 0.00001f;
        if (Speed < (ReverseGear ? maxBackSpeed : maxspeed) && !changingGear) // если скорость ниже макс, не переключает передачу
        {
            motorTorque = curSpeedEng * gasInput * invCountMotorWheels;
            // AI reverse negates the torque here, while player reverse depends on gasInput already
            // being negative.
            if (AIController && ReverseGear)
            {
                motorTorque *= -1;
            }
        }

        /*1.Если тормоз  3.Если в пустую*/
        float mult = 0;
        // mult always ends at 1, so the brake formulas below are unscaled.
        if (mult < 1) mult = 1;

        // For example, mass 1500, accelarationBrake 10 and brake 0.5 give 1875 per wheel, with
        // drive cut.
        if (brakeInput > 0.1f)
        {
            motorTorque = 0.00001f;
            motorBrake = this.mass * this.accelarationBrake * this.brakeInput * this.m_InverseCountWheels * mult;
        }
        else
        {
            // Idle braking needs both gas and steer near zero, so steering alone lets the car
            // coast.
            if (gasInput <= 0.01f && gasInput >= -0.01f && steerInput <= 0.01f && steerInput >= -0.01f)
            {
                motorTorque = 0.00001f;
                motorBrake = mass * AutoAccelarationBrake * m_InverseCountWheels * mult;
            }
        }


        float rpms = 0f;
        // Brake torque goes to all four wheels; motor torque and the rpm sum go only to motor
        // wheels.
        FrontLeft.WC.brakeTorque = motorBrake;
        if (FrontLeft.motorWheel)
        {
            FrontLeft.WC.motorTorque = motorTorque;
            rpms += FrontLeft.WC.rpm * FrontLeft.Radius;
        }

        FrontRight.WC.brakeTorque = motorBrake;
        if (FrontRight.motorWheel)
        {
            FrontRight.WC.motorTorque = motorTorque;
            rpms += FrontRight.WC.rpm * FrontRight.Radius;
        }

        RearLeft.WC.brakeTorque = motorBrake;
        if (RearLeft.motorWheel)
        {
            RearLeft.WC.motorTorque = motorTorque;
            rpms += RearLeft.WC.rpm * RearLeft.Radius;
        }

        RearRight.WC.brakeTorque = motorBrake;
        if (RearRight.motorWheel)
        {
            RearRight.WC.motorTorque = motorTorque;
            rpms += RearRight.WC.rpm * RearRight.Radius;
        }

        rpms = rpms < 0f ? -rpms : rpms;
        // Average motor-wheel rpm times radius, made positive and scaled by RPMtoSpeed.
        this.wheelRPMToSpeed = rpms * (this.invCountMotorWheels * GtaStyleCarController.RPMtoSpeed);

        /* RPM */
        float gearSpeedRatio = Speed / curGearSpeed;

        // Speed 30 in a 60 km/h gear gives a ratio of 0.5, which puts RPM at 1000 + 6000 * 0.5 =
        // 4000. Anything above the gear speed pins RPM at the maximum.
        if (gearSpeedRatio > 1f)
        {
            gearSpeedRatio = 1f;
        }
        else
        {
            if (gearSpeedRatio < 0f)
            {
                gearSpeedRatio = 0;
            }
        }


        EngineRPM = Mathf.Lerp(MinEngineRPM, maxEngineRPM, gearSpeedRatio); //  = MinEngineRPM + ((MaxEngi - MinEn) * (speed/G.ratio)
        {
            if (EngineRPM > maxEngineRPM)
            {
                EngineRPM = maxEngineRPM;
            }
            else
            {
                if (EngineRPM < MinEngineRPM)
                {
                    EngineRPM = MinEngineRPM;
                }
            }
        }

        if (this.Speed > this.highspeedsteerAngleAtspeed)
        {
            curSteerAngle = highspeedsteerAngle;
        }
        else
        {
            if (this.Speed < this.minspeedMaxSteerAngle)
            {
                this.curSteerAngle = this.steerAngle;
            }
            else
            {
                // For example, at 55 km/h with the defaults, InverseLerp(30, 80, 55) is 0.5 and
                // the angle is 40 - 30 * 0.5 = 25.
                curSteerAngle = this.steerAngle + this.deltaSteerAngle * Mathf.InverseLerp(this.minspeedMaxSteerAngle, this.highspeedsteerAngleAtspeed, Speed);
            }
        }
    }

    public void SetMaxSpeed(float speed)
    {
        // Changes only the forward limit; maxBackSpeed is untouched.
        maxspeed = speed;
    }

    /* Переключение передачи */
    public void GearBox()
    {
        /* Если переключает передачу */
        if (changingGear)
        {
            // While the timer runs, FixedUpdate withholds drive torque. When it expires, the new
            // gear's speed takes effect and the timer is refilled.
            if (timeChangeGear <= 0)
            {
                changingGear = false;
                curGearSpeed = gearSpeed[currentGear];
                timeChangeGear = gearShiftingDelay;
            }
            else
            {
                timeChangeGear -= TimeManager.TimeDeltaTime;
            }
        }
        else
        {
            curGearSpeed = gearSpeed[currentGear];

            // Upshifts when Speed reaches the current gear's speed, except in reverse or in the
            // last gear.
            if (!ReverseGear && currentGear < totalGears - 1)
            {
                if (Speed >= curGearSpeed)
                {
                    currentGear++;
                    changingGear = true;
                }
            }

            // Downshift threshold is 90% of the lower gear's speed. Right after an upshift, Speed
            // is at or above that gear's full speed, so both shifts cannot fire in one call.
            if (currentGear > 0)
            {
                if (Speed < (gearSpeed[currentGear - 1] * 0.9f))
                {
                    currentGear--;
                    ReverseGear = false;
                    changingGear = true;
                }
            }
            else if (!ReverseGear && Speed < 1f && gasInput < -0.01f && currentGear == 0)
            {
                ReverseGear = true;
                changingGear = true;
            }

            if (ReverseGear && Speed < 1f && gasInput > 0.01f && currentGear == 0)
            {
                ReverseGear = false;
                changingGear = true;
            }
        }
    }

    /// <summary>
    /// Частицы пыли от колес.
    /// </summary>
    /// <param name="mw">экземпляр MyWheel</param>
    private void SmokeWeedEveryday(GtaStyleCarController.MyWheel mw)
    {
        if (mw == null ||  mw.Asphalt == null)
        {
            return;
        }

        if (!particleInit)
        {
            ParticlesInit();
        }

        // Dust shows when side slip exceeds ±0.1 or forward slip exceeds ±0.15 on asphalt.
        bool asphaltDust =
            (mw.SideSlip > 0.1f || mw.SideSlip < -0.1f || mw.ForwardSlip > 0.15f || mw.ForwardSlip < -0.15f) &&
            _groundMaterial == GroundMaterial.Asphalt;
        if (psWheelsPlayer==false)
        {
            if (mw.Asphalt.activeSelf != asphaltDust)
                mw.Asphalt.SetActive(asphaltDust);
        }
        else
        {
            mw.emisMod.enabled = asphaltDust;
        }
    }

    /// <summary>
    /// Наносит урон перевернутой стоящей машине
    /// </summary>
    public void ResetCar()
    {
        // An Euler angle strictly between 60 and 300 means the car is tilted more than 60 degrees
        // either way on that axis.
        bool tiltedZ = selfTrans.eulerAngles.z < 300 && selfTrans.eulerAngles.z > 60;
        bool tiltedX = selfTrans.eulerAngles.x < 300 && selfTrans.eulerAngles.x > 60;
        // Timer resets when the car is moving at 5 km/h or more, kinematic, or upright.
        if (Speed >= 5 || rb.isKinematic || (!tiltedZ && !tiltedX))
        {
            this.resetTime = 0;
        }

        if (Speed < 5 && !rb.isKinematic)
        {
            /* Z  - "ось вперёд - местная" */
            if (selfTrans.eulerAngles.z < 300)
            {
                if (this.selfTrans.eulerAngles.z > 60)
                {
                    this.resetTime += this.TimeDeltaTime;
                    // After 3 seconds tipped, each call sends 200000 damage to the first
                    // IDamageReceiver in the children.
                    if (this.resetTime > 3)
                    {
                        IDamageReceiver comp = GetComponentInChildren<IDamageReceiver>();
                        if (comp != null)
                        {
                            comp.SetDamage(200000);
                        }
                    }
                }
            }

            if (selfTrans.eulerAngles.x < 300)
            {
                // X tilt counts only when Z is not tilted, so the timer never advances twice in
                // one call.
                if (selfTrans.eulerAngles.x > 60 && !tiltedZ)
                {
                    this.resetTime += this.TimeDeltaTime;
                    if (this.resetTime > 3)
                    {
                        IDamageReceiver comp = this.GetComponentInChildren<IDamageReceiver>();
                        if (comp != null)
                        {
                            comp.SetDamage(200000);
                        }
                    }
                }
            }
        }
    }

    /// <summary> Инициализаия повреждения от столкновений
    /// </summary>
    /// <param name="collision"></param>
    private void OnCollisionEnter(Collision collision)
    {
        ContactPoint[] array = collision.contacts;
        Vector3 relativeVelocity = collision.relativeVelocity;
        if (array.Length < 1)
            return;
        
        // Ignores impacts whose relative speed is below minimumCollisionForce, comparing squared
        // values to avoid a square root.
        if (relativeVelocity.x * relativeVelocity.x + relativeVelocity.y * relativeVelocity.y + relativeVelocity.z * relativeVelocity.z < minimumCollisionForce * minimumCollisionForce)
            return;
        // звук удара
        if (crashClips.Length > 0 && !collision.gameObject.CompareTag("AI") && !collision.gameObject.CompareTag("Player") && array[0].thisCollider.gameObject.transform != selfTrans.parent)
        {
            if (rb.velocity.magnitude > 3f)
            {
                var crasspl = collision.gameObject.GetComponent<ICrashSoundComponent>();
                // Crash type comes from ICrashSoundComponent on the other object, or 0 when it has
                // none.
                VehicleCrashPlayer.PlayCrash(collision.contacts[0].point,crasspl==null?0:(int)crasspl.GetCrashObjectType()); //  получит тип объекта столкновения
            } 
            
        }

        if (useDamage)
        {
            // Sparks play for any impact past the force check, even when no dent follows.
            CollisionParticles(array[0].point);
            Vector3 normal = array[0].normal;
            // Scales the impact by 1 - |dot(up, normal)|. Hits from above or below, with the
            // normal along up, give 0 and leave no dent, while side hits keep full strength.
            relativeVelocity *= 1f - Mathf.Abs(Vector3.Dot(selfTrans.up, normal));
            float hitCos = Mathf.Abs(Vector3.Dot(normal, relativeVelocity.normalized));

            // For example, 10 m/s after the side scaling with cos 0.6 gives 6, which is at least
            // 5, so the meshes are dented.
            if (relativeVelocity.magnitude * hitCos >= minimumCollisionForce)
            {
                // With damageMultiplier 1, a 10 m/s impact becomes a local vector of length 0.2
                // before falloff and cos are applied.
                localVector = (selfTrans.InverseTransformDirection(relativeVelocity) * (damageMultiplier / 50f));

                // Caches the original vertices now if DamageInit has not yet done so.
                if (originalMeshData == null)
                {
                    LoadOriginalMeshData();
                }

                for (int i = 0; i < deformableMeshFilters.Length; i++)
                {
                    DeformMesh(deformableMeshFilters[i].mesh, originalMeshData[i].meshVerts, collision, hitCos,
                        deformableMeshFilters[i].transform, Quaternion.identity);
                }
            }
        }
    }

    public void SetInputParam(InputCar inputCar)
    {
        // Sets gas, brake and steer only; unlike SetInput it leaves ReverseGear and RepairNow
        // alone.
        steerInput = inputCar.steer;
        gasInput = inputCar.throttle;
        brakeInput = inputCar.brake;
    }

    private struct originalMeshVerts
    {
        public Vector3[] meshVerts;
    }

    /// <summary>
    /// Last smoothed throttle used for AI engine sound, carried between frames.
    /// </summary>
    private float m_LastCurInputForSound;
}
