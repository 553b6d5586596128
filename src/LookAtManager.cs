/*
 * Turns a state's root station in yaw and pivot station in pitch toward a stored direction.
 * LookAtPoint and LookAtDirection store the direction and axis rule and arm the manager.
 * ManualUpdate then eases both stations each frame until they are close, or snaps them when
 * smoothing is off or the step is too large.
 */
using System;
using UnityEngine;

public class LookAtManager : CommonStateMono
{
    public bool Smooth;
    public float SmoothSpeed;

    private Vector3 m_Rule;
    private Vector3 m_Dir;
    private bool m_IsActive;

    protected override void Init()
    {
        // nothing
    }

    public void Stop()
    {
        m_IsActive = false;
    }

    /// <summary>
    /// A nonzero rule component enables that axis: y turns RootStation and x turns PivotStation.
    /// The z component is never read.
    /// </summary>
    private bool IsX => m_Rule.x != 0;
    private bool IsY => m_Rule.y != 0;

    public void ManualUpdate(float deltaTime)
    {
        if (!m_IsActive) return;

        var y = IsY;
        var x = IsX;

        if (!y && !x)
        {
            m_IsActive = false;
            return;
        }

        // Slerp fraction for this frame; if Smooth is off or r reaches 1, InstantUpdate snaps
        // instead.
        var r = deltaTime * SmoothSpeed;

        if (Smooth && r < 1)
        {
            // Marks which axes are finished; an axis that is turned off counts as finished from
            // the start.
            var fx = !x;
            var fy = !y;

            if (y)
            {
                var rot = GetRotation(m_CommonState.RootStation);
                var current = m_CommonState.RootStation.localRotation;

                var roti = Quaternion.Slerp(current, rot, r);

                // Once a step moves less than 5 degrees, the axis snaps to its goal and is marked
                // done. The manager stays active until both axes are done.
                if (Math.Abs(Quaternion.Angle(current, roti)) < 5)
                {
                    fy = true;
                    roti = rot;
                }

                roti = OnlyY(roti);
                m_CommonState.RootStation.localRotation = roti;
            }

            if (x)
            {
                var rot = GetRotation(m_CommonState.PivotStation);
                var current = m_CommonState.PivotStation.localRotation;

                var roti = Quaternion.Slerp(current, rot, r);

                if (Math.Abs(Quaternion.Angle(current, roti)) < 5)
                {
                    fx = true;
                    roti = rot;
                }

                roti = OnlyX(roti);
                m_CommonState.PivotStation.localRotation = roti;
            }

            m_IsActive = !(fx && fy);
            return;
        }

        InstantUpdate();
    }

    private void InstantUpdate()
    {
        if (IsY)
        {
            var rot = GetRotation(m_CommonState.RootStation);
            rot = OnlyY(rot);

            m_CommonState.RootStation.localRotation = rot;
        }

        if (IsX)
        {
            var rot = GetRotation(m_CommonState.PivotStation);
            rot = OnlyX(rot);

            m_CommonState.PivotStation.localRotation = rot;
        }

        m_IsActive = false;
    }

      

    public void LookAtPoint(Vector3 point)
    {
        LookAtPoint(point, Vector3.one);
    }

    public void LookAtPoint(Vector3 point, Vector3 rule)
    {
        // The direction is measured from CameraStation, not from the root or pivot being turned.
        LookAtDirection(point - m_CommonState.CameraStation.position, rule);
    }

    public void LookAtDirection(Vector3 direction)
    {
        LookAtDirection(direction, Vector3.one);
    }

    public void LookAtDirection(Vector3 direction, Vector3 rule)
    {
        m_Dir = direction;
        m_Rule = rule;
        m_IsActive = true;
    }

    /// <summary>
    /// Applies the rotation at once and leaves the manager inactive.
    /// </summary>
    public void InstantLookAtDirection(Vector3 direction, Vector3 rule)
    {
        m_Dir = direction;
        m_Rule = rule;
        InstantUpdate();
    }

    private Quaternion OnlyY(Quaternion rot)
    {
        var euler = rot.eulerAngles;
        euler.x = 0;
        euler.z = 0;
        return Quaternion.Euler(euler);
    }

    private Quaternion OnlyX(Quaternion rot)
    {
        var euler = rot.eulerAngles;
        euler.y = 0;
        euler.z = 0;
        return Quaternion.Euler(euler);
    }

    /// <summary>
    /// The component is not used: both stations get the same full rotation, and OnlyX or OnlyY
    /// keeps the one axis each needs.
    /// </summary>
    private Quaternion GetRotation(IStation component)
    {
        return Quaternion.LookRotation(m_Dir);
    }
}
