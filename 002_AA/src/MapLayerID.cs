/// <summary>
/// What the pointer is over: the map's terrain, or the UI in front of it.
/// </summary>
public enum MapLayerID
{
	TERRAIN,
	UI
}
