/*
 * The production of a building, run through its worker units. An idle worker is sent to work
 * when production is enabled, the required input items are stored here and the outgoing storage
 * has room; processing then consumes the inputs, takes the info's process time, and on completion
 * creates one stack group of output items in the building's storage, ready to be exported.
 * Subclasses (fishing hut, forestry, ...) replace the steps they do differently: where the worker
 * goes (SendUnitToWork), what happens on arrival (OnWorkerUnitReachWork) and on completion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingProductionData : EntityDataComponent
{
    public enum State
    {
        IDLE = 0,
        PROCESSING = 1,
    }

    public State state;
    public bool isEnabled = true;
    public bool isClearanceModeEnabled;
    public int productionBalance = -1;
    public NaturalResourceID targetNaturalResourceTypeId = NaturalResourceID._NONE;
    public Dictionary<ItemID, float> optimalItemProductionRates = new Dictionary<ItemID, float>();
    public Dictionary<Item.Category, float> optimalItemCategoryProductionRates = new Dictionary<Item.Category, float>();
    public int productionStartCount;
    public Dictionary<ItemID, int> producedItemCounts = new Dictionary<ItemID, int>();
    int nextStackGroupIndex;

    public event Action<bool> onProductionStateUpdated;
    public event Action<NaturalResourceID> onTargetNaturalResourceChanged;

    public Building building { get { return entity as Building; } }

    public BuildingProductionData()
    {
        typeId = TypeID.Building_Production;
    }

    public virtual BuildingProductionDataInfo GetInfo()
    {
        return building.GetInfo().GetAgeCompInfo<BuildingProductionDataInfo>(building.age);
    }

    public virtual BuildingProductionDataInfo GetUpgradeInfo()
    {
        return building.GetInfo().GetAgeCompInfo<BuildingProductionDataInfo>(building.age.ToNextAge());
    }

    public override void OnCreation(Entity entity)
    {
        base.OnCreation(entity);
        BuildingProductionDataInfo info = GetInfo();
        if (productionBalance < 0)
            productionBalance = info != null ? info.defaultProductionBalance : 50;
        UpdateProductionRates();
    }

    #region SETTINGS

    /// <summary>
    /// False when production already was in that state.
    /// </summary>
    public bool UpdateEnabled(bool isEnabled)
    {
        if (this.isEnabled == isEnabled)
            return false;
        this.isEnabled = isEnabled;
        onProductionStateUpdated?.Invoke(isEnabled);
        if (isEnabled)
        {
            DemandInputs();
            building.CheckForIdleWorkerUnits();
        }
        else
            CancelProduction();
        return true;
    }

    public void UpdateClearanceEnabled(bool isEnabled)
    {
        isClearanceModeEnabled = isEnabled;
    }

    /// <summary>
    /// False when the balance (clamped to 0..100) is unchanged.
    /// </summary>
    public bool UpdateProductionBalance(int balance)
    {
        balance = Mathf.Clamp(balance, 0, 100);
        if (productionBalance == balance)
            return false;
        productionBalance = balance;
        return true;
    }

    /// <summary>
    /// Chooses which natural resource a collector or mine works; false when it cannot work it.
    /// </summary>
    public virtual bool SetTargetNaturalResourceType(NaturalResourceID naturalResourceTypeId)
    {
        targetNaturalResourceTypeId = naturalResourceTypeId;
        onTargetNaturalResourceChanged?.Invoke(naturalResourceTypeId);
        building.CheckForIdleWorkerUnits();
        return true;
    }

    /// <summary>
    /// Enable/disable commands prepared but not yet processed (the UI shows their state).
    /// </summary>
    public List<ChangeBuildingProductionStateUserCommand> preparedStateCommands = new List<ChangeBuildingProductionStateUserCommand>();

    public void AddPreparedChangePrioritisationCommand(ChangeBuildingProductionStateUserCommand command)
    {
        preparedStateCommands.Add(command);
    }

    public void RemovePreparedChangePrioritisationCommand(ChangeBuildingProductionStateUserCommand command)
    {
        preparedStateCommands.Remove(command);
    }

    /// <summary>Fills the list with the item types this building produces.</summary>
    public void GetItemTypesProduced(List<ItemID> list)
    {
        BuildingProductionDataInfo info = GetInfo();
        if (info != null)
        {
            list.AddRange(info.GetItemTypesProduced());
        }
    }

    /// <summary>
    /// Items per minute at full speed: each produced stack over the process time, and each input
    /// requirement likewise (stored as negative rates for inputs).
    /// </summary>
    public void UpdateProductionRates()
    {
        optimalItemProductionRates.Clear();
        optimalItemCategoryProductionRates.Clear();
        BuildingProductionDataInfo info = GetInfo();
        if (info == null)
            return;
        float perMinute = 60f / Mathf.Max(0.01f, GetProcessTime());
        int groupCount = Mathf.Max(1, info.itemStackGroupsProduced.Count);
        foreach (ItemStackGroup group in info.itemStackGroupsProduced)
        {
            foreach (ItemStack stack in group.stacks)
            {
                optimalItemProductionRates.TryGetValue(stack.itemTypeId, out float rate);
                optimalItemProductionRates[stack.itemTypeId] = rate + stack.quantity * perMinute / groupCount;
            }
        }
        foreach (BuildingProductionRequirement requirement in info.itemRequirements)
        {
            if (requirement.itemTypeId != ItemID._NONE)
            {
                optimalItemProductionRates.TryGetValue(requirement.itemTypeId, out float rate);
                optimalItemProductionRates[requirement.itemTypeId] = rate - requirement.amount * perMinute;
            }
            else
            {
                optimalItemCategoryProductionRates.TryGetValue(requirement.itemCategory, out float rate);
                optimalItemCategoryProductionRates[requirement.itemCategory] = rate - requirement.amount * perMinute;
            }
        }
    }

    #endregion

    #region WORKER STEPS

    /// <summary>
    /// An idle worker asks for work; returns true when it was sent.
    /// </summary>
    public virtual bool OnIdleUnit(Unit unit)
    {
        if (!isEnabled || building.IsUnderConstruction() || building.IsUnderDeconstruction())
            return false;
        if (unit.typeId == UnitID.UTILITY)
            return OnIdleUtilityUnit(unit);
        if (!TryWorkerUnitHeadToProduction(unit))
            return false;
        SendUnitToWork(unit);
        return true;
    }

    /// <summary>
    /// A utility unit takes an input or fuel delivered to the incoming storage into the production
    /// incoming storage; with nothing to take, the inputs are demanded again.
    /// </summary>
    bool OnIdleUtilityUnit(Unit unit)
    {
        BuildingProductionDataInfo info = GetInfo();
        BuildingStorageData from = building.incomingStorageData, to = building.productionIncomingStorageData;
        if (info == null || from == null || to == null)
            return false;
        List<Item> items = new List<Item>();
        from.GetUnassignedItems(items);
        foreach (Item item in items)
        {
            BuildingProductionRequirement requirement = info.itemRequirements.Find(r => IsInput(r, item));
            bool isWanted = requirement != null ? CountInputs(to, requirement, true) < requirement.amount * INPUT_RUNS_KEPT : building.fuelConsumptionData != null && building.fuelConsumptionData.IsFuelWanted(item);
            if (isWanted && to.AllocateItem(item) != null)
            {
                unit.FetchItem(item);
                unit.SetSleeping(false);
                return true;
            }
        }
        DemandInputs();
        return false;
    }

    /// <summary>
    /// Readies a worker's trip (a forester's sapling and route, a blessing's target); true when the
    /// worker may be sent (SendUnitToWork).
    /// </summary>
    protected virtual bool TryWorkerUnitHeadToProduction(Unit unit)
    {
        return GetReasonForIdleWorker().reasonType == BuildingIdleWorkerReason.ReasonType.None;
    }

    /// <summary>
    /// The default work place is inside the building: inputs are taken at once and the worker goes
    /// straight into processing.
    /// </summary>
    protected virtual void SendUnitToWork(Unit unit)
    {
        ConsumeInputs();
        DemandInputs();
        RecordProductionStart();
        unit.StartWorkerProcessing(GetProcessTime(unit));
        SetState(State.PROCESSING);
    }

    /// <summary>
    /// The worker reached its work place out of the building (a forester's planting spot, a
    /// priest's target) and works there.
    /// </summary>
    public virtual bool OnWorkerUnitReachWork(Unit unit)
    {
        unit.StartWorkerProcessing(GetProcessTime(unit));
        return true;
    }

    /// <summary>
    /// The worker finished stepping into its work spot.
    /// </summary>
    public virtual void OnWorkerEnterProcessing(Unit unit)
    {
        unit.StartWorkerProcessing(GetProcessTime(unit));
        SetState(State.PROCESSING);
    }

    public virtual void OnCompleteWorkerProcessing(Unit unit)
    {
        building.fuelConsumptionData?.Burn(GetProcessTime(unit));
        ProduceOutputs(unit);
        OnCompleteBuildingProcessing();
        SendUnitHome(unit);
    }

    public virtual void OnWorkerReturnFromProcessing(Unit unit)
    {
        SetState(State.IDLE);
        unit.ReturnToIdle(Unit.State.WORKER_FROM_PROCESSING);
    }

    protected virtual void SendUnitHome(Unit unit)
    {
        SetState(State.IDLE);
        unit.ReturnToIdle(Unit.State.WORKER_FROM_PROCESSING);
    }

    /// <summary>
    /// Process time from the info, shortened by the worker speed boost and any blessing.
    /// </summary>
    protected virtual float GetProcessTime(Unit unit = null)
    {
        BuildingProductionDataInfo info = GetInfo();
        if (info == null)
            return 1f;
        float time = (info.processTime + info.additionalTime) / Mathf.Max(0.01f, info.workerProductionSpeedBoostFactor) * (1f - Mathf.Clamp01(building.blessingBoost));
        BuildingProximityBoostTargetData proximity = building.GetDataComponent<BuildingProximityBoostTargetData>(EntityDataComponent.TypeID.Building_Proximity_Boost_Target);
        if (proximity != null)
            time /= 1f + proximity.boost;
        return info.minProcessTime > 0f ? Mathf.Max(info.minProcessTime, time) : time;
    }

    void SetState(State newState)
    {
        if (state == newState)
            return;
        state = newState;
        BuildingProductionDataInfo info = GetInfo();
        if (info != null && info.activeDirtyType != EntityDirtyType.NONE)
        {
            if (newState == State.PROCESSING)
                building.SetDirty(info.activeDirtyType);
            else
                building.UnsetDirty(info.activeDirtyType);
        }
    }

    #endregion

    #region ITEMS

    /// <summary>
    /// None when a worker could start now, else what is missing.
    /// </summary>
    public virtual BuildingIdleWorkerReason GetReasonForIdleWorker()
    {
        if (!isEnabled)
            return new BuildingIdleWorkerReason(BuildingIdleWorkerReason.ReasonType.ProductionDisabled);
        BuildingProductionDataInfo info = GetInfo();
        if (info == null)
            return new BuildingIdleWorkerReason(BuildingIdleWorkerReason.ReasonType.ProductionDisabled);
        foreach (BuildingProductionRequirement requirement in info.itemRequirements)
        {
            if (requirement.itemTypeId == ItemID._NONE && requirement.itemCategory == default(Item.Category))
                continue;
            if (building.productionIncomingStorageData == null || CountStoredInputs(requirement) < requirement.amount)
                return new BuildingIdleWorkerReason(BuildingIdleWorkerReason.ReasonType.NoInputItems);
        }
        if (building.fuelConsumptionData != null && !building.fuelConsumptionData.HasFuel())
        {
            building.fuelConsumptionData.DemandFuel();
            return new BuildingIdleWorkerReason(BuildingIdleWorkerReason.ReasonType.NoInputItems);
        }
        if (info.itemStackGroupsProduced.Count > 0 && building.outgoingStorageData != null && !building.outgoingStorageData.HasRoom(info.itemStackGroupsProduced[nextStackGroupIndex % info.itemStackGroupsProduced.Count]))
            return new BuildingIdleWorkerReason(BuildingIdleWorkerReason.ReasonType.NoOutputRoom);
        return new BuildingIdleWorkerReason();
    }

    int CountStoredInputs(BuildingProductionRequirement requirement)
    {
        return CountInputs(building.productionIncomingStorageData, requirement, false);
    }

    /// <summary>
    /// Runs' worth of inputs kept stored, on their way or demanded.
    /// </summary>
    const int INPUT_RUNS_KEPT = 2;

    static bool IsItemRequirement(BuildingProductionRequirement requirement)
    {
        return requirement.itemTypeId != ItemID._NONE || requirement.itemCategory != Item.Category._NONE;
    }

    static bool IsInput(BuildingProductionRequirement requirement, Item item)
    {
        return requirement.itemTypeId != ItemID._NONE ? item.typeId == requirement.itemTypeId : requirement.itemCategory != Item.Category._NONE && item.category == requirement.itemCategory;
    }

    /// <summary>
    /// Inputs of the requirement in the storage: stored, or also those expected there.
    /// </summary>
    static int CountInputs(BuildingStorageData storage, BuildingProductionRequirement requirement, bool isExpectedCounted)
    {
        if (storage == null)
            return 0;
        if (requirement.itemTypeId != ItemID._NONE)
            return isExpectedCounted ? storage.GetAmountOfItem(requirement.itemTypeId) : storage.GetStoredAmountOfItem(requirement.itemTypeId);
        return isExpectedCounted ? storage.GetAmountOfItem(requirement.itemCategory) : storage.GetStoredAmountOfItem(requirement.itemCategory);
    }

    int GetDemandedAmount(BuildingProductionRequirement requirement)
    {
        if (requirement.itemTypeId != ItemID._NONE)
        {
            ItemDemand demand = building.FindItemDemand(requirement.itemTypeId, ItemDemandBase.SourceType.Production);
            return demand != null ? demand.GetRemainingAmount() : 0;
        }
        return building.itemCategoryDemandDict.TryGetValue(requirement.itemCategory, out Dictionary<ItemDemandBase.SourceType, ItemCategoryDemand> byCategorySource) && byCategorySource.TryGetValue(ItemDemandBase.SourceType.Production, out ItemCategoryDemand categoryDemand) ? categoryDemand.GetRemainingAmount() : 0;
    }

    /// <summary>
    /// Tops up the demands for inputs so that INPUT_RUNS_KEPT runs' worth are held, coming or asked for.
    /// </summary>
    public void DemandInputs()
    {
        BuildingProductionDataInfo info = GetInfo();
        Player owner = building.ownerData.owner;
        if (info == null || !isEnabled || building.state != Building.State.ACTIVE || owner == null || owner == Player.noone || building.productionIncomingStorageData == null)
            return;
        foreach (BuildingProductionRequirement requirement in info.itemRequirements)
        {
            if (!IsItemRequirement(requirement))
                continue;
            int missing = requirement.amount * INPUT_RUNS_KEPT - CountInputs(building.incomingStorageData, requirement, true) - CountInputs(building.productionIncomingStorageData, requirement, false) - GetDemandedAmount(requirement);
            if (missing <= 0)
                continue;
            if (requirement.itemTypeId != ItemID._NONE)
                owner.DemandItem(building, requirement.itemTypeId, missing, ItemDemandBase.SourceType.Production, -1);
            else
                owner.DemandItemCategory(building, requirement.itemCategory, missing, ItemDemandBase.SourceType.Production);
        }
    }

    /// <summary>
    /// Asks for the workers of the building's unit positions that are not initial (those come
    /// with the building) and not utility units; the builder, still there, holds no position.
    /// </summary>
    void DemandWorkerUnits()
    {
        BuildingInfo info = building.GetInfo();
        Player owner = building.ownerData.owner;
        // The headquarters asks for its whole crew itself.
        if (info == null || building is Headquarters || owner == null || owner == Player.noone)
            return;
        for (int i = 0; i < info.unitPositions.Count; i++)
        {
            UnitPositionInfo position = info.unitPositions[i];
            if (!position.isInitial && position.unitTypeId != UnitID.UTILITY && !building.workerUnits.Exists(u => u.typeId == position.unitTypeId && u.sourceDemand != null && u.sourceDemand.buildingUnitId == i))
                owner.DemandUnit(position.unitTypeId, building, i);
        }
    }

    /// <summary>
    /// Production starts: its workers and inputs are asked for.
    /// </summary>
    void StartProduction()
    {
        DemandWorkerUnits();
        DemandInputs();
    }

    void ConsumeInputs()
    {
        BuildingProductionDataInfo info = GetInfo();
        if (info == null || building.productionIncomingStorageData == null)
            return;
        foreach (BuildingProductionRequirement requirement in info.itemRequirements)
        {
            for (int i = 0; i < requirement.amount; i++)
            {
                Item item;
                bool found = requirement.itemTypeId != ItemID._NONE
                    ? building.productionIncomingStorageData.TryFindStoredItem(requirement.itemTypeId, out item)
                    : building.productionIncomingStorageData.TryFindStoredItem(requirement.itemCategory, out item);
                if (!found)
                    break;
                building.ConsumeItem(item);
            }
        }
    }

    /// <summary>
    /// Creates the next stack group of outputs (groups take turns) in production storage and
    /// reserves them for the outgoing storage.
    /// </summary>
    protected void ProduceOutputs(Unit unit)
    {
        BuildingProductionDataInfo info = GetInfo();
        if (info == null || info.itemStackGroupsProduced.Count == 0)
            return;
        ItemStackGroup group = info.itemStackGroupsProduced[nextStackGroupIndex % info.itemStackGroupsProduced.Count];
        nextStackGroupIndex++;
        foreach (ItemStack stack in group.stacks)
            ProduceItem(stack.itemTypeId, stack.quantity, unit);
    }

    /// <summary>
    /// Makes items in the production storage, bound for the outgoing storage; a building with no
    /// production storage (a residence) makes them in the outgoing storage, where they look for a
    /// destination at once.
    /// </summary>
    protected void ProduceItem(ItemID itemTypeId, int quantity, Unit unit)
    {
        for (int i = 0; i < quantity; i++)
        {
            Item item = Game.instance.CreateItem(itemTypeId, building.ownerData.owner, building, unit);
            if (building.productionStorageData != null)
            {
                building.productionStorageData.AllocateItem(item, true);
                building.productionStorageData.AddItem(item, true);
            }
            if (building.outgoingStorageData != null)
            {
                building.outgoingStorageData.AllocateItem(item, true);
                if (building.productionStorageData == null)
                {
                    building.outgoingStorageData.AddItem(item, true);
                    item.CalculateDestination(null, building);
                }
            }
            if (building.ownerData.owner.IsMe())
                item.AddEvent(EntityEvent.Type.ItemCreation);
            if (building.buildingLifetimeStatsData != null)
                building.buildingLifetimeStatsData.RegisterItem(item);
        }
        RecordItemProductionComplete(itemTypeId, quantity);
        building.ForceUtilityIdleCheck();
    }

    /// <summary>
    /// The nearest entity of type T on the tiles within the radius of the building that matches,
    /// searched ring by ring outwards; null when none.
    /// </summary>
    protected T FindNearestEntity<T>(int radius, Predicate<T> match) where T : Entity
    {
        FloorData floorData = Game.instance.floorData;
        FloorIntVector2 centre = building.occupierData.mainBaseLayer.coord;
        for (int ring = 0; ring <= radius; ring++)
        {
            T best = null;
            int bestDistance = int.MaxValue;
            for (int x = -ring; x <= ring; x++)
            {
                for (int y = -ring; y <= ring; y++)
                {
                    if (System.Math.Max(System.Math.Abs(x), System.Math.Abs(y)) != ring || x * x + y * y > radius * radius)
                        continue;
                    FloorIntVector2 coord = centre + new FloorIntVector2(x, y);
                    if (!floorData.IsInBounds(coord))
                        continue;
                    foreach (FloorTileLayer layer in floorData.GetFloorTile(coord).layers)
                    {
                        T found = layer.occupier as T;
                        if (found == null || !match(found))
                            found = layer.environmentOccupiers.Find(e => e is T t && match(t)) as T;
                        if (found != null && x * x + y * y < bestDistance)
                        {
                            best = found;
                            bestDistance = x * x + y * y;
                        }
                    }
                }
            }
            if (best != null)
                return best;
        }
        return null;
    }

    public void RecordItemProductionComplete(ItemID itemTypeId, int quantity = 1)
    {
        producedItemCounts.TryGetValue(itemTypeId, out int count);
        producedItemCounts[itemTypeId] = count + quantity;
    }

    public void RecordProductionStart()
    {
        productionStartCount++;
        building.AddEvent(EntityEvent.Type.BuildingStartProcessing);
    }

    public void OnCompleteBuildingProcessing()
    {
        building.AddEvent(EntityEvent.Type.BuildingCompleteProcessing);
    }

    /// <summary>
    /// A tree planter changed the flora it plants; the rates depend on it.
    /// </summary>
    public void OnFloraTypeIdChanged(FloraID floraTypeId)
    {
        UpdateProductionRates();
    }

    #endregion

    #region LIFE

    public virtual void OnConstructionComplete()
    {
        StartProduction();
        building.CheckForIdleWorkerUnits();
    }

    /// <summary>
    /// A building placed finished completes at once (as trade terminals do): production starts.
    /// </summary>
    public override void OnPostCreation()
    {
        base.OnPostCreation();
        if (building.state == Building.State.ACTIVE)
            OnConstructionComplete();
    }

    public virtual void StartDeconstruction()
    {
        CancelProduction();
    }

    protected virtual void CancelProduction()
    {
        OnCancelBuildingProcessing();
        CancelProductionWorkers();
    }

    /// <summary>
    /// The building's current processing stopped before it produced anything.
    /// </summary>
    public void OnCancelBuildingProcessing()
    {
        if (state == State.PROCESSING)
            building.AddEvent(EntityEvent.Type.BuildingCancelProcessing);
        SetState(State.IDLE);
    }

    protected virtual void CancelProductionWorkers()
    {
        foreach (Unit unit in building.workerUnits.ToArray())
        {
            if (unit.state != Unit.State.IDLE)
            {
                unit.AddEvent(EntityEvent.Type.UnitCancelWorkerProcessing);
                unit.ReturnToIdle();
            }
        }
    }

    public override void OnLose()
    {
        CancelProduction();
        base.OnLose();
    }

    #endregion

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode((int)state, buffer, offset);
        offset = DataEncoder.Encode(isEnabled, buffer, offset);
        offset = DataEncoder.Encode(isClearanceModeEnabled, buffer, offset);
        offset = DataEncoder.Encode(productionBalance, buffer, offset);
        offset = DataEncoder.Encode((int)targetNaturalResourceTypeId, buffer, offset);
        offset = DataEncoder.Encode(productionStartCount, buffer, offset);
        offset = DataEncoder.Encode(nextStackGroupIndex, buffer, offset);
        offset = DataEncoder.Encode(producedItemCounts, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        int stateInt, resourceInt;
        offset = DataEncoder.Decode(out stateInt, buffer, offset);
        state = (State)stateInt;
        offset = DataEncoder.Decode(out isEnabled, buffer, offset);
        offset = DataEncoder.Decode(out isClearanceModeEnabled, buffer, offset);
        offset = DataEncoder.Decode(out productionBalance, buffer, offset);
        offset = DataEncoder.Decode(out resourceInt, buffer, offset);
        targetNaturalResourceTypeId = (NaturalResourceID)resourceInt;
        offset = DataEncoder.Decode(out productionStartCount, buffer, offset);
        offset = DataEncoder.Decode(out nextStackGroupIndex, buffer, offset);
        offset = DataEncoder.Decode(out producedItemCounts, buffer, offset);
        return base.Deserialise(buffer, offset);
    }

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);
        UpdateProductionRates();
    }
}
