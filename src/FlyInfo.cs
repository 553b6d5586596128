/// <summary>
/// Vehicle info whose ID number and name both come from the chosen FlyKinds value.
/// </summary>
public sealed class FlyInfo : VehicleInfo
{
    public FlyKinds Kind;

    protected override void Init()
    {
        base.Init();
        ID.ID = (int)this.Kind;
        ID.Name = Kind.ToString();
    }
}
