/*
 * Makes a camera rig follow a target and point its view. Each ManualUpdate moves the rig to the
 * target and turns its yaw, either from player input (HANDLE) or behind a driven car (AUTO_CAR).
 * It can also tilt the pivot child up and down within limits and jitter the camera child for a
 * shake. Awake must run first, because it resolves the pivot and camera and stores the default
 * tilt limits and positions. The yaw target m_TargetRot is shared by the per-frame update and the
 * LookAt methods. SetMode changes which tilt limits and camera placement are in force.
 */
using System;
using UnityEngine;

/// <summary>
///     Third-person action game style camera controller that allows user to move the camera using the mouse.
/// </summary>
public class FreeLookCam : MonoBehaviour
{
    [SerializeField] private bool UseRotation = true;

    [SerializeField] private bool Smooth = true;

    [SerializeField] private float m_SmoothMoveSpeed = 0.5f;

    //CAMERA PIVOT ROTATION
    [SerializeField] private Vector3 pivotPos = new Vector3(0, 1.5f, 0);
    [SerializeField] private Vector3 pivotRot = new Vector3(15, 0, 0);
    private Quaternion pivotQua;

    /// <summary>
    /// Set by Awake and cleared by OnDestroy, so it refers to the last instance that ran Awake.
    /// </summary>
    public static FreeLookCam I;

    [SerializeField] private bool UseX;

    [SerializeField] private bool m_SmoothMove = false;
    public CameraState PrevState = CameraState.HANDLE;
    public CameraState CurrentState = CameraState.HANDLE;

    /// <summary>
    ///     Smoothing applied to the camera turning.
    /// </summary>
    [SerializeField] private float m_TurnSmoothing = 0.1f;

    /// <summary>
    ///     Speed with which the camera pivots around.
    /// </summary>
    [Range(0f, 180f)]
    [SerializeField] private float m_TurnSpeed = 45f;

    /// <summary>
    ///     Lower limit of the up/down rotation
    /// </summary>
    [SerializeField] private float m_TiltMax = 60f;

    /// <summary>
    ///     Upper limit of the up/down rotation
    /// </summary>
    [SerializeField] private float m_TiltMin = -15f;

    /// <summary>
    /// In AUTO_CAR, SetMode copies these into m_TiltMax and m_TiltMin; any other mode restores
    /// defTiltMax and defTiltMin.
    /// </summary>
    [SerializeField] private float AutoTiltMax;
    [SerializeField] private float AutoTiltMin = 45;
    private float defTiltMin;
    private float defTiltMax;

    /// <summary>
    /// When its IsTouch is true, AutoCar hands control back to manual turning.
    /// </summary>
    private TouchPad TPad;


    [SerializeField] private Transform m_Pivot; //boom
    [SerializeField] private Transform m_CameraRoot;
    [SerializeField] private Camera m_Camera;
    [NonSerialized] public Transform thisTrans;

    public float TurnSpeed
    {
        get => m_TurnSpeed;
        set => m_TurnSpeed = value;
    }

    public bool Smoothly
    {
        get => Smooth;
        set => Smooth = value;
    }

    public void LookAt(Transform targ)
    {
        if (targ == null) return;
        LookAt(targ.position - thisTrans.position);
    }

    public Quaternion CameraRotation => camTrans.rotation;

    /// <summary>
    /// Only the yaw of the direction is kept. A direction whose squared length is at most 0.00001
    /// is ignored, since LookRotation has no heading to give for it.
    /// </summary>
    public void LookAt(Vector3 lookDir)
    {
        if (Vector3.SqrMagnitude(lookDir) <= 0.00001f) return;

        var targetRot = Quaternion.LookRotation(lookDir);
        var rotation = targetRot.eulerAngles;
        rotation.x = rotation.z = 0f;
        SetRot(Quaternion.Euler(rotation));
    }

    /// <summary>
    /// Writes both the target and the live rotation, so the next ManualUpdate slerps from this yaw
    /// to the same yaw and does not swing back to the old heading.
    /// </summary>
    private void SetRot(Quaternion _rot)
    {
        _rot = Quaternion.Euler(0f, _rot.eulerAngles.y, 0f);
        m_TargetRot = _rot;
        thisTrans.rotation = _rot;
    }

    /// <summary>
    /// Copies only the target's yaw, because SetRot drops pitch and roll itself.
    /// </summary>
    public void LookAtCopyFromTarget(Transform targ)
    {
        if (targ == null) return;
        var rotation = targ.eulerAngles;
        rotation.x = rotation.z = 0;
        SetRot(targ.rotation);
    }

    public Camera Get => m_Camera;

    protected void OnDestroy()
    {
        I = null;
    }

    /// <summary>
    /// m_Camera must resolve here, because camTrans is read from it unconditionally. The pivot
    /// falls back to the rig's first child.
    /// </summary>
    protected void Awake()
    {
        I = this;
        defTiltMin = m_TiltMin;
        defTiltMax = m_TiltMax;
        pivotQua = Quaternion.Euler(pivotRot);
        thisTrans = transform;
        if (m_Pivot == null)
            m_Pivot = thisTrans.GetChild(0);

        if (m_Camera == null)
            m_Camera = GetComponentInChildren<Camera>(true);

        if (m_CameraRoot == null && m_Camera != null)
            m_CameraRoot = m_Camera.transform;

        camTrans = m_Camera.transform;
        camOriginalPos = camTrans.localPosition;
        currentCamPos = camOriginalPos;
        m_TargetRot = thisTrans.localRotation;
        m_PivotTargetRot = m_Pivot.localRotation;
        SetMode(CurrentState);
        if (CurrentState == CameraState.AUTO_CAR)
        {
            m_TiltMax = AutoTiltMax;
            m_TiltMin = AutoTiltMin;
        }
    }

    private void OnEnable()
    {
        m_Pivot.localRotation = pivotQua;
    }

    /// <summary>
    /// Asking for the current state does nothing. Any real change first restores the default tilt
    /// limits, so AUTO_CAR limits never linger in HANDLE.
    /// </summary>
    public void SetMode(CameraState newState)
    {
        if (CurrentState == newState) return;
        m_TiltMax = defTiltMax;
        m_TiltMin = defTiltMin;
        switch (newState)
        {
            case CameraState.HANDLE:
                PositionCameraToChar();
                break;
            case CameraState.AUTO_CAR:
                m_TiltMax = AutoTiltMax;
                m_TiltMin = AutoTiltMin;
                break;
        }

        PrevState = CurrentState;
        CurrentState = newState;
    }

    /// <summary>
    /// Places the camera relative to the vehicle size. For size (2, 1.5, 4) the pivot sits at y 1.0
    /// and the camera at local z -7.
    /// </summary>
    public void PositionCameraToCar(Vector3 size)
    {
        m_Pivot.localPosition = new Vector3(0, size.y - 0.5f, 0);

        currentCamPos = new Vector3(0f, 0f, -5f - size.z * 0.5f);
        camTrans.localPosition = currentCamPos;

        // The pivot is reset to pivotQua at once; it eases toward the 17-degree target only while
        // UseX runs the up/down code.
        m_PivotTargetRot = Quaternion.Euler(17, 0, 0);
        m_Pivot.localRotation = pivotQua;
    }

    public void PositionCameraToChar()
    {
        camTrans.localPosition = camOriginalPos;
        m_Pivot.localPosition = pivotPos;
        currentCamPos = camOriginalPos;
        m_Pivot.localRotation = pivotQua;
    }

    /// <summary>
    /// Forward speed in the player object's local space, below which the car counts as reversing.
    /// </summary>
    private const float speedWhenVehicleMoveToBackAndNeedRotationCamera = -3.333f;

    /// <summary>
    /// The car's rigidbody velocity is turned into the local space of
    /// Player.CurrentObjectPlayerControl. A forward component below -3.333 adds 180 degrees to the
    /// yaw, so the view faces the direction of travel. The target must have a Rigidbody.
    /// </summary>
    private Quaternion AutoCar(ref Vector2 motionDir, Transform _target,
        ref Vector3 prevAngles)
    {
        if (TPad != null && TPad.IsTouch) return Handle(ref motionDir);
        var rig = _target.GetComponent<Rigidbody>();
        var regp = Player.CurrentObjectPlayerControl.InverseTransformDirection(rig.velocity);
        var yAngle = regp.z < speedWhenVehicleMoveToBackAndNeedRotationCamera ? 180 : 0;
        m_TargetRot = Quaternion.Euler(0f, _target.eulerAngles.y + yAngle, 0f);

        return m_TargetRot;
    }


    /// <summary>
    /// Adds motionDir.x * m_TurnSpeed degrees per call with no time scaling; x = 0.1 at speed 45
    /// turns the rig 4.5 degrees.
    /// </summary>
    private Quaternion Handle(ref Vector2 motionDir)
    {
        m_TargetRot *= Quaternion.Euler(0f, motionDir.x * m_TurnSpeed, 0f);
        return m_TargetRot;
    }


    public void ManualUpdate(Vector2 motionDir, float timeDelta, Transform target)
    {
        // Smooth following uses TimeManager.TimeDeltaTime, not the timeDelta argument.
        thisTrans.position = m_SmoothMove
            ? Vector3.Lerp(thisTrans.position, target.position, m_SmoothMoveSpeed * TimeManager.TimeDeltaTime)
            : target.position;


        var targetRot = TransUtil.RotZero;
        var currLocalRot = thisTrans.localRotation;
        var ea = currLocalRot.eulerAngles;

        switch (CurrentState)
        {
            case CameraState.HANDLE:
                targetRot = Handle(ref motionDir);
                break;
            case CameraState.AUTO_CAR:
                targetRot = AutoCar(ref motionDir, target, ref ea);
                break;
        }

        // Used as the slerp fraction each frame. When Smooth is false or the product is zero or
        // negative, the rotation snaps to the target.
        var turnResistant = timeDelta * m_TurnSmoothing;
        var turn = Smooth && turnResistant > 0;

        thisTrans.localRotation = turn ? Quaternion.Slerp(currLocalRot, targetRot, turnResistant) : targetRot;


        //Rot UP-DOWN
        if (UseX)
        {
            var e = m_PivotTargetRot.eulerAngles;
            e.x -= motionDir.y * m_TurnSpeed;

            // Wraps the angle into [0, 360); for example -10 becomes 350.
            e.x -= Mathf.Floor(e.x / 360f) * 360f;

            // Angles from 0 up to 180 that are at or above m_TiltMin are set to m_TiltMin. Angles
            // from 180 up to 360 are raised to at least 360 - m_TiltMax; with 60, that is 300.
            if (e.x < 180)
            {
                if (e.x >= m_TiltMin) e.x = m_TiltMin;
            }
            else
            {
                if (e.x < 360f - m_TiltMax) e.x = 360f - m_TiltMax;
            }

            m_PivotTargetRot = Quaternion.Euler(e.x, 0, 0);


            // Unlike the yaw step, this checks only Smooth and not whether turnResistant is
            // positive.
            m_Pivot.localRotation = Smooth
                ? Quaternion.Slerp(m_Pivot.localRotation, m_PivotTargetRot, turnResistant)
                : m_PivotTargetRot;
        }


        // The offset is a random point on the unit sphere times shakeAmount, added to
        // currentCamPos. While TimeScaleTime is zero the countdown stops and the last offset is
        // held. After the shake runs out, the camera returns to currentCamPos.
        if (shakeDuration > 0)
        {
            if (TimeManager.TimeScaleTime > 0)
            {
                shakeDuration -= timeDelta;
                camTrans.localPosition = currentCamPos + shakeAmount * UnityEngine.Random.onUnitSphere;
            }
        }
        else
            camTrans.localPosition = currentCamPos;
    }

    /// <summary>
    /// Written by SetRot, Handle and AutoCar; Handle accumulates onto it, so external LookAt calls
    /// become the new base for input turning.
    /// </summary>
    private Quaternion m_TargetRot;
    private Quaternion m_PivotTargetRot;


    [HideInInspector] public Transform camTrans;
    private Vector3 currentCamPos;
    private Vector3 camOriginalPos;
    private float shakeAmount = 0.2f;
    private float shakeDuration;

    /// <summary>
    /// Switches this component and its camera together.
    /// </summary>
    public void Active(bool state)
    {
        enabled = state;

        if (m_Camera)
            m_Camera.enabled = state;
    }

    /// <summary>
    /// Replaces any shake still running, rather than adding to it.
    /// </summary>
    public void ShakeIt(float time, float amount = 0.2f)
    {
        shakeAmount = amount;
        shakeDuration = time;
    }
}
