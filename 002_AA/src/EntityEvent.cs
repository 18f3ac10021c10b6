/// <summary>
/// Base for events about entities, built on ObjectCacheItem. Each event carries an entity uid, a
/// Type, a tick and an integer target. Subclasses set their Type in their constructor and clear
/// their object references in Release before calling the base release. The Type values are split
/// into numbered ranges by area: buildings, boats, trains, units, items, structures, bridges, water
/// content and visibility.
/// </summary>
public class EntityEvent : ObjectCacheItem
{
    /// <summary>
    /// The uid and the tick both start at -1 until a sender sets them.
    /// </summary>
    public int entityUId = -1;
    public Type type;
    public int tick = -1;
    public int targetInt;

    /// <summary>
    /// A member with an explicit number starts a range, and each following member is one higher, so
    /// adding a member at the end of a range leaves every later range unchanged.
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// OnCreation through VictoryPointScored take the values 0 to 27 in order.
        /// </summary>
        OnCreation,
        StateChange,
        HQSpecialInit,
        ResidenceGeneratingEnergy,
        ResidenceSatisfactionChange,
        NaturalResourceAmountChange,
        FloraGrowthChange,
        FloraGrown,
        StorageAddItem,
        NaturalResourceMineNaturalResourceTypeChange,
        PositionUpdated,
        NaturalResourceMineExhausted,
        StructureRefresh,
        FlagToggleHighlightOn,
        FlagToggleHighlightOff,
        TempPositionUpdated,
        NaturalResourceMineBuildingChanged,
        Selectable,
        SelectableHover,
        SelectableSelected,
        NaturalResourceMineValidityChange,
        DestroyHover,
        PlayerChangeColour,
        DestroyOneWaySignalHover,
        CrashedColonyShipRecovered,
        RunestoneControlled,
        RunestoneUncontrolled,
        VictoryPointScored,
        Height,
        TintColorUpdate,

        /// <summary>
        /// Contribution and blessing events take 49 to 51, and the bridge events that follow take
        /// 52 to 54.
        /// </summary>
        BuildingItemContributed = 49,
        BuildingItemWithdrawn,
        BuildingBlessingChanged,

        BridgeValidityUpdated,
        BridgeNeighbourUpdated,
        BridgeSupportUpdated,

        /// <summary>
        /// FlagHasRule through MilitaryWatchtowerCaptured take 55 to 86, so BuildingRemoved is 60
        /// and MilitaryTakeHit is 80.
        /// </summary>
        FlagHasRule = 55,
        BuildingChangeFlora,
        BuildingFromProcessing,
        BuildingToProcessing,
        BuildingChangedOwner,
        BuildingRemoved,
        MountainMineOutputResourceToggled,
        BuildingBotCreationStarted,
        BuildingBotCreationCompleted,
        BuildingBotCreationSpecialStarted,
        BuildingBotCreationSpecialCompleted,
        BuildingConstructionCompleted,
        BuildingUpgradeInitiated,
        BuildingUpgradeCancelled,
        BuildingUpgradeCompleted,
        BuildingCompleteProcessing,
        BuildingStartProcessing,
        BuildingCancelProcessing,
        SpacePortShipAction,
        BuildingSubAction,
        EntityToggleValid,
        BuildingItemSold,
        BuildingItemPurchased,
        BuildingStartDestruction1,
        BuildingDestructionComplete,
        MilitaryTakeHit,
        MilitaryTakeDamage,
        MilitaryChangeTarget,
        MilitaryFireProjectile,
        MilitaryToggleRangeIndicator,
        MilitaryUpdateHitPoints,
        MilitaryWatchtowerCaptured,

        /// <summary>
        /// Boat events take 90 to 94.
        /// </summary>
        BoatAddUnit = 90,
        BoatDockAtPort,
        BoatConstructionStarted,
        BoatConstructionCompleted,
        BoatItemAddedToStorage,

        /// <summary>
        /// Train and track events take 97 to 106.
        /// </summary>
        TrainStartMoving = 97,
        TrainStopMoving,
        TrainAddUnit,
        TrainDock,
        TrainUndock,
        TrainConstructionStarted,
        TrainConstructionCompleted,
        TrainItemAddedToStorage,
        TrackNeighboursChanged,
        TrackOneWaySignalChanged,

        /// <summary>
        /// Unit events run from 110 to 146, which leaves 147 to 149 free before the item range at
        /// 150.
        /// </summary>
        UnitFetchItem = 110,
        UnitCompletePickUpItem,
        UnitStartWorkerProcessing,
        UnitCompleteWorkerProcessing,
        UnitStartSleep,
        UnitEndSleep,
        UnitStartPickUpItem,
        UnitUtilityStartPickUpItemA,
        UnitUtilityStartPickUpItemB,
        UnitUtilityStartDropOffItemA,
        UnitUtilityStartDropOffItemB,
        UnitStartDropOffItem,
        UnitCompleteDropOffItem,
        UnitCancelWorkerProcessing,
        UnitStartIdle,
        UnitCompleteIdle,
        UnitInstantRefresh,
        UnitToggleRawMaterial,
        UnitCarrierToggleBlocked,
        UnitStartDestruction1,
        UnitCompleteDestruction1,
        UnitEnergySupplied,
        /// <summary>
        /// This member still holds its slot at 132; removing it would shift every later unit value
        /// down by one.
        /// </summary>
        zzz_UnitHideCarryingRawMaterial,
        UnitOnGameComplete,
        UnitOnWorkerBuildingFuelUpdated,
        UnitWaveAtCamera,
        UnitFarmerToggleHarvesting,
        UnitFarmerToggleSeeding,
        UnitTrainDriverToggleBlocked,
        UnitTrainDriverToggleDocked,
        UnitBoostIndicatorUpdated,
        UnitHeadToWork,
        TreeBoostUpdated,
        FishingBoatToggleCatch,
        FishingBoatProcessChange,
        UnitSoldierArriveAtWork,
        UnitBlessingChanged,

        ItemCreation = 150,
        ItemAddedToStorage,
        ItemPickedUp,
        ItemOnStartDropOff,
        ItemStartMoveWithinStorage,
        ItemStartDropWithinStorage,

        /// <summary>
        /// Structure destruction takes 160 and 161, and the two field events carry on from there as
        /// 162 and 163.
        /// </summary>
        StructureStartDestruction = 160,
        StructureDestructionComplete,

        FieldHarvestTile,
        FieldPlant,

        RoadBridgeSegmentCompleted = 170,
        RoadBridgeLandRouteChange,
        RoadBridgeBuilderCarryResourcesChanged,

        WaterContentActiveFishingChanged = 180,

        /// <summary>
        /// The explicit 181 matches the value this member would get anyway, as the next after 180.
        /// </summary>
        ScenarioStartMarkerPropertyChange = 181,

        /// <summary>
        /// Visibility and destruction events take 240 to 242.
        /// </summary>
        EntityFogOfWarUpdated = 240,
        EntityToggleVisibility,
        EntityDestroyed
    }
}
