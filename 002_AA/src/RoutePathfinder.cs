/*
 * Routes items over the transport network. Nodes are flags and buildings; edges are their outgoing
 * transport connections (roads, building-flag links, train and boat hops), each with its cost for
 * the item. Only transport buildings (stations, ports) are passed through; other buildings can
 * only start or end a route. Hops that ban the item are skipped, and hops that ban it except for
 * storage are only used on the way to storage.
 */
using System.Collections.Generic;

public static class RoutePathfinder
{
    /// <summary>
    /// Extra cost for going straight back to the flag the item just came from.
    /// </summary>
    public const int TURN_BACK_COST = 600;
    /// <summary>
    /// Priority bonus of a prioritised destination building; it outweighs any demand priority.
    /// </summary>
    public const int PRIORITISED_BONUS = 10000000;
    const int SOURCE_TYPE_STEP = 100000;
    const int BUILDING_TYPE_STEP = 100;

    /// <summary>
    /// The cheapest hops from the item's flag (or building) to the destination; empty when there
    /// is no way. timeCost gets the route's cost.
    /// </summary>
    public static List<TransportConnection> FindTransportRouteToBuilding(Flag startFlag, Flag lastFlag, Building startBuilding, Building destinationBuilding, ref int timeCost, ItemID itemTypeId, ItemDemandBase.SourceType sourceType, bool isDebug)
    {
        Entity start = (Entity)startFlag ?? startBuilding;
        Dictionary<Entity, int> costs;
        Dictionary<Entity, TransportConnection> cameBy;
        Search(start, lastFlag, itemTypeId, sourceType == ItemDemandBase.SourceType.Storage, destinationBuilding, out costs, out cameBy);
        List<TransportConnection> route = new List<TransportConnection>();
        if (destinationBuilding == null || destinationBuilding == start || !costs.ContainsKey(destinationBuilding))
            return route;
        BuildRoute(destinationBuilding, cameBy, route);
        timeCost = costs[destinationBuilding];
        if (isDebug)
            UnityEngine.Debug.LogFormat("RoutePathfinder: {0} -> {1} cost:{2} hops:{3}", start, destinationBuilding, timeCost, route.Count);
        return route;
    }

    /// <summary>
    /// Every building the item could go to: buildings reachable from here whose demands want it,
    /// and (unless the item already sits in storage) storage buildings with room.
    /// </summary>
    public static List<RoutePathfinderResult> FindDestinationBuilding(Item item, Flag startFlag, Flag lastFlag, Building currentBuilding, bool isFromTemporaryStorage, ref float timeSpent)
    {
        System.Diagnostics.Stopwatch stopwatch = System.Diagnostics.Stopwatch.StartNew();
        List<RoutePathfinderResult> results = new List<RoutePathfinderResult>();
        Entity start = (Entity)startFlag ?? currentBuilding;
        if (start == null)
            return results;
        Dictionary<Entity, int> costs;
        Dictionary<Entity, TransportConnection> cameBy;
        Search(start, lastFlag, item.typeId, false, null, out costs, out cameBy);
        foreach (KeyValuePair<Entity, int> pair in costs)
        {
            Building building = pair.Key as Building;
            if (building == null || building == currentBuilding || building.isDestroyed || !IsOwnedBySameOwner(building, item))
                continue;
            AddDemandResults(building, item, pair.Value, cameBy, results);
        }
        if (!isFromTemporaryStorage)
        {
            Search(start, lastFlag, item.typeId, true, null, out costs, out cameBy);
            foreach (KeyValuePair<Entity, int> pair in costs)
            {
                Building building = pair.Key as Building;
                if (building == null || building == currentBuilding || building.isDestroyed || !IsOwnedBySameOwner(building, item) || !building.IsStorageBuilding() || building.IsUnderConstruction() || building.IsUnderDeconstruction())
                    continue;
                BuildingStorageData storage = building.temporaryStorageData ?? building.incomingStorageData;
                if (storage == null || !storage.HasRoom() || storage.GetCapacityForItem(item.typeId) <= storage.GetAmountOfItem(item.typeId))
                    continue;
                RoutePathfinderResult result = new RoutePathfinderResult { destinationBuilding = building, priority = building.isPrioritised ? PRIORITISED_BONUS : 0, subPriority = pair.Value, cost = pair.Value };
                BuildRoute(building, cameBy, result.solution);
                results.Add(result);
            }
        }
        stopwatch.Stop();
        timeSpent += (float)stopwatch.Elapsed.TotalMilliseconds;
        return results;
    }

    static bool IsOwnedBySameOwner(Building building, Item item)
    {
        return building.ownerData != null && item.ownerData != null && building.ownerData.owner == item.ownerData.owner;
    }

    static void AddDemandResults(Building building, Item item, int cost, Dictionary<Entity, TransportConnection> cameBy, List<RoutePathfinderResult> results)
    {
        List<ItemDemandBase> demands = new List<ItemDemandBase>();
        Dictionary<ItemDemandBase.SourceType, ItemDemand> typeDemands;
        if (building.itemTypeDemandDict.TryGetValue(item.typeId, out typeDemands))
            demands.AddRange(typeDemands.Values);
        Dictionary<ItemDemandBase.SourceType, ItemCategoryDemand> categoryDemands;
        if (building.itemCategoryDemandDict.TryGetValue(item.category, out categoryDemands))
            demands.AddRange(categoryDemands.Values);
        foreach (ItemDemandBase demand in demands)
        {
            if (demand == null || demand.amount <= 0 || !HasRoomFor(building, demand.sourceType))
                continue;
            RoutePathfinderResult result = new RoutePathfinderResult
            {
                destinationBuilding = building,
                itemDemandBase = demand,
                priority = GetDemandPriority(building, item, demand.sourceType) + (building.isPrioritised ? PRIORITISED_BONUS : 0),
                subPriority = cost,
                cost = cost,
            };
            BuildRoute(building, cameBy, result.solution);
            results.Add(result);
        }
    }

    /// <summary>
    /// Whether the storage an item for the demand is kept in (as Item.SetDestinationBuilding picks
    /// it) has a free slot; an item sent without one would wait at the flag and block those that
    /// hold the slots.
    /// </summary>
    static bool HasRoomFor(Building building, ItemDemandBase.SourceType sourceType)
    {
        if (sourceType == ItemDemandBase.SourceType.Construction || sourceType == ItemDemandBase.SourceType.Upgrade)
            return (building.constructionIncomingStorageData == null && building.constructionStorageData == null)
                || (building.constructionIncomingStorageData != null && building.constructionIncomingStorageData.HasRoom())
                || (building.constructionStorageData != null && building.constructionStorageData.HasRoom());
        BuildingStorageData storage = sourceType == ItemDemandBase.SourceType.Trade ? building.incomingStorageData
            : sourceType == ItemDemandBase.SourceType.Expedition ? building.harbourExpeditionStorageData
            : building.temporaryStorageData ?? building.incomingStorageData;
        return storage == null || storage.HasRoom();
    }

    /// <summary>
    /// How much a demand counts in the owner's orders: its purpose first (storage counts least),
    /// then its building type's place among those the owner ordered for that purpose, then (for
    /// construction) the type's construction priority, lower first.
    /// </summary>
    static int GetDemandPriority(Building building, Item item, ItemDemandBase.SourceType sourceType)
    {
        Player owner = building.ownerData.owner;
        if (sourceType == ItemDemandBase.SourceType.Storage || owner == null)
            return 0;
        int priority = owner.GetSourceTypeRank(item, sourceType) * SOURCE_TYPE_STEP + owner.GetBuildingTypeRank(item, sourceType, (int)building.typeId) * BUILDING_TYPE_STEP;
        int constructionPriority;
        if (sourceType == ItemDemandBase.SourceType.Construction && owner.buildingConstructionPriorityDict.TryGetValue(building.typeId, out constructionPriority))
            priority += BUILDING_TYPE_STEP - 1 - System.Math.Clamp(constructionPriority, 0, BUILDING_TYPE_STEP - 1);
        return priority;
    }

    static void BuildRoute(Entity end, Dictionary<Entity, TransportConnection> cameBy, List<TransportConnection> route)
    {
        TransportConnection connection;
        Entity node = end;
        while (cameBy.TryGetValue(node, out connection))
        {
            route.Insert(0, connection);
            node = (Entity)connection.GetStartFlag() ?? connection.GetStartBuilding();
        }
    }

    static Entity GetEnd(TransportConnection connection)
    {
        return (Entity)connection.GetEndFlag() ?? connection.GetEndBuilding();
    }

    /// <summary>
    /// Whether routes may run on through a building (stations and ports hand items on).
    /// </summary>
    static bool IsPassThrough(Building building)
    {
        return building.trainStationData != null || building.pierData != null || building.portData != null;
    }

    /// <summary>
    /// Cheapest costs from start to every node it reaches (Dijkstra), with the hop each was reached
    /// by. Stops early once the target (if any) is settled.
    /// </summary>
    static void Search(Entity start, Flag lastFlag, ItemID itemTypeId, bool isToStorage, Entity target, out Dictionary<Entity, int> costs, out Dictionary<Entity, TransportConnection> cameBy)
    {
        costs = new Dictionary<Entity, int> { { start, 0 } };
        cameBy = new Dictionary<Entity, TransportConnection>();
        HashSet<Entity> settled = new HashSet<Entity>();
        PriorityQueue<Entity, int> open = new PriorityQueue<Entity, int>();
        open.Enqueue(start, 0);
        while (open.TryDequeue(out Entity node, out int nodeCost))
        {
            if (!settled.Add(node))
                continue;
            if (node == target)
                return;
            Building building = node as Building;
            if (building != null && node != start && !IsPassThrough(building))
                continue;
            List<TransportConnection> outgoing = building != null ? building.outgoingTransportConnections : ((Flag)node).outgoingTransportConnections;
            foreach (TransportConnection connection in outgoing)
            {
                Entity next = GetEnd(connection);
                if (next == null || next.isDestroyed || settled.Contains(next))
                    continue;
                if (!connection.DoesAcceptAtAll(itemTypeId, TransportRuleDirection.Outgoing))
                    continue;
                if (!isToStorage && connection.IsBannedExceptForStorage(itemTypeId, TransportRuleDirection.Outgoing))
                    continue;
                int cost = nodeCost + System.Math.Max(1, connection.GetCost(itemTypeId));
                if (node == start && next == lastFlag)
                    cost += TURN_BACK_COST;
                int known;
                if (costs.TryGetValue(next, out known) && known <= cost)
                    continue;
                costs[next] = cost;
                cameBy[next] = connection;
                open.Enqueue(next, cost);
            }
        }
    }
}
