/// <summary>
/// Kind of character drop: money or a weapon.
/// </summary>
public enum CharacterDropType
{
    Money,
    Weapon
}
