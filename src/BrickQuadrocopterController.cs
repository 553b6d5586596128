/*
 * Flies a gravity-free rigidbody by writing its velocity and angular velocity directly each
 * physics step instead of applying forces. The frame update moves a target altitude with Gas and
 * low-pass filters the sticks. The physics step turns smoothed roll and pitch into horizontal
 * velocity in the body frame and altitude error into vertical speed. Yaw plus an upright
 * correction become angular velocity. The visible model is tilted by the smoothed sticks.
 */
using UnityEngine;

public class BrickQuadrocopterController : Air.AircraftBase
{
    private bool m_IsInited;
    [SerializeField]
    private Transform m_Model;
    [SerializeField]
    private float m_ModelRotateAngle = 20f;

    [SerializeField]
    private float m_MinAlt;
    [SerializeField]
    private float m_MaxAlt = 100f;
    [SerializeField]
    private float m_AltSpeed = 10f;
    [SerializeField]
    private float m_AltSmooth = 10f;
    [SerializeField]
    private float m_MoveSpeed = 10f;
    [SerializeField]
    private float m_YavSpeed = 10f;
    [SerializeField]
    private float m_GetUpSpeed = 2f;

    protected override void OnAwake()
    {
        if (Rb == null)
        {
            return;
        }

        Init();
    }

    private void Init()
    {
        m_IsInited = true;
    }

    private float AltOffset { get { return m_TargetAlt - Alt.Altitude; } }

    private float smoothYav;
    private float smoothRoll;
    private float smoothPitch;

    private float m_TargetAlt;

    protected override void ManualFixedUpdate(float deltaTime)
    {
        if (!m_IsInited)
        {
            return;
        }

        float offset = AltOffset;
        float abs = Mathf.Abs(offset);

        Vector3 velocity = Vector3.zero;
        velocity.z = m_MoveSpeed * smoothPitch;
        velocity.x = m_MoveSpeed * smoothRoll;
        velocity.y = 0;

        Quaternion worldRot = Rb.rotation;
        // The velocity is rotated by the full body rotation, and then y is overwritten, so tilt
        // never adds climb or sink.
        velocity = worldRot * velocity;
        // Full m_AltSpeed is used toward the target when the error is at least m_AltSmooth, and a
        // proportional share below it. With an error of 5, smooth 10 and speed 10, the body climbs
        // at 5; zero error gives 0.
        velocity.y = m_AltSpeed * (offset < 0f ? -1f : 1f) * ((abs < m_AltSmooth) ? (abs / m_AltSmooth) : 1f);



        Vector3 dir = Rb.transform.forward;
        Vector3 curEuler = worldRot.eulerAngles;
        // newRot keeps the heading but drops tilt; offsetQ is the world rotation from the current
        // pose to that upright one.
        Quaternion newRot = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z), Vector3.up);
        Quaternion offsetQ = newRot * Quaternion.Inverse(worldRot);

        // A yaw step of m_YavSpeed × smoothYav degrees is added on top of the leveling rotation.
        Quaternion yawQ = Quaternion.Euler(0f, m_YavSpeed * smoothYav, 0f);
        Quaternion resultQ = yawQ * offsetQ;
        float angleRes;
        Vector3 axisRes;
        resultQ.ToAngleAxis(out angleRes, out axisRes);
        angleRes = ClampAngle(angleRes);

        Rb.velocity = velocity;
        // The axis-angle error becomes rad/s scaled by m_GetUpSpeed: a 30° error with speed 2
        // gives about 1.05 rad/s.
        Rb.angularVelocity = axisRes * angleRes * Mathf.Deg2Rad * m_GetUpSpeed;
    }

    /// <summary>
    /// Folds angles above 180 into negatives: 270 becomes -90, so the shorter turn is taken.
    /// </summary>
    private float ClampAngle(float ang)
    {
        ang = ang % 360f;
        return (ang > 180f) ? (-360f + ang) : ang;
    }




    /// <summary>
    /// Draws the rotation's three axes from point, each tinted by col.
    /// </summary>
    private void DrawGyzmo(Vector3 point, Quaternion quat, float leng, Color col)
    {
        Vector3 right = quat * Vector3.right * leng;
        Vector3 up = quat * Vector3.up * leng;
        Vector3 forward = quat * Vector3.forward * leng;
        Debug.DrawLine(point, point + right, Color.red * col);
        Debug.DrawLine(point, point + up, Color.green * col);
        Debug.DrawLine(point, point + forward, Color.blue * col);
    }



    /// <summary>
    /// Holding the current altitude makes the craft hover where it was enabled; gravity is off
    /// because velocity is set directly.
    /// </summary>
    protected override void Enable()
    {
        m_TargetAlt = Alt.Altitude;


        Rb.isKinematic = false;
        Rb.useGravity = false;
    }

    protected override void Disable()
    {
        Rb.isKinematic = false;
        // Gravity returns so the released body falls.
        Rb.useGravity = true;
    }

    protected override void ManualUpdate(float deltaTime)
    {
        // The target moves only for non-negligible Gas and stops at a bound unless Gas points back
        // inside. At m_MaxAlt only negative Gas moves it; one step can overshoot slightly.
        if (Mathf.Abs(Gas) > 1e-5f && (m_TargetAlt > m_MinAlt || Gas > 0f) && (m_TargetAlt < m_MaxAlt || Gas < 0f))
        {
            m_TargetAlt += Gas * deltaTime * m_AltSpeed;
        }
        

        // t = deltaTime × 10 closes 20% of the gap per frame at 0.02 s.
        smoothYav = Mathf.Lerp(smoothYav, Yav, deltaTime * 10f);
        smoothRoll = Mathf.Lerp(smoothRoll, Roll, deltaTime * 10f);
        smoothPitch = Mathf.Lerp(smoothPitch, Pitch, deltaTime * 10f);


        m_Model.localRotation = Quaternion.Euler(m_ModelRotateAngle * smoothPitch, 0f, m_ModelRotateAngle * -smoothRoll);
    }
}
