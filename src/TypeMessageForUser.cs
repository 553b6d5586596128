/// <summary>
/// User message kinds, including a game-stopping message and one with an icon.
/// </summary>
public enum TypeMessageForUser
{
	StopGameMessage,
	MessageWithIcon,
	Message2
}
