using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Random map generation from MapGenerationSettings. GenerateMap checks the settings, seeds the
/// random generator with settings.seed (so a seed always gives the same map), makes the floor of
/// the chosen size, lets the generator version (TerrainGen0) raise the heights and the sea, then
/// lowers the land for the water amount, paints terrain by biome height bands (the sea floor by depth) and places natural
/// resources, mountains, trees, fish and the players' starts.
/// </summary>
public class TerrainGen
{
	/// <summary>Biome height bands, by biome number; a biome past the end uses the first.</summary>
	public static List<BiomeDataInfo> biomeDataInfos = CreateDefaultBiomeDataInfos();

	/// <summary>How far the land is lowered for each water amount (Little, Some, Lots).</summary>
	public static readonly int[] waterAmountLowering = new int[] { 0, 8, 16 };
	/// <summary>Resource patches per 10,000 tiles for each amount (Few, Medium, Plenty).</summary>
	public static readonly int[] resourcePatchesPer10k = new int[] { 4, 8, 14 };
	/// <summary>Tree tries per 100 land tiles for each amount (Few, Medium, Plenty).</summary>
	public static readonly int[] treesPer100 = new int[] { 4, 8, 14 };
	/// <summary>Fish per 1,000 sea tiles for each amount (None, Few, Medium, Plenty).</summary>
	public static readonly int[] fishPer1000 = new int[] { 0, 3, 6, 10 };
	/// <summary>Players a map of each size (SizeType order) can start.</summary>
	public static readonly int[] maxPlayersBySize = new int[] { 4, 6, 8, 8, 2 };
	public const int minPlayerStartDistance = 20;
	/// <summary>How deep the shallows reach below sea level.</summary>
	public const int shallowsDepth = 10;

	public static readonly NaturalResourceID[] resourceTypes = new NaturalResourceID[]
	{
		NaturalResourceID.STONE, NaturalResourceID.CLAY, NaturalResourceID.IRON_ORE, NaturalResourceID.COAL,
		NaturalResourceID.GOLD, NaturalResourceID.SALT, NaturalResourceID.QUARTZ
	};

	private static List<BiomeDataInfo> CreateDefaultBiomeDataInfos()
	{
		List<BiomeDataInfo> infos = new List<BiomeDataInfo>();
		// Temperate: beaches, grass, dirt hills, rock and snow peaks.
		infos.Add(CreateBiome(0, new TerrainHeightBoundary(FloorData.seaLevel + 1, TerrainId.Sand, TerrainCategory.Sand),
			new TerrainHeightBoundary(FloorData.seaLevel + 35, TerrainId.Grass, TerrainCategory.Fertile),
			new TerrainHeightBoundary(FloorData.seaLevel + 55, TerrainId.Dirt, TerrainCategory.Prairie),
			new TerrainHeightBoundary(FloorData.seaLevel + 80, TerrainId.Rock, TerrainCategory.Prairie),
			new TerrainHeightBoundary(FloorData.maxHeight, TerrainId.Snow, TerrainCategory.Snow)));
		// Desert: sand with dirt and rock uplands.
		infos.Add(CreateBiome(1, new TerrainHeightBoundary(FloorData.seaLevel + 40, TerrainId.Sand, TerrainCategory.Sand),
			new TerrainHeightBoundary(FloorData.seaLevel + 70, TerrainId.Dirt, TerrainCategory.Prairie),
			new TerrainHeightBoundary(FloorData.maxHeight, TerrainId.Rock, TerrainCategory.Prairie)));
		// Arctic: a thin beach, then snow.
		infos.Add(CreateBiome(2, new TerrainHeightBoundary(FloorData.seaLevel + 1, TerrainId.Sand, TerrainCategory.Sand),
			new TerrainHeightBoundary(FloorData.seaLevel + 8, TerrainId.Dirt, TerrainCategory.Prairie),
			new TerrainHeightBoundary(FloorData.maxHeight, TerrainId.Snow, TerrainCategory.Snow)));
		return infos;
	}

	/// <summary>
	/// Every biome's sea floor: sand at least shallowsDepth below the sea, water above it (the
	/// row a coast building's entrance opens on), then the biome's own bands from the waterline up.
	/// </summary>
	private static BiomeDataInfo CreateBiome(int biome, params TerrainHeightBoundary[] boundaries)
	{
		BiomeDataInfo info = new BiomeDataInfo();
		info.biomeId = (BiomeId)biome;
		info.terrainHeightBoundaries = new List<TerrainHeightBoundary>
		{
			new TerrainHeightBoundary(FloorData.seaLevel - shallowsDepth, TerrainId.Sand, TerrainCategory.Sand),
			new TerrainHeightBoundary(FloorData.seaLevel - 1, TerrainId.Water, TerrainCategory.Sand),
		};
		info.terrainHeightBoundaries.AddRange(boundaries);
		return info;
	}

	/// <summary>The band of biomeId that height falls in: the first whose maxHeight is not below it.</summary>
	public static TerrainHeightBoundary GetTerrainHeightBoundary(BiomeId biomeId, int height)
	{
		BiomeDataInfo info = biomeDataInfos.Find(b => b.biomeId == biomeId) ?? biomeDataInfos[0];
		List<TerrainHeightBoundary> boundaries = info.terrainHeightBoundaries;
		for (int i = 0; i < boundaries.Count; i++)
		{
			if (height <= boundaries[i].maxHeight)
			{
				return boundaries[i];
			}
		}
		return boundaries.Count > 0 ? boundaries[boundaries.Count - 1] : null;
	}

	/// <summary>Why settings can't make a map, or null if they can.</summary>
	public static string Validate(MapGenerationSettings settings)
	{
		if ((int)settings.sizeType < 0 || (int)settings.sizeType >= MapGenerationSettings.sizes.Count)
		{
			return "Unknown map size " + settings.sizeType;
		}
		int playerCount = Mathf.Max(1, settings.playerSpecs.Count);
		if (playerCount > maxPlayersBySize[(int)settings.sizeType])
		{
			return ReusableData.FormatString("{0} players don't fit on a {1} map", playerCount, settings.sizeType);
		}
		if ((int)settings.waterAmountType < 0 || (int)settings.waterAmountType >= waterAmountLowering.Length)
		{
			return "Unknown water amount " + settings.waterAmountType;
		}
		for (int i = 0; i < settings.rockHeightBands.Count; i++)
		{
			if (settings.rockHeightBands[i].min > settings.rockHeightBands[i].max)
			{
				return "Rock height band " + i + " has min above max";
			}
		}
		return null;
	}

	/// <summary>
	/// Makes game.floorData from settings and places the map's entities. Returns false, logging
	/// why and leaving the game's floor as it was, when Validate refuses the settings. A size above
	/// 0 (the map editor's) replaces the settings' size type.
	/// </summary>
	public static bool GenerateMap(Game game, MapGenerationSettings settings, int size = 0)
	{
		string error = Validate(settings);
		if (error != null)
		{
			Debug.LogError("Map generation refused: " + error);
			return false;
		}
		Random.InitState(settings.seed);
		if (size <= 0)
		{
			size = settings.GetSize();
		}
		FloorData floorData = new FloorData(size, size, 0);
		floorData.biomeId = settings.biomeType;
		game.floorData = floorData;
		game.mapGenerationSettings = settings;

		TerrainGen0 generator = new TerrainGen0();
		generator.Generate(game);
		LowerLand(floorData, waterAmountLowering[(int)settings.waterAmountType]);
		PaintTerrain(floorData);
		generator.PostGenerate(game);
		floorData.CalculateLandMasses();
		for (int i = 0; i < size; i++)
		{
			for (int j = 0; j < size; j++)
			{
				floorData.tiles[i, j].OnGeneration();
			}
		}

		List<FloorTileLayer> landLayers = GetDryLandLayers(floorData);
		PlacePlayerStarts(floorData, settings, landLayers);
		PlaceResources(floorData, settings, landLayers);
		PlaceMountains(floorData, landLayers);
		PlaceTrees(floorData, settings, landLayers);
		PlaceFish(floorData, settings);
		return true;
	}

	/// <summary>Lowers every ground corner by amount, putting more of the map under the sea.</summary>
	public static void LowerLand(FloorData floorData, int amount)
	{
		if (amount == 0)
		{
			return;
		}
		for (int i = 0; i < floorData.width; i++)
		{
			for (int j = 0; j < floorData.height; j++)
			{
				FloorTileLayer land = floorData.tiles[i, j].GetLandLayer();
				for (int k = 0; k < 4; k++)
				{
					land.SetCornerHeight(null, k, land.renderUpperHeightData[k] - amount, false, false, false);
				}
				land.ConfirmUpperHeights();
			}
		}
	}

	/// <summary>Gives each ground layer the terrain of the biome band its average height is in.</summary>
	public static void PaintTerrain(FloorData floorData)
	{
		for (int i = 0; i < floorData.width; i++)
		{
			for (int j = 0; j < floorData.height; j++)
			{
				FloorTileLayer land = floorData.tiles[i, j].GetLandLayer();
				TerrainHeightBoundary boundary = GetTerrainHeightBoundary(floorData.biomeId, land.avgUpperHeight);
				if (boundary != null)
				{
					land.SetTerrain(boundary.terrainId, boundary.terrainCategory);
				}
			}
		}
	}

	private static List<FloorTileLayer> GetDryLandLayers(FloorData floorData)
	{
		List<FloorTileLayer> result = new List<FloorTileLayer>();
		for (int i = 0; i < floorData.width; i++)
		{
			for (int j = 0; j < floorData.height; j++)
			{
				FloorTileLayer land = floorData.tiles[i, j].GetLandLayer();
				if (land.lowHeight > FloorData.seaLevel)
				{
					result.Add(land);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// One start per player spec (at least one): gentle dry land at least minPlayerStartDistance
	/// from the other starts and from the map edge where possible, written to settings.players.
	/// </summary>
	public static void PlacePlayerStarts(FloorData floorData, MapGenerationSettings settings, List<FloorTileLayer> landLayers)
	{
		settings.players = new List<TerrainGenPlayerData>();
		int playerCount = Mathf.Max(1, settings.playerSpecs.Count);
		int margin = Mathf.Min(minPlayerStartDistance / 2, floorData.width / 4);
		List<FloorTileLayer> candidates = landLayers.FindAll(l => l.topHeight - l.lowHeight <= 2
			&& l.coord.x >= margin && l.coord.y >= margin && l.coord.x < floorData.width - margin && l.coord.y < floorData.height - margin);
		if (candidates.Count == 0)
		{
			candidates = landLayers;
		}
		for (int p = 0; p < playerCount && candidates.Count > 0; p++)
		{
			FloorTileLayer best = null;
			float bestDistance = -1f;
			// A few random tries; the one furthest from the starts already chosen wins.
			for (int t = 0; t < 30; t++)
			{
				FloorTileLayer candidate = candidates[Random.Range(0, candidates.Count)];
				float distance = float.MaxValue;
				for (int q = 0; q < settings.players.Count; q++)
				{
					distance = Mathf.Min(distance, FloorIntVector2.Distance(candidate.coord, settings.players[q].startCoord));
				}
				if (distance > bestDistance)
				{
					best = candidate;
					bestDistance = distance;
				}
				if (settings.players.Count == 0 || distance >= minPlayerStartDistance * 2)
				{
					break;
				}
			}
			settings.players.Add(new TerrainGenPlayerData(p, best.coord));
		}
	}

	private static bool IsNearPlayerStart(MapGenerationSettings settings, FloorIntVector2 coord, float distance)
	{
		for (int i = 0; i < settings.players.Count; i++)
		{
			if (FloorIntVector2.CheapDistanceCheck(settings.players[i].startCoord, coord, distance))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>Patches of 3 to 8 tiles of each resource type, more for a richer setting; each tile's deposit is full (its type's maxAmount).</summary>
	public static void PlaceResources(FloorData floorData, MapGenerationSettings settings, List<FloorTileLayer> landLayers)
	{
		if (landLayers.Count == 0)
		{
			return;
		}
		int patches = Mathf.Max(resourceTypes.Length, floorData.width * floorData.height * resourcePatchesPer10k[(int)settings.naturalResourceAmountType] / 10000);
		for (int p = 0; p < patches; p++)
		{
			NaturalResourceID resourceTypeId = resourceTypes[p % resourceTypes.Length];
			FloorTileLayer start = landLayers[Random.Range(0, landLayers.Count)];
			if (IsNearPlayerStart(settings, start.coord, 4f))
			{
				continue;
			}
			int count = Random.Range(3, 9);
			FloorTileLayer current = start;
			for (int i = 0; i < count && current != null; i++)
			{
				if (current.TryAddNaturalResource(resourceTypeId) && current.occupier is NaturalResource deposit)
				{
					deposit.AdjustAmount(deposit.GetInfo<NaturalResourceInfo>().maxAmount - deposit.amount);
				}
				current = current.GetNeighbour(FloorIntVector2.GetDirection(Random.Range(0, 4)));
			}
		}
	}

	/// <summary>Mountains on the highest ground, the top twentieth of the dry land by height.</summary>
	public static void PlaceMountains(FloorData floorData, List<FloorTileLayer> landLayers)
	{
		if (landLayers.Count == 0)
		{
			return;
		}
		List<FloorTileLayer> sorted = new List<FloorTileLayer>(landLayers);
		sorted.Sort((a, b) => b.avgUpperHeight != a.avgUpperHeight ? b.avgUpperHeight.CompareTo(a.avgUpperHeight) : a.coord.x != b.coord.x ? a.coord.x.CompareTo(b.coord.x) : a.coord.y.CompareTo(b.coord.y));
		FloraID[] mountains = new FloraID[] { FloraID.MOUNTAIN_2_2_A, FloraID.MOUNTAIN_2_2_B, FloraID.MOUNTAIN_2_1_A };
		int tries = Mathf.Max(1, sorted.Count / 20);
		for (int i = 0; i < tries; i++)
		{
			TryCreateFlora(mountains[Random.Range(0, mountains.Length)], sorted[i]);
		}
	}

	/// <summary>Clumps of trees suited to the terrain: palms on sand, firs on snow, cypresses elsewhere.</summary>
	public static void PlaceTrees(FloorData floorData, MapGenerationSettings settings, List<FloorTileLayer> landLayers)
	{
		if (landLayers.Count == 0)
		{
			return;
		}
		int clumps = Mathf.Max(1, landLayers.Count * treesPer100[(int)settings.treeAmountType] / 500);
		for (int c = 0; c < clumps; c++)
		{
			FloorTileLayer current = landLayers[Random.Range(0, landLayers.Count)];
			if (IsNearPlayerStart(settings, current.coord, 3f))
			{
				continue;
			}
			int size = Random.Range(2, 8);
			for (int i = 0; i < size && current != null; i++)
			{
				FloraID treeId = current.terrainCategory1 == TerrainCategory.Sand ? FloraID.PALM_TREE
					: current.terrainCategory1 == TerrainCategory.Snow ? FloraID.FIR_TREE : FloraID.CYPRESS_TREE;
				TryCreateFlora(treeId, current);
				current = current.GetNeighbour(FloorIntVector2.GetDirection(Random.Range(0, 4)));
			}
		}
	}

	/// <summary>
	/// Fish in sea tiles whose ground lies wholly under the water: the available shallow kinds in
	/// the shallows, the deep-sea kinds in open water.
	/// </summary>
	public static void PlaceFish(FloorData floorData, MapGenerationSettings settings)
	{
		List<FloorTileLayer> seaLayers = new List<FloorTileLayer>();
		for (int i = 0; i < floorData.width; i++)
		{
			for (int j = 0; j < floorData.height; j++)
			{
				FloorTile tile = floorData.tiles[i, j];
				if (tile.GetLandLayer().IsFullyBelowWater())
				{
					seaLayers.Add(tile.GetTopWaterLayer());
				}
			}
		}
		List<WaterContentInfo> kinds = Game.instance.codex.waterContents.FindAll(info => info.isAvailable);
		int count = seaLayers.Count * fishPer1000[(int)settings.fishAmountType] / 1000;
		for (int i = 0; i < count; i++)
		{
			FloorTileLayer water = seaLayers[Random.Range(0, seaLayers.Count)];
			WaterContentFishProviderDataInfo.LocationType location = water.parentTile.GetLandLayer().avgUpperHeight <= FloorData.seaLevel - shallowsDepth
				? WaterContentFishProviderDataInfo.LocationType.Deep : WaterContentFishProviderDataInfo.LocationType.Shallow;
			List<WaterContentInfo> here = kinds.FindAll(info => GetLocationType(info) == location);
			if (water.environmentOccupiers.Count == 0 && here.Count > 0)
			{
				Game.instance.CreateWaterContent(here[Random.Range(0, here.Count)].typeId, water);
			}
		}
	}

	public static WaterContentFishProviderDataInfo.LocationType? GetLocationType(WaterContentInfo info)
	{
		WaterContentFishProviderDataInfo provider = info.GetCompInfo<WaterContentFishProviderDataInfo>(EntityDataComponent.TypeID.WaterContent_Fish_Provider);
		return provider != null ? provider.locationType : null;
	}

	private static void TryCreateFlora(FloraID floraId, FloorTileLayer layer)
	{
		if (layer.occupier == null && layer.environmentOccupiers.Count == 0 && Game.instance.IsValidFloraPosition(null, floraId, layer, FloorIntVector2.DEFAULT_ROTATION).type == ValidityResultType.None)
		{
			Game.instance.CreateFlora(floraId, layer, FloorIntVector2.DEFAULT_ROTATION);
		}
	}
}
