/// <summary>
/// A three-way choice: None (0), Activate (1) or Disable (2).
/// </summary>
public enum FGeneralGOHandling
{
	None,
	Activate,
	Disable
}
