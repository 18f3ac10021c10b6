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

	public GlobalStorageUISpec globalStorageUISpec = new GlobalStorageUISpec();
	public BuildingCategoryUISpec buildCategorySpec = new BuildingCategoryUISpec();
	public BuildingWeightingsUISpec buildingWeightingsSpec = new BuildingWeightingsUISpec();

	/// <summary>
	/// Back to the game's own settings.
	/// </summary>
	public void Reset()
	{
		globalStorageUISpec = new GlobalStorageUISpec();
		buildCategorySpec = new BuildingCategoryUISpec();
		buildingWeightingsSpec = new BuildingWeightingsUISpec();
	}

	/// <summary>
	/// Takes each spec the active codex's UI override gives; the others stay as they are.
	/// </summary>
	public void InitGame()
	{
		UIOverrideInfo overrideInfo = Game.instance.codex.uiOverrideInfo;
		if (overrideInfo == null)
		{
			return;
		}
		if (overrideInfo.globalStorageUISpec != null)
		{
			globalStorageUISpec = overrideInfo.globalStorageUISpec;
		}
		if (overrideInfo.buildCategorySpec != null)
		{
			buildCategorySpec = overrideInfo.buildCategorySpec;
		}
		if (overrideInfo.buildingWeightingsSpec != null)
		{
			buildingWeightingsSpec = overrideInfo.buildingWeightingsSpec;
		}
	}
}
