using System.Collections.Generic;

/// <summary>
/// Container class for BuildingInfo definitions.
/// Contains a static list of all BuildingInfo instances.
/// </summary>
public class Buildings
{
	/// <summary>
	/// Shared static list. Get returns this same instance, not a copy.
	/// </summary>
	public static List<BuildingInfo> buildings = new List<BuildingInfo>();

	public static List<BuildingInfo> Get()
	{
		return buildings;
	}
}
