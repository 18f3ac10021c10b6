using System.Collections.Generic;

/// <summary>
/// A building site's part: the costs (from its BuildingConstructionDataInfo) are demanded from the
/// owner and carried to the site's flag; builders assigned to the site take them in to its
/// construction storage and build them in one timed step per item, using each item up. When every cost is built the
/// building completes. Pausing stops new demands and new building steps. An upgrade is built the
/// same way from the next age's costs, demanded for the upgrade.
/// </summary>
public class BuildingConstructionData : EntityDataComponent, IBuildingEntityDataComponent
{
    /// <summary>
    /// The costs with how much of each has been built so far.
    /// </summary>
    public List<RunningCost> runningCosts = new List<RunningCost>();
    bool hasPlacedDemands;
    bool hasDemandedBuilder;
    /// <summary>
    /// Pause/resume commands prepared but not yet processed (the UI shows their state).
    /// </summary>
    public List<ChangeBuildingConstructionStatusUserCommand> preparedConstructionStates = new List<ChangeBuildingConstructionStatusUserCommand>();

    Building building { get { return entity as Building; } }
    BuildingConstructionDataInfo Info { get { return building.GetCompInfo<BuildingConstructionDataInfo>(typeId); } }

    public BuildingConstructionData()
    {
        typeId = TypeID.Building_Construction;
    }

    public override void OnPostCreation()
    {
        base.OnPostCreation();
        if (runningCosts.Count == 0)
            runningCosts = Cost.CreateRunningCosts(Info != null ? Info.costs : new List<Cost>());
        if (building.IsUnderConstruction() && !building.isConstructionPaused)
            StartConstruction();
    }

    void StartConstruction()
    {
        if (!hasPlacedDemands)
        {
            hasPlacedDemands = true;
            List<Cost> missing = new List<Cost>();
            foreach (RunningCost runningCost in runningCosts)
            {
                if (!runningCost.IsComplete())
                    missing.Add(new Cost { type = runningCost.cost.type, itemTypeId = runningCost.cost.itemTypeId, quantity = runningCost.amountNeeded });
            }
            Cost.DemandCosts(building, missing, building.isUpgrading ? ItemDemandBase.SourceType.Upgrade : ItemDemandBase.SourceType.Construction);
        }
        if (!hasDemandedBuilder && !HasBuilder())
        {
            hasDemandedBuilder = true;
            building.ownerData.owner.DemandUnit(UnitID.BUILDER, building, 0);
        }
        building.CheckForIdleWorkerUnits();
    }

    /// <summary>
    /// Under construction, or upgrading and not paused.
    /// </summary>
    bool IsBuilding()
    {
        return building.IsUnderConstruction() || (building.isUpgrading && !building.isUpgradePaused);
    }

    /// <summary>
    /// The upgrade starts: the next age's costs are demanded and a builder called.
    /// </summary>
    public void StartUpgrade(List<Cost> costs)
    {
        runningCosts = Cost.CreateRunningCosts(costs);
        hasPlacedDemands = hasDemandedBuilder = false;
        StartConstruction();
    }

    /// <summary>
    /// The upgrade is called off: its demands are withdrawn and its builders leave; items already
    /// sent for it still arrive and serve a later upgrade.
    /// </summary>
    public void CancelUpgrade()
    {
        foreach (RunningCost runningCost in runningCosts)
        {
            building.FindItemDemand(runningCost.cost.itemTypeId, ItemDemandBase.SourceType.Upgrade)?.Complete();
        }
        runningCosts.Clear();
        OnConstructionComplete();
    }

    bool HasBuilder()
    {
        foreach (Unit unit in building.workerUnits)
        {
            if (unit.typeId == UnitID.BUILDER)
                return true;
        }
        return false;
    }

    public void PauseConstruction()
    {
        building.isConstructionPaused = true;
        building.AddEvent(EntityEvent.Type.StateChange);
    }

    public void ResumeConstruction()
    {
        building.isConstructionPaused = false;
        building.AddEvent(EntityEvent.Type.StateChange);
        if (building.IsUnderConstruction())
            StartConstruction();
    }

    public void AddPreparedConstructionState(ChangeBuildingConstructionStatusUserCommand command)
    {
        preparedConstructionStates.Add(command);
    }

    public void RemovePreparedConstructionState(ChangeBuildingConstructionStatusUserCommand command)
    {
        preparedConstructionStates.Remove(command);
    }

    /// <summary>
    /// Share of the costs built, 1 once the building stands.
    /// </summary>
    public float GetProgress()
    {
        if (!building.IsUnderConstruction())
            return 1f;
        int total = 0, built = 0;
        foreach (RunningCost runningCost in runningCosts)
        {
            total += runningCost.cost.quantity;
            built += System.Math.Min(runningCost.currentAmount, runningCost.cost.quantity);
        }
        return total > 0 ? (float)built / total : 0f;
    }

    bool IsComplete()
    {
        foreach (RunningCost runningCost in runningCosts)
        {
            if (!runningCost.IsComplete())
                return false;
        }
        return true;
    }

    /// <summary>
    /// A delivered item that some unbuilt cost still needs, or null.
    /// </summary>
    Item FindBuildableItem()
    {
        foreach (BuildingStorageData storage in new[] { building.constructionIncomingStorageData, building.constructionStorageData })
        {
            if (storage == null)
                continue;
            foreach (RunningCost runningCost in runningCosts)
            {
                if (!runningCost.IsComplete() && storage.TryFindStoredItem(runningCost.cost.itemTypeId, out Item item))
                    return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Seconds a builder takes for one item: the info's build time spread over all cost items.
    /// </summary>
    float GetStepTime()
    {
        int total = 0;
        foreach (RunningCost runningCost in runningCosts)
            total += runningCost.cost.quantity;
        return (Info != null ? Info.time : 0f) / System.Math.Max(1, total);
    }

    #region IBuildingEntityDataComponent

    public bool OnIdleWorkerUnit(Unit unit)
    {
        if (!IsBuilding() || building.isConstructionPaused || unit.typeId != UnitID.BUILDER)
            return false;
        if (IsComplete() || FindBuildableItem() != null)
        {
            unit.HeadToWork();
            return true;
        }
        // A site has no utility units: its builder takes the delivered costs in from the flag.
        return building.DoBaseUtilityUnitChecks(unit);
    }

    public void OnWorkerUnitReachWork(Unit unit)
    {
        if (!IsBuilding() || unit.typeId != UnitID.BUILDER)
            return;
        if (IsComplete() || FindBuildableItem() != null)
            unit.StartConstructionProcessing(GetStepTime());
        else
            unit.ReturnToIdle();
    }

    public void OnCompleteWorkerProcessing(Unit unit)
    {
        if (!IsBuilding())
            return;
        Item item = FindBuildableItem();
        if (item != null)
        {
            foreach (RunningCost runningCost in runningCosts)
            {
                if (!runningCost.IsComplete() && runningCost.cost.itemTypeId == item.typeId)
                {
                    runningCost.currentAmount++;
                    break;
                }
            }
            building.ConsumeItem(item);
        }
        building.AddEvent(EntityEvent.Type.StateChange);
        if (IsComplete() && building.isUpgrading)
        {
            OnConstructionComplete();
            building.CompleteUpgrade();
        }
        else if (IsComplete())
            building.OnConstructionComplete();
        else
            unit.ReturnToIdle(Unit.State.WORKER_FROM_PROCESSING);
    }

    /// <summary>
    /// The builders' work is done: they leave the building.
    /// </summary>
    public void OnConstructionComplete()
    {
        foreach (Unit unit in building.workerUnits.ToArray())
        {
            if (unit.typeId == UnitID.BUILDER)
            {
                building.UnassignUnit(unit);
                Game.instance.DestroyUnit(unit);
            }
        }
    }

    public void OnDestructionStart()
    {
    }

    public void OnDestructionComplete()
    {
    }

    public void OnCaptured()
    {
    }

    public void OnCancelConstruction()
    {
        hasPlacedDemands = false;
    }

    public bool OnIdleUtilityUnit(Unit unit)
    {
        return false;
    }

    public void CustomUpdate()
    {
    }

    #endregion

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeList(runningCosts, buffer, offset);
        offset = DataEncoder.Encode(hasPlacedDemands, buffer, offset);
        offset = DataEncoder.Encode(hasDemandedBuilder, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.DecodeList(out runningCosts, buffer, offset);
        offset = DataEncoder.Decode(out hasPlacedDemands, buffer, offset);
        offset = DataEncoder.Decode(out hasDemandedBuilder, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
