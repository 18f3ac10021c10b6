/// <summary>
/// The game's UI settings that a mod's UI override (UIOverrideInfo) can replace: the global storage
/// panel, the building categories of the construction panel and the building weightings.
/// </summary>
public class UISettingsManager : ResourceSingleton<UISettingsManager>
{
	public class GlobalStorageUISpec
	{
	}

	public class BuildingCategoryUISpec
	{
	}

	public class BuildingWeightingsUISpec
	{
	}
}
