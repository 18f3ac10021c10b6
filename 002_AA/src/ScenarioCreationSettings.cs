/// <summary>
/// What the map editor's new-scenario window makes (CoreManager.instance.scenarioCreationSettings):
/// a flat map of terrainSize at terrainStartHeight, or a random one from the same amounts as
/// MapGenerationSettings. A seed of 0 means none chosen yet.
/// </summary>
public class ScenarioCreationSettings
{
	public enum TerrainType
	{
		Flat,
		Random
	}

	public TerrainType terrainType = TerrainType.Random;
	public int terrainSize = 200;
	public int terrainStartHeight = 100;
	public int seed;
	public BiomeId biomeId;
	public MapGenerationSettings.WaterAmountType waterAmountType = MapGenerationSettings.WaterAmountType.Some;
	public MapGenerationSettings.NaturalResourceAmountType naturalResourceAmountType = MapGenerationSettings.NaturalResourceAmountType.Medium;
	public MapGenerationSettings.TreeAmountType treeAmountType = MapGenerationSettings.TreeAmountType.Medium;
	public MapGenerationSettings.FishAmountType fishType = MapGenerationSettings.FishAmountType.Medium;
}
