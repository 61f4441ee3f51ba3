/// <summary>
/// Two game types, Golf (0) and Darts (1), in declaration order.
/// </summary>
public enum GameType
{
	Golf,
	Darts
}
