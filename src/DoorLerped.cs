/*
 * Moves doorObj between the doorClosed and doorOpened poses over doorTime, shaped by doorCurve.
 * OpenDoor and CloseDoor set the state and the NavMeshObstacle, fire the start callback, and
 * restart the MoveDoor coroutine. The coroutine reads its direction from that state, so it can
 * reverse a door partway through a move from its current pose. At the end of a move the coroutine
 * settles the state and fires the end callback. ImmediateCloseDoor snaps the door shut without
 * animating.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class DoorLerped : MonoBehaviour
{
    private enum State
    {
        Close = 0,
        Closing,
        Open,
        Opening
    }

    [SerializeField]
    private NavMeshObstacle obstacle;
    [SerializeField]
    private Transform doorObj;
    [SerializeField]
    private Transform doorClosed;
    [SerializeField]
    private Transform doorOpened;
    [SerializeField]
    private AnimationCurve doorCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public float doorTime = 5f;

    public System.Action OnOpenStart;
    public System.Action OnOpenEnd;
    public System.Action OnCloseStart;
    public System.Action OnCloseEnd;

    private Coroutine DoorMovement;

    /// <summary>
    /// Defaults to Close (0), whatever pose doorObj is actually in.
    /// </summary>
    private State state;

    public bool isOpen
    {
        get { return state == State.Open; }
    }

    [ContextMenu("OpenDoor")]
    public void OpenDoor()
    {
        if (state == State.Open || state == State.Opening)
        {
            return;
        }
        // The obstacle is turned off as soon as opening starts, so agents can path through before
        // the door finishes moving.
        obstacle.enabled = false;
        state = State.Opening;

        if (OnOpenStart != null)
        {
            OnOpenStart();
        }
        
        // Stopping any running move lets an open interrupt a close and continue from the current
        // pose.
        if (DoorMovement != null)
        {
            StopCoroutine(DoorMovement);
        }

        DoorMovement = StartCoroutine(MoveDoor());
    }

    [ContextMenu("CloseDoor")]
    public void CloseDoor()
    {
        if (state == State.Close || state == State.Closing)
        {
            return;
        }

        obstacle.enabled = true;
        state = State.Closing;

        if (OnCloseStart != null)
        {
            OnCloseStart();
        }
        
        if (DoorMovement != null)
        {
            StopCoroutine(DoorMovement);
        }

        // StartCoroutine cannot run on an inactive object, so an inactive door snaps shut instead.
        if (gameObject.activeInHierarchy)
        {
            DoorMovement = StartCoroutine(MoveDoor());
        }
        else
        {
            ImmediateCloseDoor();
        }
    }

    [ContextMenu("ImmediateCloseDoor")]
    public void ImmediateCloseDoor()
    {
        if (state == State.Close)
        {
            return;
        }
        
        obstacle.enabled = true;
        // OnCloseStart fires here only if CloseDoor has not already fired it, so a close reports
        // its start once.
        if (state != State.Closing)
        {
            state = State.Closing;
            if (OnCloseStart != null)
            {
                OnCloseStart();
            }
        }
        state = State.Close;
        if (DoorMovement != null)
        {
            StopCoroutine(DoorMovement);
        }
        SetDoorParams(doorClosed.position, doorClosed.rotation, doorClosed.localScale);
        if (OnCloseEnd != null)
        {
            OnCloseEnd();
        }
    }

    IEnumerator MoveDoor()
    {
        // Direction comes from the state the caller set, so the state must be Opening or Closing
        // before this coroutine starts.
        bool open = state == State.Opening;
        Vector3 stPos = doorObj.position;
        Vector3 stSca = doorObj.localScale;
        Quaternion stRot = doorObj.rotation;

        Vector3 enPos = open ? doorOpened.position : doorClosed.position;
        Vector3 enSca = open ? doorOpened.localScale : doorClosed.localScale;
        Quaternion enRot = open ? doorOpened.rotation : doorClosed.rotation;

        // Components already at their target are skipped in the loop and count as progress 1 in
        // the time estimate.
        bool chPos = doorObj.position != enPos;
        bool chRot = doorObj.rotation != enRot;
        bool chSca = doorObj.localScale != enSca;
        
        float timePassed = 0;
        // The remaining time is doorTime times (1 minus the least-advanced component's progress),
        // capped at 1. Example: doorTime 5, closing from halfway gives progress 0.5 and timeCap
        // 2.5. If progress is 1 or more, timeCap is 0 and the door snaps. A negative progress
        // gives more than doorTime.
        float timeCap = doorTime -
                        doorTime*
                        (!open
                            ? Mathf.Min(chPos ? InverseLerp(doorOpened.position, doorClosed.position, doorObj.position) : 1,
                                chRot ? InverseLerp(doorOpened.rotation, doorClosed.rotation, doorObj.rotation) : 1,
                                chSca ? InverseLerp(doorOpened.localScale, doorClosed.localScale, doorObj.localScale) : 1, 1)
                            : Mathf.Min(chPos ? InverseLerp(doorClosed.position, doorOpened.position, doorObj.position) : 1,
                                chRot ? InverseLerp(doorClosed.rotation, doorOpened.rotation, doorObj.rotation) : 1,
                                chSca ? InverseLerp(doorClosed.localScale, doorOpened.localScale, doorObj.localScale) : 1, 1));

        while (timePassed < timeCap)
        {
            // Yields first, so movement starts on the next frame. The interpolation runs from the
            // captured start pose, not the end pose, and Lerp clamps t, so an overshoot on the
            // last frame stays at the target.
            yield return null;
            timePassed += TimeManager.TimeDeltaTime;
            if (chPos)
            {
                doorObj.position = Vector3.Lerp(stPos, enPos, doorCurve.Evaluate(timePassed/timeCap));
            }

            if (chRot)
            {
                doorObj.rotation = Quaternion.Lerp(stRot, enRot, doorCurve.Evaluate(timePassed / timeCap));
            }

            if (chSca)
            {
                doorObj.localScale = Vector3.Lerp(stSca, enSca, doorCurve.Evaluate(timePassed / timeCap));
            }
        }
        // Snaps exactly to the target to remove any leftover from the last interpolation step.
        SetDoorParams(enPos, enRot, enSca);
        state = open ? State.Open : State.Close;
        Action onEnd = open ? OnOpenEnd : OnCloseEnd;
        if (onEnd != null)
        {
            onEnd();
        }
    }

    private void SetDoorParams(Vector3 pos, Quaternion rot, Vector3 scale)
    {
        doorObj.position = pos;
        doorObj.rotation = rot;
        doorObj.localScale = scale;
    }

    /// <summary>
    /// Return 0..1 or less if value outside cap (little less than interval)
    /// </summary>
    private float InverseLerp(Vector3 a, Vector3 b, Vector3 value)
    {
        // Scalar projection of value-a onto b-a, divided by the squared length. Example:
        // a=(0,0,0), b=(2,0,0), value=(1,1,0) gives 2/4 = 0.5.
        b.x -= a.x;
        b.y -= a.y;
        b.z -= a.z;
        value.x -= a.x;
        value.y -= a.y;
        value.z -= a.z;
        float sqrMagnitude = b.x* b.x + b.y * b.y + b.z * b.z;
        if (sqrMagnitude == 0f)
        {
            return 0; // a and b are identical--so there's no interval between them; safe bet is to return 0
        }
        return (value.x * b.x + value.y * b.y + value.z * b.z) / sqrMagnitude;
    }

    private float InverseLerp(Quaternion a, Quaternion b, Quaternion value)
    {
        // The ratio of the angle from a to value over the angle from a to b. It is never negative
        // and can exceed 1. Example: 90° total and 30° to value gives about 0.33.
        float total = Quaternion.Angle(a, b);
        if (total == 0f)
        {
            return 0;
        }
        return Quaternion.Angle(a, value) / total;
    }
}
