/*
 * Accepts a ForceInfo through AddForce, with CanAddForce telling whether force may be added.
 */
using UnityEngine;

public interface IForceControl
{
    bool CanAddForce { get; }

    void AddForce(ForceInfo force);
}
