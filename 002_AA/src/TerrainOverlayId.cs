/// <summary>
/// Terrain overlay textures. None is the default.
/// </summary>
public enum TerrainOverlayId
{
	None
}
