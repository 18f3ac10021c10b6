/*
 * One dock of a boatyard. Building a boat runs through timed stages: the gate opens
 * (INITIALISING_CONSTRUCTION_1/2), the hull is laid down and its build costs are demanded
 * (UNDER_CONSTRUCTION: the yard's worker works each delivered item into it), then the boat is
 * finished and floated out in three timed steps (FINALISING_CONSTRUCTION, finaliseStage 1-3). An
 * auto-build dock starts the next boat of the same type when one is done. The boatyard ticks its
 * docks through BuildingBoatyardDocksData.CustomUpdate.
 */
using System.Collections.Generic;

public class BoatYardDock : ISerialisable
{
    /// <summary>
    /// Only CLOSED counts as idle (see IsWorking). The state is saved as its int value, so these
    /// numbers must stay fixed for saves to read back correctly.
    /// </summary>
    public enum State
    {
        CLOSED = 0,
        INITIALISING_CONSTRUCTION_1 = 1,
        INITIALISING_CONSTRUCTION_2 = 2,
        UNDER_CONSTRUCTION = 3,
        FINALISING_CONSTRUCTION = 4,
    }

    /// <summary>
    /// Used by SetStage to turn the dock info's stage lengths, given in seconds, into game ticks.
    /// </summary>
    public const int TICKS_PER_SECOND = 60;

    public Building parentBuilding { get; private set; }
    public int dockIndex { get; private set; }
    public State state { get; private set; }
    /// <summary>
    /// Which finalising step is running (1-3). It is 0 in every other state.
    /// </summary>
    public int finaliseStage { get; private set; }
    /// <summary>
    /// Kept after launch so an auto-build dock can start the same type again.
    /// </summary>
    public BoatID boatTypeId;
    public bool isAutoBuild;
    public Boat boat { get; private set; }
    /// <summary>
    /// Filled from the boat's build costs when the hull is laid down, and cleared on launch or
    /// cancel.
    /// </summary>
    public List<RunningCost> runningCosts = new List<RunningCost>();
    /// <summary>
    /// The hull is created on the layer at index 0.
    /// </summary>
    public List<FloorTileLayer> dockLayers = new List<FloorTileLayer>();

    /// <summary>
    /// These ticks bound the current timed stage; CustomUpdate moves on once gameTick reaches
    /// stageEndTick.
    /// </summary>
    int stageStartTick;
    int stageEndTick;
    /// <summary>
    /// Boat uid read from a save, which OnPostDeserialise turns back into boat. -1 means no boat.
    /// </summary>
    int ppBoatUId = -1;

    /// <summary>
    /// Returns null when the building has no docks info or no entry for this dock's index.
    /// </summary>
    public BoatYardDockDataInfo GetInfo()
    {
        BuildingBoatyardDocksDataInfo docksInfo = parentBuilding.GetInfo().GetCompInfo<BuildingBoatyardDocksDataInfo>(EntityDataComponent.TypeID.Building_Boatyard_Docks);
        return docksInfo != null && dockIndex < docksInfo.dockInfos.Count ? docksInfo.dockInfos[dockIndex] : null;
    }

    public void OnCreation(Building parentBuilding, int dockIndex)
    {
        this.parentBuilding = parentBuilding;
        this.dockIndex = dockIndex;
        state = State.CLOSED;
        RefreshDockLayers();
    }

    /// <summary>
    /// Called after Deserialise. The parent and index are not saved, so the caller supplies them
    /// again, and the boat is looked up by its saved uid.
    /// </summary>
    public void OnPostDeserialise(Building parentBuilding, int dockIndex)
    {
        this.parentBuilding = parentBuilding;
        this.dockIndex = dockIndex;
        boat = Game.instance.GetEntityByUId<Boat>(ppBoatUId);
        RefreshDockLayers();
    }

    /// <summary>
    /// The water layers of the dock's cells, turned with the building.
    /// </summary>
    void RefreshDockLayers()
    {
        dockLayers.Clear();
        BoatYardDockDataInfo info = GetInfo();
        if (info == null || info.dockOffsets == null)
            return;
        foreach (FloorIntVector2 offset in info.dockOffsets)
        {
            // The offset is flipped before it is rotated, then added to the building's main base
            // coord. A cell's top water layer is preferred, with its land layer as fallback, and
            // cells with neither are skipped.
            FloorIntVector2 local = parentBuilding.isFlipped ? FloorIntVector2.Flip(offset) : offset;
            FloorIntVector2 coord = parentBuilding.occupierData.mainBaseCoord + FloorIntVector2.Rotate(local, parentBuilding.occupierData.rotation);
            FloorTileLayer layer = Game.instance.floorData.GetTopWaterLayer(coord) ?? Game.instance.floorData.GetLandLayer(coord);
            if (layer != null)
                dockLayers.Add(layer);
        }
    }

    public void OnDestroy()
    {
        // Only a boat still in the UNDER_CONSTRUCTION state is destroyed with the dock; the
        // reference is dropped either way.
        if (boat != null && !boat.isDestroyed && boat.state == Boat.State.UNDER_CONSTRUCTION)
            Game.instance.DestroyBoat(boat);
        boat = null;
    }

    public bool IsWorking()
    {
        return state != State.CLOSED;
    }

    #region CONSTRUCTION

    public bool StartConstruction(BoatID boatTypeId, bool isAutoBuild)
    {
        // Refused while the dock is busy, while the boatyard itself is still being built, or when
        // no dock cell has a layer for the hull.
        if (state != State.CLOSED || parentBuilding.IsUnderConstruction() || dockLayers.Count == 0)
            return false;
        this.boatTypeId = boatTypeId;
        this.isAutoBuild = isAutoBuild;
        // Paired with Close, which removes the building again only when no dock is working.
        Game.instance.CustomAddDirtyEntity(parentBuilding);
        SetStage(State.INITIALISING_CONSTRUCTION_1, 0, GetInfo().initialise1Length);
        DemandBoatBuilder();
        return true;
    }

    /// <summary>
    /// The yard's boat builder is asked for once, when it first has a boat to build.
    /// </summary>
    void DemandBoatBuilder()
    {
        Player owner = parentBuilding.ownerData.owner;
        // No demand is made when the building has no boat builder slot, a boat builder already
        // works here, or one is already demanded for this building. This keeps repeated starts and
        // auto-builds from stacking demands.
        int index = parentBuilding.GetInfo().unitPositions.FindIndex(position => position.unitTypeId == UnitID.BOAT_BUILDER);
        if (index < 0 || parentBuilding.workerUnits.Exists(unit => unit.typeId == UnitID.BOAT_BUILDER)
            || owner.unitDemands.Exists(demand => demand.sourcingEntity == parentBuilding && demand.unitTypeId == UnitID.BOAT_BUILDER))
            return;
        owner.DemandUnit(UnitID.BOAT_BUILDER, parentBuilding, index);
    }

    public bool CancelConstruction()
    {
        if (state == State.CLOSED)
            return false;
        // Unlike OnDestroy, cancelling destroys the boat at any stage. Auto-build is switched off
        // so the dock stays closed.
        if (boat != null && !boat.isDestroyed)
            Game.instance.DestroyBoat(boat);
        boat = null;
        WithdrawDemands();
        runningCosts.Clear();
        isAutoBuild = false;
        parentBuilding.boatyardDocksData.OnCancelConstruction();
        Close();
        return true;
    }

    void WithdrawDemands()
    {
        // Completes every Boat_Construction demand the building holds, across all item types.
        List<ItemDemand> demands = new List<ItemDemand>();
        foreach (Dictionary<ItemDemandBase.SourceType, ItemDemand> bySource in parentBuilding.itemTypeDemandDict.Values)
        {
            ItemDemand itemDemand;
            if (bySource.TryGetValue(ItemDemandBase.SourceType.Boat_Construction, out itemDemand))
                demands.Add(itemDemand);
        }
        foreach (ItemDemand itemDemand in demands)
            itemDemand.Complete();
    }

    void Close()
    {
        state = State.CLOSED;
        finaliseStage = 0;
        OnStateChanged();
        // This check runs after this dock is already CLOSED, so only other docks can keep the
        // building registered.
        if (!parentBuilding.boatyardDocksData.docks.Exists(dock => dock.IsWorking()))
            Game.instance.CustomRemoveDirtyEntity(parentBuilding);
    }

    void SetStage(State newState, int newFinaliseStage, float seconds)
    {
        state = newState;
        finaliseStage = newFinaliseStage;
        stageStartTick = Game.instance.gameTick;
        // For example, 2.5 s gives 150 ticks and 0.001 s rounds up to 1 tick. 0 s is raised to 1,
        // so every stage lasts at least one tick and ends after it starts.
        stageEndTick = stageStartTick + UnityEngine.Mathf.Max(1, UnityEngine.Mathf.CeilToInt(seconds * TICKS_PER_SECOND));
        OnStateChanged();
    }

    void OnStateChanged()
    {
        parentBuilding.SetDirty(EntityDirtyType.ANIMATION);
        parentBuilding.AddEvent(EntityEvent.Type.BuildingSubAction, (int)state);
        parentBuilding.boatyardDocksData.OnDockStateChanged(this);
    }

    /// <summary>
    /// Progress through the current timed stage, from 0 to 1.
    /// </summary>
    public float GetInterimProgress()
    {
        // Equal ticks (both 0) mean no stage has been timed yet. During UNDER_CONSTRUCTION the
        // last initialising stage's ticks remain, so this returns 1. Example: start 100, end 250
        // and tick 175 give 0.5.
        if (stageEndTick <= stageStartTick)
            return 0f;
        return UnityEngine.Mathf.Clamp01((Game.instance.gameTick - stageStartTick) / (float)(stageEndTick - stageStartTick));
    }

    public void CustomUpdate()
    {
        // UNDER_CONSTRUCTION has no timer. It ends only when OnCompleteWorkerProcessing completes
        // the last cost, or at once in LayDownHull when there are no costs.
        if (state == State.CLOSED || state == State.UNDER_CONSTRUCTION || Game.instance.gameTick < stageEndTick)
            return;
        BoatYardDockDataInfo info = GetInfo();
        switch (state)
        {
            case State.INITIALISING_CONSTRUCTION_1:
                SetStage(State.INITIALISING_CONSTRUCTION_2, 0, info.initialise2Length);
                break;
            case State.INITIALISING_CONSTRUCTION_2:
                LayDownHull();
                break;
            case State.FINALISING_CONSTRUCTION:
                // Finalise steps 1 and 2 each lead to the next step; when step 3 ends, the boat is
                // launched.
                if (finaliseStage == 1)
                {
                    SetStage(State.FINALISING_CONSTRUCTION, 2, info.finalise2Length);
                }
                else if (finaliseStage == 2)
                {
                    SetStage(State.FINALISING_CONSTRUCTION, 3, info.finalise3Length);
                }
                else
                {
                    Launch();
                }
                break;
        }
    }

    void LayDownHull()
    {
        // The hull faces the dock info's rotation turned by the building's rotation.
        FloorIntVector2 direction = FloorIntVector2.Rotate(FloorIntVector2.CreateFromRotationInt(GetInfo().rotation), parentBuilding.occupierData.rotation);
        boat = Game.instance.CreateBoat(boatTypeId, dockLayers[0], direction, parentBuilding.ownerData.owner, Boat.State.UNDER_CONSTRUCTION);
        boat.OnStartConstruction(this);
        List<Cost> costs = boat.GetInfo().buildCosts;
        runningCosts = Cost.CreateRunningCosts(costs);
        // Set directly rather than through SetStage, so the stage ticks are not reset.
        state = State.UNDER_CONSTRUCTION;
        OnStateChanged();
        // A boat with no build costs goes straight to finalising; otherwise its items are demanded
        // for the building.
        if (runningCosts.Count == 0)
            StartFinalising();
        else
            Cost.DemandCosts(parentBuilding, costs, ItemDemandBase.SourceType.Boat_Construction);
    }

    void StartFinalising()
    {
        boat.OnCompleteConstruction();
        SetStage(State.FINALISING_CONSTRUCTION, 1, GetInfo().finalise1Length);
    }

    void Launch()
    {
        Boat launched = boat;
        // The dock is emptied and closed before the boat is finalised and before auto-build
        // restarts, because StartConstruction requires the CLOSED state.
        boat = null;
        runningCosts.Clear();
        Close();
        if (launched != null && !launched.isDestroyed)
            launched.OnFinaliseConstruction();
        // The restart can fail, for example while the building is under construction or with no
        // dock layers, and the dock then stays closed.
        if (isAutoBuild)
            StartConstruction(boatTypeId, true);
    }

    /// <summary>
    /// Whether the boat being built still lacks items of this type.
    /// </summary>
    public bool DoesNeedItem(Item item)
    {
        // Returns false outside UNDER_CONSTRUCTION and for item types whose costs are already met.
        return state == State.UNDER_CONSTRUCTION && runningCosts.Exists(runningCost => runningCost.cost.itemTypeId == item.typeId && !runningCost.IsComplete());
    }

    /// <summary>
    /// The worker works the delivered item into the boat, taking an even share of the build time.
    /// </summary>
    public void OnWorkerUnitReachWork(Unit unit)
    {
        // The total counts the full quantity of every cost, delivered or not. Example: a 10 s
        // build time with costs of 4 and 6 gives 1 s per item. A 2 s build time gives 0.2 s, which
        // is raised to 0.5 s. With no costs the divisor is 1, and missing info means 10 s.
        int total = 0;
        foreach (RunningCost runningCost in runningCosts)
            total += runningCost.cost.quantity;
        float buildTime = boat != null && boat.GetInfo() != null ? boat.GetInfo().buildTime : 10f;
        unit.StartWorkerProcessing(UnityEngine.Mathf.Max(0.5f, buildTime / UnityEngine.Mathf.Max(1, total)));
    }

    /// <summary>
    /// The item worked in is used up. Returns true when this dock took it.
    /// </summary>
    public bool OnCompleteWorkerProcessing(Unit unit)
    {
        if (state != State.UNDER_CONSTRUCTION)
            return false;
        List<Item> items = new List<Item>();
        parentBuilding.productionIncomingStorageData.GetAllStoredItems(items);
        // The first stored item that matches an incomplete cost adds one unit and is consumed;
        // completing the last cost starts finalising. When no stored item matches, it returns
        // false and leaves every cost unchanged.
        foreach (Item item in items)
        {
            RunningCost runningCost = runningCosts.Find(rc => rc.cost.itemTypeId == item.typeId && !rc.IsComplete());
            if (runningCost == null)
                continue;
            runningCost.currentAmount++;
            parentBuilding.ConsumeItem(item);
            if (!runningCosts.Exists(rc => !rc.IsComplete()))
                StartFinalising();
            return true;
        }
        return false;
    }

    #endregion

    public int Serialise(byte[] buffer, int offset)
    {
        // The field order must match Deserialise. The boat is saved by uid (-1 for none); parent,
        // dock index and dock layers are not saved and come back through OnPostDeserialise.
        offset = DataEncoder.Encode((int)state, buffer, offset);
        offset = DataEncoder.Encode(finaliseStage, buffer, offset);
        offset = DataEncoder.Encode(boatTypeId, buffer, offset);
        offset = DataEncoder.Encode(isAutoBuild, buffer, offset);
        offset = DataEncoder.Encode(boat != null ? boat.uid : -1, buffer, offset);
        offset = DataEncoder.EncodeList(runningCosts, buffer, offset);
        offset = DataEncoder.Encode(stageStartTick, buffer, offset);
        offset = DataEncoder.Encode(stageEndTick, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        int stateInt, stage;
        offset = DataEncoder.Decode(out stateInt, buffer, offset);
        offset = DataEncoder.Decode(out stage, buffer, offset);
        state = (State)stateInt;
        finaliseStage = stage;
        offset = DataEncoder.Decode(out boatTypeId, buffer, offset);
        offset = DataEncoder.Decode(out isAutoBuild, buffer, offset);
        // Only the uid is read here; OnPostDeserialise looks the boat up.
        offset = DataEncoder.Decode(out ppBoatUId, buffer, offset);
        offset = DataEncoder.DecodeList(out runningCosts, buffer, offset);
        offset = DataEncoder.Decode(out stageStartTick, buffer, offset);
        offset = DataEncoder.Decode(out stageEndTick, buffer, offset);
        return offset;
    }
}
