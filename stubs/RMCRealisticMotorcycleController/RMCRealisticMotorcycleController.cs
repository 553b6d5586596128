// Stand-in for the RMCRealisticMotorcycleController asset (Realistic Motorcycle Controller): drives the bike from CarInputOutputData.
using UnityEngine;

/// <summary>
/// Moves the bike by a single forward speed. Each FixedUpdate takes the last SetInput values, which
/// count as zero while control is off, while the bike has fallen, or while neither SetPassIn nor
/// SetAIController lets it drive. It speeds up by |gas| × acceleration up to the gear's limit,
/// slows by braking and rolling deceleration, and turns at the full rate only from 5 m/s. It then
/// sets the Rigidbody velocity or moves the transform. GetOutput reports km/h and an RPM that rises
/// linearly with speed.
/// </summary>
public class RMCRealisticMotorcycleController : MonoBehaviour, ILinkToController<CarInputOutputData>
{
    [SerializeField] private float maxSpeed = 140f;          // km/h
    [SerializeField] private float maxBackSpeed = 15f;       // km/h
    [SerializeField] private float acceleration = 6f;        // m/s^2 at full gas
    [SerializeField] private float brakeDeceleration = 12f;  // m/s^2 at full brake
    [SerializeField] private float rollingDeceleration = 1f; // m/s^2 with no input
    [SerializeField] private float turnRate = 70f;           // deg/s at full steer
    [SerializeField] private float minEngineRPM = 1000f;
    [SerializeField] private float maxEngineRPM = 9000f;
    [SerializeField] private GameObject chassis;
    [SerializeField] private MeshFilter[] deformableMeshFilters = new MeshFilter[0];

    private Rigidbody rb;
    private float gasInput, steerInput, brakeInput;
    private bool reverseGear, repairNow, canControl = true, aiController, passIn, fall, changingGear;
    private float velocity; // m/s along the bike's forward, negative when reversing

    public float Speed { get { return Mathf.Abs(velocity) * 3.6f; } }

    public float EngineRPM { get { return minEngineRPM + (maxEngineRPM - minEngineRPM) * Mathf.Clamp01(Speed / maxSpeed); } }

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        float dt = Time.fixedDeltaTime;
        bool drive = canControl && !fall && (passIn || aiController);
        float gas = drive ? gasInput : 0f;
        float brake = drive ? brakeInput : 0f;

        // the gear: reverse only from standstill
        if (Mathf.Abs(velocity) < 0.3f)
        {
            if (gas < -0.01f) reverseGear = true;
            else if (gas > 0.01f) reverseGear = false;
        }

        float dir = reverseGear ? -1f : 1f;
        float limit = (reverseGear ? maxBackSpeed : maxSpeed) / 3.6f;
        float push = Mathf.Abs(gas) * acceleration * dt;
        if (push > 0f && velocity * dir < limit)
        {
            velocity += dir * push;
            if (velocity * dir > limit) velocity = dir * limit;
        }

        float slow = brake * brakeDeceleration * dt + (push > 0f ? 0f : rollingDeceleration * dt);
        velocity = Mathf.Abs(velocity) <= slow ? 0f : velocity - (velocity < 0f ? -1f : 1f) * slow;

        Transform tf = transform;
        if (!fall && Mathf.Abs(velocity) > 0.01f)
        {
            float grip = Mathf.Clamp01(Mathf.Abs(velocity) / 5f);
            float yaw = (drive ? steerInput : 0f) * turnRate * grip * dt * (velocity < 0f ? -1f : 1f);
            tf.rotation = Quaternion.Euler(0f, yaw, 0f) * tf.rotation;
        }

        Vector3 move = tf.forward * velocity;
        if (rb != null)
        {
            // the body moves by its velocity in the engine's step
            rb.velocity = move;
        }
        else
        {
            tf.position += move * dt;
        }

        if (repairNow)
        {
            repairNow = false;
            fall = false;
        }
    }

    public CarInputOutputData GetOutput()
    {
        return new CarInputOutputData()
        {
            reverseGear = reverseGear,
            speed = Speed,
            engineRPM = EngineRPM,
            canControl = canControl,
            minEngineRPM = minEngineRPM,
            repairNow = repairNow,
            forPivot = transform.position.y
        };
    }

    public void SetInput(CarInputOutputData ciod)
    {
        gasInput = ciod.gasInput;
        steerInput = ciod.steerInput;
        brakeInput = ciod.brakeInput;
        reverseGear = ciod.reverseGear;
        repairNow = ciod.repairNow;
    }

    public void SetAIController(bool AIC)
    {
        aiController = AIC;
    }

    public MeshFilter[] GetDeformableMeshFilter()
    {
        return deformableMeshFilters;
    }

    public void SetPassIn(bool passIn)
    {
        this.passIn = passIn;
    }

    public void Reset1(bool canContr, bool changingGear)
    {
        this.changingGear = changingGear;
        canControl = canContr;
    }

    /// <summary>The bike falls on its side and stops.</summary>
    public void BigCrash()
    {
        fall = true;
        velocity = 0f;
        ResetInput();
        Transform tf = transform;
        tf.rotation = Quaternion.Euler(0f, tf.rotation.eulerAngles.y, 90f);
        if (rb != null)
        {
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
        }
    }

    public void ResetInput()
    {
        gasInput = 0f;
        steerInput = 0f;
        brakeInput = 0f;
    }

    public bool GetFall()
    {
        return fall;
    }

    public void SetFall(bool fall)
    {
        this.fall = fall;
    }

    public GameObject GetChassis()
    {
        return chassis != null ? chassis : gameObject;
    }

    /// <summary>Stands the bike upright, keeping its heading.</summary>
    public void AlignMoto()
    {
        Transform tf = transform;
        tf.rotation = Quaternion.Euler(0f, tf.rotation.eulerAngles.y, 0f);
        if (rb != null)
        {
            rb.angularVelocity = Vector3.zero;
        }
    }

    public bool IsCarRiding()
    {
        return Speed > 1f;
    }
}
