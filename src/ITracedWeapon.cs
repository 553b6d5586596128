/// <summary>
/// Provides the TraceArgs for a weapon's trace.
/// </summary>
public interface ITracedWeapon
{
    TraceArgs GetTraceArgs();
}
