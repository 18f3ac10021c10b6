/// <summary>
/// What a track piece stands on. _NONE is the default.
/// </summary>
public enum TrackLandMode
{
	_NONE,
	LAND,
	BRIDGE_SUPPORT,
	BRIDGE
}
