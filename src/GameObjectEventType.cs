// События GameObjectEvents
public enum GameObjectEventType
{
    /// <summary>
    /// Values are implicit and count from zero in this order, so reordering them renumbers every
    /// member.
    /// </summary>
    FirstActive,
    Active,
    Deactive,
    Destroy
}
