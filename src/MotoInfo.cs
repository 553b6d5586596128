/*
 * Motorcycle vehicle whose ID and name come from Kind, with the attached
 * RMCRealisticMotorcycleController stored as both LinkToController and Controller.
 */
using UnityEngine;

public sealed class MotoInfo : GroundVehicle
{
    [System.NonSerialized, HideInInspector]
    public RMCRealisticMotorcycleController Controller;
    public MotoKinds Kind;

    protected override void Init()
    {
        base.Init();
        ID.ID = (int)Kind;
        ID.Name = Kind.ToString();

        LinkToController =
        this.Controller = GetComponent<RMCRealisticMotorcycleController>();
    }
}
