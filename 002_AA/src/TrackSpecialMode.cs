/// <summary>
/// Special track shapes (S-bends). _NONE is the default.
/// </summary>
public enum TrackSpecialMode
{
	_NONE,
	SBEND_LEFT,
	SBEND_RIGHT
}
