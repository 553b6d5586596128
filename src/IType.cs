/// <summary>
/// Exposes an integer type code.
/// </summary>
public interface IType 
{
    int TYPE { get; }
}
