/// <summary>
/// Which way a track piece turns. _NONE is the default.
/// </summary>
public enum TrackDirectionMode
{
	_NONE,
	STANDARD,
	SMALL_LEFT,
	SMALL_RIGHT
}
