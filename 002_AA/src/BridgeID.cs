/// <summary>
/// Bridge types. _NONE is the default.
/// </summary>
public enum BridgeID
{
	_NONE
}
