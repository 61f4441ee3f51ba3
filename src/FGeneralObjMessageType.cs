/// <summary>
/// Two message kinds: Simple (0) and Value (1), in declaration order.
/// </summary>
public enum FGeneralObjMessageType
{
	Simple,
	Value
}
