using System.Collections.Generic;

/// <summary>
/// A research building's part: one research project at a time. Starting one demands the tech's
/// costs and a researcher; the researcher works in steps, each using up one delivered cost item
/// (while costs remain) and fuel, and adding its share of the research time. When the time is
/// worked and every cost used, the owner gains the tech, which unlocks what it unlocks.
/// </summary>
public class BuildingTechResearchData : EntityDataComponent, IBuildingEntityDataComponent
{
    /// <summary>
    /// Work steps a project without costs is split into.
    /// </summary>
    const int STEPS_WITHOUT_COSTS = 10;

    /// <summary>
    /// Cost items of one type held or demanded at a time, so the incoming storage keeps room for fuel.
    /// </summary>
    const int MAX_HELD_COST_ITEMS = 4;

    BuildingTechResearchProject activeProject;

    Building building { get { return entity as Building; } }

    public BuildingTechResearchData()
    {
        typeId = TypeID.Building_Tech_Research;
    }

    public BuildingTechResearchProject GetActiveResearchProject()
    {
        return activeProject;
    }

    /// <summary>
    /// Starts researching the tech; false while another project runs or the tech is known.
    /// </summary>
    public bool InitiateTechResearch(TechID techId)
    {
        Player owner = building.ownerData.owner;
        if (activeProject != null || building.IsUnderConstruction() || owner.HasResearchedTech(techId))
            return false;
        activeProject = new BuildingTechResearchProject();
        activeProject.OnCreation(techId);
        DemandCosts();
        building.fuelConsumptionData?.DemandFuel();
        if (!HasResearcher())
        {
            BuildingInfo info = building.GetInfo();
            int index = info != null ? info.unitPositions.FindIndex(p => p.unitTypeId == UnitID.RESEARCHER) : -1;
            owner.DemandUnit(UnitID.RESEARCHER, building, System.Math.Max(0, index));
        }
        building.AddEvent(EntityEvent.Type.StateChange);
        building.CheckForIdleWorkerUnits();
        return true;
    }

    /// <summary>
    /// Stops the project; its open demands are withdrawn. False when none runs.
    /// </summary>
    public bool CancelTechResearch()
    {
        if (activeProject == null)
            return false;
        foreach (RunningCost runningCost in activeProject.runningCosts)
        {
            building.FindItemDemand(runningCost.cost.itemTypeId, ItemDemandBase.SourceType.Production)?.Complete();
        }
        activeProject = null;
        building.AddEvent(EntityEvent.Type.StateChange);
        return true;
    }

    /// <summary>
    /// Tops up the demand for each unpaid cost, up to MAX_HELD_COST_ITEMS held or on their way.
    /// </summary>
    void DemandCosts()
    {
        foreach (RunningCost runningCost in activeProject.runningCosts)
        {
            ItemID itemTypeId = runningCost.cost.itemTypeId;
            ItemDemand demand = building.FindItemDemand(itemTypeId, ItemDemandBase.SourceType.Production);
            int missing = System.Math.Min(runningCost.amountNeeded, MAX_HELD_COST_ITEMS) - (demand != null ? demand.GetRemainingAmount() : 0)
                - building.CountHeldItems(item => item.typeId == itemTypeId);
            if (missing > 0)
                building.ownerData.owner.DemandItem(building, itemTypeId, missing, ItemDemandBase.SourceType.Production, -1);
        }
    }

    /// <summary>
    /// A delivered item the researcher will use next: fuel the fuel data wants at work, or an unpaid cost while none of its type waits there.
    /// </summary>
    bool IsItemWanted(Item item)
    {
        if (building.fuelConsumptionData != null && building.fuelConsumptionData.IsFuelWanted(item))
            return true;
        RunningCost runningCost = activeProject.runningCosts.Find(c => c.cost.itemTypeId == item.typeId && !c.IsComplete());
        return runningCost != null && building.productionIncomingStorageData.GetAmountOfItem(item.typeId) == 0;
    }

    bool HasResearcher()
    {
        foreach (Unit unit in building.workerUnits)
        {
            if (unit.typeId == UnitID.RESEARCHER)
                return true;
        }
        return false;
    }

    BuildingStorageData GetStorage()
    {
        return building.productionIncomingStorageData ?? building.incomingStorageData;
    }

    RunningCost GetNextCost()
    {
        foreach (RunningCost runningCost in activeProject.runningCosts)
        {
            if (!runningCost.IsComplete())
                return runningCost;
        }
        return null;
    }

    bool CanWork()
    {
        if (activeProject == null || building.IsUnderConstruction())
            return false;
        if (building.fuelConsumptionData != null && !building.fuelConsumptionData.HasFuel())
            return false;
        RunningCost next = GetNextCost();
        BuildingStorageData storage = GetStorage();
        return next == null || (storage != null && storage.GetStoredAmountOfItem(next.cost.itemTypeId) > 0);
    }

    /// <summary>
    /// Seconds of one work step: the research time, shortened by the owner's research speed techs, spread over the cost items.
    /// </summary>
    float GetStepTime()
    {
        int steps = 0;
        foreach (RunningCost runningCost in activeProject.runningCosts)
            steps += runningCost.cost.quantity;
        if (steps == 0)
            steps = STEPS_WITHOUT_COSTS;
        return (float)activeProject.totalTicks / BuildingTechResearchProject.TICKS_PER_SECOND / building.ownerData.owner.GetResearchSpeedMultiplier() / steps;
    }

    #region IBuildingEntityDataComponent

    public bool OnIdleWorkerUnit(Unit unit)
    {
        if (unit.typeId != UnitID.RESEARCHER)
            return false;
        if (!CanWork())
        {
            if (activeProject != null)
                activeProject.RecordProductivityFactor(0f);
            return false;
        }
        unit.HeadToWork();
        return true;
    }

    public void OnWorkerUnitReachWork(Unit unit)
    {
        if (CanWork())
            unit.StartWorkerProcessing(GetStepTime());
        else
            unit.ReturnToIdle();
    }

    public void OnCompleteWorkerProcessing(Unit unit)
    {
        if (activeProject != null)
        {
            float seconds = GetStepTime();
            RunningCost next = GetNextCost();
            BuildingStorageData storage = GetStorage();
            if (next != null && storage != null && storage.TryFindStoredItem(next.cost.itemTypeId, out Item item))
            {
                building.ConsumeItem(item);
                next.currentAmount++;
                DemandCosts();
                building.ForceUtilityIdleCheck();
            }
            building.fuelConsumptionData?.Burn(seconds);
            activeProject.RecordProductivityFactor(1f);
            bool isTimeDone = activeProject.AddProgress(UnityEngine.Mathf.CeilToInt(seconds * BuildingTechResearchProject.TICKS_PER_SECOND));
            if (isTimeDone && GetNextCost() == null)
            {
                TechID techId = activeProject.techId;
                activeProject = null;
                building.ownerData.owner.AddResearchedTech(techId, building, false);
                building.AddEvent(EntityEvent.Type.StateChange);
            }
        }
        unit.ReturnToIdle(Unit.State.WORKER_FROM_PROCESSING);
    }

    public bool OnIdleUtilityUnit(Unit unit)
    {
        if (activeProject == null || building.incomingStorageData == null || building.productionIncomingStorageData == null || !building.productionIncomingStorageData.HasRoom())
            return false;
        List<Item> items = new List<Item>();
        building.incomingStorageData.GetUnassignedItems(items);
        foreach (Item item in items)
        {
            if (item.isDestroyed || !IsItemWanted(item))
                continue;
            building.productionIncomingStorageData.AllocateItem(item, isDestination: true);
            unit.FetchItem(item);
            unit.SetSleeping(sleep: false);
            return true;
        }
        return false;
    }

    public void OnConstructionComplete()
    {
    }

    public void OnDestructionStart()
    {
        CancelTechResearch();
    }

    public void OnDestructionComplete()
    {
    }

    public void OnCaptured()
    {
        activeProject = null;
    }

    public void OnCancelConstruction()
    {
    }

    public void CustomUpdate()
    {
    }

    #endregion

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(activeProject != null, buffer, offset);
        if (activeProject != null)
            offset = activeProject.Serialise(buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        bool hasProject;
        offset = DataEncoder.Decode(out hasProject, buffer, offset);
        activeProject = null;
        if (hasProject)
        {
            activeProject = new BuildingTechResearchProject();
            offset = activeProject.Deserialise(buffer, offset);
        }
        return base.Deserialise(buffer, offset);
    }
}
