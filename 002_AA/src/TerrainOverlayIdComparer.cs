using System.Collections.Generic;

/// <summary>
/// Equality and hash use the enum's integer value; share the one instance.
/// </summary>
public class TerrainOverlayIdComparer : IEqualityComparer<TerrainOverlayId>
{
	public static TerrainOverlayIdComparer instance = new TerrainOverlayIdComparer();

	public bool Equals(TerrainOverlayId x, TerrainOverlayId y)
	{
		return x == y;
	}

	public int GetHashCode(TerrainOverlayId x)
	{
		return (int)x;
	}
}
