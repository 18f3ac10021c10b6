/// <summary>
/// A mountain mine's production: the miner goes in at the mine's entrance, works for the
/// process time of the natural resource it mines (the nearest mineable one within the radius,
/// of the chosen type if set), takes removeAmount from it and comes back out with the raw
/// material, which becomes the resource's output item.
/// </summary>
public class BuildingProductionMountainMineData : BuildingProductionData
{
    /// <summary>
    /// The resource being mined. FindResource keeps it across trips while it is still a target, and
    /// GetProcessTime and OnWorkerReturnFromProcessing read its type to choose the work time and
    /// the output item.
    /// </summary>
    public NaturalResource targetNaturalResource;
    /// <summary>
    /// Uid read by Deserialise and kept until OnPostDeserialise turns it back into
    /// targetNaturalResource; -1 stands for no target.
    /// </summary>
    int ppTargetUId = -1;

    public BuildingProductionMountainMineData()
    {
        typeId = TypeID.Building_Production_Mountain_Mine;
    }

    /// <summary>
    /// Casts GetInfo on each access, so it always follows the building's current age.
    /// </summary>
    BuildingProductionMountainMineDataInfo Info { get { return (BuildingProductionMountainMineDataInfo)GetInfo(); } }

    public override BuildingProductionDataInfo GetInfo()
    {
        return building.GetInfo().GetAgeCompInfo<BuildingProductionMountainMineDataInfo>(building.age, TypeID.Building_Production_Mountain_Mine);
    }

    public override BuildingProductionDataInfo GetUpgradeInfo()
    {
        return building.GetInfo().GetAgeCompInfo<BuildingProductionMountainMineDataInfo>(building.age.ToNextAge(), TypeID.Building_Production_Mountain_Mine);
    }

    public override bool SetTargetNaturalResourceType(NaturalResourceID naturalResourceTypeId)
    {
        // _NONE always goes through to the base and clears the chosen type; any other type this
        // mine cannot mine is refused without calling the base.
        if (naturalResourceTypeId != NaturalResourceID._NONE && !Info.CanMineMineableNaturalResource(naturalResourceTypeId))
            return false;
        return base.SetTargetNaturalResourceType(naturalResourceTypeId);
    }

    bool IsTarget(NaturalResource resource)
    {
        // Destroyed or emptied resources never count, even when they are of the chosen type.
        if (resource.isDestroyed || resource.amount <= 0 || !Info.CanMineMineableNaturalResource(resource.typeId))
            return false;
        return targetNaturalResourceTypeId == NaturalResourceID._NONE || resource.typeId == targetNaturalResourceTypeId;
    }

    NaturalResource FindResource()
    {
        // The current target is kept while it still qualifies, so the miner works one resource
        // until it runs out or the chosen type changes, even if a nearer one exists.
        if (targetNaturalResource != null && !targetNaturalResource.isDestroyed && IsTarget(targetNaturalResource))
            return targetNaturalResource;
        return FindNearestEntity<NaturalResource>(Info.radius, IsTarget);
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
        // FindResource may return null; the miner still goes in, the harvest then yields nothing
        // and no item is produced on the way back.
        targetNaturalResource = FindResource();
        RecordProductionStart();
        FloorIntVector2 offset = Info.entranceTileOffset;
        // The entrance offset is mirrored for a flipped building; with no layer at that offset the
        // main base layer stands in as the entrance.
        if (building.isFlipped)
            offset.Flip();
        FloorTileLayer entrance = building.occupierData.GetAdditionalLayerByOffset(offset) ?? building.occupierData.mainBaseLayer;
        System.Collections.Generic.List<FloorTileLayer> route = new System.Collections.Generic.List<FloorTileLayer>();
        FloorTileLayerPathfinder.CalculateFloorTileLayerInternalRoute(route, unit.locomotorData.currentLayer, entrance);
        unit.SetState(Unit.State.WORKER_TO_PROCESSING);
        // An empty internal route means the miner already stands at the entrance, so it arrives at
        // once.
        if (route.Count > 0)
            unit.locomotorData.SetFloorTileLayerSequence(route, null, false);
        else
            unit.ReachDestination();
    }

    public override bool OnWorkerUnitReachWork(Unit unit)
    {
        // Only an arrival at the entrance starts the walk into the mine; arrivals in any other
        // state go to the base handling.
        if (unit.state != Unit.State.WORKER_TO_PROCESSING)
            return base.OnWorkerUnitReachWork(unit);
        unit.StartWorkerIntoProcessing(Info.intoProcessTime);
        return true;
    }

    protected override float GetProcessTime(Unit unit = null)
    {
        float time = base.GetProcessTime(unit);
        // Example: a base time of 10 with a multiplier of 1.5 gives 15, but a mineable processTime
        // of 8 overrides that and 8 is returned.
        if (targetNaturalResource != null && Info.naturalResourceTypeProcessTimeMultiplier.TryGetValue(targetNaturalResource.typeId, out float multiplier))
            time *= multiplier;
        BuildingProductionMountainMineDataMineableNaturalResourceInfo mineable = targetNaturalResource != null ? Info.GetMineableNaturalResourceInfo(targetNaturalResource.typeId) : null;
        return mineable != null && mineable.processTime > 0f ? mineable.processTime : time;
    }

    /// <summary>
    /// The resource is mined; the miner comes back out with it.
    /// </summary>
    public override void OnCompleteWorkerProcessing(Unit unit)
    {
        // Fuel burns for the full process time, whether or not anything was mined.
        building.fuelConsumptionData?.Burn(GetProcessTime(unit));
        // Harvest must report more than zero taken; on failure the target is dropped so the next
        // trip searches afresh.
        bool hasMined = targetNaturalResource != null && !targetNaturalResource.isDestroyed && targetNaturalResource.Harvest(Info.removeAmount) > 0;
        (unit as MountainMinerUnit)?.ToggleCarryRawMaterial(hasMined);
        if (!hasMined)
            targetNaturalResource = null;
        unit.StartWorkerOutOfProcessing(Info.outOfProcessTime);
    }

    public override void OnWorkerReturnFromProcessing(Unit unit)
    {
        MountainMinerUnit miner = unit as MountainMinerUnit;
        // A unit that is not a MountainMinerUnit is treated as carrying; a miner coming back
        // empty-handed produces nothing and completes no processing.
        if (miner == null || miner.IsCarryingRawMaterial())
        {
            miner?.ToggleCarryRawMaterial(false);
            NaturalResourceInfo resourceInfo = targetNaturalResource != null ? Game.instance.codex.GetNaturalResourceInfo(targetNaturalResource.typeId) : null;
            // One output item per trip, however much removeAmount took from the resource.
            if (resourceInfo != null)
                ProduceItem(resourceInfo.outputItemTypeId, 1, unit);
            OnCompleteBuildingProcessing();
        }
        base.OnWorkerReturnFromProcessing(unit);
    }

    protected override void CancelProduction()
    {
        targetNaturalResource = null;
        base.CancelProduction();
    }

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);
        // Resolved here rather than in Deserialise because the uid can only be looked up once the
        // entities have been loaded.
        targetNaturalResource = ppTargetUId > -1 ? Game.instance.GetEntityByUId<NaturalResource>(ppTargetUId) : null;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // The target uid goes before the base data, matching the order in which Deserialise reads
        // it back.
        offset = DataEncoder.Encode(targetNaturalResource != null ? targetNaturalResource.uid : -1, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppTargetUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
