/// <summary>
/// Maps one ID to another, returning a bool and the mapped ID in an out value.
/// </summary>
public interface ISwitcherIDs
{
    bool OneIdToOtherId(int id, out int otherID);
}
