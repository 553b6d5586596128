/// <summary>
/// Map icon distance limit modes, Near or Every.
/// </summary>
public enum TypeIconOnMap
{
    LimitDistance_Near,
    LimitDistance_Every
}
