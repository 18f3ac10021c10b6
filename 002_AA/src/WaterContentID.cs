/// <summary>
/// Fish and other water content types, numbered from 0 in the order WaterContents.cs registers them
/// (the map editor steps through them by index); _HIDDEN marks content not yet revealed.
/// </summary>
public enum WaterContentID
{
	ROCK_FISH,
	LOBSTER,
	DEEP_SEA_ROCK_FISH,
	DEEP_SEA_LOBSTER,
	_HIDDEN
}
