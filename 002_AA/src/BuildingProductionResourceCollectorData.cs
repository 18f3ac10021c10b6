using System.Collections.Generic;

/// <summary>
/// A resource collector's production (quarries and the like): the worker walks to the nearest
/// natural resource in range of a type it can collect (the chosen target type, else any), works
/// it for that type's process time, harvests removeAmount from it and walks home carrying the raw
/// material; back home the resource's output item is produced (harvestAmount of it).
/// </summary>
public class BuildingProductionResourceCollectorData : BuildingProductionData
{
    public NaturalResource targetNaturalResource;
    int ppTargetUId = -1;
    /// <summary>
    /// Most resources a worker sent out tries a route to before it waits and looks again.
    /// </summary>
    const int MAX_TARGET_TRIES = 5;

    public BuildingProductionResourceCollectorData()
    {
        typeId = TypeID.Building_Production_Resource_Collector;
    }

    BuildingProductionResourceCollectorDataInfo Info { get { return (BuildingProductionResourceCollectorDataInfo)GetInfo(); } }

    public override BuildingProductionDataInfo GetInfo()
    {
        return building.GetInfo().GetAgeCompInfo<BuildingProductionResourceCollectorDataInfo>(building.age, TypeID.Building_Production_Resource_Collector);
    }

    public override BuildingProductionDataInfo GetUpgradeInfo()
    {
        return building.GetInfo().GetAgeCompInfo<BuildingProductionResourceCollectorDataInfo>(building.age.ToNextAge(), TypeID.Building_Production_Resource_Collector);
    }

    BuildingProductionResourceCollectorDataMineableNaturalResourceInfo GetMineableInfo(NaturalResourceID naturalResourceTypeId)
    {
        return Info.mineableNaturalResourceInfos.Find(m => m.naturalResourceTypeId == naturalResourceTypeId);
    }

    public override bool SetTargetNaturalResourceType(NaturalResourceID naturalResourceTypeId)
    {
        if (naturalResourceTypeId != NaturalResourceID._NONE && GetMineableInfo(naturalResourceTypeId) == null)
            return false;
        return base.SetTargetNaturalResourceType(naturalResourceTypeId);
    }

    bool IsTarget(NaturalResource resource)
    {
        if (resource.isDestroyed || resource.amount <= 0 || GetMineableInfo(resource.typeId) == null)
            return false;
        return targetNaturalResourceTypeId == NaturalResourceID._NONE || resource.typeId == targetNaturalResourceTypeId;
    }

    /// <summary>
    /// The nearest target in range, passing over those in passedOver (may be null).
    /// </summary>
    NaturalResource FindResource(HashSet<NaturalResource> passedOver = null)
    {
        return FindNearestEntity<NaturalResource>(Info.radius, _resource => IsTarget(_resource) && (passedOver == null || !passedOver.Contains(_resource)));
    }

    public override bool OnIdleUnit(Unit unit)
    {
        if (unit is ResourceCollectorUnit collector && collector.GetCarryingNaturalResourceTypeId() != NaturalResourceID._NONE)
        {
            NaturalResourceID carried = collector.GetCarryingNaturalResourceTypeId();
            collector.ToggleCarryRawMaterial(NaturalResourceID._NONE, false);
            NaturalResourceInfo resourceInfo = Game.instance.codex.GetNaturalResourceInfo(carried);
            BuildingProductionResourceCollectorDataMineableNaturalResourceInfo mineable = GetMineableInfo(carried);
            if (resourceInfo != null)
                ProduceItem(resourceInfo.outputItemTypeId, mineable != null ? mineable.harvestAmount : 1, unit);
            OnCompleteBuildingProcessing();
        }
        return base.OnIdleUnit(unit);
    }

    public override BuildingIdleWorkerReason GetReasonForIdleWorker()
    {
        BuildingIdleWorkerReason reason = base.GetReasonForIdleWorker();
        if (reason.reasonType == BuildingIdleWorkerReason.ReasonType.None && FindResource() == null)
            return new BuildingIdleWorkerReason(BuildingIdleWorkerReason.ReasonType.NoNaturalResources);
        return reason;
    }

    protected override void SendUnitToWork(Unit unit)
    {
        // The nearest resource the worker can walk to: a few out of reach (walled in by their
        // patch, say) are passed over for the next nearest.
        HashSet<NaturalResource> outOfReach = new HashSet<NaturalResource>();
        NaturalResource resource = null;
        List<FloorTileLayer> route = new List<FloorTileLayer>();
        while (route.Count == 0 && outOfReach.Count < MAX_TARGET_TRIES)
        {
            resource = FindResource(outOfReach);
            if (resource == null)
                break;
            FloorTileLayerPathfinder.CalculateFloorTileLayerRoute(route, unit.locomotorData.currentLayer, resource.occupierData.mainBaseLayer, 25000);
            outOfReach.Add(resource);
        }
        if (route.Count == 0)
        {
            // Out of reach: the worker looks again a little later, not on every tick.
            unit.timestampData.MarkNextTimestamp(TimestampAction.UNIT_RETURN_TO_IDLE, 2f);
            return;
        }
        targetNaturalResource = resource;
        RecordProductionStart();
        unit.HeadToWork(route);
    }

    protected override float GetProcessTime(Unit unit = null)
    {
        BuildingProductionResourceCollectorDataMineableNaturalResourceInfo mineable = targetNaturalResource != null ? GetMineableInfo(targetNaturalResource.typeId) : null;
        return (mineable != null ? mineable.processTime : 0f) + Info.additionalTime;
    }

    public override bool OnWorkerUnitReachWork(Unit unit)
    {
        if (targetNaturalResource == null || targetNaturalResource.isDestroyed)
        {
            targetNaturalResource = null;
            unit.ReturnToIdle(Unit.State.WORKER_FROM_PROCESSING);
            return true;
        }
        unit.StartWorkerProcessing(GetProcessTime(unit));
        return true;
    }

    public override void OnCompleteWorkerProcessing(Unit unit)
    {
        building.fuelConsumptionData?.Burn(GetProcessTime(unit));
        if (targetNaturalResource != null && !targetNaturalResource.isDestroyed)
        {
            NaturalResourceID resourceTypeId = targetNaturalResource.typeId;
            if (targetNaturalResource.Harvest(Info.removeAmount) > 0)
                (unit as ResourceCollectorUnit)?.ToggleCarryRawMaterial(resourceTypeId, true);
        }
        targetNaturalResource = null;
        unit.ReturnToIdle(Unit.State.WORKER_FROM_PROCESSING);
    }

    protected override void CancelProduction()
    {
        targetNaturalResource = null;
        base.CancelProduction();
    }

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);
        targetNaturalResource = ppTargetUId > -1 ? Game.instance.GetEntityByUId<NaturalResource>(ppTargetUId) : null;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(targetNaturalResource != null ? targetNaturalResource.uid : -1, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppTargetUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
