/*
 * Switchable camera contract with an ID, its Camera, an active flag and a pivot IStation.
 */
using UnityEngine;

public interface ICameraManageable
{
    void TurnOn();

    void TurnOff();

    bool IsActive { get; }

    Camera Camera { get; }

    int ID { get; }

    IStation Pivot { get; }
}
