/// <summary>
/// Force kinds that parallel the four IPhysicsForceReceiver force calls, plus None.
/// </summary>
public enum TypeAddForce
{
    None,
    Default,
    Relative,
    AtPosition,
    Explosion
}
