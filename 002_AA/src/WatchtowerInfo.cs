/*
 * Registers the watchtower building definition at load: Unity runs the static OnInit because of
 * RuntimeInitializeOnLoadMethod, and OnInit builds one BuildingInfo and appends it to the shared
 * Buildings.buildings list. The definition sets a 2-by-2 footprint, then per-age data for
 * TWILIGHT, LEVEL_1 and LEVEL_2. Each age pairs construction costs and tech requirements with
 * military stats such as ownership range, hit points, attack ammunition and repair items. Fire and
 * target locations, plus two of the storage entries, point at tile (0,1), the one footprint tile
 * carrying a Special_Tile requirement. Unit positions cover a military repairer, a soldier whose
 * offsets are keyed by age, and an initial utility unit.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Information for constructing a building.
/// <para>See the individual fields for setup details.</para>
/// </summary> 
public class WatchtowerInfo : BuildingInfo
{
    // This method adds the new building to the buildings list
    [RuntimeInitializeOnLoadMethod]
    private static void OnInit()
    {
        // A reference to the shared static list, not a copy; each run of OnInit appends one entry,
        // and no check for an existing Watchtower entry is made.
        List<BuildingInfo> BuildingsListInfo = Buildings.buildings;
        // A plain BuildingInfo instance. Unlike the vegetable farm, isAvailable is not set here
        // and keeps its default.
        BuildingInfo buildingInfo1 = new BuildingInfo
        {
            typeId = BuildingID.Watchtower,
            category = Building.Category.Military,
            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset
                {
                    // Four footprint tiles, x 0 to 1 and y 0 to 1. Top-row tiles (0,1) and (1,1)
                    // block WEST, NORTH and EAST, while the bottom row blocks WEST on (0,0) and
                    // EAST and SOUTH on (1,0). This leaves (0,0) as the only tile that does not
                    // list SOUTH. Only (0,1) sets heightOccupation (26).
                    coord = new FloorIntVector2(0, 0),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.WEST,
                    },
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(1, 0),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.EAST,
                        FloorIntVector2.SOUTH,
                    },
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(0, 1),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.WEST,
                        FloorIntVector2.NORTH,
                        FloorIntVector2.EAST,
                    },
                    requirements = new List<Requirement> {
                        new Requirement
                        {
                            // Only tile (0,1) carries a placement requirement, a Special_Tile with
                            // no targetId, unlike the Tech_Researched entries below. The same tile
                            // holds every fire and target location, the construction storage and
                            // the production-incoming storage.
                            type = Requirement.Type.Special_Tile
                        },
                    },
                    heightOccupation = 26,
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(1, 1),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.WEST,
                        FloorIntVector2.NORTH,
                        FloorIntVector2.EAST,
                    },
                },
            },
            ageComponentsDict = new Dictionary <Age, List<EntityDataComponentInfo>>
            {
                //0
                {
                    Age.TWILIGHT, new List<EntityDataComponentInfo>
                    {
                        new BuildingConstructionDataInfo
                        {
                            // TWILIGHT construction: time 90, 8 logs and an explicit energyCost of
                            // 0. Later ages keep time 90 and do not set energyCost.
                            time = 90.0f,
                            costs = new List<Cost>
                            {
                                // Logs
                                new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.LOGS, quantity = 8 },
                            },
                            energyCost = 0,
                        },
                        new BuildingMilitaryDataInfo
                        {
                            ownershipPower = 8,
                            ownershipRange = 11,
                            hitPoints = 100,
                            canAttack = false,
                            attackRange = 16,
                            attackItemRequirement = new BuildingMilitaryAttackRequirement
                            {
                                itemTypeId = ItemID._NONE,
                                amount = 0,
                            },
                            armourDamageReductionMultiplier = 1.0f,
                            hitPointsPerRepair = 10,
                            repairItemRequirements = new List<BuildingMilitaryRepairRequirement>
                            {
                                // Logs
                                new BuildingMilitaryRepairRequirement { itemTypeId = ItemID.LOGS, amount = 1 },
                            },
                            zzz_repairItemTypeIds = new List<ItemID>
                            {
                                ItemID.LOGS,
                            },
                            repairTime = 15f,
                            targetLocations = new List<BuildingMilitaryFireLocationOffset>
                            {
                                new BuildingMilitaryFireLocationOffset
                                {
                                    // At TWILIGHT, canAttack is false and the attack requirement
                                    // is ItemID._NONE with amount 0, but attackRange 16 is still
                                    // set. No fireLocations list is given, only this target
                                    // location at height 20 on (0,1). Repair data:
                                    // hitPointsPerRepair 10 against 100 hitPoints, 1 log per
                                    // repair and repairTime 15, with LOGS also listed in
                                    // zzz_repairItemTypeIds.
                                    coord = new FloorIntVector2(0, 1),
                                    height = 20,
                                },
                            }
                        },
                    }
                },
                // 1
                {
                    Age.LEVEL_1, new List<EntityDataComponentInfo>
                    {
                        new BuildingConstructionDataInfo
                        {
                            // LEVEL_1 construction costs 8 planks and 8 stone and lists two
                            // Tech_Researched requirements, targetId 50 and 20.
                            time = 90.0f,
                            costs = new List<Cost>
                            {
                                new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS, quantity = 8 },
                                new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.STONE, quantity = 8 },
                            },
                            requirements = new List<Requirement>
                            {
                                new Requirement
                                {
                                    // targetId 20 also appears in this age's attackRequirements
                                    // below, so the same value gates both construction and attack
                                    // at LEVEL_1.
                                    type = Requirement.Type.Tech_Researched,
                                    targetId = 50,
                                },
                                new Requirement
                                {
                                    type = Requirement.Type.Tech_Researched,
                                    targetId = 20,
                                },
                            },
                        },
                        new BuildingMilitaryDataInfo
                        {
                            ownershipPower = 8,
                            ownershipRange = 14,
                            hitPoints = 250,
                            canAttack = true,
                            attackRange = 16,
                            zzz_attackItemTypeId = ItemID.ARROWS,
                            attackRequirements = new List<Requirement>
                            {
                                new Requirement
                                {
                                    // Besides tech 20, attack at LEVEL_1 has an
                                    // attackItemRequirement of 1 ARROWS. zzz_attackItemTypeId
                                    // above names the same item, and zzz_repairItemTypeIds repeats
                                    // the STONE and PLANKS of repairItemRequirements. Each pair
                                    // only stays consistent if both sides are edited together.
                                    type = Requirement.Type.Tech_Researched,
                                    targetId = 20,
                                },
                            },
                            attackItemRequirement = new BuildingMilitaryAttackRequirement
                            {
                                itemTypeId = ItemID.ARROWS,
                                amount = 1,
                            },
                            preparingFireTime = 0.5f,
                            fireTime = 0.15f,
                            fireAmount = 6,
                            reloadTime = 15f,
                            armourDamageReductionMultiplier = 1.0f,
                            hitPointsPerRepair = 15,
                            repairItemRequirements = new List<BuildingMilitaryRepairRequirement>
                            {
                                new BuildingMilitaryRepairRequirement { itemTypeId = ItemID.STONE, amount = 1 },
                                new BuildingMilitaryRepairRequirement { itemTypeId = ItemID.PLANKS, amount = 1 },
                            },
                            zzz_repairItemTypeIds = new List<ItemID>
                            {
                                ItemID.STONE,
                                ItemID.PLANKS,
                            },
                            repairTime = 15f,
                            fireLocations = new List<BuildingMilitaryFireLocationOffset>
                            {
                                new BuildingMilitaryFireLocationOffset
                                {
                                    // LEVEL_1 fires from height 12 on (0,1) and uses a target
                                    // location at height 20 on the same tile. Timing is
                                    // preparingFireTime 0.5, fireTime 0.15, fireAmount 6 and
                                    // reloadTime 15.
                                    coord = new FloorIntVector2(0, 1),
                                    height = 12,
                                },
                            },
                            targetLocations = new List<BuildingMilitaryFireLocationOffset>
                            {
                                new BuildingMilitaryFireLocationOffset
                                {
                                    // Same target point as TWILIGHT.
                                    coord = new FloorIntVector2(0, 1),
                                    height = 20,
                                },
                            },
                        },
                    }
                },
                // 2
                {
                    Age.LEVEL_2, new List<EntityDataComponentInfo>
                    {
                        new BuildingConstructionDataInfo
                        {
                            // LEVEL_2 construction costs 10 planks, 10 bricks and 6 iron, with
                            // time unchanged at 90.
                            time = 90.0f,
                            costs = new List<Cost>
                            {
                                new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS, quantity = 10 },
                                new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.BRICKS, quantity = 10 },
                                new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.IRON, quantity = 6 },
                            },
                            requirements = new List<Requirement>
                            {
                                new Requirement
                                {
                                    // As at LEVEL_1, the second requirement (25) reappears as this
                                    // age's attack requirement.
                                    type = Requirement.Type.Tech_Researched,
                                    targetId = 51,
                                },
                                new Requirement
                                {
                                    type = Requirement.Type.Tech_Researched,
                                    targetId = 25,
                                },
                            },
                        },
                        new BuildingMilitaryDataInfo
                        {
                            ownershipPower = 8,
                            ownershipRange = 17,
                            hitPoints = 500,
                            canAttack = true,
                            attackRange = 18,
                            zzz_attackItemTypeId = ItemID.CANNONBALLS,
                            attackRequirements = new List<Requirement>
                            {
                                new Requirement
                                {
                                    // Across the three ages, ownershipRange steps 11, 14, 17,
                                    // hitPoints 100, 250, 500, hitPointsPerRepair 10, 15, 20 and
                                    // attackRange 16, 16, 18, while ownershipPower stays 8. At
                                    // LEVEL_2 both zzz_attackItemTypeId and attackItemRequirement
                                    // name CANNONBALLS, and BRICKS and IRON appear in both repair
                                    // lists.
                                    type = Requirement.Type.Tech_Researched,
                                    targetId = 25,
                                },
                            },
                            attackItemRequirement = new BuildingMilitaryAttackRequirement
                            {
                                itemTypeId = ItemID.CANNONBALLS,
                                amount = 1,
                            },
                            preparingFireTime = 0.5f,
                            fireTime = 0.15f,
                            fireAmount = 6,
                            reloadTime = 15f,
                            armourDamageReductionMultiplier = 1.0f,
                            hitPointsPerRepair = 20,
                            repairItemRequirements = new List<BuildingMilitaryRepairRequirement>
                            {
                                new BuildingMilitaryRepairRequirement { itemTypeId = ItemID.BRICKS, amount = 1 },
                                new BuildingMilitaryRepairRequirement { itemTypeId = ItemID.IRON, amount = 1 },
                            },
                            zzz_repairItemTypeIds = new List<ItemID>
                            {
                                ItemID.BRICKS,
                                ItemID.IRON,
                            },
                            repairTime = 15f,
                            fireLocations = new List<BuildingMilitaryFireLocationOffset>
                            {
                                new BuildingMilitaryFireLocationOffset
                                {
                                    // Fire height 15 here, against 12 at LEVEL_1. The timing
                                    // values match LEVEL_1.
                                    coord = new FloorIntVector2(0, 1),
                                    height = 15,
                                },
                            },
                            targetLocations = new List<BuildingMilitaryFireLocationOffset>
                            {
                                new BuildingMilitaryFireLocationOffset
                                {
                                    // The target location is height 20 on (0,1) in all three ages.
                                    coord = new FloorIntVector2(0, 1),
                                    height = 20,
                                },
                            },
                        },
                    }
                },
            },
            componentInfos = new List<EntityDataComponentInfo>
            {
                new BuildingStorageConstructionIncomingDataInfo
                {
                        // Four storage entries and no outgoing storage. Construction-incoming
                        // (height 3) and incoming (height 4) sit on (1,1), while construction
                        // storage (height 20) and production-incoming (height 2) use (0,1).
                        storageOffsets = new List<StorageOffset>
                        {
                        // input 1
                         new StorageOffset
                         {
                             coord = new FloorIntVector2(1, 1),
                             height = 3,
                         },
                    },
                },
                new BuildingStorageConstructionDataInfo
                {
                        storageOffsets = new List<StorageOffset>
                        {
                        // input 1
                         new StorageOffset
                         {
                             // Construction storage at height 20, the same height as the target
                             // locations on this tile.
                             coord = new FloorIntVector2(0, 1),
                             height = 20,
                             slotOffset = 0,
                         },
                    },
                },
                new BuildingStorageIncomingDataInfo
                {
                        storageOffsets = new List<StorageOffset>
                        {
                        // input 1
                         new StorageOffset
                         {
                             coord = new FloorIntVector2(1, 1),
                             height = 4,
                         },
                    },
                },
                new BuildingStorageProductionIncomingDataInfo
                {
                        storageOffsets = new List<StorageOffset>
                        {
                        // input 1
                         new StorageOffset
                         {
                             // Production-incoming storage is defined even though every age holds
                             // only construction and military components and no production data.
                             coord = new FloorIntVector2(0, 1),
                             height = 2,
                             slotOffset = 0,
                         },
                    },
                },

            },
            unitPositions = new List<UnitPositionInfo>
            {
                // Military repairer
                new UnitPositionInfo
                {
                    // The repairer has separate home and work offsets on (0,0), at (-0.3, 0.3) and
                    // (0, 0.4). The soldier that follows sets home and work offsets per age for
                    // LEVEL_1, LEVEL_2 and LEVEL_3, with the same value for home and work in each
                    // age. It also sets flat offsets at the centre of (0,1). The utility unit is
                    // isInitial and has only a home offset.
                    unitTypeId = UnitID.MILITARY_REPAIRER,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 0),
                        subX = -0.3f,
                        subY = 0.3f,
                    },
                    workLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 0),
                        subX = -0f,
                        subY = 0.4f,
                    },
                },
                // soldier
                new UnitPositionInfo
                {
                    unitTypeId = UnitID.SOLDIER,
                    homeLayerOffsetDict = new Dictionary<Age, FloorIntVector2SubLocation>
                    {
                        {
                            Age.LEVEL_1,
                            new FloorIntVector2SubLocation
                            {
                                coord = new FloorIntVector2(0, 1),
                                subX = -0.05f,
                                subY = -0.06f,
                            }
                        },
                        {
                            Age.LEVEL_2,
                            new FloorIntVector2SubLocation
                            {
                                coord = new FloorIntVector2(0, 1),
                                subX = 0f,
                                subY = 0.09f,
                            }
                        },
                        {
                            Age.LEVEL_3,
                            new FloorIntVector2SubLocation
                            {
                                coord = new FloorIntVector2(0, 1),
                                subX = 0.15f,
                                subY = -0.175f,
                            }
                        },
                    },
                    workLayerOffsetDict = new Dictionary<Age, FloorIntVector2SubLocation>
                    {
                        {
                            Age.LEVEL_1,
                            new FloorIntVector2SubLocation
                            {
                                coord = new FloorIntVector2(0, 1),
                                subX = -0.05f,
                                subY = -0.06f,
                            }
                        },
                        {
                            Age.LEVEL_2,
                            new FloorIntVector2SubLocation
                            {
                                coord = new FloorIntVector2(0, 1),
                                subX = 0f,
                                subY = 0.09f,
                            }
                        },
                        {
                            Age.LEVEL_3,
                            new FloorIntVector2SubLocation
                            {
                                coord = new FloorIntVector2(0, 1),
                                subX = 0.15f,
                                subY = -0.175f,
                            }
                        },
                    },
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 1),
                        subX = -0f,
                        subY = 0f,
                    },
                    workLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 1),
                        subX = -0f,
                        subY = 0f,
                    },
                },
                new UnitPositionInfo
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 0),
                        subX = 0.3f,
                        subY = 0.0f,
                    },
                },
            },
        };

        // Add the new building to the buildings list
        BuildingsListInfo.Add(buildingInfo1);
    }
}
