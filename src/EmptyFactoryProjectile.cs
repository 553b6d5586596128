/// <summary>
/// Supplies a new EmptyProjectile on every request, so TryGet always succeeds.
/// </summary>
internal sealed class EmptyFactoryProjectile : IGetObject<IProjectile>
{
    public IProjectile Get()
    {
        return new EmptyProjectile();
    }

    public bool TryGet(out IProjectile elem)
    {
        elem = Get();
        return elem != null;
    }
}
