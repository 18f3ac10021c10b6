/*
 * Builds the fixed table of unit definitions, one UnitInfo per UnitID, each with a single
 * locomotor component that sets its top speed and, for a few types, custom pick-up and drop-off
 * times. Get() builds every object again on each call and keeps no state, so callers can edit or
 * reorder the result without affecting anyone else's copy. Speeds take only five values: 0.05,
 * 0.04, 0.03, 0.025 and 0.02. Entries come in a fixed order, and each ID is used exactly once.
 */
using System.Collections.Generic;

public class Units 
{
    /// <summary>
    /// Returns 29 entries in insertion order. Nothing is cached, so each call allocates the whole
    /// table again; a caller that needs it repeatedly should keep its own reference.
    /// </summary>
    public static List <UnitInfo> Get()
    {
        List <UnitInfo> createdUnits = new List <UnitInfo> ();
        // Only four types set pickUpTime or dropOffTime here: carrier, utility, lumberjack and
        // fisher. Every other entry leaves both at whatever UnitInfo itself initialises them to.
        // The carrier and the utility share the top speed of 0.05.
        createdUnits.Add (new UnitInfo () {typeId = UnitID.CARRIER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.05f},
    }) ,  pickUpTime = 0.5f ,  dropOffTime = 0.5f});
        // Sets only dropOffTime, so pickUpTime stays at the UnitInfo default; the drop-off of 0.05
        // is a tenth of the carrier's 0.5.
        createdUnits.Add (new UnitInfo () {typeId = UnitID.UTILITY,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.05f},
    }) ,  dropOffTime = 0.05f});
        // From here on, entries without times differ only in typeId and maxSpeed, so each block is
        // independent of the others.
        createdUnits.Add (new UnitInfo () {typeId = UnitID.BUILDER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.04f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.RESIDENT,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.04f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.DEFAULT_WORKER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.04f},
    })});
        // Lumberjack handling times of 0.01 are fifty times shorter than the carrier's 0.5, while
        // its speed of 0.03 is three fifths of the carrier's.
        createdUnits.Add (new UnitInfo () {typeId = UnitID.LUMBERJACK,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.03f},
    }) ,  pickUpTime = 0.01f ,  dropOffTime = 0.01f});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.RESOURCE_COLLECTOR,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.03f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.BOAT_BUILDER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.04f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.FORESTER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.04f},
    })});
        // The fisher uses 0.2 for both pick-up and drop-off, between the lumberjack's and the
        // carrier's times, at the same 0.03 speed as the lumberjack.
        createdUnits.Add (new UnitInfo () {typeId = UnitID.FISHER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.03f},
    }) ,  pickUpTime = 0.2f ,  dropOffTime = 0.2f});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.SOLDIER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.04f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.MILITARY_REPAIRER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.04f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.ROAD_LAYER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.04f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.RESEARCHER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.04f},
    })});
        // 0.02 is the slowest speed in the table, two fifths of the carrier's 0.05, and is shared
        // by eight types from the orchard picker down to the minter.
        createdUnits.Add (new UnitInfo () {typeId = UnitID.ORCHARD_PICKER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.02f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.BOAT_CAPTAIN,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.03f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.WHEAT_FARMER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.02f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.MOUNTAIN_MINER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.02f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.BAKER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.02f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.BLACKSMITH,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.02f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.TRAIN_DRIVER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.03f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.VEGETABLE_FARMER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.02f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.COCOA_FARM_PICKER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.02f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.COLONY_SHIP_WORKER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.04f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.ROAD_BRIDGE_BUILDER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.03f},
    })});
        // The priest and the preacher are the only entries at 0.025, halfway between the 0.03 and
        // 0.02 values.
        createdUnits.Add (new UnitInfo () {typeId = UnitID.PRIEST,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.025f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.FISHING_BOAT_CAPTAIN,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.04f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.PREACHER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.025f},
    })});
        createdUnits.Add (new UnitInfo () {typeId = UnitID.MINTER,
            componentInfos = new List <EntityDataComponentInfo> (new EntityDataComponentInfo [] {
        new EntityLocomotorDataInfo () { maxSpeed = 0.02f},
    })});
        // Ownership passes entirely to the caller; nothing in this class keeps a reference to the
        // list or its entries.
        return createdUnits;
    }
}
