/// <summary>
/// Exposes an integer subtype.
/// </summary>
public interface ISubType
{
    int SUBTYPE { get; }
}
