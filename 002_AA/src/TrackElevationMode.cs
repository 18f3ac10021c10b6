/// <summary>
/// Whether a track piece rises, falls or stays level. _NONE is the default.
/// </summary>
public enum TrackElevationMode
{
	_NONE,
	FLAT,
	DOWN,
	UP
}
