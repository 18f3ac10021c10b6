using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map: a width x height grid of tiles (Game.instance.floorData), looked up by coordinate or
/// by FloorTileLayerRef, and the land masses found on it. Heights are in tenths of a tile.
/// </summary>
public class FloorData : ISerialisable
{
	/// <summary>Height of the sea; the map editor's start heights put low land at 100 and shallow sea at 70.</summary>
	public const int seaLevel = 80;
	public const int minHeight = 0;
	public const int maxHeight = 400;
	/// <summary>A building may move a corner less than this far from the ground's height.</summary>
	public const int maxAdjustFromCoreHeight = 10;
	/// <summary>Touching corners further apart than this don't join two layers.</summary>
	public const int maxNeighbourHeightDifference = 4;
	/// <summary>Largest corner height spread a road or path can be laid on.</summary>
	public const int maxLandRouteSteepness = 8;
	public const int defaultBoatHeight = 10;
	public const int unitHeightLeewayNeeded = 10;

	public int width;
	public int height;
	public FloorTile[,] tiles = new FloorTile[0, 0];
	public List<FloorLandMass> landMasses = new List<FloorLandMass>();
	/// <summary>The biome whose height bands give terrain when the map editor auto-paints.</summary>
	public BiomeId biomeId;

	public FloorData()
	{
	}

	public FloorData(int width, int height, int startHeight)
	{
		Init(width, height, startHeight);
	}

	/// <summary>Makes a flat map: every tile a ground layer at startHeight and the sea layer over it.</summary>
	public void Init(int width, int height, int startHeight)
	{
		this.width = width;
		this.height = height;
		tiles = new FloorTile[width, height];
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				FloorTile tile = new FloorTile(new FloorIntVector2(i, j));
				FloorTileLayer land = tile.AddLayer(FloorTileLayer.Type.LAND, startHeight);
				tile.InitWaterLayer(seaLevel, land);
				tiles[i, j] = tile;
			}
		}
		landMasses.Clear();
	}

	public bool IsInBounds(FloorIntVector2 coord)
	{
		return coord.x >= 0 && coord.y >= 0 && coord.x < width && coord.y < height;
	}

	public FloorTile GetFloorTile(FloorIntVector2 coord)
	{
		return IsInBounds(coord) ? tiles[coord.x, coord.y] : null;
	}

	public FloorTileLayer GetLandLayer(FloorIntVector2 coord)
	{
		FloorTile tile = GetFloorTile(coord);
		return tile != null ? tile.GetLandLayer() : null;
	}

	public FloorTileLayer GetTopWaterLayer(FloorIntVector2 coord)
	{
		FloorTile tile = GetFloorTile(coord);
		return tile != null ? tile.GetTopWaterLayer() : null;
	}

	public FloorTileLayer GetFloorTileLayerByType(FloorIntVector2 coord, FloorTileLayer.Type layerType)
	{
		FloorTile tile = GetFloorTile(coord);
		return tile != null ? tile.GetLayerByType(layerType) : null;
	}

	public FloorTileLayer GetFloorTileLayerByRef(FloorTileLayerRef layerRef)
	{
		if ((object)layerRef == null)
		{
			return null;
		}
		FloorTile tile = GetFloorTile(layerRef.coord);
		return tile != null ? tile.GetLayerById(layerRef.layerId) : null;
	}

	/// <summary>The tiles north, east, south and west of tile that are on the map.</summary>
	public List<FloorTile> GetNeighbouringFloorTiles(FloorTile tile)
	{
		List<FloorTile> result = new List<FloorTile>();
		for (int i = 0; i < 4; i++)
		{
			FloorTile neighbour = GetFloorTile(tile.coord + FloorTileLayer.GetDirectionFromIndex(i));
			if (neighbour != null)
			{
				result.Add(neighbour);
			}
		}
		return result;
	}

	/// <summary>
	/// The corner of the tile under a world position nearest to it: 0 top left, 1 top right,
	/// 2 bottom left, 3 bottom right (top is +z).
	/// </summary>
	public int GetCornerIndex(Vector3 position)
	{
		float fx = position.x - Mathf.Floor(position.x);
		float fz = position.z - Mathf.Floor(position.z);
		if (fz >= 0.5f)
		{
			return fx < 0.5f ? 0 : 1;
		}
		return fx < 0.5f ? 2 : 3;
	}

	/// <summary>The side of the tile under a world position nearest to it: 0 top, 1 right, 2 left, 3 bottom.</summary>
	public int GetSideIndex(Vector3 position)
	{
		float fx = position.x - Mathf.Floor(position.x);
		float fz = position.z - Mathf.Floor(position.z);
		float[] distances = new float[] { 1f - fz, 1f - fx, fx, fz };
		int best = 0;
		for (int i = 1; i < 4; i++)
		{
			if (distances[i] < distances[best])
			{
				best = i;
			}
		}
		return best;
	}

	/// <summary>Collects into result every bridge layer joined to layer through other bridge layers.</summary>
	public void FindAllBridgeLayers(HashSet<FloorTileLayer> result, FloorTileLayer layer)
	{
		if (layer == null || layer.type != FloorTileLayer.Type.BRIDGE)
		{
			return;
		}
		Queue<FloorTileLayer> open = new Queue<FloorTileLayer>();
		result.Add(layer);
		open.Enqueue(layer);
		while (open.Count > 0)
		{
			List<FloorTileLayer> neighbours = open.Dequeue().GetNeighbours();
			for (int i = 0; i < neighbours.Count; i++)
			{
				if (neighbours[i].type == FloorTileLayer.Type.BRIDGE && result.Add(neighbours[i]))
				{
					open.Enqueue(neighbours[i]);
				}
			}
		}
	}

	/// <summary>
	/// Finds the islands: groups of tiles whose ground is above sea level, joined side to side.
	/// Each gets an id from 0 and its bounds.
	/// </summary>
	public void CalculateLandMasses()
	{
		landMasses.Clear();
		bool[,] seen = new bool[width, height];
		Queue<FloorIntVector2> open = new Queue<FloorIntVector2>();
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				if (!IsLand(i, j))
				{
					tiles[i, j].landMassId = -1;
				}
				if (seen[i, j] || !IsLand(i, j))
				{
					continue;
				}
				FloorLandMass landMass = new FloorLandMass();
				landMass.id = landMasses.Count;
				landMasses.Add(landMass);
				seen[i, j] = true;
				open.Enqueue(new FloorIntVector2(i, j));
				while (open.Count > 0)
				{
					FloorIntVector2 c = open.Dequeue();
					tiles[c.x, c.y].landMassId = landMass.id;
					landMass.minX = Mathf.Min(landMass.minX, c.x);
					landMass.maxX = Mathf.Max(landMass.maxX, c.x);
					landMass.minY = Mathf.Min(landMass.minY, c.y);
					landMass.maxY = Mathf.Max(landMass.maxY, c.y);
					for (int d = 0; d < 4; d++)
					{
						FloorIntVector2 n = c + FloorTileLayer.GetDirectionFromIndex(d);
						if (IsInBounds(n) && !seen[n.x, n.y] && IsLand(n.x, n.y))
						{
							seen[n.x, n.y] = true;
							open.Enqueue(n);
						}
					}
				}
			}
		}
	}

	private bool IsLand(int x, int y)
	{
		FloorTileLayer land = tiles[x, y].GetLandLayer();
		return land != null && !land.IsFullyBelowSeaLevel();
	}

	#region Data Serialisation

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(width, buffer, offset);
		offset = DataEncoder.Encode(height, buffer, offset);
		offset = DataEncoder.Encode((int)biomeId, buffer, offset);
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				offset = tiles[i, j].Serialise(buffer, offset);
			}
		}
		offset = DataEncoder.EncodeList(landMasses, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out width, buffer, offset);
		offset = DataEncoder.Decode(out height, buffer, offset);
		int biome;
		offset = DataEncoder.Decode(out biome, buffer, offset);
		biomeId = (BiomeId)biome;
		tiles = new FloorTile[width, height];
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				FloorTile tile = new FloorTile(new FloorIntVector2(i, j));
				offset = tile.Deserialise(buffer, offset);
				tiles[i, j] = tile;
			}
		}
		offset = DataEncoder.DecodeList(out landMasses, buffer, offset);
		// Tiles don't save their island id: the same flood fill gives the saved islands again.
		CalculateLandMasses();
		return offset;
	}

	/// <summary>Links tiles and layers to players and entities once those are loaded.</summary>
	public void OnPostDeserialise()
	{
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				tiles[i, j].OnPostDeserialise();
			}
		}
	}

	#endregion
}
