/*
 * A player's building. Creation occupies its floor layers, makes the data components its info
 * lists for its age (production, storages, military, trade terminal, pier, ...) and starts it
 * either under construction or active. It keeps its worker units, its flags, the item demands it
 * has placed, its transport connections and rules, and the buildings it exports to. State changes,
 * upgrades and worker changes are announced through events for the UI. Saved references are uids
 * resolved in OnPostDeserialise.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Most data component fields below stay null unless the building's info lists that component type,
/// so callers check them for null. Unit and flag references are saved as uid arrays and resolved in
/// OnPostDeserialise.
/// </summary>
public class Building : Entity
{
    /// <summary>
    /// State is written as an int in Serialise and cast back in Deserialise, so these numeric
    /// values are part of the saved data. ACTIVE is 0, which is also the value a freshly
    /// constructed Building starts with.
    /// </summary>
    public enum State
    {
        ACTIVE = 0,
        UNDER_CONSTRUCTION = 1,
        UNDER_DESTRUCTION_1 = 2,
        DESTROYED = 3,
        DESTRUCTION_COMPLETE = 4,
        TEMPORARY = 5,
        UNDER_DECONSTRUCTION = 6,
    }

    public enum PreparedState
    {
        NotPrepared,
        Prepared,
        Ready,
    }

    /// <summary>
    /// IsTransportBuilding compares the info's category against Transport.
    /// </summary>
    public enum Category
    {
        None = 0,
        Residential,
        Storage,
        Resource_Collection,
        Food_Production1,
        Food_Production2,
        Item_Production,
        Military,
        Transport,
        Research,
        Special,
        Road_Bridge_Construction,
    }

    /// <summary>
    /// Passed with onUnitsUpdated: Added comes from AssignUnit and Removed from UnassignUnit.
    /// </summary>
    public enum UnitAction
    {
        Added,
        Removed,
    }

    public BuildingID typeId;
    public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (BuildingID)value; } }

    public Age age;
    public State state;
    public State tempConstructionState;
    public PreparedState preparedState;
    public bool isFlipped;
    public bool isPrioritised;
    public bool isBeingCaptured;
    public bool hasWorkerUnitArrived;
    public bool isConstructionPaused;
    public bool isUpgrading;
    public bool isUpgradePaused;
    /// <summary>
    /// Set through SetBlessingBoost, whose BuildingBlessingChanged event carries 1 for a boost
    /// above zero and 0 otherwise.
    /// </summary>
    public float blessingBoost;
    /// <summary>
    /// Road length to the nearest flag, int.MaxValue while unknown.
    /// </summary>
    public int nearestFlagRouteLength = int.MaxValue;
    public HashSet<FloorIntVector2> ownedTilesCoordHash = new HashSet<FloorIntVector2>();

    /// <summary>
    /// The first entry is what GetWorkerUnit returns.
    /// </summary>
    public List<Unit> workerUnits = new List<Unit>();
    public List<Flag> flags = new List<Flag>();
    /// <summary>
    /// RecheckStoredItemRoutes uses this first flag as the starting point when it reroutes stored
    /// items.
    /// </summary>
    public Flag flag { get { return flags.Count > 0 ? flags[0] : null; } }
    public List<TransportConnection> incomingTransportConnections = new List<TransportConnection>();
    public List<TransportConnection> outgoingTransportConnections = new List<TransportConnection>();
    /// <summary>
    /// Maps an item type, then a demand source type, to one demand, so each pair holds at most one
    /// demand. AddItemDemand replaces an existing demand for the same pair without raising
    /// onItemDemandRemoved.
    /// </summary>
    public Dictionary<ItemID, Dictionary<ItemDemandBase.SourceType, ItemDemand>> itemTypeDemandDict = new Dictionary<ItemID, Dictionary<ItemDemandBase.SourceType, ItemDemand>>();
    /// <summary>
    /// Keyed the same way as itemTypeDemandDict, but by item category, with the same
    /// one-demand-per-pair rule.
    /// </summary>
    public Dictionary<Item.Category, Dictionary<ItemDemandBase.SourceType, ItemCategoryDemand>> itemCategoryDemandDict = new Dictionary<Item.Category, Dictionary<ItemDemandBase.SourceType, ItemCategoryDemand>>();
    /// <summary>
    /// Items waiting to be taken out by a utility unit. DoBaseUtilityUnitChecks empties the whole
    /// queue on every call, including items it gives no job to.
    /// </summary>
    public List<Item> exportQueue = new List<Item>();

    // Transport rules; an allowed list is null until a whitelist rule exists.
    public HashSet<ItemID> outgoingBannedFullItemTypeIds = new HashSet<ItemID>();
    public HashSet<ItemID> outgoingBannedExceptStorageItemTypeIds = new HashSet<ItemID>();
    /// <summary>
    /// For the four allowed sets, null and empty mean the same thing. Serialise writes null as an
    /// empty set, and Deserialise turns an empty set back into null.
    /// </summary>
    public HashSet<ItemID> outgoingAllowedFullItemTypeIds;
    public HashSet<ItemID> outgoingAllowedOnlyStorageItemTypeIds;
    public HashSet<ItemID> incomingBannedFullItemTypeIds = new HashSet<ItemID>();
    public HashSet<ItemID> incomingBannedExceptStorageItemTypeIds = new HashSet<ItemID>();
    public HashSet<ItemID> incomingAllowedFullItemTypeIds;
    public HashSet<ItemID> incomingAllowedOnlyStorageItemTypeIds;

    public EntityTemporaryOccupierData tempOccupierData;
    /// <summary>
    /// Assigned by type rather than by typeId (see the end of AssignDataComponent), so any
    /// BuildingProductionData subclass lands here.
    /// </summary>
    public BuildingProductionData productionData;
    public BuildingStorageData incomingStorageData;
    public BuildingStorageData outgoingStorageData;
    public BuildingStorageData temporaryStorageData;
    public BuildingStorageData constructionStorageData;
    public BuildingStorageData constructionIncomingStorageData;
    public BuildingStorageData productionStorageData;
    public BuildingStorageData productionIncomingStorageData;
    public BuildingStorageData harbourExpeditionStorageData;
    public BuildingStorageData transportOutgoingStorageData;
    public BuildingStorageData transportIncomingStorageData;
    public BuildingStorageTransportBufferData transportBufferStorageData;
    public BuildingMilitaryData militaryData;
    public BuildingTradeTerminalData tradeTerminalData;
    public BuildingAlliedTradeTerminalData alliedTradeTerminalData;
    public BuildingPierData pierData;
    public BuildingPortData portData;
    public BuildingStructuresData structuresData;
    public BuildingTechResearchData techResearchData;
    public BuildingConstructionData constructionData;
    public BuildingPriorityLayersData priorityLayersData;
    public BuildingPriorityEntitiesData priorityEntitiesData;
    public BuildingBoatyardDocksData boatyardDocksData;
    public BuildingTrainStationData trainStationData;
    public BuildingLifetimeStatsData buildingLifetimeStatsData;
    public BuildingActiveNeedsData activeNeedsData;
    public BuildingFuelConsumptionData fuelConsumptionData;
    public BuildingBotCreationData botCreationData;

    public event Action<ItemDemand> onItemDemandAdded;
    public event Action<ItemDemand> onItemDemandRemoved;
    public event Action<ItemCategoryDemand> onItemCategoryDemandAdded;
    public event Action<ItemCategoryDemand> onItemCategoryDemandRemoved;
    public event Action<ItemDemandBase> onItemDemandBaseUrgencyChanged;
    public event Action<bool> onPrioritisationChanged;
    public event Action<State> onStateUpdated;
    public event Action<Entity> onNameChanged;
    public event Action<Building> onUpgraded;
    public event Action<Unit, bool> onWorkerSleepingStateChanged;
    public event Action<Unit, bool> onUtilityBotSleepingStateChanged;
    public event Action<Flag, Building> onFlagAdded;
    public event Action<Flag, Building> onFlagRemoved;
    public event Action<bool> onForceExportChanged;
    public event Action<UnitAction, Unit> onUnitsUpdated;

    /// <summary>
    /// Filled only by Deserialise and read only by OnPostDeserialise, which turns these uids back
    /// into workerUnits and flags.
    /// </summary>
    int[] ppWorkerUnitUIds = new int[0];
    int[] ppFlagUIds = new int[0];

    public BuildingInfo GetInfo()
    {
        return GetInfo<BuildingInfo>();
    }

    #region CREATION

    /// <summary>
    /// Places the building: owner, floor layers, the age's data components and the first state.
    /// </summary>
    public virtual void OnCustomCreation(Player owner, Age age, State initialState, FloorIntVector2 rotation, FloorTileLayer mainBaseLayer, FloorIntVector2 mainBaseCoord, List<FloorTileLayer> additionalBaseLayers, List<FloorTileLayer> entranceLayers, bool isFlipped, List<Flag> presetFlags, bool isConstructionPaused)
    {
        this.age = age;
        this.isFlipped = isFlipped;
        this.isConstructionPaused = isConstructionPaused;
        // The owner and occupier are set before any component is made, so later steps can read
        // ownerData and occupierData.
        SetOwner(owner);
        SetOccupier(FloorTileLayer.OccupierType.HARD, mainBaseLayer, mainBaseCoord, rotation, additionalBaseLayers, entranceLayers);
        // The flip is also stored on the occupier data, which SetOccupier is not given.
        occupierData.isFlipped = isFlipped;
        // StartDeconstruction later schedules the end of deconstruction on this timestamp data.
        CreateTimestampData();
        // Made before the age components; CreateAgeComponents skips any type that already exists,
        // so this is not created twice if the info also lists it.
        CreateDataComponent(new BuildingLifetimeStatsData());
        CreateAgeComponents(age);
        // Each preset flag goes through AddFlag, so it is linked and connected and onFlagAdded
        // fires, all before the first state is set.
        if (presetFlags != null)
        {
            foreach (Flag presetFlag in presetFlags)
                AddFlag(presetFlag);
        }
        // A new Building already holds ACTIVE (0). So an initialState of ACTIVE makes SetState
        // return early, with no StateChange event and no onStateUpdated. UNDER_CONSTRUCTION raises
        // both.
        SetState(initialState);
        OnCreation();
        // Only a building created active asks for workers here. One created under construction
        // asks later, in OnConstructionComplete.
        if (state == State.ACTIVE)
            DemandInitialUnits();
    }

    /// <summary>
    /// Asks the owner for the building's initial workers (its info's unit positions), each by its
    /// position index.
    /// </summary>
    void DemandInitialUnits()
    {
        BuildingInfo info = GetInfo();
        // A building with no info, no owner, or Player.noone as its owner asks for no workers.
        if (info == null || ownerData == null || ownerData.owner == null || ownerData.owner == Player.noone)
            return;
        // The position index i is passed with each request, so every requested worker is tied to
        // one slot of info.unitPositions.
        for (int i = 0; i < info.unitPositions.Count; i++)
        {
            // The headquarters starts with its whole crew: its positions are not marked initial and
            // nothing else asks for them.
            if (info.unitPositions[i].isInitial || this is Headquarters)
                ownerData.owner.DemandUnit(info.unitPositions[i].unitTypeId, this, i);
        }
    }

    /// <summary>
    /// Stands for the port a colony ship will found: items bound for it keep it as their
    /// destination (saved as the uid marker -2) until the port exists.
    /// </summary>
    public static Building CreateFutureColonyShipPort()
    {
        // Only uid, typeId and state are set. Nothing here registers this building with the game
        // or gives it an owner, an occupier or components.
        Building futurePort = new Building();
        futurePort.uid = -2;
        futurePort.typeId = BuildingID.Harbour;
        futurePort.state = State.TEMPORARY;
        return futurePort;
    }

    /// <summary>
    /// A preview of the building for a prepared command.
    /// </summary>
    public void OnTempCreation(Age age, int presetUId)
    {
        // A preview gets no occupier, no state change and no age components. Its uid is taken as
        // given instead of being assigned, and it only has the temporary occupier component.
        this.age = age;
        uid = presetUId;
        CreateDataComponent(new EntityTemporaryOccupierData());
        // A preview is always owned by Player.me, whoever issued the command.
        SetOwner(Player.me);
    }

    /// <summary>
    /// Makes the data components the info lists: those of every age (storages, structures, ...)
    /// and those of the given age. Info-only entries (settings other components read) have no
    /// component class and are skipped.
    /// </summary>
    void CreateAgeComponents(Age age)
    {
        BuildingInfo info = GetInfo();
        if (info == null)
            return;
        // A copy of the info's list, so adding the age entries does not change the info itself.
        List<EntityDataComponentInfo> compInfos = new List<EntityDataComponentInfo>(info.componentInfos);
        List<EntityDataComponentInfo> ageCompInfos = info.GetAgeCompInfos(age);
        if (ageCompInfos != null)
            compInfos.AddRange(ageCompInfos);
        foreach (EntityDataComponentInfo compInfo in compInfos)
        {
            // A type that already exists is not made again. On an upgrade, for example, the
            // earlier age's components stay and only types new to the next age are added. Entries
            // with no registered class are skipped.
            if (GetDataComponent<EntityDataComponent>(compInfo.typeId) == null && SerialiseFactory.HasClass((byte)compInfo.typeId))
                CreateDataComponent(SerialiseFactory.Create<EntityDataComponent>((byte)compInfo.typeId));
        }
    }

    /// <summary>
    /// The info of one of the building's components: the current age's, else the all-ages one.
    /// </summary>
    public T GetCompInfo<T>(EntityDataComponent.TypeID compTypeId) where T : EntityDataComponentInfo
    {
        BuildingInfo info = GetInfo();
        if (info == null)
            return null;
        // The current age's entry wins over the all-ages entry. If both define
        // Building_Construction, the age's info is returned; if neither does, the result is null.
        return info.GetAgeCompInfo<T>(age, compTypeId) ?? info.GetCompInfo<T>(compTypeId);
    }

    protected override void AssignDataComponent(EntityDataComponent dataComp)
    {
        // The base assignment runs first. Each component is then mirrored into its typed field
        // according to its typeId.
        base.AssignDataComponent(dataComp);
        switch (dataComp.typeId)
        {
            case EntityDataComponent.TypeID.Temp_Occupier: tempOccupierData = (EntityTemporaryOccupierData)dataComp; break;
            // The general storage goes into the inherited storageData field, not into one of the
            // BuildingStorageData fields.
            case EntityDataComponent.TypeID.Building_Storage: storageData = (EntityStorageData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Storage_Incoming: incomingStorageData = (BuildingStorageData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Storage_Outgoing: outgoingStorageData = (BuildingStorageData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Storage_Temporary: temporaryStorageData = (BuildingStorageData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Storage_Construction: constructionStorageData = (BuildingStorageData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Storage_Construction_Incoming: constructionIncomingStorageData = (BuildingStorageData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Storage_Production: productionStorageData = (BuildingStorageData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Storage_Production_Incoming: productionIncomingStorageData = (BuildingStorageData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Storage_Harbour_Expedition: harbourExpeditionStorageData = (BuildingStorageData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Storage_Transport_Outgoing: transportOutgoingStorageData = (BuildingStorageData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Storage_Transport_Incoming: transportIncomingStorageData = (BuildingStorageData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Storage_Transport_Buffer: transportBufferStorageData = (BuildingStorageTransportBufferData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Military: militaryData = (BuildingMilitaryData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Trade_Terminal: tradeTerminalData = (BuildingTradeTerminalData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Allied_Trade_Terminal: alliedTradeTerminalData = (BuildingAlliedTradeTerminalData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Pier: pierData = (BuildingPierData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Port: portData = (BuildingPortData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Structures: structuresData = (BuildingStructuresData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Tech_Research: techResearchData = (BuildingTechResearchData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Construction: constructionData = (BuildingConstructionData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Priority_Layers: priorityLayersData = (BuildingPriorityLayersData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Priority_Entities: priorityEntitiesData = (BuildingPriorityEntitiesData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Boatyard_Docks: boatyardDocksData = (BuildingBoatyardDocksData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Train_Station: trainStationData = (BuildingTrainStationData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Lifetime_Stats: buildingLifetimeStatsData = (BuildingLifetimeStatsData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Active_Needs: activeNeedsData = (BuildingActiveNeedsData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Fuel_Consumption: fuelConsumptionData = (BuildingFuelConsumptionData)dataComp; break;
            case EntityDataComponent.TypeID.Building_Bot_Creation: botCreationData = (BuildingBotCreationData)dataComp; break;
            // The special storage and special bot creation components are stored only on a
            // Headquarters. On any other building no field is set for them.
            case EntityDataComponent.TypeID.Building_Storage_Special:
                if (this is Headquarters specialStorageHeadquarters)
                    specialStorageHeadquarters.specialStorageData = (BuildingStorageData)dataComp;
                break;
            case EntityDataComponent.TypeID.Building_Bot_Creation_Special:
                if (this is Headquarters headquarters)
                    headquarters.botCreationSpecialData = (BuildingBotCreationSpecialData)dataComp;
                break;
        }
        // Checked after the switch and by type, so a production component is assigned whatever
        // typeId it has.
        if (dataComp is BuildingProductionData production)
            productionData = production;
    }

    public override void OnPostDeserialise()
    {
        // The list is rebuilt from the saved uids. A uid that no longer resolves to a unit is
        // dropped without a message.
        workerUnits.Clear();
        foreach (int unitUId in ppWorkerUnitUIds)
        {
            Unit unit = Game.instance.GetEntityByUId<Unit>(unitUId);
            if (unit != null)
                workerUnits.Add(unit);
        }
        flags.Clear();
        foreach (int flagUId in ppFlagUIds)
        {
            Flag buildingFlag = Game.instance.GetEntityByUId<Flag>(flagUId);
            if (buildingFlag != null)
            {
                flags.Add(buildingFlag);
                // Unlike AddFlag, this neither calls SetBuilding on the flag nor raises
                // onFlagAdded; only the building-flag connection is restored.
                BuildingFlagConnection.Reconnect(this, buildingFlag);
            }
        }
        // The base runs only after both lists have been rebuilt from their uids.
        base.OnPostDeserialise();
    }

    protected override void OnDestroy()
    {
        // Iterates a copy because RemoveFlag removes from flags. Each flag's link and connection
        // are dropped before the base teardown.
        foreach (Flag buildingFlag in flags.ToArray())
            RemoveFlag(buildingFlag);
        base.OnDestroy();
    }

    #endregion

    #region STATE

    public void SetState(State newState)
    {
        // Setting the same state again raises no event.
        if (state == newState)
            return;
        state = newState;
        AddEvent(EntityEvent.Type.StateChange);
        onStateUpdated?.Invoke(state);
    }

    public bool IsUnderConstruction()
    {
        return state == State.UNDER_CONSTRUCTION;
    }

    public bool IsUnderDeconstruction()
    {
        // UNDER_DESTRUCTION_1 and DESTRUCTION_COMPLETE count here. IsDeconstructing accepts only
        // UNDER_DECONSTRUCTION, and so does the deconstruction timestamp in ProcessAction.
        return state == State.UNDER_DECONSTRUCTION || state == State.UNDER_DESTRUCTION_1 || state == State.DESTRUCTION_COMPLETE;
    }

    public override bool CanDeconstruct()
    {
        // Only an active building with a real owner (not Player.noone) can be deconstructed.
        return state == State.ACTIVE && ownerData != null && ownerData.owner != Player.noone;
    }

    public override bool IsDeconstructing()
    {
        return state == State.UNDER_DECONSTRUCTION;
    }

    public virtual void StartDeconstruction()
    {
        // A building that cannot be deconstructed is ignored silently, with no event.
        if (!CanDeconstruct())
            return;
        SetState(State.UNDER_DECONSTRUCTION);
        // The production data is told first, then every building component (which may include the
        // production data again if it implements that interface).
        productionData?.StartDeconstruction();
        foreach (IBuildingEntityDataComponent comp in GetBuildingComponents())
            comp.OnDestructionStart();
        AddEvent(EntityEvent.Type.BuildingStartDestruction1);
        BuildingConstructionDataInfo info = GetCompInfo<BuildingConstructionDataInfo>(EntityDataComponent.TypeID.Building_Construction);
        // The end is scheduled after the current age's construction time, or 0f if there is no
        // construction info. ProcessAction then removes the building.
        timestampData.MarkNextTimestamp(TimestampAction.BUILDING_DECONSTRUCTION_COMPLETE, info != null ? info.time : 0f);
    }

    /// <summary>
    /// The components that follow the building's life and its workers' jobs.
    /// </summary>
    public List<IBuildingEntityDataComponent> GetBuildingComponents()
    {
        // A fresh list is built on every call by scanning all data components; CustomUpdate does
        // this on each update.
        List<IBuildingEntityDataComponent> comps = new List<IBuildingEntityDataComponent>();
        foreach (EntityDataComponent dataComp in dataComponents)
        {
            if (dataComp is IBuildingEntityDataComponent comp)
                comps.Add(comp);
        }
        return comps;
    }

    public override void CustomUpdate()
    {
        base.CustomUpdate();
        foreach (IBuildingEntityDataComponent comp in GetBuildingComponents())
            comp.CustomUpdate();
    }

    /// <summary>
    /// Called when the construction data has delivered and built everything.
    /// </summary>
    public virtual void OnConstructionComplete()
    {
        // The state becomes ACTIVE before the owner and the components are told, so anything they
        // check already sees a finished building.
        SetState(State.ACTIVE);
        ownerData.owner.OnBuildingConstructed(this);
        DemandInitialUnits();
        productionData?.OnConstructionComplete();
        foreach (IBuildingEntityDataComponent comp in GetBuildingComponents())
            comp.OnConstructionComplete();
        if (structuresData != null)
        {
            foreach (Structure structure in structuresData.structures)
                structure.OnConstructionComplete();
        }
        AddEvent(EntityEvent.Type.BuildingConstructionCompleted);
        // The notification uses the main base layer's coordinate, so the building must have an
        // occupier at this point.
        ownerData.owner.AddNotification(new Notification2BuildingConstructionComplete(), uid, occupierData.mainBaseLayer.coord);
    }

    public bool IsMilitaryBuilding()
    {
        return militaryData != null;
    }

    public bool IsAttackingMilitaryBuilding()
    {
        // A military building counts as attacking only if its military info allows attacks.
        return militaryData != null && militaryData.GetInfo().canAttack;
    }

    public bool IsTransportBuilding()
    {
        BuildingInfo info = GetInfo();
        return info != null && info.category == Category.Transport;
    }

    public bool IsStorageBuilding()
    {
        // Decided by the type id alone, not by which storages the building has.
        return CustomEnumExt.IsStorageBuilding(typeId);
    }

    public void SetPrioritised(bool isPrioritised)
    {
        // An unchanged value raises no event.
        if (this.isPrioritised == isPrioritised)
            return;
        this.isPrioritised = isPrioritised;
        onPrioritisationChanged?.Invoke(isPrioritised);
    }

    public void SetForceExport(bool isForceExport)
    {
        // Nothing is stored here; the value is only passed to the listeners.
        onForceExportChanged?.Invoke(isForceExport);
    }

    public void SetBlessingBoost(float boost)
    {
        blessingBoost = boost;
        AddEvent(EntityEvent.Type.BuildingBlessingChanged, boost > 0f ? 1 : 0);
    }

    public override void SetName(string name, bool isCustom)
    {
        base.SetName(name, isCustom);
        onNameChanged?.Invoke(this);
    }

    public override string GetName()
    {
        // A non-empty custom name wins; otherwise the name comes from the type id.
        if (customMetaData != null && !string.IsNullOrEmpty(customMetaData.name))
            return customMetaData.name;
        return CustomEnumExt.ToName(typeId);
    }

    public override bool CanRemove(out ValidityResultType resultType)
    {
        if (!base.CanRemove(out resultType))
            return false;
        // A building under any kind of deconstruction cannot be removed, and this is reported as
        // CantDestroy_Burning.
        if (IsUnderDeconstruction())
        {
            resultType = ValidityResultType.CantDestroy_Burning;
            return false;
        }
        return true;
    }

    #endregion

    #region UPGRADE

    public bool CanUpgrade()
    {
        BuildingInfo info = GetInfo();
        // An upgrade needs an active building that is not already upgrading and whose info has an
        // entry for the next age.
        if (state != State.ACTIVE || isUpgrading || info == null || !info.HasAge(age.ToNextAge()))
            return false;
        BuildingConstructionDataInfo nextInfo = info.GetAgeCompInfo<BuildingConstructionDataInfo>(age.ToNextAge(), EntityDataComponent.TypeID.Building_Construction);
        // If there is no construction info for the next age, there are no requirements to check
        // and the upgrade is allowed.
        return nextInfo == null || Requirement.CheckRequirements(ownerData.owner, nextInfo.requirements);
    }

    public bool IsUpgrading()
    {
        return isUpgrading;
    }

    public void StartUpgrade()
    {
        if (!CanUpgrade())
            return;
        // The flags are set before the construction data starts collecting the next age's costs.
        isUpgrading = true;
        isUpgradePaused = false;
        AddEvent(EntityEvent.Type.BuildingUpgradeInitiated);
        BuildingConstructionDataInfo nextInfo = GetInfo().GetAgeCompInfo<BuildingConstructionDataInfo>(age.ToNextAge(), EntityDataComponent.TypeID.Building_Construction);
        // With no next-age construction info the cost list is empty. With no construction data the
        // call is skipped, but the building stays marked as upgrading.
        constructionData?.StartUpgrade(nextInfo != null ? nextInfo.costs : new List<Cost>());
    }

    public void PauseUpgrade()
    {
        // Has no effect unless an upgrade is running.
        if (isUpgrading)
            isUpgradePaused = true;
    }

    public void ResumeUpgrade()
    {
        // Clears the pause even when no upgrade is running, then wakes idle workers so they look
        // for work again.
        isUpgradePaused = false;
        CheckForIdleWorkerUnits();
    }

    public void CancelUpgrade()
    {
        if (!isUpgrading)
            return;
        constructionData?.CancelUpgrade();
        isUpgrading = false;
        isUpgradePaused = false;
        AddEvent(EntityEvent.Type.BuildingUpgradeCancelled);
    }

    /// <summary>
    /// The upgrade's costs have arrived: the building moves to the next age and gains the new
    /// age's components.
    /// </summary>
    public void CompleteUpgrade()
    {
        isUpgrading = false;
        isUpgradePaused = false;
        // The age moves forward before the components are made, so CreateAgeComponents adds those
        // listed for the new age. Components of the old age are kept.
        age = age.ToNextAge();
        CreateAgeComponents(age);
        AddEvent(EntityEvent.Type.BuildingUpgradeCompleted);
        onUpgraded?.Invoke(this);
        // The notification carries the new age.
        ownerData.owner.AddNotification(new Notification2BuildingUpgradeComplete { age = age }, uid, occupierData.mainBaseLayer.coord);
    }

    #endregion

    #region UNITS

    public void AssignUnit(Unit unit)
    {
        // Assigning the same unit twice is ignored.
        if (workerUnits.Contains(unit))
            return;
        workerUnits.Add(unit);
        // The unit is linked to this building before listeners hear of it, and the bot creation
        // animation state is then refreshed.
        unit.SetWorkerBuilding(this);
        onUnitsUpdated?.Invoke(UnitAction.Added, unit);
        UpdateBotCreationDirtyState();
    }

    public void UnassignUnit(Unit unit)
    {
        // A unit that is not in the list is ignored, with no event.
        if (!workerUnits.Remove(unit))
            return;
        onUnitsUpdated?.Invoke(UnitAction.Removed, unit);
        UpdateBotCreationDirtyState();
    }

    public Unit GetWorkerUnit()
    {
        return workerUnits.Count > 0 ? workerUnits[0] : null;
    }

    public Unit GetIdleWorkerUnit()
    {
        foreach (Unit unit in workerUnits)
        {
            if (unit.state == Unit.State.IDLE)
                return unit;
        }
        return null;
    }

    public bool IsIdle()
    {
        // A building with no workers, or one under construction, is never idle. Otherwise it is
        // idle only if every worker is IDLE; one busy worker makes it false.
        if (workerUnits.Count == 0 || IsUnderConstruction())
            return false;
        foreach (Unit unit in workerUnits)
        {
            if (unit.state != Unit.State.IDLE)
                return false;
        }
        return true;
    }

    public void OnWorkerSleepingStateChanged(Unit unit, bool isSleeping)
    {
        // Utility units report through their own event, and every other unit through
        // onWorkerSleepingStateChanged.
        if (unit.typeId == UnitID.UTILITY)
            onUtilityBotSleepingStateChanged?.Invoke(unit, isSleeping);
        else
            onWorkerSleepingStateChanged?.Invoke(unit, isSleeping);
    }

    /// <summary>
    /// Why the worker has nothing to do, as far as the production data can tell.
    /// </summary>
    public BuildingIdleWorkerReason GetReasonForIdleWorker()
    {
        // Without production data, an empty reason is returned.
        return productionData != null ? productionData.GetReasonForIdleWorker() : new BuildingIdleWorkerReason();
    }

    public void UpdateBotCreationDirtyState()
    {
        // Only buildings that create bots, or a Headquarters with its special bot creation, are
        // marked dirty for animation.
        if (botCreationData != null || (this is Headquarters headquarters && headquarters.botCreationSpecialData != null))
            SetDirty(EntityDirtyType.ANIMATION);
    }

    /// <summary>
    /// Wakes idle workers so that they look for work again.
    /// </summary>
    public void CheckForIdleWorkerUnits()
    {
        // Iterates a copy, so the list can change during CheckForWork. Destroyed units are
        // skipped.
        foreach (Unit unit in workerUnits.ToArray())
        {
            if (unit.state == Unit.State.IDLE && !unit.isDestroyed)
                unit.CheckForWork();
        }
    }

    public void ForceWorkerIdleCheck()
    {
        foreach (Unit unit in workerUnits.ToArray())
        {
            // Utility units are skipped here; ForceUtilityIdleCheck handles them.
            if (unit.typeId != UnitID.UTILITY)
                unit.ForceIdleCheck();
        }
    }

    /// <summary>
    /// Wakes the units that take items in and out: the utility units, or on a building site
    /// (which has none) its builders.
    /// </summary>
    public void ForceUtilityIdleCheck()
    {
        foreach (Unit unit in workerUnits.ToArray())
        {
            if (unit.typeId == UnitID.UTILITY || (unit.typeId == UnitID.BUILDER && IsUnderConstruction()))
                unit.ForceIdleCheck();
        }
    }

    /// <summary>
    /// A due timestamp of the building: the unit being printed is finished, deconstruction ends, or a fishing boat's
    /// catch is unloaded.
    /// </summary>
    public override bool ProcessAction(int action)
    {
        // The base entity handles the action first. The first case that matches handles it and
        // returns true.
        if (base.ProcessAction(action))
            return true;
        if (action == (int)TimestampAction.BUILDING_UNIT_PRINT_COMPLETE && botCreationData != null)
        {
            botCreationData.OnPrintingComplete();
            return true;
        }
        // Deconstruction takes the age's build time; then the building is removed.
        if (action == (int)TimestampAction.BUILDING_DECONSTRUCTION_COMPLETE && IsDeconstructing())
        {
            ownerData.owner.AddNotification(new Notification2BuildingDismantled(), uid, occupierData.mainBaseLayer.coord);
            Game.instance.DestroyBuilding(this);
            return true;
        }
        // Only a fishing boat's production data handles the unload; for other production data the
        // action falls through and is reported as not handled.
        if (action == (int)TimestampAction.FISHING_STATION_UNLOAD && productionData is BuildingProductionFishingBoatData fishingBoatData)
        {
            fishingBoatData.ProcessUnloadComplete();
            return true;
        }
        return false;
    }

    public void ForceIdleCheck()
    {
        // A builder on a building site is not a utility unit, so it is checked twice: once in each
        // pass.
        ForceWorkerIdleCheck();
        ForceUtilityIdleCheck();
    }

    /// <summary>
    /// Common work for a utility unit: it takes an item that leaves this building out to the flag,
    /// or one waiting at a flag for this building in. Returns true when the unit was given a job.
    /// </summary>
    public bool DoBaseUtilityUnitChecks(Unit unit)
    {
        // The queue is emptied into a local list, so items not given a job now leave the queue.
        // Each storage's unassigned items are then added, and an item can appear twice.
        List<Item> items = new List<Item>(exportQueue);
        exportQueue.Clear();
        foreach (EntityDataComponent dataComp in dataComponents)
        {
            if (dataComp is EntityStorageData storage)
                storage.GetUnassignedItems(items);
        }
        // The first item that fits a case gets the unit, so a call hands out at most one job.
        foreach (Item item in items)
        {
            // An item put into a storehouse after its demand was placed is matched to it here.
            if (!item.isDestroyed && item.assignedUnit == null && item.NeedsDestination() && IsStorageBuilding() && !IsUnderConstruction())
                item.CalculateDestination(null, this);
            // A move between two storages of this building (production to outgoing, ...), to a slot still waiting for it.
            ItemStorageLocation target = item.nextStorageLocation ?? item.destinationStorageLocation;
            // The item must be free and the target slot must be in this building and expecting it,
            // but in a different storage component from the one that now holds the item.
            if (!item.isDestroyed && item.assignedUnit == null && target != null && target.storageBlock != null && target.storageBlock.IsExpecting(item) && item.currentStorageLocation != null && item.currentStorageLocation.storageBlock != null
                && target.storageBlock.entityStorage.entity == this && target.storageBlock.entityStorage != item.currentStorageLocation.storageBlock.entityStorage)
            {
                unit.FetchItem(item);
                return true;
            }
            // An item leaving over this building's own flag connection goes only if the flag has
            // room. The slot is allocated before the fetch, so the room is reserved for this item.
            if (!item.isDestroyed && item.assignedUnit == null && item.nextTransportConnection is BuildingFlagConnection outgoing && outgoing.startBuilding == this
                && outgoing.endFlag != null && outgoing.endFlag.storageData != null && outgoing.endFlag.storageData.HasRoom())
            {
                outgoing.endFlag.storageData.AllocateItem(item);
                unit.FetchItem(item);
                return true;
            }
        }
        // Second pass: items waiting at this building's flags whose next leg ends here.
        foreach (Flag buildingFlag in flags)
        {
            if (buildingFlag.storageData == null)
                continue;
            // The list is reused for each flag, so any items left from the first pass are dropped.
            items.Clear();
            buildingFlag.storageData.GetUnassignedItems(items);
            foreach (Item item in items)
            {
                if (item.isDestroyed || !(item.nextTransportConnection is BuildingFlagConnection incoming) || incoming.endBuilding != this)
                    continue;
                // An item whose final destination is this building first gets its delivery slot,
                // which can fill nextStorageLocation before the check below.
                if (item.nextStorageLocation == null && item.destinationBuilding == this)
                    item.FinaliseDestinationDelivery();
                // An item passing through waits in the temporary or incoming storage; one going on
                // by train or boat waits in the outgoing transport storage.
                if (item.nextStorageLocation == null)
                {
                    // An item going on by TRACK goes to transport outgoing storage. One going on
                    // by road gets null from GetOnwardTransportStorage, so temporary storage is
                    // used, or else incoming. If the chosen storage is full, the item is skipped
                    // and the next one is tried.
                    BuildingStorageData through = GetOnwardTransportStorage(item) ?? temporaryStorageData ?? incomingStorageData;
                    if (through == null || !through.HasRoom())
                        continue;
                    through.AllocateItem(item);
                }
                unit.FetchItem(item);
                return true;
            }
        }
        // False means no item here or at any flag gave the unit a job.
        return false;
    }

    #endregion

    #region FLAGS / STRUCTURES

    public void AddFlag(Flag newFlag)
    {
        // Adding a flag twice is ignored.
        if (flags.Contains(newFlag))
            return;
        flags.Add(newFlag);
        // The flag is linked to this building and connected before listeners hear of it.
        newFlag.SetBuilding(this);
        BuildingFlagConnection.Connect(this, newFlag);
        onFlagAdded?.Invoke(newFlag, this);
    }

    public void RemoveFlag(Flag oldFlag)
    {
        // Removing a flag this building does not hold is ignored, with no event.
        if (!flags.Remove(oldFlag))
            return;
        oldFlag.SetBuilding(null);
        BuildingFlagConnection.Disconnect(this, oldFlag);
        onFlagRemoved?.Invoke(oldFlag, this);
    }

    public void AddStructure(Structure structure)
    {
        // Structures are tracked only on a building with a structures component; without one,
        // these calls do nothing.
        structuresData?.AddStructure(structure);
    }

    public void OnStructureDestroyed(Structure structure)
    {
        structuresData?.RemoveStructure(structure);
    }

    public void OnStructureLost(Structure structure)
    {
        // A lost structure is removed the same way as a destroyed one.
        structuresData?.RemoveStructure(structure);
    }

    #endregion

    #region ITEMS / DEMANDS

    /// <summary>
    /// The building's demand for the item type with the purpose; null when there is none.
    /// </summary>
    public ItemDemand FindItemDemand(ItemID itemTypeId, ItemDemandBase.SourceType sourceType)
    {
        ItemDemand demand = null;
        // A missing item type or source type both give null.
        if (itemTypeDemandDict.TryGetValue(itemTypeId, out Dictionary<ItemDemandBase.SourceType, ItemDemand> bySource))
            bySource.TryGetValue(sourceType, out demand);
        return demand;
    }

    /// <summary>
    /// Items stored in or on their way to the incoming and production incoming storages, each counted once.
    /// </summary>
    public int CountHeldItems(System.Predicate<Item> match)
    {
        // Both stored and expected items are collected, so the same item can be listed more than
        // once.
        List<Item> items = new List<Item>();
        foreach (BuildingStorageData storage in new[] { incomingStorageData, productionIncomingStorageData })
        {
            if (storage == null)
                continue;
            foreach (StorageBlock block in storage.storageBlocks)
            {
                block.GetStoredItems(items);
                block.GetExpectedItems(items);
            }
        }
        // The match is applied first, then duplicates are collapsed. An item listed both as stored
        // and as expected, and matched, adds 1, not 2.
        return new HashSet<Item>(items.FindAll(match)).Count;
    }

    /// <summary>
    /// Where an item passing through waits when it goes on by train or boat: the outgoing
    /// transport storage; null for one going on by road.
    /// </summary>
    public BuildingStorageData GetOnwardTransportStorage(Item item)
    {
        // An item with no connection after the next one counts as going on by road.
        TransportConnection.Type onBy = item.nextAfterTransportConnection != null ? item.nextAfterTransportConnection.type : TransportConnection.Type.ROAD;
        return onBy == TransportConnection.Type.TRACK || onBy == TransportConnection.Type.SEA ? transportOutgoingStorageData : null;
    }

    public void AddItemDemand(ItemDemand itemDemand)
    {
        // The inner dictionary is created the first time the item type gets a demand.
        if (!itemTypeDemandDict.TryGetValue(itemDemand.itemTypeId, out Dictionary<ItemDemandBase.SourceType, ItemDemand> bySource))
            itemTypeDemandDict[itemDemand.itemTypeId] = bySource = new Dictionary<ItemDemandBase.SourceType, ItemDemand>();
        // A demand with the same source type replaces the earlier one, and only the added event
        // fires.
        bySource[itemDemand.sourceType] = itemDemand;
        onItemDemandAdded?.Invoke(itemDemand);
    }

    public void RemoveItemDemand(ItemDemand itemDemand)
    {
        // The removed event fires only if the demand was actually present. An emptied inner
        // dictionary is removed, so every item type in the outer map keeps at least one demand.
        if (itemTypeDemandDict.TryGetValue(itemDemand.itemTypeId, out Dictionary<ItemDemandBase.SourceType, ItemDemand> bySource) && bySource.Remove(itemDemand.sourceType))
        {
            if (bySource.Count == 0)
                itemTypeDemandDict.Remove(itemDemand.itemTypeId);
            onItemDemandRemoved?.Invoke(itemDemand);
        }
    }

    public void AddItemCategoryDemand(ItemCategoryDemand itemDemand)
    {
        // Created on first use, in the same way as for item types.
        if (!itemCategoryDemandDict.TryGetValue(itemDemand.itemCategory, out Dictionary<ItemDemandBase.SourceType, ItemCategoryDemand> bySource))
            itemCategoryDemandDict[itemDemand.itemCategory] = bySource = new Dictionary<ItemDemandBase.SourceType, ItemCategoryDemand>();
        // A category demand with the same source type replaces the earlier one, and only the added
        // event fires.
        bySource[itemDemand.sourceType] = itemDemand;
        onItemCategoryDemandAdded?.Invoke(itemDemand);
    }

    public void RemoveItemCategoryDemand(ItemCategoryDemand itemDemand)
    {
        // Same removal rule as RemoveItemDemand: the event fires only on an actual removal, and an
        // emptied category entry is dropped.
        if (itemCategoryDemandDict.TryGetValue(itemDemand.itemCategory, out Dictionary<ItemDemandBase.SourceType, ItemCategoryDemand> bySource) && bySource.Remove(itemDemand.sourceType))
        {
            if (bySource.Count == 0)
                itemCategoryDemandDict.Remove(itemDemand.itemCategory);
            onItemCategoryDemandRemoved?.Invoke(itemDemand);
        }
    }

    /// <summary>
    /// Sums the remaining amounts, not the number of demands. Two demands with 3 and 2 left give 5.
    /// </summary>
    public int GetAllDemandCount()
    {
        int count = 0;
        foreach (Dictionary<ItemDemandBase.SourceType, ItemDemand> bySource in itemTypeDemandDict.Values)
        {
            foreach (ItemDemand itemDemand in bySource.Values)
                count += itemDemand.GetRemainingAmount();
        }
        foreach (Dictionary<ItemDemandBase.SourceType, ItemCategoryDemand> bySource in itemCategoryDemandDict.Values)
        {
            foreach (ItemCategoryDemand itemDemand in bySource.Values)
                count += itemDemand.GetRemainingAmount();
        }
        return count;
    }

    /// <summary>
    /// Recomputes every demand's urgency (it depends on the prioritisation and storage levels).
    /// </summary>
    public void UpdateItemDemandsUrgency()
    {
        foreach (Dictionary<ItemDemandBase.SourceType, ItemDemand> bySource in itemTypeDemandDict.Values)
        {
            foreach (ItemDemand itemDemand in bySource.Values)
            {
                // The event fires only when UpdateUrgency returns true.
                if (itemDemand.UpdateUrgency())
                    onItemDemandBaseUrgencyChanged?.Invoke(itemDemand);
            }
        }
        foreach (Dictionary<ItemDemandBase.SourceType, ItemCategoryDemand> bySource in itemCategoryDemandDict.Values)
        {
            foreach (ItemCategoryDemand itemDemand in bySource.Values)
            {
                if (itemDemand.UpdateUrgency())
                    onItemDemandBaseUrgencyChanged?.Invoke(itemDemand);
            }
        }
    }

    /// <summary>
    /// An item on its way here can no longer come; its demand is placed again.
    /// </summary>
    public void OnItemDestinationInvalidated(Item item)
    {
        // The item leaves the export queue, and then every item-type demand is told. Category
        // demands are not told here.
        exportQueue.Remove(item);
        foreach (Dictionary<ItemDemandBase.SourceType, ItemDemand> bySource in itemTypeDemandDict.Values)
        {
            foreach (ItemDemand itemDemand in bySource.Values)
                itemDemand.OnItemInvalidated(item);
        }
    }

    public void AddItemToExportQueue(Item item)
    {
        // The item is never queued twice, but the utility check is forced on every call.
        if (!exportQueue.Contains(item))
            exportQueue.Add(item);
        ForceUtilityIdleCheck();
    }

    /// <summary>
    /// Uses up an item held by this building (for construction, production or needs).
    /// </summary>
    public void ConsumeItem(Item item)
    {
        exportQueue.Remove(item);
        // The item leaves the export queue first, so no utility unit is later sent for it.
        Game.instance.ConsumeItem(ownerData.owner, item);
    }

    /// <summary>
    /// Items stored here look for a new route after a connection of this type changed.
    /// </summary>
    public void RecheckStoredItemRoutes(TransportConnection.Type connectionType)
    {
        foreach (EntityDataComponent dataComp in dataComponents)
        {
            if (dataComp is EntityStorageData storage)
            {
                List<Item> items = new List<Item>();
                storage.GetAllStoredItems(items);
                foreach (Item item in items)
                {
                    // Only items bound for another building are rerouted, starting from this
                    // building's first flag, which can be null.
                    if (item.destinationBuilding != null && item.destinationBuilding != this)
                        item.RefreshRoute(flag, this);
                }
            }
        }
    }

    #endregion

    #region IMPORT / EXPORT

    /// <summary>
    /// The buildings this one sends items to, over all its storages.
    /// </summary>
    public HashSet<Building> GetExportBuildings()
    {
        // Union over all building storages, so a building exported to from two storages appears
        // once.
        HashSet<Building> result = new HashSet<Building>();
        foreach (EntityDataComponent dataComp in dataComponents)
        {
            if (dataComp is BuildingStorageData storage)
                result.UnionWith(storage.exportBuildingHash);
        }
        return result;
    }

    public void ClearExportBuildings()
    {
        foreach (EntityDataComponent dataComp in dataComponents)
        {
            if (dataComp is BuildingStorageData storage)
                storage.exportBuildingHash.Clear();
        }
    }

    /// <summary>
    /// The buildings this one draws items from for the given demand sources (a flags value).
    /// </summary>
    public HashSet<Building> GetImportBuildings(ItemDemandBase.SourceType sourceType)
    {
        HashSet<Building> result = new HashSet<Building>();
        foreach (EntityDataComponent dataComp in dataComponents)
        {
            // Source types are combined bitwise. A storage counts if its source type shares any
            // flag with the one requested.
            if (dataComp is BuildingStorageData storage && (storage.GetSourceType() & sourceType) != 0)
                result.UnionWith(storage.importBuildingHash);
        }
        return result;
    }

    public HashSet<Building> GetConstructionImportBuildings()
    {
        // Returns a copy, or null for a building without construction incoming storage.
        return constructionIncomingStorageData != null ? new HashSet<Building>(constructionIncomingStorageData.importBuildingHash) : null;
    }

    #endregion

    #region TRANSPORT RULES

    public bool HasOutgoingRuleFor(ItemID itemTypeId)
    {
        return HasRule(itemTypeId, outgoingBannedFullItemTypeIds, outgoingBannedExceptStorageItemTypeIds, outgoingAllowedFullItemTypeIds, outgoingAllowedOnlyStorageItemTypeIds);
    }

    public bool HasIncomingRuleFor(ItemID itemTypeId)
    {
        return HasRule(itemTypeId, incomingBannedFullItemTypeIds, incomingBannedExceptStorageItemTypeIds, incomingAllowedFullItemTypeIds, incomingAllowedOnlyStorageItemTypeIds);
    }

    static bool HasRule(ItemID itemTypeId, HashSet<ItemID> bannedFull, HashSet<ItemID> bannedExceptStorage, HashSet<ItemID> allowedFull, HashSet<ItemID> allowedOnlyStorage)
    {
        // True if any of the four sets contains the item type, whether as a ban or an allowance.
        return bannedFull.Contains(itemTypeId) || bannedExceptStorage.Contains(itemTypeId) || (allowedFull != null && allowedFull.Contains(itemTypeId)) || (allowedOnlyStorage != null && allowedOnlyStorage.Contains(itemTypeId));
    }

    public void AddOutgoingTransportRule(ItemID itemTypeId, TransportRuleType ruleType)
    {
        // The outgoing whitelist set is created by the first rule added to it.
        GetRuleSet(ruleType, true, true).Add(itemTypeId);
    }

    public void AddIncomingTransportRule(ItemID itemTypeId, TransportRuleType ruleType)
    {
        GetRuleSet(ruleType, false, true).Add(itemTypeId);
    }

    public void RemoveOutgoingTransportRule(ItemID itemTypeId, TransportRuleType ruleType)
    {
        RemoveRule(itemTypeId, ruleType, true);
    }

    public void RemoveIncomingTransportRule(ItemID itemTypeId, TransportRuleType ruleType)
    {
        RemoveRule(itemTypeId, ruleType, false);
    }

    void RemoveRule(ItemID itemTypeId, TransportRuleType ruleType, bool isOutgoing)
    {
        // Called with create set to false, so removing from a whitelist that does not exist does
        // nothing.
        HashSet<ItemID> set = GetRuleSet(ruleType, isOutgoing, false);
        if (set == null || !set.Remove(itemTypeId))
            return;
        // An emptied whitelist means "no whitelist" again.
        if (set.Count == 0 && (ruleType == TransportRuleType.WHITELIST_FULL || ruleType == TransportRuleType.WHITELIST_ONLY_STORAGE))
        {
            // The emptied set's field is set to null, chosen by direction and by whitelist kind.
            if (isOutgoing && ruleType == TransportRuleType.WHITELIST_FULL) outgoingAllowedFullItemTypeIds = null;
            else if (isOutgoing) outgoingAllowedOnlyStorageItemTypeIds = null;
            else if (ruleType == TransportRuleType.WHITELIST_FULL) incomingAllowedFullItemTypeIds = null;
            else incomingAllowedOnlyStorageItemTypeIds = null;
        }
    }

    HashSet<ItemID> GetRuleSet(TransportRuleType ruleType, bool isOutgoing, bool create)
    {
        switch (ruleType)
        {
            // Blacklist sets always exist, so these cases never return null.
            case TransportRuleType.BLACKLIST_FULL:
                return isOutgoing ? outgoingBannedFullItemTypeIds : incomingBannedFullItemTypeIds;
            case TransportRuleType.BLACKLIST_EXCEPTSTORAGE:
                return isOutgoing ? outgoingBannedExceptStorageItemTypeIds : incomingBannedExceptStorageItemTypeIds;
            case TransportRuleType.WHITELIST_FULL:
                if (isOutgoing)
                    return outgoingAllowedFullItemTypeIds ?? (create ? outgoingAllowedFullItemTypeIds = new HashSet<ItemID>() : null);
                return incomingAllowedFullItemTypeIds ?? (create ? incomingAllowedFullItemTypeIds = new HashSet<ItemID>() : null);
            // Covers WHITELIST_ONLY_STORAGE and any other rule type value.
            default:
                if (isOutgoing)
                    return outgoingAllowedOnlyStorageItemTypeIds ?? (create ? outgoingAllowedOnlyStorageItemTypeIds = new HashSet<ItemID>() : null);
                return incomingAllowedOnlyStorageItemTypeIds ?? (create ? incomingAllowedOnlyStorageItemTypeIds = new HashSet<ItemID>() : null);
        }
    }

    #endregion

    #region SERIALISE

    public override int Serialise(byte[] buffer, int offset)
    {
        // The field order here must match Deserialise exactly; the base entity data follows.
        offset = DataEncoder.Encode(age, buffer, offset);
        offset = DataEncoder.Encode((int)state, buffer, offset);
        offset = DataEncoder.Encode(isFlipped, buffer, offset);
        offset = DataEncoder.Encode(isPrioritised, buffer, offset);
        offset = DataEncoder.Encode(isConstructionPaused, buffer, offset);
        offset = DataEncoder.Encode(isUpgrading, buffer, offset);
        offset = DataEncoder.Encode(isUpgradePaused, buffer, offset);
        offset = DataEncoder.Encode(hasWorkerUnitArrived, buffer, offset);
        offset = DataEncoder.Encode(blessingBoost, buffer, offset);
        // Workers and flags are saved as uids in list order and resolved in OnPostDeserialise.
        offset = DataEncoder.Encode(workerUnits.ConvertAll(u => u.uid).ToArray(), buffer, offset);
        offset = DataEncoder.Encode(flags.ConvertAll(f => f.uid).ToArray(), buffer, offset);
        offset = DataEncoder.Encode(outgoingBannedFullItemTypeIds, buffer, offset);
        offset = DataEncoder.Encode(outgoingBannedExceptStorageItemTypeIds, buffer, offset);
        // A null whitelist is written as an empty set.
        offset = DataEncoder.Encode(outgoingAllowedFullItemTypeIds ?? new HashSet<ItemID>(), buffer, offset);
        offset = DataEncoder.Encode(outgoingAllowedOnlyStorageItemTypeIds ?? new HashSet<ItemID>(), buffer, offset);
        offset = DataEncoder.Encode(incomingBannedFullItemTypeIds, buffer, offset);
        offset = DataEncoder.Encode(incomingBannedExceptStorageItemTypeIds, buffer, offset);
        offset = DataEncoder.Encode(incomingAllowedFullItemTypeIds ?? new HashSet<ItemID>(), buffer, offset);
        offset = DataEncoder.Encode(incomingAllowedOnlyStorageItemTypeIds ?? new HashSet<ItemID>(), buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        int stateInt;
        // Reads the fields in the same order that Serialise writes them.
        offset = DataEncoder.Decode(out age, buffer, offset);
        offset = DataEncoder.Decode(out stateInt, buffer, offset);
        state = (State)stateInt;
        offset = DataEncoder.Decode(out isFlipped, buffer, offset);
        offset = DataEncoder.Decode(out isPrioritised, buffer, offset);
        offset = DataEncoder.Decode(out isConstructionPaused, buffer, offset);
        offset = DataEncoder.Decode(out isUpgrading, buffer, offset);
        offset = DataEncoder.Decode(out isUpgradePaused, buffer, offset);
        offset = DataEncoder.Decode(out hasWorkerUnitArrived, buffer, offset);
        offset = DataEncoder.Decode(out blessingBoost, buffer, offset);
        offset = DataEncoder.Decode(out ppWorkerUnitUIds, buffer, offset);
        offset = DataEncoder.Decode(out ppFlagUIds, buffer, offset);
        offset = DataEncoder.Decode(out outgoingBannedFullItemTypeIds, buffer, offset);
        offset = DataEncoder.Decode(out outgoingBannedExceptStorageItemTypeIds, buffer, offset);
        offset = DataEncoder.Decode(out outgoingAllowedFullItemTypeIds, buffer, offset);
        offset = DataEncoder.Decode(out outgoingAllowedOnlyStorageItemTypeIds, buffer, offset);
        offset = DataEncoder.Decode(out incomingBannedFullItemTypeIds, buffer, offset);
        offset = DataEncoder.Decode(out incomingBannedExceptStorageItemTypeIds, buffer, offset);
        offset = DataEncoder.Decode(out incomingAllowedFullItemTypeIds, buffer, offset);
        offset = DataEncoder.Decode(out incomingAllowedOnlyStorageItemTypeIds, buffer, offset);
        // Turns empty whitelists back into null, as RemoveRule does for one it has emptied.
        if (outgoingAllowedFullItemTypeIds.Count == 0) outgoingAllowedFullItemTypeIds = null;
        if (outgoingAllowedOnlyStorageItemTypeIds.Count == 0) outgoingAllowedOnlyStorageItemTypeIds = null;
        if (incomingAllowedFullItemTypeIds.Count == 0) incomingAllowedFullItemTypeIds = null;
        if (incomingAllowedOnlyStorageItemTypeIds.Count == 0) incomingAllowedOnlyStorageItemTypeIds = null;
        return base.Deserialise(buffer, offset);
    }

    #endregion
}
