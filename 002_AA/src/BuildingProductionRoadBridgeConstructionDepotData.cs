/*
 * Ties one road bridge to a depot building and builds it one segment at a time. SetRoadBridge
 * places owner demands for every remaining segment's items. The base production cycle then calls
 * GetReasonForIdleWorker, which lets a worker go only when storage holds one full segment's costs.
 * Next, SendUnitToWork consumes those items and routes the worker to the bridge's middle segment,
 * OnWorkerUnitReachWork runs the bridge's time per segment, and OnCompleteWorkerProcessing
 * completes one segment. The bridge is saved as a uid and resolved after loading.
 */
using System.Collections.Generic;

/// <summary>
/// A road bridge construction depot's production: assigned a road bridge, it demands the costs of
/// the bridge's unbuilt segments; a builder takes one segment's worth of delivered items, walks to
/// the bridge and builds a segment in the bridge's time per segment, until the bridge is complete.
/// </summary>
public class BuildingProductionRoadBridgeConstructionDepotData : BuildingProductionData
{
    /// <summary>
    /// Null when no bridge is assigned, and also after CompleteSegment reports true; workers are
    /// then kept idle as ProductionDisabled.
    /// </summary>
    public RoadBridge roadBridge;
    /// <summary>
    /// Uid read by Deserialise (-1 for none); it only matters until OnPostDeserialise turns it back
    /// into the bridge.
    /// </summary>
    int ppRoadBridgeUId = -1;

    public BuildingProductionRoadBridgeConstructionDepotData()
    {
        typeId = TypeID.Building_Production_Road_Bridge_Construction_Depot;
    }

    public override BuildingProductionDataInfo GetInfo()
    {
        // The info is chosen by the building's current age.
        return building.GetInfo().GetAgeCompInfo<BuildingProductionRoadBridgeConstructionDepotDataInfo>(building.age, TypeID.Building_Production_Road_Bridge_Construction_Depot);
    }

    public override BuildingProductionDataInfo GetUpgradeInfo()
    {
        // Same lookup one age ahead, giving what an upgrade would change.
        return building.GetInfo().GetAgeCompInfo<BuildingProductionRoadBridgeConstructionDepotDataInfo>(building.age.ToNextAge(), TypeID.Building_Production_Road_Bridge_Construction_Depot);
    }

    /// <summary>
    /// Costs of a single segment. With no bridge or no bridge info the list is empty, so
    /// SetRoadBridge demands nothing and the storage check in GetReasonForIdleWorker passes.
    /// </summary>
    List<Cost> GetSegmentCosts()
    {
        RoadBridgeInfo info = roadBridge != null ? roadBridge.GetInfo() : null;
        return info != null ? info.costsPerSegment : new List<Cost>();
    }

    BuildingStorageData GetStorage()
    {
        // Prefers the dedicated construction-yard storage, then the incoming storage, then the
        // production incoming storage; the result is null when none of them exists.
        return building.GetDataComponent<BuildingStorageData>(TypeID.Building_Storage_Road_Bridge_Construction_Yard) ?? building.incomingStorageData ?? building.productionIncomingStorageData;
    }

    public void SetRoadBridge(RoadBridge newRoadBridge)
    {
        // Withdraws the old bridge's demands first, so demands for two bridges are never open at
        // once.
        if (roadBridge != null)
            UnsetRoadBridge();
        roadBridge = newRoadBridge;
        // Example: 6 segments with 2 completed leaves 4; a cost of 3 items per segment then
        // demands 12.
        int segmentsLeft = roadBridge.segments.Count - roadBridge.completedSegmentCount;
        foreach (Cost cost in GetSegmentCosts())
        {
            // Skips zero amounts, such as a bridge with no segments left or a zero-quantity cost.
            if (cost.quantity * segmentsLeft > 0)
                building.ownerData.owner.DemandItem(building, cost.itemTypeId, cost.quantity * segmentsLeft, ItemDemandBase.SourceType.Road_Bridge_Construction, -1);
        }
        // Lets idle workers re-evaluate now that there is a target.
        building.CheckForIdleWorkerUnits();
    }

    public void UnsetRoadBridge()
    {
        // Enumerates a snapshot of the per-item demand maps, so changes to the building's
        // dictionary while demands complete cannot disturb the loop.
        foreach (Dictionary<ItemDemandBase.SourceType, ItemDemand> bySource in new List<Dictionary<ItemDemandBase.SourceType, ItemDemand>>(building.itemTypeDemandDict.Values))
        {
            // Only the road bridge construction demand of each item type is completed; demands
            // from other sources stay open.
            if (bySource.TryGetValue(ItemDemandBase.SourceType.Road_Bridge_Construction, out ItemDemand demand))
                demand.Complete();
        }
        roadBridge = null;
        // Any production already running is cancelled along with the bridge.
        CancelProduction();
    }

    public override BuildingIdleWorkerReason GetReasonForIdleWorker()
    {
        // A destroyed or finished bridge counts the same as a disabled depot.
        if (!isEnabled || roadBridge == null || roadBridge.isDestroyed || roadBridge.IsComplete())
            return new BuildingIdleWorkerReason(BuildingIdleWorkerReason.ReasonType.ProductionDisabled);
        BuildingStorageData storage = GetStorage();
        foreach (Cost cost in GetSegmentCosts())
        {
            // Every cost must be stored in full. Example: a segment needs 3 of an item and 2 are
            // stored, giving NoInputItems. A missing storage also gives NoInputItems.
            if (storage == null || storage.GetStoredAmountOfItem(cost.itemTypeId) < cost.quantity)
                return new BuildingIdleWorkerReason(BuildingIdleWorkerReason.ReasonType.NoInputItems);
        }
        // A reason with no type lets the worker be sent.
        return new BuildingIdleWorkerReason();
    }

    /// <summary>
    /// The builder takes one segment's items and walks to the bridge.
    /// </summary>
    protected override void SendUnitToWork(Unit unit)
    {
        RoadBridgeSegment segment = roadBridge.GetMiddleSegment();
        List<FloorTileLayer> route = new List<FloorTileLayer>();
        if (segment != null && segment.occupierData != null)
            FloorTileLayerPathfinder.CalculateFloorTileLayerRoute(route, unit.locomotorData.currentLayer, segment.occupierData.mainBaseLayer, 25000);
        if (route.Count == 0)
        {
            unit.ReturnToIdle();
            return;
        }
        BuildingStorageData storage = GetStorage();
        foreach (Cost cost in GetSegmentCosts())
        {
            // Takes up to one segment's quantity of each item type; the inner loop stops early if
            // the storage has no more of that type.
            for (int i = 0; i < cost.quantity && storage.TryFindStoredItem(cost.itemTypeId, out Item item); i++)
                building.ConsumeItem(item);
        }
        // Production is recorded as started only once the items are taken and a route exists.
        RecordProductionStart();
        unit.HeadToWork(route);
    }

    public override bool OnWorkerUnitReachWork(Unit unit)
    {
        RoadBridgeInfo info = roadBridge != null ? roadBridge.GetInfo() : null;
        // The bridge may have been unset or lost its info while the worker walked; the worker then
        // returns without building.
        if (info == null)
        {
            unit.ReturnToIdle(Unit.State.WORKER_FROM_PROCESSING);
            return true;
        }
        unit.StartWorkerProcessing(info.timePerSegment);
        return true;
    }

    public override void OnCompleteWorkerProcessing(Unit unit)
    {
        // When CompleteSegment returns true, the reference is cleared and the depot no longer
        // sends work.
        if (roadBridge != null && !roadBridge.isDestroyed && roadBridge.CompleteSegment())
            roadBridge = null;
        // The building's processing completion runs whether or not a segment was built.
        OnCompleteBuildingProcessing();
        unit.ReturnToIdle(Unit.State.WORKER_FROM_PROCESSING);
    }

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);
        // Runs after every entity is loaded; an unknown uid leaves the depot without a bridge.
        roadBridge = ppRoadBridgeUId > -1 ? Game.instance.GetEntityByUId<RoadBridge>(ppRoadBridgeUId) : null;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // The bridge uid is written before the base data, the same order in which Deserialise
        // reads it.
        offset = DataEncoder.Encode(roadBridge != null ? roadBridge.uid : -1, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppRoadBridgeUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
