/// <summary>
/// Ground vehicle details that swap in a CarPassengers passenger handler after base setup.
/// </summary>
public class FlyDetails : GroundVehDetails
{
    protected override void Awake()
    {
        base.Awake();
        this.interfacePass = new CarPassengers();
    }
}
