/*
 * A bot: a worker of a building, a carrier on a road, a builder and so on. It walks with its
 * locomotor along floor layer routes, carries at most one item, and works in timed steps: heading to
 * work, into processing, processing and out of processing, each finished by a timestamp that comes
 * back through ProcessAction. Between jobs it idles with small random activities. Saved references
 * are uids resolved in OnPostDeserialise.
 */
using System.Collections.Generic;
using UnityEngine;

public class Unit : Entity
{
    public enum State
    {
        IDLE = 0,
        QUEUED,
        WORKER_ASSIGNING,
        CARRIER_ASSIGNING,
        HEADING_TO_WORK,
        WORKER_TO_PROCESSING,
        WORKER_PROCESSING,
        WORKER_FROM_PROCESSING,
        CONSTRUCTION_PROCESSING,
        DECONSTRUCTION_PROCESSING,
        FETCHING_ITEM,
        CARRYING_ITEM,
        RETURNING_TO_IDLE,
    }

    public enum SubState
    {
        _NONE = 0,
        IDLING_1,
        IDLING_2,
        WORKER_PROCESSING_FARM_SEEDING,
        WORKER_PROCESSING_FARM_HARVESTING,
        SOLDIER_LOADING,
        SOLDIER_PREPARING_FIRE,
        SOLDIER_FIRING,
        SOLDIER_HIT,
        SOLDIER_GAINING_TERRITORY,
    }

    /// <summary>
    /// How often an idle unit without an idle activity looks for work again.
    /// </summary>
    const float IDLE_RECHECK_SECONDS = 2f;

    public UnitID typeId;
    public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (UnitID)value; } }

    public State state { get; private set; }
    public SubState subState;
    public bool isSleeping { get; private set; }
    public Building workerBuilding { get; private set; }
    public Building printingBuilding { get; private set; }
    public Entity parentEntity { get; private set; }
    public LandRoute landRoute { get; private set; }
    public Item carryingItem { get; private set; }
    public Item targetItem { get; private set; }
    public UnitDemand sourceDemand;
    public UnitLifetimeStatsData lifetimeStatsData;

    /// <summary>
    /// The type id of the building component that gave the current job, -1 for none (production).
    /// </summary>
    int jobComponentTypeId = -1;
    int progressStartTick = -1;
    int progressEndTick = -1;
    int ppWorkerBuildingUId = -1, ppPrintingBuildingUId = -1, ppParentEntityUId = -1, ppLandRouteUId = -1, ppCarryingItemUId = -1, ppTargetItemUId = -1;

    #region CREATION

    public void OnCreation(Player owner, FloorTileLayer layer)
    {
        SetOwner(owner);
        CreateLocomotor(layer, FloorIntVector2.DEFAULT_ROTATION);
        CreateTimestampData();
        CreateDataComponent(new UnitLifetimeStatsData());
        base.OnCreation();
    }

    protected override void AssignDataComponent(EntityDataComponent dataComp)
    {
        base.AssignDataComponent(dataComp);
        if (dataComp.typeId == EntityDataComponent.TypeID.Unit_Lifetime_Stats)
            lifetimeStatsData = (UnitLifetimeStatsData)dataComp;
    }

    public override void OnPostDeserialise()
    {
        workerBuilding = ppWorkerBuildingUId > -1 ? Game.instance.GetEntityByUId<Building>(ppWorkerBuildingUId) : null;
        printingBuilding = ppPrintingBuildingUId > -1 ? Game.instance.GetEntityByUId<Building>(ppPrintingBuildingUId) : null;
        parentEntity = ppParentEntityUId > -1 ? Game.instance.GetEntityByUId<Entity>(ppParentEntityUId) : null;
        landRoute = ppLandRouteUId > -1 ? Game.instance.GetEntityByUId<LandRoute>(ppLandRouteUId) : null;
        carryingItem = ppCarryingItemUId > -1 ? Game.instance.GetEntityByUId<Item>(ppCarryingItemUId) : null;
        targetItem = ppTargetItemUId > -1 ? Game.instance.GetEntityByUId<Item>(ppTargetItemUId) : null;
        base.OnPostDeserialise();
    }

    protected override void OnDestroy()
    {
        if (workerBuilding != null)
            workerBuilding.UnassignUnit(this);
        if (targetItem != null)
            UnsetTargetItem();
        base.OnDestroy();
    }

    #endregion

    #region NAMES

    public string GetShortName()
    {
        return CustomEnumExt.ToName(typeId);
    }

    public override string GetName()
    {
        if (customMetaData != null && !string.IsNullOrEmpty(customMetaData.name))
            return customMetaData.name;
        return ReusableData.FormatString("{0} {1}", GetShortName(), uid);
    }

    public override string ToString()
    {
        return ReusableData.FormatString("[Unit({0}) {1} state:{2}]", uid, typeId, state);
    }

    #endregion

    #region LINKS

    public void SetWorkerBuilding(Building building)
    {
        workerBuilding = building;
    }

    public void SetPrintingBuilding(Building building)
    {
        printingBuilding = building;
    }

    public void OnPrintingCompleted()
    {
        printingBuilding = null;
        if (lifetimeStatsData != null)
            lifetimeStatsData.birthTick = Game.instance.gameTick;
    }

    public void SetParentEntity(Entity entity)
    {
        parentEntity = entity;
    }

    public void SetRoad(LandRoute road)
    {
        landRoute = road;
    }

    #endregion

    #region STATE

    public void SetState(State newState)
    {
        SetStateNoDirty(newState);
        SetDirty(EntityDirtyType.ANIMATION);
        AddEvent(EntityEvent.Type.StateChange);
    }

    public void SetStateNoDirty(State newState)
    {
        // A job that starts during an idle activity ends it, so its timer can't end the job.
        if (state == State.IDLE && newState != State.IDLE && timestampData != null)
            timestampData.RemoveNextTimestamp(TimestampAction.UNIT_RETURN_TO_IDLE);
        state = newState;
        if (newState != State.WORKER_PROCESSING && newState != State.IDLE)
            subState = SubState._NONE;
    }

    public void SetSleeping(bool sleep)
    {
        if (isSleeping == sleep)
            return;
        isSleeping = sleep;
        AddEvent(sleep ? EntityEvent.Type.UnitStartSleep : EntityEvent.Type.UnitEndSleep);
        if (workerBuilding != null)
            workerBuilding.OnWorkerSleepingStateChanged(this, sleep);
    }

    /// <summary>
    /// Share of the current timed step that has passed, 0 when none runs.
    /// </summary>
    public float GetProgress()
    {
        if (progressStartTick < 0 || progressEndTick <= progressStartTick)
            return 0f;
        return Mathf.Clamp01((float)(Game.instance.gameTick - progressStartTick) / (progressEndTick - progressStartTick));
    }

    /// <summary>
    /// The tick the current timed step (processing, idling) started, -1 when none runs.
    /// </summary>
    public int startedProcessingTick { get { return progressStartTick; } }

    public int GetTicksSinceStartOfProgress()
    {
        return progressStartTick < 0 ? 0 : Game.instance.gameTick - progressStartTick;
    }

    void StartTimedStep(State newState, float seconds, TimestampAction completeAction)
    {
        SetState(newState);
        progressStartTick = Game.instance.gameTick;
        progressEndTick = timestampData.MarkNextTimestamp(completeAction, seconds);
    }

    #endregion

    #region WORK

    /// <summary>
    /// Walks to the building's work place along the given route (or straight to its main layer).
    /// </summary>
    public void HeadToWork(List<FloorTileLayer> route = null, FloorTileLayerSubLocation endSubLocation = null)
    {
        SetSleeping(false);
        SetState(State.HEADING_TO_WORK);
        AddEvent(EntityEvent.Type.UnitHeadToWork);
        // A route of only its own layer: the unit already stands at its work place.
        if (route != null && route.Count == 1 && route[0] == locomotorData.currentLayer)
            ReachDestination();
        else if (route != null && route.Count > 0)
            locomotorData.SetFloorTileLayerSequence(new List<FloorTileLayer>(route), endSubLocation, false);
        else if (workerBuilding == null || !FindLandRouteToBuilding(workerBuilding, GetWorkerHomeSubLoc().layer))
            ReachDestination();
    }

    /// <summary>
    /// Where the unit lives in its building: its unit position's home offset (by the index it was
    /// demanded with), else the building's main layer.
    /// </summary>
    public FloorTileLayerSubLocation GetWorkerHomeSubLoc()
    {
        FloorTileLayerSubLocation subLocation = new FloorTileLayerSubLocation();
        subLocation.layer = workerBuilding.occupierData.mainBaseLayer;
        BuildingInfo info = workerBuilding.GetInfo();
        int index = sourceDemand != null ? sourceDemand.buildingUnitId : -1;
        // Builders stand at the site's builder spots instead.
        if (info != null && typeId == UnitID.BUILDER && workerBuilding.IsUnderConstruction() && info.constructionSiteWorkerSubLocs.Count > 0)
        {
            FloorIntVector2SubLocation spot = info.constructionSiteWorkerSubLocs[System.Math.Max(0, index) % info.constructionSiteWorkerSubLocs.Count];
            subLocation.layer = workerBuilding.occupierData.GetAdditionalLayerByOffset(spot.coord) ?? subLocation.layer;
            subLocation.subX = spot.subX;
            subLocation.subY = spot.subY;
        }
        else if (info != null && index >= 0 && index < info.unitPositions.Count)
        {
            FloorIntVector2SubLocation offset = info.unitPositions[index].GetHomeLayerOffset(workerBuilding.age);
            FloorTileLayer layer = workerBuilding.occupierData.GetAdditionalLayerByOffset(offset.coord);
            if (layer != null)
                subLocation.layer = layer;
            subLocation.subX = offset.subX;
            subLocation.subY = offset.subY;
        }
        return subLocation;
    }

    /// <summary>
    /// Walks over roads and paths to the given layer of a building; false when already there or
    /// no route exists.
    /// </summary>
    public bool FindLandRouteToBuilding(Building building, FloorTileLayer targetLayer)
    {
        return WalkTo(targetLayer ?? building.occupierData.mainBaseLayer);
    }

    /// <summary>
    /// A builder's step of building one delivered cost item into its site.
    /// </summary>
    public void StartConstructionProcessing(float seconds)
    {
        StartTimedStep(State.CONSTRUCTION_PROCESSING, seconds, TimestampAction.UNIT_COMPLETE_WORKER_PROCESSING);
        AddEvent(EntityEvent.Type.UnitStartWorkerProcessing);
    }

    /// <summary>
    /// The step of moving into the work spot; when it ends the building's production decides what
    /// follows (normally processing).
    /// </summary>
    public void StartWorkerIntoProcessing(float seconds)
    {
        StartTimedStep(State.WORKER_TO_PROCESSING, seconds, TimestampAction.UNIT_COMPLETE_WORKER_PROCESSING);
    }

    public virtual void StartWorkerProcessing(float processTime, SubState subState = SubState._NONE)
    {
        StartTimedStep(State.WORKER_PROCESSING, processTime, TimestampAction.UNIT_COMPLETE_WORKER_PROCESSING);
        this.subState = subState;
        AddEvent(EntityEvent.Type.UnitStartWorkerProcessing);
    }

    public void StartWorkerOutOfProcessing(float seconds)
    {
        StartTimedStep(State.WORKER_FROM_PROCESSING, seconds, TimestampAction.UNIT_COMPLETE_WORKER_PROCESSING);
    }

    /// <summary>
    /// A timed work step ended: the production of the worker's building takes the next step, or
    /// the unit idles when it has none.
    /// </summary>
    void CompleteWorkerStep()
    {
        BuildingProductionData production = workerBuilding != null ? workerBuilding.productionData : null;
        State finishedState = state;
        progressStartTick = progressEndTick = -1;
        if (finishedState == State.CONSTRUCTION_PROCESSING)
        {
            if (workerBuilding != null && workerBuilding.constructionData != null)
                workerBuilding.constructionData.OnCompleteWorkerProcessing(this);
            else
                ReturnToIdle(State.WORKER_FROM_PROCESSING);
            return;
        }
        IBuildingEntityDataComponent job = GetJobComponent();
        if (job != null)
        {
            if (finishedState == State.WORKER_PROCESSING)
                job.OnCompleteWorkerProcessing(this);
            else
                ReturnToIdle(State.WORKER_FROM_PROCESSING);
            return;
        }
        if (production == null)
        {
            List<IBuildingEntityDataComponent> comps = workerBuilding != null ? workerBuilding.GetBuildingComponents() : new List<IBuildingEntityDataComponent>();
            if (finishedState == State.WORKER_PROCESSING && comps.Count > 0)
            {
                foreach (IBuildingEntityDataComponent comp in comps)
                    comp.OnCompleteWorkerProcessing(this);
            }
            else
            {
                ReturnToIdle(State.WORKER_FROM_PROCESSING);
            }
            return;
        }
        switch (finishedState)
        {
            case State.WORKER_TO_PROCESSING:
                production.OnWorkerEnterProcessing(this);
                break;
            case State.WORKER_PROCESSING:
                AddEvent(EntityEvent.Type.UnitCompleteWorkerProcessing);
                production.OnCompleteWorkerProcessing(this);
                break;
            default:
                production.OnWorkerReturnFromProcessing(this);
                break;
        }
    }

    IBuildingEntityDataComponent GetJobComponent()
    {
        if (jobComponentTypeId < 0 || workerBuilding == null)
            return null;
        return workerBuilding.GetDataComponent<EntityDataComponent>((EntityDataComponent.TypeID)jobComponentTypeId) as IBuildingEntityDataComponent;
    }

    /// <summary>
    /// Ends the current job: after the given state's exit step the unit idles again.
    /// </summary>
    public void ReturnToIdle(State fromState = State.IDLE)
    {
        timestampData.RemoveNextTimestamp(TimestampAction.UNIT_COMPLETE_WORKER_PROCESSING);
        progressStartTick = progressEndTick = -1;
        if (fromState == State.WORKER_FROM_PROCESSING || fromState == State.WORKER_ASSIGNING || fromState == State.CARRIER_ASSIGNING)
        {
            SetState(State.RETURNING_TO_IDLE);
            // A worker away from its building walks home first (ReachDestination ends the return).
            if (workerBuilding != null && !workerBuilding.isDestroyed && FindLandRouteToBuilding(workerBuilding, GetWorkerHomeSubLoc().layer))
                return;
        }
        timestampData.MarkNextTimestamp(TimestampAction.UNIT_RETURN_TO_IDLE, 0f);
    }

    void CompleteReturnToIdle()
    {
        progressStartTick = progressEndTick = -1;
        SetState(State.IDLE);
        AddEvent(EntityEvent.Type.UnitStartIdle);
        CheckForWork();
    }

    /// <summary>
    /// An idle unit asks its building for work; with none it starts an idle activity.
    /// </summary>
    public void CheckForWork()
    {
        if (state != State.IDLE || isDestroyed)
            return;
        jobComponentTypeId = -1;
        // A unit woken during an idle activity ends it, so that the activity's end can't call it
        // back to idle in the middle of a job it takes now.
        if (subState == SubState.IDLING_1 || subState == SubState.IDLING_2)
        {
            subState = SubState._NONE;
            timestampData.RemoveNextTimestamp(TimestampAction.UNIT_RETURN_TO_IDLE);
        }
        if (typeId == UnitID.CARRIER && TryCarrierJob())
            return;
        if (workerBuilding != null && typeId == UnitID.UTILITY && workerBuilding.DoBaseUtilityUnitChecks(this))
            return;
        // A station's utility units also load and unload its docked trains.
        if (workerBuilding != null && typeId == UnitID.UTILITY && workerBuilding.trainStationData != null && !workerBuilding.IsUnderConstruction() && workerBuilding.trainStationData.OnIdleUtilityUnit(this))
            return;
        // A builder at a standing building works on its upgrade.
        if (workerBuilding != null && (workerBuilding.IsUnderConstruction() || typeId == UnitID.BUILDER))
        {
            if (workerBuilding.constructionData != null && workerBuilding.constructionData.OnIdleWorkerUnit(this))
                return;
        }
        else if (workerBuilding != null)
        {
            if (workerBuilding.productionData != null && workerBuilding.productionData.OnIdleUnit(this))
                return;
            foreach (IBuildingEntityDataComponent comp in workerBuilding.GetBuildingComponents())
            {
                jobComponentTypeId = (int)((EntityDataComponent)comp).typeId;
                if (typeId == UnitID.UTILITY ? comp.OnIdleUtilityUnit(this) : comp.OnIdleWorkerUnit(this))
                    return;
            }
            jobComponentTypeId = -1;
        }
        if (!OnDoIdleActivity())
            SetSleeping(workerBuilding != null && workerBuilding.IsIdle());
        // Without an idle activity running, the unit looks for work again a little later.
        if (!timestampData.HasActionTimestamp(TimestampAction.UNIT_RETURN_TO_IDLE) && !timestampData.HasActionTimestamp(TimestampAction.UNIT_CARRIER_RECHECK))
            timestampData.MarkNextTimestamp(TimestampAction.UNIT_CARRIER_RECHECK, IDLE_RECHECK_SECONDS);
    }

    public void ForceIdleCheck()
    {
        if (state == State.IDLE)
            CheckForWork();
    }

    public void ForceCarrierRecheck()
    {
        timestampData.MarkNextTimestamp(TimestampAction.UNIT_CARRIER_RECHECK, 0f);
    }

    /// <summary>
    /// Returns true when an idle activity may start now.
    /// </summary>
    protected virtual bool OnDoIdleActivity()
    {
        return state == State.IDLE && ownerData != null && ownerData.owner != null;
    }

    protected void StartIdleActivity(float seconds)
    {
        progressStartTick = Game.instance.gameTick;
        progressEndTick = timestampData.MarkNextTimestamp(TimestampAction.UNIT_RETURN_TO_IDLE, seconds);
        AddEvent(EntityEvent.Type.UnitStartIdle);
    }

    /// <summary>
    /// The idle activity ended; the next one comes after a random pause in the given range.
    /// </summary>
    protected virtual void OnCompleteIdleActivity(float minRndLength = -1f, float maxRndLength = -1f)
    {
        subState = SubState._NONE;
        AddEvent(EntityEvent.Type.UnitCompleteIdle);
        if (minRndLength >= 0f && maxRndLength >= minRndLength)
            timestampData.MarkNextTimestamp(TimestampAction.UNIT_CARRIER_RECHECK, ownerData.owner.GetRandomRange(minRndLength, maxRndLength, uid));
        else
            timestampData.MarkNextTimestamp(TimestampAction.UNIT_CARRIER_RECHECK, 0f);
    }

    public override bool ProcessAction(int action)
    {
        if (base.ProcessAction(action))
            return true;
        switch ((TimestampAction)action)
        {
            case TimestampAction.UNIT_COMPLETE_WORKER_PROCESSING:
                CompleteWorkerStep();
                return true;
            case TimestampAction.UNIT_RETURN_TO_IDLE:
                if (state == State.IDLE && subState != SubState._NONE)
                    OnCompleteIdleActivity();
                else
                    CompleteReturnToIdle();
                return true;
            case TimestampAction.UNIT_CARRIER_RECHECK:
                if (state == State.CARRIER_ASSIGNING && landRoute != null && !landRoute.isDestroyed)
                    FindRouteToFlag(landRoute.flag1);
                else
                    CheckForWork();
                return true;
        }
        return false;
    }

    public override void ReachDestination()
    {
        switch (state)
        {
            case State.HEADING_TO_WORK:
            case State.WORKER_TO_PROCESSING:
                if (workerBuilding != null)
                    workerBuilding.hasWorkerUnitArrived = true;
                if (workerBuilding != null && (workerBuilding.IsUnderConstruction() || typeId == UnitID.BUILDER))
                {
                    if (workerBuilding.constructionData != null)
                        workerBuilding.constructionData.OnWorkerUnitReachWork(this);
                    else
                        ReturnToIdle();
                    break;
                }
                if (GetJobComponent() is IBuildingEntityDataComponent job)
                {
                    job.OnWorkerUnitReachWork(this);
                    break;
                }
                if (workerBuilding != null && workerBuilding.productionData != null && workerBuilding.productionData.OnWorkerUnitReachWork(this))
                    break;
                List<IBuildingEntityDataComponent> comps = workerBuilding != null ? workerBuilding.GetBuildingComponents() : new List<IBuildingEntityDataComponent>();
                if (comps.Count == 0)
                    ReturnToIdle();
                foreach (IBuildingEntityDataComponent comp in comps)
                    comp.OnWorkerUnitReachWork(this);
                break;
            case State.FETCHING_ITEM:
                if (targetItem != null && !targetItem.isDestroyed)
                    PickUpItem(targetItem, false);
                else
                    ReturnToIdle();
                break;
            case State.CARRYING_ITEM:
                if (carryingItem != null && !carryingItem.isDestroyed)
                    DeliverCarriedItem();
                else
                    ReturnToIdle();
                break;
            case State.WORKER_ASSIGNING:
                if (workerBuilding != null && FindLandRouteToBuilding(workerBuilding, GetWorkerHomeSubLoc().layer))
                    break;
                ReturnToIdle();
                break;
            case State.CARRIER_ASSIGNING:
            case State.RETURNING_TO_IDLE:
                ReturnToIdle();
                break;
        }
    }

    #endregion

    #region ITEMS

    public void SetTargetItem(Item item)
    {
        targetItem = item;
        item.AssignUnit(this);
    }

    public void UnsetTargetItem()
    {
        Item oldItem = targetItem;
        targetItem = null;
        if (oldItem != null && oldItem.assignedUnit == this)
            oldItem.UnassignUnit();
    }

    /// <summary>
    /// Goes to an item (along the given route, else over roads and paths) and picks it up there;
    /// the item's next storage location must already be reserved.
    /// </summary>
    public void FetchItem(Item item, List<FloorTileLayer> route = null)
    {
        SetSleeping(false);
        SetTargetItem(item);
        SetState(State.FETCHING_ITEM);
        AddEvent(EntityEvent.Type.UnitFetchItem);
        if (route != null && route.Count > 0)
        {
            locomotorData.SetFloorTileLayerSequence(route, null, false);
            return;
        }
        FloorTileLayer itemLayer = item.currentStorageLocation != null ? item.currentStorageLocation.GetLayer() : null;
        if (itemLayer == null || !WalkTo(itemLayer))
            ReachDestination();
    }

    /// <summary>
    /// Takes the item out of its storage. An instant pick-up (an item made in the unit's hands)
    /// leaves the rest to the caller; otherwise the unit carries it to its next storage location.
    /// </summary>
    public void PickUpItem(Item item, bool isInstant)
    {
        if (targetItem == item)
            targetItem = null;
        carryingItem = item;
        item.AssignUnit(this);
        if (item.currentStorageLocation != null && item.currentStorageLocation.storageBlock != null)
            item.currentStorageLocation.storageBlock.entityStorage.RemoveItem(item);
        SetState(State.CARRYING_ITEM);
        AddEvent(isInstant ? EntityEvent.Type.UnitCompletePickUpItem : EntityEvent.Type.UnitStartPickUpItem);
        if (!isInstant)
        {
            FloorTileLayer target = GetCarryTarget()?.GetLayer();
            if (target == null || !WalkTo(target))
                ReachDestination();
        }
    }

    ItemStorageLocation GetCarryTarget()
    {
        return carryingItem.nextStorageLocation ?? carryingItem.destinationStorageLocation;
    }

    /// <summary>
    /// The carried item goes into the storage reserved for it. At a flag it takes the next hop of
    /// its route (alerting that road's carrier); in a building it arrives, and moves on if the
    /// building is not its destination.
    /// </summary>
    void DeliverCarriedItem()
    {
        Item item = carryingItem;
        ItemStorageLocation target = GetCarryTarget();
        Building fromBuilding = item.nextTransportConnection != null ? item.nextTransportConnection.GetStartBuilding() : null;
        carryingItem = null;
        item.UnassignUnit();
        AddEvent(EntityEvent.Type.UnitCompleteDropOffItem);
        if (target == null || target.storageBlock == null)
        {
            Game.instance.DestroyUnroutableItem(ownerData.owner, item, item.destinationBuilding, this);
            ReturnToIdle(State.CARRIER_ASSIGNING);
            return;
        }
        EntityStorageData storage = target.storageBlock.entityStorage;
        Entity holder = storage.entity;
        bool isHop = item.nextTransportConnection != null && (holder is Flag ? item.nextTransportConnection.GetEndFlag() == holder : item.nextTransportConnection.GetEndBuilding() == holder);
        if (isHop)
            item.previousTransportConnection = item.nextTransportConnection;
        storage.AddItem(item);
        if (holder is Flag flag)
        {
            item.OnFlagArrival(flag, typeId == UnitID.CARRIER ? landRoute : null, typeId == UnitID.CARRIER ? null : fromBuilding);
            if (item.destinationBuilding != null || item.NeedsDestination())
                item.RefreshRoute(flag, null, null, flag);
        }
        else if (holder is Building building)
        {
            if (isHop)
                item.OnBuildingArrival(building);
            // An item moved into a storage it does not stay in looks for where it is wanted.
            if (item.destinationBuilding != null && item.destinationBuilding != building)
                item.RefreshRoute(null, building, null, building);
            else if (item.NeedsDestination() && building.outgoingStorageData == storage && item.CalculateDestination(null, building))
                building.ForceUtilityIdleCheck();
        }
        ReturnToIdle(State.CARRIER_ASSIGNING);
    }

    /// <summary>
    /// A carrier's job: an item waiting at either flag of its road for this road, with room at the
    /// other flag, is fetched and carried across.
    /// </summary>
    bool TryCarrierJob()
    {
        if (landRoute == null || landRoute.flag1 == null || landRoute.flag2 == null)
            return false;
        foreach (Flag fromFlag in new[] { landRoute.flag1, landRoute.flag2 })
        {
            Flag toFlag = landRoute.GetOppositeFlag(fromFlag);
            if (fromFlag.storageData == null || toFlag.storageData == null || !toFlag.storageData.HasRoom())
                continue;
            List<Item> items = new List<Item>();
            fromFlag.storageData.GetAllStoredItems(items);
            Item best = null;
            foreach (Item item in items)
            {
                if (item.assignedUnit != null || item.isDestroyed || !(item.nextTransportConnection is RoadConnection connection) || connection.road != landRoute || connection.GetStartFlag() != fromFlag)
                    continue;
                if (best == null || IsCarriedBefore(item, best))
                    best = item;
            }
            if (best != null)
            {
                toFlag.storageData.AllocateItem(best);
                FetchItem(best);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// As at train stations: items for prioritised buildings first, then by the owner's item
    /// transport priority (lower first), then the older item.
    /// </summary>
    bool IsCarriedBefore(Item item, Item other)
    {
        bool isPrioritised = item.destinationBuilding != null && item.destinationBuilding.isPrioritised;
        if (isPrioritised != (other.destinationBuilding != null && other.destinationBuilding.isPrioritised))
            return isPrioritised;
        Dictionary<ItemID, int> priorities = ownerData.owner.itemTransportPriorities;
        int priority = priorities.TryGetValue(item.typeId, out int p) ? p : int.MaxValue;
        int otherPriority = priorities.TryGetValue(other.typeId, out int q) ? q : int.MaxValue;
        return priority != otherPriority ? priority < otherPriority : item.uid < other.uid;
    }

    /// <summary>
    /// The production job of this unit was cancelled (its field or target went away).
    /// </summary>
    public void CancelProduction()
    {
        if (state == State.IDLE)
            return;
        AddEvent(EntityEvent.Type.UnitCancelWorkerProcessing);
        ReturnToIdle(State.WORKER_FROM_PROCESSING);
    }

    public void UnsetCarryingItem()
    {
        carryingItem = null;
        AddEvent(EntityEvent.Type.UnitCompleteDropOffItem);
    }

    /// <summary>
    /// The carried item found a new route: the unit takes it to the given flag instead.
    /// </summary>
    public void OnCarryingItemRerouted(Item item, Flag flag)
    {
        if (carryingItem != item || flag == null)
            return;
        FindRouteToFlag(flag);
    }

    /// <summary>
    /// Walks to a flag along the roads and paths. A new carrier that finds no way to its road yet
    /// tries again a little later.
    /// </summary>
    public bool FindRouteToFlag(Flag flag)
    {
        if (flag == null || flag.occupierData == null)
            return false;
        FloorTileLayer target = flag.occupierData.mainBaseLayer;
        if (locomotorData.currentLayer == target)
        {
            ReachDestination();
            return true;
        }
        if (WalkTo(target))
            return true;
        if (state == State.CARRIER_ASSIGNING)
            timestampData.MarkNextTimestamp(TimestampAction.UNIT_CARRIER_RECHECK, IDLE_RECHECK_SECONDS);
        return false;
    }

    /// <summary>
    /// Starts walking over the roads and paths to a layer; false when no route exists.
    /// </summary>
    bool WalkTo(FloorTileLayer target)
    {
        List<FloorTileLayer> route = new List<FloorTileLayer>();
        if (locomotorData.currentLayer == target)
            return false;
        if (landRoute != null && landRoute.GetIndexOfTile(target) > -1 && landRoute.GetIndexOfTile(locomotorData.currentLayer) > -1)
        {
            landRoute.GetTilesToTile(route, target, locomotorData.currentLayer);
            locomotorData.SetFloorTileLayerSequence(route, null, false);
            return true;
        }
        FloorTileLayerPathfinder.CalculateFloorTileLayerRouteOverLandRoutes(route, locomotorData.currentLayer, target, null);
        if (route.Count == 0)
            return false;
        locomotorData.SetFloorTileLayerSequence(route, null, false);
        return true;
    }

    #endregion

    #region SERIALISE

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode((int)state, buffer, offset);
        offset = DataEncoder.Encode((int)subState, buffer, offset);
        offset = DataEncoder.Encode(isSleeping, buffer, offset);
        offset = DataEncoder.Encode(workerBuilding != null ? workerBuilding.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(printingBuilding != null ? printingBuilding.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(parentEntity != null ? parentEntity.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(landRoute != null ? landRoute.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(carryingItem != null ? carryingItem.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(targetItem != null ? targetItem.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(progressStartTick, buffer, offset);
        offset = DataEncoder.Encode(progressEndTick, buffer, offset);
        offset = DataEncoder.Encode(jobComponentTypeId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        int stateInt, subStateInt;
        bool sleeping;
        offset = DataEncoder.Decode(out stateInt, buffer, offset);
        offset = DataEncoder.Decode(out subStateInt, buffer, offset);
        offset = DataEncoder.Decode(out sleeping, buffer, offset);
        state = (State)stateInt;
        subState = (SubState)subStateInt;
        isSleeping = sleeping;
        offset = DataEncoder.Decode(out ppWorkerBuildingUId, buffer, offset);
        offset = DataEncoder.Decode(out ppPrintingBuildingUId, buffer, offset);
        offset = DataEncoder.Decode(out ppParentEntityUId, buffer, offset);
        offset = DataEncoder.Decode(out ppLandRouteUId, buffer, offset);
        offset = DataEncoder.Decode(out ppCarryingItemUId, buffer, offset);
        offset = DataEncoder.Decode(out ppTargetItemUId, buffer, offset);
        offset = DataEncoder.Decode(out progressStartTick, buffer, offset);
        offset = DataEncoder.Decode(out progressEndTick, buffer, offset);
        offset = DataEncoder.Decode(out jobComponentTypeId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }

    #endregion
}
