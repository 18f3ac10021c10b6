using System;
using System.Collections.Generic;

/// <summary>
/// Routes over floor tile layers: walking routes for units (over roads and paths when there are
/// any), routes inside a building, sea routes for boats, and searches through connected layers.
/// Every route is written into a result list that runs from the start layer to the goal layer,
/// both included; an empty list means no route within the cost limit. A step costs 10, less on a
/// road or path (divided by its speed multiplier).
/// </summary>
public static class FloorTileLayerPathfinder
{
	public const int stepCost = 10;
	public const int defaultMaxCost = 100000;

	private class Node
	{
		public FloorTileLayer layer;
		public Node parent;
		public int cost;
		public int estimate;
	}

	/// <summary>
	/// A* from start until isGoal; canEnter says if a layer may be stepped on and stepCostOf what
	/// it costs. Writes the route into result (cleared first).
	/// </summary>
	private static bool FindRoute(List<FloorTileLayer> result, FloorTileLayer start, Func<FloorTileLayer, bool> isGoal, FloorIntVector2 goalCoord,
		Func<FloorTileLayer, FloorTileLayer, bool> canEnter, Func<FloorTileLayer, FloorTileLayer, int> stepCostOf, int maxCost)
	{
		result.Clear();
		if (start == null)
		{
			return false;
		}
		Dictionary<FloorTileLayer, Node> nodes = new Dictionary<FloorTileLayer, Node>();
		// Ties go to the entry queued first, so routes repeat exactly.
		PriorityQueue<(Node, int), (int, int)> open = new PriorityQueue<(Node, int), (int, int)>();
		int order = 0;
		Node first = new Node { layer = start, cost = 0, estimate = Estimate(start, goalCoord) };
		nodes[start] = first;
		open.Enqueue((first, 0), (first.estimate, order++));
		List<FloorTileLayer> neighbours = new List<FloorTileLayer>();
		while (open.Count > 0)
		{
			(Node node, int queuedCost) = open.Dequeue();
			if (queuedCost != node.cost)
			{
				// A cheaper way here was found after this entry was queued.
				continue;
			}
			if (isGoal(node.layer))
			{
				for (Node n = node; n != null; n = n.parent)
				{
					result.Add(n.layer);
				}
				result.Reverse();
				return true;
			}
			neighbours.Clear();
			node.layer.GetNeighbours(neighbours);
			for (int i = 0; i < neighbours.Count; i++)
			{
				FloorTileLayer next = neighbours[i];
				if (!canEnter(node.layer, next))
				{
					continue;
				}
				int cost = node.cost + stepCostOf(node.layer, next);
				if (cost > maxCost)
				{
					continue;
				}
				Node existing;
				if (nodes.TryGetValue(next, out existing))
				{
					if (existing.cost <= cost)
					{
						continue;
					}
				}
				else
				{
					existing = new Node { layer = next, estimate = Estimate(next, goalCoord) };
					nodes[next] = existing;
				}
				existing.cost = cost;
				existing.parent = node;
				open.Enqueue((existing, cost), (cost + existing.estimate, order++));
			}
		}
		return false;
	}

	/// <summary>Manhattan distance in steps of the cheapest road, so the estimate never overshoots.</summary>
	private static int Estimate(FloorTileLayer layer, FloorIntVector2 goalCoord)
	{
		if (goalCoord == FloorIntVector2.INVALID)
		{
			return 0;
		}
		int steps = Math.Abs(layer.coord.x - goalCoord.x) + Math.Abs(layer.coord.y - goalCoord.y);
		return steps * stepCost * 10 / 14;
	}

	/// <summary>Dry, passable ground, bridge or pier not held by a hard occupier; the goal is always allowed.</summary>
	public static bool IsWalkable(FloorTileLayer layer)
	{
		if (!layer.IsSolid() || !layer.isPassable || layer.IsBelowWater())
		{
			return false;
		}
		return layer.occupier == null || layer.occupierType == FloorTileLayer.OccupierType.SOFT || layer.occupierType == FloorTileLayer.OccupierType.ENVIRONMENT
			|| layer.occupier is Flag;
	}

	private static int WalkCost(FloorTileLayer from, FloorTileLayer to)
	{
		if (to.landRouteTypeId != LandRouteID._None && to.speedMultiplier > 0f)
		{
			return Math.Max(1, (int)(stepCost / to.speedMultiplier));
		}
		return stepCost;
	}

	/// <summary>Walking route from one layer to another, at most maxCost.</summary>
	public static void CalculateFloorTileLayerRoute(List<FloorTileLayer> result, FloorTileLayer from, FloorTileLayer to, int maxCost)
	{
		if (to == null)
		{
			result.Clear();
			return;
		}
		FindRoute(result, from, l => l == to, to.coord, (a, b) => b == to || IsWalkable(b), WalkCost, maxCost);
	}

	/// <summary>
	/// Walking route for a carrier or worker, using roads and paths where they help. A unit that
	/// starts inside a building may cross that building's layers (out to its flag, say). Coords in
	/// blockedCoords (may be null) are not entered.
	/// </summary>
	public static void CalculateFloorTileLayerRouteOverLandRoutes(List<FloorTileLayer> result, FloorTileLayer from, FloorTileLayer to, HashSet<FloorIntVector2> blockedCoords)
	{
		if (to == null)
		{
			result.Clear();
			return;
		}
		Building startBuilding = from != null ? from.occupier as Building : null;
		FindRoute(result, from, l => l == to, to.coord,
			(a, b) => b == to || ((IsWalkable(b) || (startBuilding != null && b.occupier == startBuilding)) && (blockedCoords == null || !blockedCoords.Contains(b.coord))), WalkCost, defaultMaxCost);
	}

	/// <summary>Route that stays on the layers of the building at from or to, for work inside it.</summary>
	public static void CalculateFloorTileLayerInternalRoute(List<FloorTileLayer> result, FloorTileLayer from, FloorTileLayer to)
	{
		if (to == null)
		{
			result.Clear();
			return;
		}
		Entity building = to.occupier ?? from.occupier;
		FindRoute(result, from, l => l == to, to.coord, (a, b) => b == to || (building != null && b.occupier == building), (a, b) => stepCost, defaultMaxCost);
	}

	/// <summary>
	/// Water a boat of boatHeight can sail on: sea or fresh water over sunken ground, with no deck
	/// lower than boatHeight above it.
	/// </summary>
	public static bool IsSailable(FloorTileLayer layer, int boatHeight)
	{
		if (layer.type != FloorTileLayer.Type.WATER || !layer.parentTile.GetLandLayer().IsFullyBelowWater())
		{
			return false;
		}
		List<FloorTileLayer> layers = layer.parentTile.layers;
		for (int i = 0; i < layers.Count; i++)
		{
			FloorTileLayer other = layers[i];
			if (other.IsSolid() && other.type != FloorTileLayer.Type.LAND && other.lowHeight < layer.topHeight + boatHeight)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Sea route for a boat heading in direction; turning away from the heading on the first step
	/// costs one more step. A goal that is not water is reached at the water beside it. Coords in
	/// blockedCoords (may be null) are avoided.
	/// </summary>
	public static void CalculateFloorTileLayerSeaRoute(FloorTileLayer from, FloorTileLayer to, FloorIntVector2 direction, int boatHeight, HashSet<FloorIntVector2> blockedCoords, List<FloorTileLayer> result)
	{
		if (to == null)
		{
			result.Clear();
			return;
		}
		bool isWaterGoal = to.type == FloorTileLayer.Type.WATER;
		FindRoute(result, from,
			l => l == to || (!isWaterGoal && FloorIntVector2.VeryCheapDistance(l.coord, to.coord) <= 1),
			to.coord,
			(a, b) => b == to || (IsSailable(b, boatHeight) && (blockedCoords == null || !blockedCoords.Contains(b.coord))),
			(a, b) => a == from && b.coord - a.coord != direction ? stepCost * 2 : stepCost,
			defaultMaxCost);
	}

	/// <summary>Sea route between two harbours (or their water), for an item's route overlay.</summary>
	public static void CalculateFloorTileLayerHarbourSeaRoute(FloorTileLayer from, FloorTileLayer to, int boatHeight, List<FloorTileLayer> result)
	{
		FloorTileLayer start = from;
		if (from != null && from.type != FloorTileLayer.Type.WATER)
		{
			// Leave from the first sailable water beside the harbour.
			start = null;
			for (int i = 0; i < 4 && start == null; i++)
			{
				FloorTileLayer water = Game.instance.floorData.GetTopWaterLayer(from.coord + FloorTileLayer.GetDirectionFromIndex(i));
				if (water != null && IsSailable(water, boatHeight))
				{
					start = water;
				}
			}
		}
		CalculateFloorTileLayerSeaRoute(start, to, FloorIntVector2.NORTH, boatHeight, null, result);
	}

	/// <summary>
	/// Nearest deep-sea water content player can see (any, without fog of war) that a boat of
	/// boatHeight can reach within maxCost; sets waterContent and the route to it, or leaves the
	/// route empty.
	/// </summary>
	public static void CalculateNearestWaterContent(Player player, FloorTileLayer from, int maxCost, int boatHeight, ref WaterContent waterContent, ref List<FloorTileLayer> route)
	{
		WaterContent found = null;
		FindRoute(route, from,
			l =>
			{
				for (int i = 0; i < l.environmentOccupiers.Count; i++)
				{
					WaterContent content = l.environmentOccupiers[i] as WaterContent;
					if (content != null && (!Game.instance.settings.isFogOfWar || l.parentTile.GetFogOfWar(player) > FloorTile.FogOfWar.UNEXPLORED)
						&& TerrainGen.GetLocationType(content.GetInfo<WaterContentInfo>()) == WaterContentFishProviderDataInfo.LocationType.Deep)
					{
						found = content;
						return true;
					}
				}
				return false;
			},
			FloorIntVector2.INVALID, (a, b) => IsSailable(b, boatHeight), (a, b) => stepCost, maxCost);
		if (found != null)
		{
			waterContent = found;
		}
	}

	/// <summary>
	/// Bare ground of owner a field can go on: no occupier, road or path, above water, of one of
	/// categories (any if empty), not in excluded or reserved (either may be null).
	/// </summary>
	public static bool IsFreeFieldLayer(FloorTileLayer layer, Player owner, HashSet<TerrainCategory> categories, HashSet<FloorIntVector2> excluded, HashSet<FloorIntVector2> reserved)
	{
		return layer != null && layer.type == FloorTileLayer.Type.LAND && layer.occupier == null && layer.preparedOccupier == null
			&& layer.GetRoadCount() == 0 && layer.pathDirectionHash == null && layer.isPassable && !layer.IsBelowWater()
			&& layer.parentTile.owner == owner
			&& (categories == null || categories.Count == 0 || categories.Contains(layer.terrainCategory1))
			&& (excluded == null || !excluded.Contains(layer.coord)) && (reserved == null || !reserved.Contains(layer.coord));
	}

	/// <summary>
	/// Breadth-first over walkable layers from start, at most maxDistance steps; the first layer
	/// (start excluded) that isMatch accepts, or null.
	/// </summary>
	private static FloorTileLayer FindNearest(FloorTileLayer start, int maxDistance, Func<FloorTileLayer, bool> isMatch)
	{
		if (start == null)
		{
			return null;
		}
		Dictionary<FloorTileLayer, int> distance = new Dictionary<FloorTileLayer, int>();
		Queue<FloorTileLayer> open = new Queue<FloorTileLayer>();
		distance[start] = 0;
		open.Enqueue(start);
		while (open.Count > 0)
		{
			FloorTileLayer layer = open.Dequeue();
			if (layer != start && isMatch(layer))
			{
				return layer;
			}
			if (distance[layer] >= maxDistance || (layer != start && !IsWalkable(layer)))
			{
				continue;
			}
			List<FloorTileLayer> neighbours = layer.GetNeighbours();
			for (int i = 0; i < neighbours.Count; i++)
			{
				if (!distance.ContainsKey(neighbours[i]))
				{
					distance[neighbours[i]] = distance[layer] + 1;
					open.Enqueue(neighbours[i]);
				}
			}
		}
		return null;
	}

	/// <summary>The nearest free layer of owner for a new sheep field of building; result stays null if none.</summary>
	public static void CalculateNearestEmptySheepFieldLayer(Player owner, Building building, FloorTileLayer start, HashSet<TerrainCategory> categories, int maxDistance, ref FloorTileLayer result, HashSet<FloorIntVector2> excluded, HashSet<FloorIntVector2> reserved)
	{
		FloorTileLayer found = FindNearest(start, maxDistance, l => IsFreeFieldLayer(l, owner, categories, excluded, reserved));
		if (found != null)
		{
			result = found;
		}
	}

	/// <summary>The nearest free layer of owner for a new cow field of building; result stays null if none.</summary>
	public static void CalculateNearestEmptyCowFieldLayer(Player owner, Building building, FloorTileLayer start, int maxDistance, ref FloorTileLayer result, HashSet<FloorIntVector2> excluded, HashSet<FloorIntVector2> reserved = null)
	{
		FloorTileLayer found = FindNearest(start, maxDistance, l => IsFreeFieldLayer(l, owner, null, excluded, reserved));
		if (found != null)
		{
			result = found;
		}
	}

	/// <summary>
	/// The nearest layer where every base tile of structureId (an orchard field) is free ground of
	/// owner; result stays null if none.
	/// </summary>
	public static void TryBuildOrchardFieldClosestTo(Player owner, Building building, StructureID structureId, FloorTileLayer start, int maxDistance, ref FloorTileLayer result, HashSet<FloorIntVector2> excluded, HashSet<FloorIntVector2> reserved = null)
	{
		List<BuildingBaseOffset> baseOffsets = structureId.ToInfo().baseOffsets;
		FloorTileLayer found = FindNearest(start, maxDistance, l =>
		{
			for (int i = 0; i < baseOffsets.Count; i++)
			{
				if (!IsFreeFieldLayer(Game.instance.floorData.GetLandLayer(l.coord + baseOffsets[i].coord), owner, null, excluded, reserved))
				{
					return false;
				}
			}
			return true;
		});
		if (found != null)
		{
			result = found;
		}
	}

	/// <summary>
	/// Tiles for a new path from start to the nearest road, path or flag of player, at most
	/// maxDistance long, avoiding reservedCoords: ordered from the tile beside that network to
	/// start, which comes last. Empty when nothing is in reach; just start when it touches it.
	/// </summary>
	public static List<FloorTileLayer> CalculateNearestAvailablePath(Player player, AI2LogicData ai, FloorTileLayer start, int maxDistance, HashSet<FloorIntVector2> reservedCoords)
	{
		List<FloorTileLayer> result = new List<FloorTileLayer>();
		Func<FloorTileLayer, bool> isNetwork = l => l.parentTile.owner == player && (l.GetRoadCount() > 0 || l.pathDirectionHash != null || l.occupier is Flag);
		FindRoute(result, start, l => l != start && isNetwork(l), FloorIntVector2.INVALID,
			(a, b) => isNetwork(b) || (IsWalkable(b) && b.occupier == null && b.parentTile.owner == player && (reservedCoords == null || !reservedCoords.Contains(b.coord))),
			(a, b) => 1, maxDistance);
		if (result.Count > 0)
		{
			// Drop the network tile and run towards start.
			result.RemoveAt(result.Count - 1);
			result.Reverse();
		}
		return result;
	}

	/// <summary>
	/// Tiles from flag to the nearest other flag of player: along its roads and paths once it is
	/// joined to them, else over the player's walkable land a road could take; int.MaxValue when
	/// no flag lies within maxDistance (unconnected).
	/// </summary>
	public static int CalculateNearestFlagRouteLength(Player player, Flag flag, int maxDistance)
	{
		if (flag == null || flag.layer == null)
		{
			return int.MaxValue;
		}
		FloorTileLayer start = flag.layer;
		bool isJoined = flag.roads.Count > 0 || start.pathDirectionHash != null;
		Func<FloorTileLayer, bool> isRoute = l => l.GetRoadCount() > 0 || l.pathDirectionHash != null || l.occupier is Flag;
		List<FloorTileLayer> result = new List<FloorTileLayer>();
		FindRoute(result, start, l => l != start && l.occupier is Flag && l.parentTile.owner == player, FloorIntVector2.INVALID,
			(a, b) => b.parentTile.owner == player && (isJoined ? isRoute(b) : IsWalkable(b)),
			(a, b) => 1, maxDistance);
		return result.Count > 0 ? result.Count - 1 : int.MaxValue;
	}

	/// <summary>
	/// Route from a flag's tile to the nearest other flag of player on its road network (joined by
	/// a road, or the headquarters' flag) over tiles a road may be laid on, off blockedLayers (may
	/// be null), start first; empty when none lies within maxDistance.
	/// </summary>
	public static List<FloorTileLayer> CalculateRoadRouteToNearestFlag(Player player, FloorTileLayer start, int maxDistance, List<FloorTileLayer> blockedLayers)
	{
		List<FloorTileLayer> result = new List<FloorTileLayer>();
		Func<FloorTileLayer, bool> isGoal = l => l != start && l.occupier is Flag goal && l.parentTile.owner == player && IsRoadNetworkFlag(player, goal);
		FindRoute(result, start, isGoal, FloorIntVector2.INVALID,
			(a, b) => isGoal(b) || (IsFreeRoadLayer(player, b) && (blockedLayers == null || !blockedLayers.Contains(b))),
			(a, b) => 1, maxDistance);
		return result;
	}

	/// <summary>A flag of player's road network: joined by a road, or the headquarters' flag.</summary>
	public static bool IsRoadNetworkFlag(Player player, Flag flag)
	{
		return flag.roads.Count > 0 || (player.headquarters != null && flag == player.headquarters.flag);
	}

	/// <summary>A free tile a road of player may be laid on.</summary>
	public static bool IsFreeRoadLayer(Player player, FloorTileLayer layer)
	{
		return layer.occupier == null && layer.GetLandRoutePlacementError(player, LandRouteID.DIRT_ROAD, true) == null;
	}

	/// <summary>
	/// Into result (cleared first): the flags of player's road network (joined by a road, or the
	/// headquarters' flag, and extraFlagLayer when given) and the tiles a road from them may be laid
	/// on within maxDistance steps, off blockedLayers (may be null).
	/// </summary>
	public static void CalculateRoadNetworkReach(Player player, int maxDistance, HashSet<FloorIntVector2> result, List<FloorTileLayer> blockedLayers = null, FloorTileLayer extraFlagLayer = null)
	{
		result.Clear();
		Queue<(FloorTileLayer, int)> open = new Queue<(FloorTileLayer, int)>();
		foreach (Flag flag in player.flags)
		{
			if (flag.layer != null && IsRoadNetworkFlag(player, flag) && result.Add(flag.layer.coord))
			{
				open.Enqueue((flag.layer, 0));
			}
		}
		if (extraFlagLayer != null && result.Add(extraFlagLayer.coord))
		{
			open.Enqueue((extraFlagLayer, 0));
		}
		List<FloorTileLayer> neighbours = new List<FloorTileLayer>();
		while (open.Count > 0)
		{
			(FloorTileLayer layer, int distance) = open.Dequeue();
			if (distance >= maxDistance)
			{
				continue;
			}
			neighbours.Clear();
			layer.GetNeighbours(neighbours);
			foreach (FloorTileLayer next in neighbours)
			{
				if (!result.Contains(next.coord) && IsFreeRoadLayer(player, next) && (blockedLayers == null || !blockedLayers.Contains(next)))
				{
					result.Add(next.coord);
					open.Enqueue((next, distance + 1));
				}
			}
		}
	}

	/// <summary>Route from one layer to another over tiles of player a road may be laid on.</summary>
	public static List<FloorTileLayer> CalculateFloorTileLayerRouteForRoads(Player player, AI2LogicData ai, FloorTileLayer from, FloorTileLayer to)
	{
		List<FloorTileLayer> result = new List<FloorTileLayer>();
		if (to != null)
		{
			FindRoute(result, from, l => l == to, to.coord,
				(a, b) => b == to || IsFreeRoadLayer(player, b),
				(a, b) => stepCost, defaultMaxCost);
		}
		return result;
	}

	/// <summary>
	/// Grows sheep field tiles out from start (already in fieldLayerHash) until wantedCount are
	/// found, within distanceMax steps: free ground of categories, off buildingCoords and
	/// pathCoords; the fields of building buildingUId (-1 for none) count as free. New tiles go to
	/// fieldLayerHash and results; too few sets limitedReason.
	/// </summary>
	public static void CalculatePotentialSheepFieldLayers(Player player, AI2LogicData ai, FloorTileLayer start, HashSet<TerrainCategory> categories, int wantedCount, int distanceMax,
		HashSet<FloorIntVector2> buildingCoords, HashSet<FloorIntVector2> pathCoords, HashSet<FloorTileLayer> fieldLayerHash, List<FloorTileLayer> results, int buildingUId, ref AI2BuildingPlacementSpec.LimitedReason limitedReason)
	{
		GrowFields(player, null, start, categories, wantedCount, distanceMax, buildingCoords, pathCoords, fieldLayerHash, null, null, results, buildingUId, ref limitedReason);
	}

	public static void CalculatePotentialCowFieldLayers(Player player, AI2LogicData ai, StructureInfo structureInfo, FloorTileLayer start, int wantedCount, int distanceMax,
		HashSet<FloorIntVector2> buildingCoords, HashSet<FloorIntVector2> pathCoords, HashSet<FloorTileLayer> fieldLayerHash, List<FloorTileLayer> mainResults, HashSet<FloorTileLayer> mainResultHash,
		List<FloorTileLayer> allResults, int buildingUId, ref AI2BuildingPlacementSpec.LimitedReason limitedReason)
	{
		GrowFields(player, structureInfo, start, null, wantedCount, distanceMax, buildingCoords, pathCoords, fieldLayerHash, mainResults, mainResultHash, allResults, buildingUId, ref limitedReason);
	}

	public static void CalculatePotentialOrchardFieldLayers(Player player, AI2LogicData ai, StructureInfo structureInfo, FloorTileLayer start, int wantedCount, int distanceMax,
		HashSet<FloorIntVector2> buildingCoords, HashSet<FloorIntVector2> pathCoords, HashSet<FloorTileLayer> fieldLayerHash, List<FloorTileLayer> mainResults, HashSet<FloorTileLayer> mainResultHash,
		List<FloorTileLayer> allResults, int buildingUId, ref AI2BuildingPlacementSpec.LimitedReason limitedReason)
	{
		GrowFields(player, structureInfo, start, null, wantedCount, distanceMax, buildingCoords, pathCoords, fieldLayerHash, mainResults, mainResultHash, allResults, buildingUId, ref limitedReason);
	}

	public static void CalculatePotentialWheatFieldLayers(Player player, AI2LogicData ai, StructureInfo structureInfo, FloorTileLayer start, int wantedCount, int distanceMax,
		HashSet<FloorIntVector2> buildingCoords, HashSet<FloorIntVector2> pathCoords, HashSet<FloorTileLayer> fieldLayerHash, List<FloorTileLayer> mainResults, HashSet<FloorTileLayer> mainResultHash,
		List<FloorTileLayer> allResults, int buildingUId, ref AI2BuildingPlacementSpec.LimitedReason limitedReason)
	{
		GrowFields(player, structureInfo, start, null, wantedCount, distanceMax, buildingCoords, pathCoords, fieldLayerHash, mainResults, mainResultHash, allResults, buildingUId, ref limitedReason);
	}

	/// <summary>
	/// Shared search for field placement. Without structureInfo each tile is one field; with it a
	/// field is placed on a main tile only when all its base tiles are free and unused, and all
	/// of them are taken.
	/// </summary>
	private static void GrowFields(Player player, StructureInfo structureInfo, FloorTileLayer start, HashSet<TerrainCategory> categories, int wantedCount, int distanceMax,
		HashSet<FloorIntVector2> buildingCoords, HashSet<FloorIntVector2> pathCoords, HashSet<FloorTileLayer> fieldLayerHash, List<FloorTileLayer> mainResults, HashSet<FloorTileLayer> mainResultHash,
		List<FloorTileLayer> allResults, int buildingUId, ref AI2BuildingPlacementSpec.LimitedReason limitedReason)
	{
		if (start == null)
		{
			limitedReason = AI2BuildingPlacementSpec.LimitedReason._AnythingElse;
			return;
		}
		Func<FloorTileLayer, bool> isFree = l =>
		{
			if (l == null || (buildingCoords != null && buildingCoords.Contains(l.coord)) || (pathCoords != null && pathCoords.Contains(l.coord)))
			{
				return false;
			}
			Structure field = l.occupier as Structure;
			if (field != null && buildingUId >= 0 && field.parentBuilding != null && field.parentBuilding.uid == buildingUId)
			{
				return true;
			}
			return IsFreeFieldLayer(l, player, categories, null, null);
		};
		int found = structureInfo == null ? fieldLayerHash.Count : (mainResultHash != null ? mainResultHash.Count : 0);
		Dictionary<FloorTileLayer, int> distance = new Dictionary<FloorTileLayer, int>();
		Queue<FloorTileLayer> open = new Queue<FloorTileLayer>();
		distance[start] = 0;
		open.Enqueue(start);
		while (open.Count > 0 && found < wantedCount)
		{
			FloorTileLayer layer = open.Dequeue();
			bool isLayerFree = isFree(layer);
			// An occupied start (the farm's own entrance) still opens its neighbours.
			if (!isLayerFree && layer != start)
			{
				continue;
			}
			if (isLayerFree && structureInfo == null)
			{
				fieldLayerHash.Add(layer);
				if (!allResults.Contains(layer))
				{
					allResults.Add(layer);
				}
				found = fieldLayerHash.Count;
			}
			else if (isLayerFree && (mainResultHash == null || !mainResultHash.Contains(layer)))
			{
				List<FloorTileLayer> fieldLayers = new List<FloorTileLayer>();
				for (int i = 0; i < structureInfo.baseOffsets.Count; i++)
				{
					FloorTileLayer baseLayer = Game.instance.floorData.GetLandLayer(layer.coord + structureInfo.baseOffsets[i].coord);
					if (!isFree(baseLayer) || allResults.Contains(baseLayer))
					{
						fieldLayers = null;
						break;
					}
					fieldLayers.Add(baseLayer);
				}
				if (fieldLayers != null)
				{
					mainResults.Add(layer);
					mainResultHash.Add(layer);
					for (int i = 0; i < fieldLayers.Count; i++)
					{
						fieldLayerHash.Add(fieldLayers[i]);
						allResults.Add(fieldLayers[i]);
					}
					found = mainResultHash.Count;
				}
			}
			if (distance[layer] >= distanceMax)
			{
				continue;
			}
			List<FloorTileLayer> neighbours = layer.GetNeighbours();
			for (int i = 0; i < neighbours.Count; i++)
			{
				if (!distance.ContainsKey(neighbours[i]))
				{
					distance[neighbours[i]] = distance[layer] + 1;
					open.Enqueue(neighbours[i]);
				}
			}
		}
		if (found < wantedCount)
		{
			limitedReason = AI2BuildingPlacementSpec.LimitedReason._AnythingElse;
		}
	}

	/// <summary>The layer at coord joined to start through like layers, within maxSteps; null if none.</summary>
	public static FloorTileLayer FindConnectedFloorTileLayerByCoord(FloorTileLayer start, FloorIntVector2 coord, int maxSteps)
	{
		List<FloorTileLayer> route = new List<FloorTileLayer>();
		FindRoute(route, start, l => l.coord == coord, coord, (a, b) => b.type == start.type, (a, b) => 1, maxSteps);
		return route.Count > 0 ? route[route.Count - 1] : null;
	}

	/// <summary>Every layer of start's type joined to it, start included (a whole lake, say).</summary>
	public static List<FloorTileLayer> FindAllConnectedFloorTileLayerByCoord(FloorTileLayer start)
	{
		List<FloorTileLayer> result = new List<FloorTileLayer>();
		HashSet<FloorTileLayer> seen = new HashSet<FloorTileLayer>();
		Queue<FloorTileLayer> open = new Queue<FloorTileLayer>();
		seen.Add(start);
		open.Enqueue(start);
		while (open.Count > 0)
		{
			FloorTileLayer layer = open.Dequeue();
			result.Add(layer);
			List<FloorTileLayer> neighbours = layer.GetNeighbours();
			for (int i = 0; i < neighbours.Count; i++)
			{
				if (neighbours[i].type == start.type && neighbours[i].isSea == start.isSea && seen.Add(neighbours[i]))
				{
					open.Enqueue(neighbours[i]);
				}
			}
		}
		return result;
	}
}
