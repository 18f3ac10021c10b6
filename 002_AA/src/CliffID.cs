/// <summary>
/// Cliff rock types.
/// </summary>
public enum CliffID
{
	SANDSTONE,
	GRANITE,
	DESERT_ROCK
}
