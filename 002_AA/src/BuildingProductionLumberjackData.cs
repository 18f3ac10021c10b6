using System.Collections.Generic;

/// <summary>
/// A lumberjack hut's production: the worker walks to the nearest grown tree in range (of the
/// info's flora category or ids) that no other lumberjack has, fells it, and walks home carrying
/// the log; back at the hut the logs are produced.
/// </summary>
public class BuildingProductionLumberjackData : BuildingProductionData
{
    public Tree targetTree;
    int ppTargetTreeUId = -1;

    public BuildingProductionLumberjackData()
    {
        typeId = TypeID.Building_Production_Lumberjack;
    }

    public override BuildingProductionDataInfo GetInfo()
    {
        return building.GetInfo().GetAgeCompInfo<BuildingProductionLumberjackDataInfo>(building.age, TypeID.Building_Production_Lumberjack);
    }

    public override BuildingProductionDataInfo GetUpgradeInfo()
    {
        return building.GetInfo().GetAgeCompInfo<BuildingProductionLumberjackDataInfo>(building.age.ToNextAge(), TypeID.Building_Production_Lumberjack);
    }

    bool IsTarget(Tree tree)
    {
        BuildingProductionLumberjackDataInfo info = (BuildingProductionLumberjackDataInfo)GetInfo();
        if (!tree.CanChopDown() || tree.isDestroyed)
            return false;
        if (info.targetFloraIds != null && info.targetFloraIds.Count > 0)
            return info.targetFloraIds.Contains(tree.typeId);
        return info.targetFloraCategory == Flora.Category.None || tree.category == info.targetFloraCategory;
    }

    Tree FindTree()
    {
        return FindNearestEntity<Tree>(((BuildingProductionLumberjackDataInfo)GetInfo()).radius, IsTarget);
    }

    /// <summary>
    /// A worker back home with a log hands it in before looking for the next tree.
    /// </summary>
    public override bool OnIdleUnit(Unit unit)
    {
        if (unit is LumberjackUnit lumberjack && lumberjack.IsCarryingLog())
        {
            lumberjack.ToggleCarryLog(false);
            ProduceOutputs(unit);
            OnCompleteBuildingProcessing();
        }
        return base.OnIdleUnit(unit);
    }

    public override BuildingIdleWorkerReason GetReasonForIdleWorker()
    {
        BuildingIdleWorkerReason reason = base.GetReasonForIdleWorker();
        if (reason.reasonType == BuildingIdleWorkerReason.ReasonType.None && FindTree() == null)
            return new BuildingIdleWorkerReason(BuildingIdleWorkerReason.ReasonType.LumberjackNoTrees);
        return reason;
    }

    protected override void SendUnitToWork(Unit unit)
    {
        Tree tree = FindTree();
        List<FloorTileLayer> route = new List<FloorTileLayer>();
        if (tree != null)
            FloorTileLayerPathfinder.CalculateFloorTileLayerRoute(route, unit.locomotorData.currentLayer, tree.occupierData.mainBaseLayer, 25000);
        if (route.Count == 0)
        {
            // Out of reach: the worker looks again a little later, not on every tick.
            unit.timestampData.MarkNextTimestamp(TimestampAction.UNIT_RETURN_TO_IDLE, 2f);
            return;
        }
        targetTree = tree;
        tree.AssignLumberjack(unit.uid);
        RecordProductionStart();
        unit.HeadToWork(route);
    }

    public override bool OnWorkerUnitReachWork(Unit unit)
    {
        if (targetTree == null || targetTree.isDestroyed)
        {
            targetTree = null;
            unit.ReturnToIdle(Unit.State.WORKER_FROM_PROCESSING);
            return true;
        }
        unit.StartWorkerProcessing(GetProcessTime(unit));
        return true;
    }

    /// <summary>
    /// The tree is felled; the worker walks home with the log.
    /// </summary>
    public override void OnCompleteWorkerProcessing(Unit unit)
    {
        building.fuelConsumptionData?.Burn(GetProcessTime(unit));
        if (targetTree != null && !targetTree.isDestroyed)
        {
            Game.instance.DestroyFlora(targetTree);
            (unit as LumberjackUnit)?.ToggleCarryLog(true);
        }
        targetTree = null;
        unit.ReturnToIdle(Unit.State.WORKER_FROM_PROCESSING);
    }

    protected override void CancelProduction()
    {
        if (targetTree != null && !targetTree.isDestroyed)
            targetTree.UnassignLumberjack();
        targetTree = null;
        base.CancelProduction();
    }

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);
        targetTree = ppTargetTreeUId > -1 ? Game.instance.GetEntityByUId<Tree>(ppTargetTreeUId) : null;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(targetTree != null ? targetTree.uid : -1, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppTargetTreeUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
