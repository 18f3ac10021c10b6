/// <summary>
/// Flag types.
/// </summary>
public enum FlagID
{
	STANDARD
}
