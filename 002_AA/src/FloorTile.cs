using System;
using System.Collections.Generic;

/// <summary>
/// One map square: its stack of layers (ground, sea, fresh water, piers, bridges), the player
/// whose territory it is, the entities giving that territory, and each player's fog of war.
/// </summary>
public class FloorTile
{
	public enum FogOfWar
	{
		UNEXPLORED,
		EXPLORED,
		VISIBLE
	}

	public FloorIntVector2 coord;
	public List<FloorTileLayer> layers = new List<FloorTileLayer>();
	public Player owner { get; private set; }
	/// <summary>Entities whose territory covers this tile, first one deciding the owner.</summary>
	public List<Entity> territoryEntities = new List<Entity>();
	/// <summary>The id of the island (FloorLandMass) the tile belongs to; -1 for water.</summary>
	public int landMassId = -1;

	public event Action<FloorTile, Player> onOwnerChanged;

	private Dictionary<int, FogOfWar> fogOfWarDict = new Dictionary<int, FogOfWar>();
	private int nextLayerId;
	private int ppOwnerGameId = -1;
	private List<int> ppTerritoryEntityUIds;

	public FloorTile()
	{
	}

	public FloorTile(FloorIntVector2 coord)
	{
		this.coord = coord;
	}

	#region Layers

	/// <summary>Adds a layer of layerType with all four corners at height.</summary>
	public FloorTileLayer AddLayer(FloorTileLayer.Type layerType, int height)
	{
		FloorTileLayer layer = new FloorTileLayer(this, nextLayerId++, layerType);
		for (int i = 0; i < 4; i++)
		{
			layer.upperHeightData[i] = height;
			layer.renderUpperHeightData[i] = height;
			layer.originalUpperHeightData[i] = height;
		}
		layers.Add(layer);
		return layer;
	}

	/// <summary>Adds the sea layer at height over landLayer.</summary>
	public FloorTileLayer InitWaterLayer(int height, FloorTileLayer landLayer)
	{
		FloorTileLayer water = GetLayerBySea();
		if (water == null)
		{
			water = AddLayer(FloorTileLayer.Type.WATER, height);
			water.isSea = true;
		}
		else
		{
			water.SetTileHeight(BuildingBaseOffset.AutoAdjustType.DEFAULT, height, false, true);
			water.ConfirmUpperHeights();
		}
		Array.Copy(landLayer.upperHeightData, water.lowerHeightData, 4);
		return water;
	}

	/// <summary>Adds fresh water or marsh of layerType at height, resting on baseLayer.</summary>
	public FloorTileLayer AddNonSeaLayer(FloorTileLayer.Type layerType, int height, FloorTileLayer baseLayer)
	{
		FloorTileLayer layer = AddLayer(layerType, height);
		if (baseLayer != null)
		{
			Array.Copy(baseLayer.upperHeightData, layer.lowerHeightData, 4);
			layer.terrainType1 = baseLayer.terrainType1;
			layer.terrainCategory1 = baseLayer.terrainCategory1;
		}
		layer.OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR, true);
		return layer;
	}

	/// <summary>Adds a flat pier deck at height, one height unit thick.</summary>
	public FloorTileLayer AddPierLayer(int height)
	{
		FloorTileLayer layer = AddLayer(FloorTileLayer.Type.PIER, height);
		for (int i = 0; i < 4; i++)
		{
			layer.lowerHeightData[i] = height - 1;
		}
		layer.OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR, true);
		return layer;
	}

	public void RemoveLayer(FloorTileLayer layer)
	{
		RemoveLayer(null, layer);
	}

	/// <summary>
	/// Takes layer off the tile. Its environment occupiers go with it; the layers around are
	/// refreshed, except sourceLayer, the one whose removal caused this.
	/// </summary>
	public void RemoveLayer(FloorTileLayer sourceLayer, FloorTileLayer layer)
	{
		List<FloorTileLayer> neighbours = layer.GetNeighbours();
		for (int i = layer.environmentOccupiers.Count; i-- > 0;)
		{
			Game.instance.DestroyEntity(layer.environmentOccupiers[i]);
		}
		layers.Remove(layer);
		for (int i = 0; i < neighbours.Count; i++)
		{
			if (neighbours[i] != sourceLayer)
			{
				neighbours[i].OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR, false);
			}
		}
	}

	public FloorTileLayer GetLayerById(int layerId)
	{
		for (int i = 0; i < layers.Count; i++)
		{
			if (layers[i].layerId == layerId)
			{
				return layers[i];
			}
		}
		return null;
	}

	/// <summary>The highest layer of layerType, or null.</summary>
	public FloorTileLayer GetLayerByType(FloorTileLayer.Type layerType)
	{
		FloorTileLayer found = null;
		for (int i = 0; i < layers.Count; i++)
		{
			if (layers[i].type == layerType && (found == null || layers[i].topHeight > found.topHeight))
			{
				found = layers[i];
			}
		}
		return found;
	}

	public bool TryGetLayer(FloorTileLayer.Type layerType, out FloorTileLayer layer)
	{
		layer = GetLayerByType(layerType);
		return layer != null;
	}

	public bool HasLayer(FloorTileLayer.Type layerType)
	{
		return GetLayerByType(layerType) != null;
	}

	/// <summary>The ground layer; every tile has one.</summary>
	public FloorTileLayer GetLandLayer()
	{
		for (int i = 0; i < layers.Count; i++)
		{
			if (layers[i].type == FloorTileLayer.Type.LAND)
			{
				return layers[i];
			}
		}
		return null;
	}

	/// <summary>The highest water layer, sea or fresh.</summary>
	public FloorTileLayer GetTopWaterLayer()
	{
		return GetTopLayer(l => l.type == FloorTileLayer.Type.WATER);
	}

	public FloorTileLayer GetTopSolidLayer()
	{
		return GetTopLayer(l => l.IsSolid());
	}

	/// <summary>The layer that forms the visible surface: the highest of ground and water.</summary>
	public FloorTileLayer GetTopCoreLayer()
	{
		return GetTopLayer(l => l.type == FloorTileLayer.Type.LAND || l.IsWater());
	}

	public FloorTileLayer GetTopFreshWaterLayer()
	{
		return GetTopLayer(l => l.IsWater() && !l.isSea);
	}

	public FloorTileLayer GetTopNonSeaLayer()
	{
		return GetTopFreshWaterLayer();
	}

	private FloorTileLayer GetLayerBySea()
	{
		return GetTopLayer(l => l.isSea);
	}

	private FloorTileLayer GetTopLayer(Predicate<FloorTileLayer> match)
	{
		FloorTileLayer found = null;
		for (int i = 0; i < layers.Count; i++)
		{
			if (match(layers[i]) && (found == null || layers[i].topHeight > found.topHeight))
			{
				found = layers[i];
			}
		}
		return found;
	}

	/// <summary>The generated heights become the ones sculpt resets return to.</summary>
	public void OnGeneration()
	{
		for (int i = 0; i < layers.Count; i++)
		{
			layers[i].StoreOriginalHeights();
		}
	}

	/// <summary>Water resting on the ground keeps its floor in step with the ground.</summary>
	public void OnLayerHeightsChanged(FloorTileLayer layer)
	{
		if (layer.type != FloorTileLayer.Type.LAND)
		{
			return;
		}
		for (int i = 0; i < layers.Count; i++)
		{
			if (layers[i].IsWater())
			{
				Array.Copy(layer.renderUpperHeightData, layers[i].lowerHeightData, 4);
			}
		}
	}

	#endregion

	#region Owner

	public void SetOwner(Player newOwner)
	{
		if (owner == newOwner)
		{
			return;
		}
		owner = newOwner;
		if (newOwner != null)
		{
			RevealFogOfWar(newOwner, Game.instance.codex.terrainInfo.defaultFogOfWarDistance);
		}
		for (int i = 0; i < layers.Count; i++)
		{
			layers[i].OnChanged(FloorTileLayerRender.RefreshTypes.OWNER, false);
		}
		if (onOwnerChanged != null)
		{
			onOwnerChanged(this, newOwner);
		}
	}

	/// <summary>entity's territory now covers this tile; an unowned tile becomes its owner's.</summary>
	public void AddTerritoryEntity(Entity entity)
	{
		if (territoryEntities.Contains(entity))
		{
			return;
		}
		territoryEntities.Add(entity);
		if (owner == null)
		{
			SetOwner(entity.ownerData.owner);
		}
	}

	/// <summary>entity no longer gives territory here; the next entity's owner takes over.</summary>
	public void RemoveTerritoryEntity(Entity entity)
	{
		territoryEntities.Remove(entity);
		for (int i = 0; i < territoryEntities.Count; i++)
		{
			if (territoryEntities[i].ownerData.owner == owner)
			{
				return;
			}
		}
		SetOwner(territoryEntities.Count > 0 ? territoryEntities[0].ownerData.owner : null);
	}

	/// <summary>True when entity is the only entity giving its owner this tile.</summary>
	public bool IsOnlyOwner(Entity entity)
	{
		if (!territoryEntities.Contains(entity))
		{
			return false;
		}
		for (int i = 0; i < territoryEntities.Count; i++)
		{
			if (territoryEntities[i] != entity && territoryEntities[i].ownerData.owner == entity.ownerData.owner)
			{
				return false;
			}
		}
		return true;
	}

	#endregion

	#region Fog of war

	public FogOfWar GetFogOfWar(Player player)
	{
		FogOfWar state;
		if (player != null && fogOfWarDict.TryGetValue(player.gameId, out state))
		{
			return state;
		}
		return FogOfWar.UNEXPLORED;
	}

	/// <summary>
	/// Raises player's view of the tile to state (or sets it, lower too, with isForce). Returns
	/// whether it changed, so the caller can run OnPostUpdateFogOfWar once all tiles are done.
	/// </summary>
	public bool UpdateFogOfWar(Player player, FogOfWar state, bool isForce)
	{
		FogOfWar current = GetFogOfWar(player);
		if (current == state || (!isForce && current > state))
		{
			return false;
		}
		fogOfWarDict[player.gameId] = state;
		return true;
	}

	/// <summary>
	/// The tiles within distance of this one become VISIBLE for player, then each changed tile is
	/// redrawn, as Boat.UpdateFogOfWar does for a boat's range.
	/// </summary>
	public void RevealFogOfWar(Player player, int distance)
	{
		List<FloorTile> affectedTiles = new List<FloorTile>();
		for (int x = -distance; x <= distance; x++)
		{
			for (int y = -distance; y <= distance; y++)
			{
				FloorTile tile = Game.instance.floorData.GetFloorTile(coord + new FloorIntVector2(x, y));
				if (tile != null && FloorIntVector2.CheapDistanceCheck(coord, tile.coord, distance) && tile.UpdateFogOfWar(player, FogOfWar.VISIBLE, false))
				{
					affectedTiles.Add(tile);
				}
			}
		}
		for (int i = 0; i < affectedTiles.Count; i++)
		{
			affectedTiles[i].OnPostUpdateFogOfWar(player);
		}
	}

	/// <summary>The local player's view changed, so the tile is redrawn.</summary>
	public void OnPostUpdateFogOfWar(Player player)
	{
		if (player != Player.me)
		{
			return;
		}
		for (int i = 0; i < layers.Count; i++)
		{
			layers[i].OnChanged(FloorTileLayerRender.RefreshTypes.FOG_OF_WAR, false);
		}
	}

	#endregion

	#region Data Serialisation

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(nextLayerId, buffer, offset);
		offset = DataEncoder.Encode(owner != null ? owner.gameId : -1, buffer, offset);
		List<int> territoryUIds = new List<int>();
		for (int i = 0; i < territoryEntities.Count; i++)
		{
			territoryUIds.Add(territoryEntities[i].uid);
		}
		offset = DataEncoder.Encode(territoryUIds.ToArray(), buffer, offset);
		offset = DataEncoder.Encode((byte)fogOfWarDict.Count, buffer, offset);
		foreach (KeyValuePair<int, FogOfWar> pair in fogOfWarDict)
		{
			offset = DataEncoder.Encode(pair.Key, buffer, offset);
			offset = DataEncoder.Encode((byte)pair.Value, buffer, offset);
		}
		offset = DataEncoder.Encode((byte)layers.Count, buffer, offset);
		for (int i = 0; i < layers.Count; i++)
		{
			offset = layers[i].Serialise(buffer, offset);
		}
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out nextLayerId, buffer, offset);
		offset = DataEncoder.Decode(out ppOwnerGameId, buffer, offset);
		int[] territoryUIds;
		offset = DataEncoder.Decode(out territoryUIds, buffer, offset);
		ppTerritoryEntityUIds = new List<int>(territoryUIds);
		byte count;
		offset = DataEncoder.Decode(out count, buffer, offset);
		fogOfWarDict.Clear();
		for (int i = 0; i < count; i++)
		{
			int gameId;
			byte state;
			offset = DataEncoder.Decode(out gameId, buffer, offset);
			offset = DataEncoder.Decode(out state, buffer, offset);
			fogOfWarDict[gameId] = (FogOfWar)state;
		}
		offset = DataEncoder.Decode(out count, buffer, offset);
		layers.Clear();
		for (int i = 0; i < count; i++)
		{
			FloorTileLayer layer = new FloorTileLayer();
			layer.parentTile = this;
			layer.coord = coord;
			offset = layer.Deserialise(buffer, offset);
			layers.Add(layer);
		}
		return offset;
	}

	/// <summary>Resolves the owner and territory entities once players and entities are loaded.</summary>
	public void OnPostDeserialise()
	{
		owner = ppOwnerGameId >= 0 ? Game.instance.playerManager.GetPlayerByGameId(ppOwnerGameId) : null;
		territoryEntities.Clear();
		if (ppTerritoryEntityUIds != null)
		{
			for (int i = 0; i < ppTerritoryEntityUIds.Count; i++)
			{
				Entity entity = Game.instance.GetEntityByUId<Entity>(ppTerritoryEntityUIds[i]);
				if (entity != null)
				{
					territoryEntities.Add(entity);
				}
			}
			ppTerritoryEntityUIds = null;
		}
		for (int i = 0; i < layers.Count; i++)
		{
			layers[i].OnPostDeserialise();
		}
	}

	#endregion
}
