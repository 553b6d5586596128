/// <summary>
/// Serializable pair of a priority and a use flag.
/// </summary>
[System.Serializable]
public struct PriorityInfo
{
    public int Priority;
    public bool Use;
}
