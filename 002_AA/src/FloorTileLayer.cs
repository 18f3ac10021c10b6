using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One layer of a floor tile: the ground (LAND), the sea or fresh water above it, a marsh, a pier
/// or a bridge deck. A layer has four corner heights, laid out 0 = (x, y+1), 1 = (x+1, y+1),
/// 2 = (x, y), 3 = (x+1, y). Height setters change renderUpperHeightData, the live heights;
/// ConfirmUpperHeights makes them the layer's real heights (upperHeightData). A layer holds at most
/// one occupier (building, flag, resource, tree...) and any number of environment occupiers (grass,
/// fish), plus the road and path state of its tile.
/// </summary>
public class FloorTileLayer
{
	public enum Type
	{
		LAND,
		WATER,
		MARSH,
		PIER,
		BRIDGE,
		ROAD_BRIDGE,
		_NONE = 255
	}

	public enum OccupierType
	{
		SOFT,
		SEMI_HARD,
		HARD,
		ENVIRONMENT,
		_NONE = 255
	}

	/// <summary>Shape of a field or structure tile from how many like neighbours it has.</summary>
	public enum NeighbourStatus
	{
		BLANK,
		START,
		STRAIGHT,
		TURN,
		T,
		CROSS
	}

	/// <summary>Shape of a road or path tile from the directions it runs in.</summary>
	public enum RoadPathNeighbourStatus
	{
		BLANK,
		START,
		STRAIGHT,
		TURN,
		T,
		CROSS
	}

	/// <summary>Ground detail painted on a tile in the map editor.</summary>
	public enum DetailType
	{
		None
	}

	public FloorTile parentTile;
	public FloorIntVector2 coord;
	public int layerId;
	public Type type = Type._NONE;
	/// <summary>True for the sea layer every tile gets at sea level.</summary>
	public bool isSea;

	public int[] upperHeightData = new int[4];
	public int[] renderUpperHeightData = new int[4];
	public int[] lowerHeightData = new int[4];
	/// <summary>Heights taken when a sculpt drag starts; null when nothing is stored.</summary>
	public int[] storedHeightData;
	/// <summary>Heights the layer had when the map was made, for sculpt resets.</summary>
	public int[] originalUpperHeightData = new int[4];
	/// <summary>Per corner float heights of a god brush stroke; -1 when not in a stroke.</summary>
	public float[] sculptHeightAdjust = new float[] { -1f, -1f, -1f, -1f };

	public TerrainId terrainType1;
	public TerrainCategory terrainCategory1;

	public Entity occupier;
	public OccupierType occupierType = OccupierType._NONE;
	public Entity preparedOccupier;
	public List<Entity> environmentOccupiers = new List<Entity>();

	public NeighbourStatus neighbourStatus;
	public FloorDirection neighbourRotation;

	public LandRouteID landRouteTypeId = LandRouteID._None;
	public RoadPathNeighbourStatus landRouteNeighbourStatus;
	public FloorDirection landRouteNeighbourRotation;
	/// <summary>Directions a path runs in from this tile; null when the tile has no path.</summary>
	public HashSet<FloorIntVector2> pathDirectionHash;
	public List<LandRoute> roads = new List<LandRoute>();
	public float speedMultiplier = 1f;

	public bool isPassable = true;
	public HashSet<FloorIntVector2> bannedNeighbourDirectionHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);

	/// <summary>Height above the layer taken by what stands on it (a tree, a rock).</summary>
	public int heightOccupation;
	/// <summary>Summed influence of nearby conifers, which keeps snow on the ground.</summary>
	public float treeInfluence;

	public int terrainTileOffsetX;
	public int terrainTileOffsetY;
	public int terrainTileRotation;
	public bool isTerrainTileFlipped;

	/// <summary>Set when an OnChanged refresh is waiting for the renders to pick it up.</summary>
	public bool isRenderDirty;

	private Dictionary<int, KeyValuePair<LandRouteID, List<FloorIntVector2>>> additionPreparedLandRoutes = new Dictionary<int, KeyValuePair<LandRouteID, List<FloorIntVector2>>>();
	private HashSet<int> removalPreparedLandRoutes = new HashSet<int>();
	private Dictionary<int, FloorIntVector2> removalPreparedPaths = new Dictionary<int, FloorIntVector2>();
	private ReservedOccupierData reservedOccupierData;

	private static readonly int[][] edgeCorners = new int[][]
	{
		new int[] { 0, 1 }, // north
		new int[] { 1, 3 }, // east
		new int[] { 2, 3 }, // south
		new int[] { 0, 2 }  // west
	};

	public FloorTileLayer()
	{
	}

	public FloorTileLayer(FloorTile parentTile, int layerId, Type type)
	{
		this.parentTile = parentTile;
		this.coord = parentTile.coord;
		this.layerId = layerId;
		this.type = type;
	}

	#region Heights

	public int topHeight { get { return Mathf.Max(Mathf.Max(upperHeightData[0], upperHeightData[1]), Mathf.Max(upperHeightData[2], upperHeightData[3])); } }

	public int lowHeight { get { return Mathf.Min(Mathf.Min(upperHeightData[0], upperHeightData[1]), Mathf.Min(upperHeightData[2], upperHeightData[3])); } }

	/// <summary>Mean of the four corners, rounded to the nearest whole height.</summary>
	public int avgUpperHeight { get { return Mathf.RoundToInt((upperHeightData[0] + upperHeightData[1] + upperHeightData[2] + upperHeightData[3]) * 0.25f); } }

	/// <summary>Half way between the lowest and highest corner, rounded down.</summary>
	public int avgLayerHeight { get { return (topHeight + lowHeight) / 2; } }

	public int storedTopHeight { get { int[] h = storedHeightData ?? upperHeightData; return Mathf.Max(Mathf.Max(h[0], h[1]), Mathf.Max(h[2], h[3])); } }

	public int storedLowHeight { get { int[] h = storedHeightData ?? upperHeightData; return Mathf.Min(Mathf.Min(h[0], h[1]), Mathf.Min(h[2], h[3])); } }

	public TerrainCategory fullTerrainCategory { get { return terrainCategory1; } }

	public Flag flag { get { return occupier as Flag; } }

	/// <summary>The next solid layer stacked above this one on the same tile, if any.</summary>
	public FloorTileLayer layerAbove
	{
		get
		{
			FloorTileLayer found = null;
			for (int i = 0; i < parentTile.layers.Count; i++)
			{
				FloorTileLayer other = parentTile.layers[i];
				if (other != this && other.IsSolid() && other.lowHeight >= topHeight && (found == null || other.lowHeight < found.lowHeight))
				{
					found = other;
				}
			}
			return found;
		}
	}

	public bool IsSolid()
	{
		return type == Type.LAND || type == Type.PIER || type == Type.BRIDGE || type == Type.ROAD_BRIDGE;
	}

	public bool IsWater()
	{
		return type == Type.WATER || type == Type.MARSH;
	}

	/// <summary>Sets every corner to the same live height, shaped by autoAdjustType.</summary>
	public void SetTileHeight(BuildingBaseOffset.AutoAdjustType autoAdjustType, int height, bool isTemp = false, bool isBypassVerify = false)
	{
		for (int i = 0; i < 4; i++)
		{
			int current = renderUpperHeightData[i];
			int target = current;
			switch (autoAdjustType)
			{
				case BuildingBaseOffset.AutoAdjustType.DEFAULT:
				case BuildingBaseOffset.AutoAdjustType.FLATTEN:
					target = height;
					break;
				case BuildingBaseOffset.AutoAdjustType.ONLY_DOWN:
					target = Mathf.Min(current, height);
					break;
				case BuildingBaseOffset.AutoAdjustType.ONLY_UP:
					target = Mathf.Max(current, height);
					break;
			}
			renderUpperHeightData[i] = isBypassVerify ? target : VerifyHeight(target);
		}
		OnHeightsChanged(isTemp);
	}

	public void SetCornerHeight(Player player, int cornerIndex, int height, bool isTemp, bool isBypassVerify, bool isDoNeighbours)
	{
		List<FloorTileLayer> additionalLayers = null;
		SetCornerHeight(player, cornerIndex, height, isTemp, isDoNeighbours, isBypassVerify, ref additionalLayers);
	}

	/// <summary>
	/// Sets one live corner. With isDoNeighbours the corners of other layers that meet at the same
	/// point at the same height move too, and those layers are added to additionalLayers.
	/// </summary>
	public void SetCornerHeight(Player player, int cornerIndex, int height, bool isTemp, bool isDoNeighbours, bool isBypassVerify, ref List<FloorTileLayer> additionalLayers)
	{
		int target = isBypassVerify ? height : VerifyHeight(height);
		if (isDoNeighbours)
		{
			List<FloorTileLayerCorner> shared = GetSharedVertexCorners(cornerIndex, renderUpperHeightData[cornerIndex]);
			for (int i = 0; i < shared.Count; i++)
			{
				FloorTileLayerCorner c = shared[i];
				if (player != null && c.layer.parentTile.owner != null && c.layer.parentTile.owner != player)
				{
					continue;
				}
				c.layer.renderUpperHeightData[c.cornerIndex] = target;
				c.layer.OnHeightsChanged(isTemp);
				if (additionalLayers != null && !additionalLayers.Contains(c.layer))
				{
					additionalLayers.Add(c.layer);
				}
			}
		}
		renderUpperHeightData[cornerIndex] = target;
		OnHeightsChanged(isTemp);
	}

	/// <summary>Moves one live corner by delta.</summary>
	public void AdjustCornerHeight(int cornerIndex, int delta, bool isTemp, bool isBypassVerify, bool isDoNeighbours)
	{
		SetCornerHeight(null, cornerIndex, renderUpperHeightData[cornerIndex] + delta, isTemp, isBypassVerify, isDoNeighbours);
	}

	/// <summary>
	/// Sets a corner of the ground the tile stands on. With isConfirm the height is made real at
	/// once; with isAutoTerrain the terrain follows the new height.
	/// </summary>
	public void SetCoreCornerHeight(int cornerIndex, int height, bool isConfirm, bool isAutoTerrain)
	{
		renderUpperHeightData[cornerIndex] = VerifyHeight(height);
		if (isConfirm)
		{
			upperHeightData[cornerIndex] = renderUpperHeightData[cornerIndex];
		}
		if (isAutoTerrain)
		{
			ApplyAutoTerrain();
		}
		OnHeightsChanged(!isConfirm);
	}

	/// <summary>
	/// Can this corner (0..3), or the whole layer for -1, be sculpted, and to height if height is
	/// not -1? God mode may sculpt under soft and environment occupiers.
	/// </summary>
	public bool CanSetToHeight(int cornerIndex, int height = -1, bool isGod = false)
	{
		if (height != -1 && height != VerifyHeight(height))
		{
			return false;
		}
		if (!IsSculptFree(this, isGod))
		{
			return false;
		}
		if (cornerIndex < 0)
		{
			return true;
		}
		List<FloorTileLayerCorner> shared = GetSharedVertexCorners(cornerIndex, renderUpperHeightData[cornerIndex]);
		for (int i = 0; i < shared.Count; i++)
		{
			if (!IsSculptFree(shared[i].layer, isGod))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Can player move this corner to height? Other layers meeting at the corner must carry no
	/// other occupier.
	/// </summary>
	public bool CanAdjustCornerHeight(Player player, int cornerIndex, int height)
	{
		if (height != VerifyHeight(height))
		{
			return false;
		}
		List<FloorTileLayerCorner> shared = GetSharedVertexCorners(cornerIndex, renderUpperHeightData[cornerIndex]);
		for (int i = 0; i < shared.Count; i++)
		{
			FloorTileLayer other = shared[i].layer;
			if (other.occupier != null && other.occupier != occupier && other.occupier != preparedOccupier)
			{
				return false;
			}
			if (other.GetRoadCount() > 0)
			{
				return false;
			}
			if (player != null && other.parentTile.owner != null && other.parentTile.owner != player)
			{
				return false;
			}
		}
		return true;
	}

	public bool CanSculpt()
	{
		string reason = null;
		return CanSculpt(ref reason);
	}

	public bool CanSculpt(ref string reason)
	{
		if (type != Type.LAND)
		{
			reason = I2.Loc.LocalizationManager.GetTranslation("FloorInvalidType", true);
			return false;
		}
		if (occupier != null || preparedOccupier != null)
		{
			reason = I2.Loc.LocalizationManager.GetTranslation("FloorInvalidOccupied", true);
			return false;
		}
		if (GetRoadCount() > 0 || pathDirectionHash != null)
		{
			reason = I2.Loc.LocalizationManager.GetTranslation("FloorInvalidAlreadyPath", true);
			return false;
		}
		return true;
	}

	public bool CanGodBlockSculpt()
	{
		string message = null;
		return CanGodBlockSculpt(ref message);
	}

	public bool CanGodBlockSculpt(ref string message)
	{
		if (type != Type.LAND)
		{
			message = I2.Loc.LocalizationManager.GetTranslation("FloorInvalidType", true);
			return false;
		}
		if (!IsSculptFree(this, true))
		{
			message = I2.Loc.LocalizationManager.GetTranslation("FloorInvalidOccupied", true);
			return false;
		}
		return true;
	}

	/// <summary>Keeps the heights a sculpt drag starts from, live ones if isRender.</summary>
	public void StoreCurrentHeight(bool isRender = false)
	{
		storedHeightData = (int[])(isRender ? renderUpperHeightData : upperHeightData).Clone();
	}

	public void ClearStoredHeight()
	{
		storedHeightData = null;
	}

	public void SetToStoredHeight()
	{
		if (storedHeightData == null)
		{
			return;
		}
		System.Array.Copy(storedHeightData, renderUpperHeightData, 4);
		OnHeightsChanged(true);
	}

	/// <summary>Undoes an unfinished drag: back to the stored heights, which are then dropped.</summary>
	public void ResetFromStoredHeight()
	{
		SetToStoredHeight();
		storedHeightData = null;
	}

	public void AdjustCornerHeightFromStored(int cornerIndex, int change, bool isGod, bool isAutoTerrain = false)
	{
		int[] from = storedHeightData ?? upperHeightData;
		renderUpperHeightData[cornerIndex] = VerifyHeight(from[cornerIndex] + change);
		if (isAutoTerrain)
		{
			ApplyAutoTerrain();
		}
		OnHeightsChanged(true);
	}

	public void AdjustCornerHeightFromStored(List<int> cornerIndices, List<int> changes, bool isGod, bool isAutoTerrain = false)
	{
		int[] from = storedHeightData ?? upperHeightData;
		for (int i = 0; i < cornerIndices.Count; i++)
		{
			renderUpperHeightData[cornerIndices[i]] = VerifyHeight(from[cornerIndices[i]] + changes[i]);
		}
		if (isAutoTerrain)
		{
			ApplyAutoTerrain();
		}
		OnHeightsChanged(true);
	}

	/// <summary>Side 0 = north (corners 0, 1), 1 = east (1, 3), 2 = west (0, 2), 3 = south (2, 3).</summary>
	public void AdjustSideHeightFromStored(int sideIndex, int change, bool isGod)
	{
		int[] corners = GetSideCorners(sideIndex);
		int[] from = storedHeightData ?? upperHeightData;
		for (int i = 0; i < corners.Length; i++)
		{
			renderUpperHeightData[corners[i]] = VerifyHeight(from[corners[i]] + change);
		}
		OnHeightsChanged(true);
	}

	/// <summary>
	/// Raises or lowers the whole layer from its stored heights. With isDoNeighbours the touching
	/// corners of the layers around follow, so the ground stays joined.
	/// </summary>
	public void AdjustWholeHeightFromStored(int change, bool isDoNeighbours, bool isGod, bool isAutoTerrain)
	{
		int[] from = storedHeightData ?? upperHeightData;
		int[] targets = new int[4];
		for (int i = 0; i < 4; i++)
		{
			targets[i] = from[i] + change;
		}
		SetLiveHeights(targets, isDoNeighbours, isGod, isAutoTerrain);
	}

	/// <summary>Sets every live corner to height (see AdjustWholeHeightFromStored for isDoNeighbours).</summary>
	public void Flatten(int height, bool isDoNeighbours, bool isAutoTerrain)
	{
		SetLiveHeights(new int[] { height, height, height, height }, isDoNeighbours, true, isAutoTerrain);
	}

	private void SetLiveHeights(int[] targets, bool isDoNeighbours, bool isGod, bool isAutoTerrain)
	{
		for (int i = 0; i < 4; i++)
		{
			int target = VerifyHeight(targets[i]);
			if (isDoNeighbours)
			{
				List<FloorTileLayerCorner> shared = GetSharedVertexCorners(i, renderUpperHeightData[i]);
				for (int j = 0; j < shared.Count; j++)
				{
					if (IsSculptFree(shared[j].layer, isGod))
					{
						shared[j].layer.renderUpperHeightData[shared[j].cornerIndex] = target;
						shared[j].layer.OnHeightsChanged(true);
					}
				}
			}
			renderUpperHeightData[i] = target;
		}
		if (isAutoTerrain)
		{
			ApplyAutoTerrain();
		}
		OnHeightsChanged(true);
	}

	/// <summary>Makes the live heights real and, if asked, refreshes the layers around.</summary>
	public void ConfirmUpperHeights(bool isRefreshNeighbours = false)
	{
		System.Array.Copy(renderUpperHeightData, upperHeightData, 4);
		OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR, isRefreshNeighbours);
	}

	public void ConfirmUpperHeightsByCorner(int cornerIndex, bool isRefreshNeighbours)
	{
		upperHeightData[cornerIndex] = renderUpperHeightData[cornerIndex];
		OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR, isRefreshNeighbours);
	}

	public bool TryResetToOriginalHeights()
	{
		if (!CanSculpt())
		{
			return false;
		}
		System.Array.Copy(originalUpperHeightData, renderUpperHeightData, 4);
		ConfirmUpperHeights(true);
		return true;
	}

	/// <summary>Puts one side back to the heights the map was made with and confirms it.</summary>
	public bool TryResetSideAndConfirm(int sideIndex)
	{
		int[] corners = GetSideCorners(sideIndex);
		if (corners.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < corners.Length; i++)
		{
			if (!CanSetToHeight(corners[i], originalUpperHeightData[corners[i]]))
			{
				return false;
			}
		}
		for (int i = 0; i < corners.Length; i++)
		{
			renderUpperHeightData[corners[i]] = originalUpperHeightData[corners[i]];
		}
		ConfirmUpperHeights(true);
		return true;
	}

	/// <summary>Puts every corner back to the heights the map was made with, whatever stands on it.</summary>
	public void TryResetFull()
	{
		System.Array.Copy(originalUpperHeightData, renderUpperHeightData, 4);
		ConfirmUpperHeights(true);
	}

	/// <summary>
	/// After a side reset a free layer joined to a building's base becomes one of its extra
	/// entrances, and an extra entrance no longer joined stops being one. The main entrance (the
	/// first) never changes.
	/// </summary>
	public void RecheckForSecondaryBuildingEntrances()
	{
		List<FloorTileLayer> neighbours = GetNeighbours();
		bool isFree = isPassable && occupier == null && type == Type.LAND;
		for (int d = 0; d < 4; d++)
		{
			FloorTile tile = Game.instance.floorData.GetFloorTile(coord + GetDirectionFromIndex(d));
			if (tile == null)
			{
				continue;
			}
			for (int i = 0; i < tile.layers.Count; i++)
			{
				Building building = tile.layers[i].occupier as Building;
				if (building == null || building == occupier)
				{
					continue;
				}
				List<FloorTileLayer> entrances = building.occupierData.entranceLayers;
				int index = entrances.IndexOf(this);
				bool isJoined = isFree && neighbours.Contains(tile.layers[i]);
				if (isJoined && index < 0 && entrances.Count > 0)
				{
					entrances.Add(this);
				}
				else if (!isJoined && index > 0)
				{
					entrances.RemoveAt(index);
				}
			}
		}
	}

	/// <summary>Records the current heights as the ones a sculpt reset goes back to.</summary>
	public void StoreOriginalHeights()
	{
		System.Array.Copy(upperHeightData, originalUpperHeightData, 4);
	}

	public bool IsFlat()
	{
		return topHeight == lowHeight;
	}

	/// <summary>True when the middle of the layer lies under the water of its tile.</summary>
	public bool IsBelowWater()
	{
		FloorTileLayer water = parentTile.GetTopWaterLayer();
		return water != null && water != this && avgUpperHeight < water.topHeight;
	}

	/// <summary>True when every corner lies under the water of its tile.</summary>
	public bool IsFullyBelowWater()
	{
		FloorTileLayer water = parentTile.GetTopWaterLayer();
		return water != null && water != this && topHeight < water.lowHeight;
	}

	public bool IsFullyBelowSeaLevel()
	{
		return topHeight < FloorData.seaLevel;
	}

	public void SetHeightOccupation(int height)
	{
		heightOccupation = Mathf.Max(0, height);
	}

	public void ClearHeightOccupation()
	{
		heightOccupation = 0;
	}

	public static int[] GetSideCorners(int sideIndex)
	{
		switch (sideIndex)
		{
			case 0: return new int[] { 0, 1 };
			case 1: return new int[] { 1, 3 };
			case 2: return new int[] { 0, 2 };
			case 3: return new int[] { 2, 3 };
		}
		return new int[0];
	}

	private int VerifyHeight(int height)
	{
		return Mathf.Clamp(height, FloorData.minHeight, FloorData.maxHeight);
	}

	private void OnHeightsChanged(bool isTemp)
	{
		isRenderDirty = true;
		if (!isTemp && parentTile != null)
		{
			parentTile.OnLayerHeightsChanged(this);
		}
	}

	private static bool IsSculptFree(FloorTileLayer layer, bool isGod)
	{
		if (layer.GetRoadCount() > 0 || layer.pathDirectionHash != null || layer.preparedOccupier != null)
		{
			return false;
		}
		if (layer.occupier == null)
		{
			return true;
		}
		return isGod && (layer.occupierType == OccupierType.SOFT || layer.occupierType == OccupierType.ENVIRONMENT);
	}

	/// <summary>
	/// The (layer, corner) pairs on the three other tiles around this corner whose corner is at
	/// height, i.e. the corners the sculpt tool treats as one vertex.
	/// </summary>
	private List<FloorTileLayerCorner> GetSharedVertexCorners(int cornerIndex, int height)
	{
		List<FloorTileLayerCorner> result = new List<FloorTileLayerCorner>();
		List<FloorIntVector2Corner> neighbourCorners = FloorIntVector2.GetNeighbourCorners(cornerIndex);
		for (int i = 0; i < neighbourCorners.Count; i++)
		{
			FloorTile tile = Game.instance.floorData.GetFloorTile(coord + neighbourCorners[i].coord);
			if (tile == null)
			{
				continue;
			}
			int otherCorner = neighbourCorners[i].cornerIndex;
			for (int j = 0; j < tile.layers.Count; j++)
			{
				FloorTileLayer other = tile.layers[j];
				if (other != this && other.type == type && other.renderUpperHeightData[otherCorner] == height)
				{
					result.Add(new FloorTileLayerCorner(other, otherCorner));
				}
			}
		}
		return result;
	}

	/// <summary>Gives the layer the terrain its biome puts at its new average height.</summary>
	private void ApplyAutoTerrain()
	{
		if (type != Type.LAND)
		{
			return;
		}
		int avg = Mathf.RoundToInt((renderUpperHeightData[0] + renderUpperHeightData[1] + renderUpperHeightData[2] + renderUpperHeightData[3]) * 0.25f);
		TerrainHeightBoundary boundary = TerrainGen.GetTerrainHeightBoundary(Game.instance.floorData.biomeId, avg);
		if (boundary != null)
		{
			SetTerrain(boundary.terrainId, boundary.terrainCategory);
		}
	}

	#endregion

	#region Terrain

	public void SetTerrain(TerrainId terrainId, TerrainCategory terrainCategory)
	{
		terrainType1 = terrainId;
		terrainCategory1 = terrainCategory;
		OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR, false);
	}

	/// <summary>How white a tree on this tile is: 0 without snow, up to 1 on snow under conifers.</summary>
	public float GetSnowFactor()
	{
		if (terrainCategory1 != TerrainCategory.Snow)
		{
			return 0f;
		}
		return Mathf.Clamp01(0.5f + treeInfluence * 0.5f);
	}

	public void AdjustTreeInfluence(float amount)
	{
		treeInfluence += amount;
		if (treeInfluence < 0f && treeInfluence > -0.0001f)
		{
			treeInfluence = 0f;
		}
	}

	/// <summary>Marks the tile's floor texture as shifted by a building's floor art.</summary>
	public void SetTerrainOffsets(FloorIntVector2 tileOffset, int rotation, bool isFlipped, bool isTemp, Entity entity)
	{
		terrainTileOffsetX = tileOffset.x;
		terrainTileOffsetY = tileOffset.y;
		terrainTileRotation = rotation;
		isTerrainTileFlipped = isFlipped;
		OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR, false);
	}

	public void ClearTerrainOffsets(bool isRefreshNeighbours)
	{
		terrainTileOffsetX = 0;
		terrainTileOffsetY = 0;
		terrainTileRotation = 0;
		isTerrainTileFlipped = false;
		OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR, isRefreshNeighbours);
	}

	#endregion

	#region Neighbours

	/// <summary>
	/// The layer next to this one in direction dir (one of the four unit steps): a layer of the
	/// same kind on the next tile whose touching corners are within
	/// FloorData.maxNeighbourHeightDifference of this layer's. Banned directions give null.
	/// </summary>
	public FloorTileLayer GetNeighbour(FloorIntVector2 dir)
	{
		int side = GetDirectionIndex(dir);
		if (side < 0 || bannedNeighbourDirectionHash.Contains(dir))
		{
			return null;
		}
		FloorTile tile = Game.instance.floorData.GetFloorTile(coord + dir);
		if (tile == null)
		{
			return null;
		}
		int[] mine = edgeCorners[side];
		int[] theirs = edgeCorners[(side + 2) % 4];
		FloorIntVector2 back = new FloorIntVector2(-dir.x, -dir.y);
		FloorTileLayer best = null;
		int bestDiff = int.MaxValue;
		for (int i = 0; i < tile.layers.Count; i++)
		{
			FloorTileLayer other = tile.layers[i];
			if (other.IsWater() != IsWater() || other.bannedNeighbourDirectionHash.Contains(back))
			{
				continue;
			}
			// The shared edge: my corners in mine meet their corners in theirs, in the same order.
			int diff0 = Mathf.Abs(renderUpperHeightData[mine[0]] - other.renderUpperHeightData[theirs[0]]);
			int diff1 = Mathf.Abs(renderUpperHeightData[mine[1]] - other.renderUpperHeightData[theirs[1]]);
			if (diff0 <= FloorData.maxNeighbourHeightDifference && diff1 <= FloorData.maxNeighbourHeightDifference && diff0 + diff1 < bestDiff)
			{
				best = other;
				bestDiff = diff0 + diff1;
			}
		}
		return best;
	}

	public List<FloorTileLayer> GetNeighbours()
	{
		List<FloorTileLayer> result = new List<FloorTileLayer>();
		GetNeighbours(result);
		return result;
	}

	public void GetNeighbours(List<FloorTileLayer> result)
	{
		for (int i = 0; i < 4; i++)
		{
			FloorTileLayer neighbour = GetNeighbour(GetDirectionFromIndex(i));
			if (neighbour != null)
			{
				result.Add(neighbour);
			}
		}
	}

	/// <summary>Fresh water layers of waterType on the four tiles around that this layer's tile lacks.</summary>
	public List<FloorTileLayer> GetNonConnectedFreshWaterNeighbours(Type waterType)
	{
		List<FloorTileLayer> result = new List<FloorTileLayer>();
		for (int i = 0; i < 4; i++)
		{
			FloorTile tile = Game.instance.floorData.GetFloorTile(coord + GetDirectionFromIndex(i));
			if (tile == null)
			{
				continue;
			}
			for (int j = 0; j < tile.layers.Count; j++)
			{
				FloorTileLayer other = tile.layers[j];
				if (other.type == waterType && !other.isSea)
				{
					result.Add(other);
				}
			}
		}
		return result;
	}

	public void AddBannedNeighbourDirection(FloorIntVector2 dir)
	{
		bannedNeighbourDirectionHash.Add(dir);
	}

	public void SetIsPassable(bool isPassable)
	{
		this.isPassable = isPassable;
	}

	/// <summary>0 north (0, 1), 1 east (1, 0), 2 south (0, -1), 3 west (-1, 0); -1 otherwise.</summary>
	public static int GetDirectionIndex(FloorIntVector2 dir)
	{
		if (dir.x == 0 && dir.y == 1) return 0;
		if (dir.x == 1 && dir.y == 0) return 1;
		if (dir.x == 0 && dir.y == -1) return 2;
		if (dir.x == -1 && dir.y == 0) return 3;
		return -1;
	}

	public static FloorIntVector2 GetDirectionFromIndex(int index)
	{
		switch (index)
		{
			case 0: return new FloorIntVector2(0, 1);
			case 1: return new FloorIntVector2(1, 0);
			case 2: return new FloorIntVector2(0, -1);
			default: return new FloorIntVector2(-1, 0);
		}
	}

	#endregion

	#region Occupiers

	/// <summary>Puts entity on the layer: environment occupiers share it, any other kind holds it alone.</summary>
	public void AddOccupier(Entity entity, OccupierType occupierType)
	{
		if (occupierType == OccupierType.ENVIRONMENT)
		{
			if (!environmentOccupiers.Contains(entity))
			{
				environmentOccupiers.Add(entity);
			}
		}
		else
		{
			occupier = entity;
			this.occupierType = occupierType;
			if (preparedOccupier == entity)
			{
				preparedOccupier = null;
			}
		}
		OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR, false);
	}

	public void RemoveOccupier(Entity entity)
	{
		if (occupier == entity)
		{
			occupier = null;
			occupierType = OccupierType._NONE;
		}
		environmentOccupiers.Remove(entity);
		OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR, false);
	}

	public void SetPreparedOccupier(Entity entity)
	{
		preparedOccupier = entity;
	}

	public void UnsetPreparedOccupier()
	{
		preparedOccupier = null;
	}

	public bool HasOccupier<T>(out T found) where T : Entity
	{
		found = occupier as T;
		if (found != null)
		{
			return true;
		}
		for (int i = 0; i < environmentOccupiers.Count; i++)
		{
			found = environmentOccupiers[i] as T;
			if (found != null)
			{
				return true;
			}
		}
		return false;
	}

	public bool HasEnvironmentOccupier(EntityInfo.Type entityType)
	{
		for (int i = 0; i < environmentOccupiers.Count; i++)
		{
			if (environmentOccupiers[i].type == entityType)
			{
				return true;
			}
		}
		return false;
	}

	public bool HasEnvironmentOccupier(FloraID floraTypeId)
	{
		for (int i = 0; i < environmentOccupiers.Count; i++)
		{
			Flora flora = environmentOccupiers[i] as Flora;
			if (flora != null && flora.typeId == floraTypeId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>Finds an environment occupier of this layer that is in entities.</summary>
	public bool HasEnvironmentOccupier(HashSet<Entity> entities, out Entity found)
	{
		for (int i = 0; i < environmentOccupiers.Count; i++)
		{
			if (entities.Contains(environmentOccupiers[i]))
			{
				found = environmentOccupiers[i];
				return true;
			}
		}
		found = null;
		return false;
	}

	public void SetEnvironmentOccupierVisibility(bool isVisible)
	{
		for (int i = 0; i < environmentOccupiers.Count; i++)
		{
			EntityRender render = environmentOccupiers[i].GetRender();
			if (render == null)
			{
				continue;
			}
			if (isVisible)
			{
				render.Show();
			}
			else
			{
				render.Hide();
			}
		}
	}

	/// <summary>
	/// Destroys the occupier and environment occupiers whose entity type is in entityTypes; a flora
	/// also needs its category in floraCategories.
	/// </summary>
	public void ClearAllOccupiers(HashSet<EntityInfo.Type> entityTypes, HashSet<Flora.Category> floraCategories)
	{
		List<Entity> toDestroy = new List<Entity>(environmentOccupiers);
		if (occupier != null)
		{
			toDestroy.Add(occupier);
		}
		for (int i = 0; i < toDestroy.Count; i++)
		{
			Entity entity = toDestroy[i];
			if (!entityTypes.Contains(entity.type))
			{
				continue;
			}
			Flora flora = entity as Flora;
			if (flora != null && !floraCategories.Contains(flora.category))
			{
				continue;
			}
			Game.instance.DestroyEntity(entity);
		}
	}

	/// <summary>
	/// After god sculpting: floras left under water and fish left above dry ground are destroyed.
	/// </summary>
	public void VerifyFloraAndFish()
	{
		bool isUnderWater = IsSolid() && IsBelowWater();
		bool isDryWater = type == Type.WATER && !parentTile.GetLandLayer().IsFullyBelowWater();
		List<Entity> entities = new List<Entity>(environmentOccupiers);
		if (occupier != null)
		{
			entities.Add(occupier);
		}
		for (int i = 0; i < entities.Count; i++)
		{
			if (isUnderWater && entities[i] is Flora)
			{
				Game.instance.DestroyFlora(entities[i] as Flora);
			}
			else if (isDryWater && entities[i] is WaterContent)
			{
				Game.instance.DestroyWaterContent(entities[i] as WaterContent);
			}
		}
	}

	/// <summary>Places a natural resource of resourceTypeId on this bare land layer.</summary>
	public bool TryAddNaturalResource(NaturalResourceID resourceTypeId)
	{
		if (type != Type.LAND || occupier != null || preparedOccupier != null || environmentOccupiers.Count > 0 || GetRoadCount() > 0 || pathDirectionHash != null || IsBelowWater())
		{
			return false;
		}
		return Game.instance.CreateNaturalResource(resourceTypeId, this) != null;
	}

	public void ReserveForFutureOccupier(EntityInfo.Type entityType, byte entityTypeId, Unit unit)
	{
		reservedOccupierData = new ReservedOccupierData();
		reservedOccupierData.entityType = entityType;
		reservedOccupierData.entityTypeId = entityTypeId;
		reservedOccupierData.sourceEntityUId = unit.uid;
		reservedOccupierData.OnCreation(this);
	}

	public bool IsReservedBy(Unit unit)
	{
		return reservedOccupierData != null && reservedOccupierData.sourceEntityUId == unit.uid;
	}

	public void Unreserve()
	{
		reservedOccupierData = null;
	}

	/// <summary>
	/// Can owner plant a tree here: bare dry land of one of the terrain categories, owned by owner,
	/// with heightLeewayNeeded free above it.
	/// </summary>
	public bool CanPlantTree(HashSet<TerrainCategory> validTerrainCategories, Player owner, int heightLeewayNeeded)
	{
		if (type != Type.LAND || occupier != null || preparedOccupier != null || GetRoadCount() > 0 || pathDirectionHash != null)
		{
			return false;
		}
		if (!isPassable || IsBelowWater() || parentTile.owner != owner)
		{
			return false;
		}
		if (validTerrainCategories.Count > 0 && !validTerrainCategories.Contains(terrainCategory1))
		{
			return false;
		}
		for (int i = 0; i < environmentOccupiers.Count; i++)
		{
			if (environmentOccupiers[i].type != EntityInfo.Type.FLORA)
			{
				return false;
			}
		}
		FloorTileLayer above = layerAbove;
		return above == null || above.lowHeight - topHeight >= heightLeewayNeeded;
	}

	public bool CanReserveForPlantingTree(HashSet<TerrainCategory> validTerrainCategories, Player owner, int heightLeewayNeeded)
	{
		return reservedOccupierData == null && CanPlantTree(validTerrainCategories, owner, heightLeewayNeeded);
	}

	#endregion

	#region Land routes

	public int GetRoadCount()
	{
		return roads.Count;
	}

	/// <summary>Adds a road entity that runs over this tile; the tile takes its type and speed.</summary>
	public void AddRoad(LandRoute road, float speedMultiplier)
	{
		if (!roads.Contains(road))
		{
			roads.Add(road);
		}
		landRouteTypeId = road.typeId;
		this.speedMultiplier = speedMultiplier;
		RefreshLandRoute();
	}

	public void RemoveRoad(LandRoute road)
	{
		roads.Remove(road);
		if (roads.Count == 0 && pathDirectionHash == null)
		{
			landRouteTypeId = LandRouteID._None;
			speedMultiplier = 1f;
		}
		RefreshLandRoute();
	}

	/// <summary>Lays a path of routeTypeId from this tile towards dir.</summary>
	public void AddPathDirection(LandRouteID routeTypeId, FloorIntVector2 dir, float speedMultiplier)
	{
		if (pathDirectionHash == null)
		{
			pathDirectionHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
		}
		pathDirectionHash.Add(dir);
		landRouteTypeId = routeTypeId;
		this.speedMultiplier = speedMultiplier;
		RefreshLandRoute();
	}

	/// <summary>Destroys every road over this tile and removes its path.</summary>
	public void ClearAllLandRoutes(bool isRefreshNeighbours)
	{
		for (int i = roads.Count; i-- > 0;)
		{
			if (i < roads.Count)
			{
				Game.instance.DestroyLandRoute(roads[i]);
			}
		}
		roads.Clear();
		HashSet<FloorIntVector2> oldDirections = pathDirectionHash;
		pathDirectionHash = null;
		landRouteTypeId = LandRouteID._None;
		speedMultiplier = 1f;
		RefreshLandRoute();
		if (oldDirections != null)
		{
			// The neighbours' paths no longer lead here.
			foreach (FloorIntVector2 dir in oldDirections)
			{
				FloorTile tile = Game.instance.floorData.GetFloorTile(coord + dir);
				FloorTileLayer neighbour = tile != null ? tile.GetLandLayer() : null;
				if (neighbour != null && neighbour.pathDirectionHash != null)
				{
					neighbour.pathDirectionHash.Remove(new FloorIntVector2(-dir.x, -dir.y));
					if (neighbour.pathDirectionHash.Count == 0 && neighbour.roads.Count == 0)
					{
						neighbour.pathDirectionHash = null;
						neighbour.landRouteTypeId = LandRouteID._None;
						neighbour.speedMultiplier = 1f;
					}
					if (isRefreshNeighbours)
					{
						neighbour.RefreshLandRoute();
					}
				}
			}
		}
	}

	public void AddAdditionPreparedLandRoute(LandRouteID routeTypeId, FloorIntVector2 dir, int preparedCommandUId)
	{
		KeyValuePair<LandRouteID, List<FloorIntVector2>> entry;
		if (!additionPreparedLandRoutes.TryGetValue(preparedCommandUId, out entry))
		{
			entry = new KeyValuePair<LandRouteID, List<FloorIntVector2>>(routeTypeId, new List<FloorIntVector2>());
			additionPreparedLandRoutes[preparedCommandUId] = entry;
		}
		entry.Value.Add(dir);
	}

	public void RemoveAdditionPreparedLandRoute(int preparedCommandUId)
	{
		additionPreparedLandRoutes.Remove(preparedCommandUId);
	}

	public void AddRemovalPreparedLandRoute(int preparedCommandUId)
	{
		removalPreparedLandRoutes.Add(preparedCommandUId);
		RefreshLandRoute();
	}

	public void RemoveRemovalPreparedLandRoute(int preparedCommandUId)
	{
		removalPreparedLandRoutes.Remove(preparedCommandUId);
		RefreshLandRoute();
	}

	/// <summary>Shows a path direction (or, for ZERO, the whole path tile) as about to go.</summary>
	public void AddRemovalPreparedPath(FloorIntVector2 dir, int preparedCommandUId, bool isRefresh)
	{
		removalPreparedPaths[preparedCommandUId] = dir;
		if (isRefresh)
		{
			RefreshLandRoute();
		}
	}

	public void RemoveRemovalPreparedPath(int preparedCommandUId, bool isRefresh)
	{
		removalPreparedPaths.Remove(preparedCommandUId);
		if (isRefresh)
		{
			RefreshLandRoute();
		}
	}

	/// <summary>
	/// The directions the route on this tile runs in as shown: path directions and road
	/// directions, plus prepared additions, minus prepared removals.
	/// </summary>
	public HashSet<FloorIntVector2> GetLandRouteDirections()
	{
		HashSet<FloorIntVector2> dirs = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
		bool isPathRemoved = false;
		foreach (FloorIntVector2 removed in removalPreparedPaths.Values)
		{
			isPathRemoved |= removed.x == 0 && removed.y == 0;
		}
		if (pathDirectionHash != null && !isPathRemoved)
		{
			foreach (FloorIntVector2 dir in pathDirectionHash)
			{
				if (!removalPreparedPaths.ContainsValue(dir))
				{
					dirs.Add(dir);
				}
			}
		}
		if (removalPreparedLandRoutes.Count == 0)
		{
			for (int i = 0; i < roads.Count; i++)
			{
				List<FloorTileLayer> roadLayers = roads[i].layers;
				int index = roadLayers.IndexOf(this);
				if (index > 0)
				{
					dirs.Add(roadLayers[index - 1].coord - coord);
				}
				if (index >= 0 && index < roadLayers.Count - 1)
				{
					dirs.Add(roadLayers[index + 1].coord - coord);
				}
			}
		}
		foreach (KeyValuePair<LandRouteID, List<FloorIntVector2>> entry in additionPreparedLandRoutes.Values)
		{
			for (int i = 0; i < entry.Value.Count; i++)
			{
				dirs.Add(entry.Value[i]);
			}
		}
		return dirs;
	}

	/// <summary>Works out the road or path shape of this tile from its directions.</summary>
	public void RefreshLandRoute()
	{
		HashSet<FloorIntVector2> dirs = GetLandRouteDirections();
		bool[] has = new bool[4];
		int count = 0;
		foreach (FloorIntVector2 dir in dirs)
		{
			int index = GetDirectionIndex(dir);
			if (index >= 0 && !has[index])
			{
				has[index] = true;
				count++;
			}
		}
		landRouteNeighbourRotation = FloorDirection.NORTH;
		switch (count)
		{
			case 1:
				landRouteNeighbourStatus = RoadPathNeighbourStatus.START;
				for (int i = 0; i < 4; i++)
				{
					if (has[i])
					{
						landRouteNeighbourRotation = (FloorDirection)i;
					}
				}
				break;
			case 2:
				if (has[0] == has[2])
				{
					landRouteNeighbourStatus = RoadPathNeighbourStatus.STRAIGHT;
					landRouteNeighbourRotation = has[0] ? FloorDirection.NORTH : FloorDirection.WEST;
				}
				else
				{
					// A turn is named by the first of its two sides going clockwise from north.
					landRouteNeighbourStatus = RoadPathNeighbourStatus.TURN;
					for (int i = 0; i < 4; i++)
					{
						if (has[i] && has[(i + 1) % 4])
						{
							landRouteNeighbourRotation = (FloorDirection)i;
						}
					}
				}
				break;
			case 3:
				// A T points to its open side.
				landRouteNeighbourStatus = RoadPathNeighbourStatus.T;
				for (int i = 0; i < 4; i++)
				{
					if (!has[i])
					{
						landRouteNeighbourRotation = (FloorDirection)i;
					}
				}
				break;
			case 4:
				landRouteNeighbourStatus = RoadPathNeighbourStatus.CROSS;
				break;
			default:
				landRouteNeighbourStatus = RoadPathNeighbourStatus.BLANK;
				break;
		}
		OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR, false);
	}

	/// <summary>
	/// Why routeTypeId can't be laid on this tile by player, or null if it can. With
	/// isTerritoryRequired the tile must be the player's.
	/// </summary>
	public FloorTileLayerLandRoutePlacementError GetLandRoutePlacementError(Player player, LandRouteID routeTypeId, bool isTerritoryRequired)
	{
		FloorTileLayerLandRoutePlacementError error = new FloorTileLayerLandRoutePlacementError();
		error.layer = this;
		if (type != Type.LAND && type != Type.BRIDGE && type != Type.ROAD_BRIDGE)
		{
			error.type = FloorTileLayerLandRoutePlacementError.Type.InvalidLayerType;
			return error;
		}
		if (occupier != null && !(occupier is Flag))
		{
			error.type = FloorTileLayerLandRoutePlacementError.Type.Occupied;
			error.entity = occupier;
			return error;
		}
		if (IsBelowWater())
		{
			error.type = FloorTileLayerLandRoutePlacementError.Type.BelowWater;
			return error;
		}
		if (isTerritoryRequired && parentTile.owner != player)
		{
			error.type = FloorTileLayerLandRoutePlacementError.Type.OutsideTerritory;
			return error;
		}
		if (topHeight - lowHeight > FloorData.maxLandRouteSteepness)
		{
			error.type = FloorTileLayerLandRoutePlacementError.Type.TooSteep;
			return error;
		}
		if (roads.Count > 0 && !(occupier is Flag))
		{
			error.type = FloorTileLayerLandRoutePlacementError.Type.AlreadyRoad;
			return error;
		}
		return null;
	}

	#endregion

	#region Render and refs

	/// <summary>Tells the floor render this layer (and, if asked, the layers around) must be redrawn.</summary>
	public void OnChanged(FloorTileLayerRender.RefreshTypes refreshType, bool isRefreshNeighbours)
	{
		isRenderDirty = true;
		if (GameRender.instance != null && GameRender.instance.floorRender != null)
		{
			GameRender.instance.floorRender.SetFloorTileLayerChanged(this, refreshType);
		}
		if (isRefreshNeighbours)
		{
			List<FloorTileLayer> neighbours = GetNeighbours();
			for (int i = 0; i < neighbours.Count; i++)
			{
				neighbours[i].OnChanged(refreshType, false);
			}
		}
	}

	public FloorTileLayerRef GetRef()
	{
		return new FloorTileLayerRef(coord, layerId);
	}

	/// <summary>Turns an ordered route into entry and exit directions per layer, for route overlays.</summary>
	public static void ConvertListToDirections(List<FloorTileLayer> layers, List<FloorTileLayerDirectionsItem> result)
	{
		for (int i = 0; i < layers.Count; i++)
		{
			FloorTileLayerDirectionsItem item = new FloorTileLayerDirectionsItem();
			item.layer = layers[i];
			if (i > 0)
			{
				item.entryDirs.Add(layers[i - 1].coord - layers[i].coord);
			}
			if (i < layers.Count - 1)
			{
				item.exitDirs.Add(layers[i + 1].coord - layers[i].coord);
			}
			result.Add(item);
		}
	}

	public static void ConvertListToDirections(List<FloorTileLayerRef> layerRefs, List<FloorTileLayerDirectionsItem> result)
	{
		List<FloorTileLayer> layers = new List<FloorTileLayer>();
		for (int i = 0; i < layerRefs.Count; i++)
		{
			FloorTileLayer layer = layerRefs[i].GetLayer();
			if (layer != null)
			{
				layers.Add(layer);
			}
		}
		ConvertListToDirections(layers, result);
	}

	/// <summary>
	/// Appends the tiles an item still has to cross: each connection's tiles in order, ending at
	/// the destination building or, if given, at the delivery flag.
	/// </summary>
	public static void ConvertTransportConnectionsToLayers(List<TransportConnection> connections, Building destinationBuilding, Flag deliveryDestination, List<FloorTileLayer> layers)
	{
		for (int i = 0; i < connections.Count; i++)
		{
			List<FloorTileLayer> connectionLayers = new List<FloorTileLayer>();
			RoadConnection roadConnection = connections[i] as RoadConnection;
			if (roadConnection != null)
			{
				roadConnection.road.GetLayers(connectionLayers, roadConnection.startFlag);
			}
			else
			{
				connectionLayers.Add(connections[i].GetStartFlag().occupierData.mainBaseLayer);
				connectionLayers.Add(connections[i].GetEndFlag().occupierData.mainBaseLayer);
			}
			for (int j = 0; j < connectionLayers.Count; j++)
			{
				if (layers.Count == 0 || layers[layers.Count - 1] != connectionLayers[j])
				{
					layers.Add(connectionLayers[j]);
				}
			}
		}
		FloorTileLayer end = null;
		if (deliveryDestination != null)
		{
			end = deliveryDestination.occupierData.mainBaseLayer;
		}
		else if (destinationBuilding != null)
		{
			end = destinationBuilding.occupierData.mainBaseLayer;
		}
		if (end != null && (layers.Count == 0 || layers[layers.Count - 1] != end))
		{
			layers.Add(end);
		}
	}

	public override string ToString()
	{
		return ReusableData.FormatString("FTL[{0}:{1}] {2} h:{3}-{4}", coord, layerId, type, lowHeight, topHeight);
	}

	#endregion

	#region Data Serialisation

	/// <summary>Layer fields in a fixed order, then the optional data blocks, each led by its type byte.</summary>
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode((byte)layerId, buffer, offset);
		offset = DataEncoder.Encode((byte)type, buffer, offset);
		offset = DataEncoder.Encode(isSea, buffer, offset);
		offset = DataEncoder.Encode(upperHeightData, buffer, offset);
		offset = DataEncoder.Encode(lowerHeightData, buffer, offset);
		offset = DataEncoder.Encode(originalUpperHeightData, buffer, offset);
		offset = DataEncoder.Encode((int)terrainType1, buffer, offset);
		offset = DataEncoder.Encode((int)terrainCategory1, buffer, offset);
		// treeInfluence is not saved: each tree adds its own again on load (Tree.OnPostDeserialise).
		List<FloorTileLayerDataComponent> components = new List<FloorTileLayerDataComponent>();
		if (!isPassable || bannedNeighbourDirectionHash.Count > 0)
		{
			FloorTileLayerAccessibilityData accessibility = new FloorTileLayerAccessibilityData();
			accessibility.isPassable = isPassable;
			accessibility.bannedNeighbourDirectionHash = bannedNeighbourDirectionHash;
			components.Add(accessibility);
		}
		if (landRouteTypeId != LandRouteID._None || roads.Count > 0 || pathDirectionHash != null)
		{
			components.Add(new FloorTileLayerLandRouteData());
		}
		if (reservedOccupierData != null)
		{
			components.Add(reservedOccupierData);
		}
		offset = DataEncoder.Encode((byte)components.Count, buffer, offset);
		for (int i = 0; i < components.Count; i++)
		{
			components[i].OnInit(this);
			offset = DataEncoder.Encode(components[i].byteTypeId, buffer, offset);
			offset = components[i].Serialise(buffer, offset);
		}
		return offset;
	}

	private List<FloorTileLayerDataComponent> ppComponents;

	public int Deserialise(byte[] buffer, int offset)
	{
		byte b;
		offset = DataEncoder.Decode(out b, buffer, offset);
		layerId = b;
		offset = DataEncoder.Decode(out b, buffer, offset);
		type = (Type)b;
		offset = DataEncoder.Decode(out isSea, buffer, offset);
		offset = DataEncoder.Decode(out upperHeightData, buffer, offset);
		offset = DataEncoder.Decode(out lowerHeightData, buffer, offset);
		offset = DataEncoder.Decode(out originalUpperHeightData, buffer, offset);
		System.Array.Copy(upperHeightData, renderUpperHeightData, 4);
		int value;
		offset = DataEncoder.Decode(out value, buffer, offset);
		terrainType1 = (TerrainId)value;
		offset = DataEncoder.Decode(out value, buffer, offset);
		terrainCategory1 = (TerrainCategory)value;
		byte count;
		offset = DataEncoder.Decode(out count, buffer, offset);
		ppComponents = new List<FloorTileLayerDataComponent>();
		for (int i = 0; i < count; i++)
		{
			offset = DataEncoder.Decode(out b, buffer, offset);
			FloorTileLayerDataComponent component;
			switch ((FloorTileLayerDataComponent.TypeID)b)
			{
				case FloorTileLayerDataComponent.TypeID.ACCESSIBILITY:
					component = new FloorTileLayerAccessibilityData();
					break;
				case FloorTileLayerDataComponent.TypeID.LAND_ROUTE:
					component = new FloorTileLayerLandRouteData();
					break;
				case FloorTileLayerDataComponent.TypeID.RESERVED_OCCUPIER:
					component = new ReservedOccupierData();
					break;
				default:
					throw new System.IO.InvalidDataException("Unknown floor tile layer data " + b);
			}
			offset = component.Deserialise(buffer, offset);
			ppComponents.Add(component);
		}
		return offset;
	}

	/// <summary>Runs once the entities are loaded, so roads can be found by UId.</summary>
	public void OnPostDeserialise()
	{
		if (ppComponents == null)
		{
			return;
		}
		for (int i = 0; i < ppComponents.Count; i++)
		{
			FloorTileLayerDataComponent component = ppComponents[i];
			component.OnPostDeserialise(this);
			FloorTileLayerAccessibilityData accessibility = component as FloorTileLayerAccessibilityData;
			if (accessibility != null)
			{
				bannedNeighbourDirectionHash = accessibility.bannedNeighbourDirectionHash;
			}
			if (component is ReservedOccupierData)
			{
				reservedOccupierData = (ReservedOccupierData)component;
			}
		}
		ppComponents = null;
		RefreshLandRoute();
	}

	#endregion
}
