/// <summary>
/// Who controls the player: the user or AI.
/// </summary>
public enum TypePlayerControl
{
    UserControl,
    AIControl
}
