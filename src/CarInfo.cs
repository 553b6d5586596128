/*
 * Car whose Init extends the ground setup: it caches its car controller as the linked controller
 * and takes its ID number and name from the kind enum.
 */
using UnityEngine;
public sealed class CarInfo : GroundVehicle
{
    public CarsKinds Kind;
    [SerializeField]
    int ID_Kind;
    [HideInInspector]
    public GtaStyleCarController Controller;

    protected override void Init()
    {
        base.Init();
        Controller = GetComponent<GtaStyleCarController>();
        LinkToController = Controller;
        ID.ID = (int)Kind;
        ID.Name = Kind.ToString();
    }    

}
