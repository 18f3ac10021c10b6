/*
 * Builds one BuildingInfo for the large space port when the game starts and appends it to the
 * shared building list. The static OnInit fills the entry in a fixed order: the ten-row floor
 * footprint with its walled edges, a construction time, the storage components and trade-terminal
 * timing, the outside tiles that lead in, and eight starting utility units. It then sets maxAmount
 * and isAvailable and adds the entry. The class itself declares nothing but this hook, and the
 * registered entry is a plain BuildingInfo rather than an instance of this class.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The class exists only to host the load hook below, so it is never instantiated by the shown
/// code.
/// </summary>
public class LargeTradeTerminalInfo : BuildingInfo
{
    /// <summary>
    /// Unity calls this static method once at startup without any scene object. With no load type
    /// given, it runs after the first scene has loaded.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void OnInit()
    {
        // The local refers to the same list object as Buildings.buildings, so the Add at the end
        // changes the shared registry. Code that reads the list before this hook runs will not see
        // the port.
        List<BuildingInfo> buildings = Buildings.buildings;

        // Only typeId and category are set in the initializer. Every other field is assigned step
        // by step below on the same object.
        BuildingInfo b = new BuildingInfo()
        {
            typeId = BuildingID.Space_Port_Large,
            category = Building.Category.Transport
        };
        // Lays out 60 tiles, with x from -2 to 3 and y from 0 to 9, one row of six for each y. The
        // listed directions mark sides that cannot be crossed, so the outer ring is walled: WEST
        // on x = -2, EAST on x = 3, SOUTH on row 0 and NORTH on row 9. Tiles that set isPassable =
        // false are solid. The others keep the type's default and form the walkable lanes, such as
        // x = -1 and x = 2 in rows 0 to 5, all of rows 3 to 5 inside the walls, and x = 0 and 1 in
        // rows 6 to 8.
        b.baseOffsets = new()
        {
            new ()
            {
                // The wall has gaps that line up with customEntranceDirections below. Row 0 leaves
                // SOUTH open only at x = -1 and x = 2, which match the entrances at (-1, -1) and
                // (2, -1) facing (0, 1). Row 2 leaves WEST open at (-2, 2) and EAST open at (3,
                // 2), which match the entrances at (-3, 2) and (4, 2). Changing a wall direction
                // here or moving an entrance there breaks this pairing.
                coord = new (-2, 0),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.WEST,
                    FloorIntVector2.SOUTH
                },
                isPassable = false
            },
        new ()
            {
                coord = new (-1, 0),
                inaccessibleDirections = new ()
                {
                },
            },
        new ()
            {
                coord = new (0, 0),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.SOUTH
                },
                isPassable = false
            },
            new ()
            {
                coord = new (1, 0),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.SOUTH
                },
                isPassable = false
            },
            new ()
            {
                coord = new (2, 0),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (3, 0),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.EAST,
                    FloorIntVector2.SOUTH
                },
                isPassable = false
            },

            new ()
            {
                coord = new (-2, 1),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.WEST,
                },
                isPassable = false
            },
            new ()
            {
                coord = new (-1, 1),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (0, 1),
                inaccessibleDirections = new ()
                {
                },
                isPassable = false
            },
            new ()
            {
                coord = new (1, 1),
                inaccessibleDirections = new ()
                {
                },
                isPassable = false
            },
            new ()
            {
                coord = new (2, 1),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (3, 1),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.EAST,
                },
                isPassable = false
            },
        new ()
            {
                coord = new (-2, 2),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (-1, 2),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (0, 2),
                inaccessibleDirections = new ()
                {
                },
                isPassable = false
            },
            new ()
            {
                coord = new (1, 2),
                inaccessibleDirections = new ()
                {
                },
                isPassable = false
            },
            new ()
            {
                coord = new (2, 2),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (3, 2),
                inaccessibleDirections = new ()
                {
                },
            },

            new ()
            {
                coord = new (-2, 3),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.WEST,
                },
                isPassable = false
            },
            new ()
            {
                coord = new (-1, 3),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (0, 3),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (1, 3),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (2, 3),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (3, 3),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.EAST,
                },
                isPassable = false
            },

        new ()
            {
                coord = new (-2, 4),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.WEST,
                },
            },
            new ()
            {
                coord = new (-1, 4),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (0, 4),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (1, 4),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (2, 4),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (3, 4),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.EAST,
                },
            },
            
        new ()
            {
                coord = new (-2, 5),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.WEST,
                },
            },
            new ()
            {
                coord = new (-1, 5),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (0, 5),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (1, 5),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (2, 5),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (3, 5),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.EAST,
                },
            },
            
        new ()
            {
                coord = new (-2, 6),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.WEST,
                },
                isPassable = false
            },
            new ()
            {
                coord = new (-1, 6),
                inaccessibleDirections = new ()
                {
                },
                isPassable = false
            },
            new ()
            {
                coord = new (0, 6),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (1, 6),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (2, 6),
                inaccessibleDirections = new ()
                {
                },
                isPassable = false
            },
            new ()
            {
                coord = new (3, 6),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.EAST,
                },
                isPassable = false
            },
            
        new ()
            {
                coord = new (-2, 7),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.WEST,
                },
                isPassable = false
            },
            new ()
            {
                coord = new (-1, 7),
                inaccessibleDirections = new ()
                {
                },
                isPassable = false
            },
            new ()
            {
                coord = new (0, 7),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (1, 7),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (2, 7),
                inaccessibleDirections = new ()
                {
                },
                isPassable = false
            },
            new ()
            {
                coord = new (3, 7),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.EAST,
                },
                isPassable = false
            },
            
        new ()
            {
                coord = new (-2, 8),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.WEST,
                },
                isPassable = false
            },
            new ()
            {
                coord = new (-1, 8),
                inaccessibleDirections = new ()
                {
                },
                isPassable = false
            },
            new ()
            {
                coord = new (0, 8),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (1, 8),
                inaccessibleDirections = new ()
                {
                },
            },
            new ()
            {
                coord = new (2, 8),
                inaccessibleDirections = new ()
                {
                },
                isPassable = false
            },
            new ()
            {
                coord = new (3, 8),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.EAST,
                },
                isPassable = false
            },
            
        new ()
            {
                coord = new (-2, 9),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.WEST,
                    FloorIntVector2.NORTH
                },
                isPassable = false
            },
            new ()
            {
                coord = new (-1, 9),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.NORTH
                },
                isPassable = false
            },
            new ()
            {
                coord = new (0, 9),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.NORTH
                },
                isPassable = false
            },
            new ()
            {
                coord = new (1, 9),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.NORTH
                },
                isPassable = false
            },
            new ()
            {
                coord = new (2, 9),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.NORTH
                },
                isPassable = false
            },
            new ()
            {
                coord = new (3, 9),
                inaccessibleDirections = new ()
                {
                    FloorIntVector2.EAST,
                    FloorIntVector2.NORTH
                },
                isPassable = false
            },

        };

        // Construction data is keyed by age. Only (Age)0 has an entry, and it holds a single
        // BuildingConstructionDataInfo.
        b.ageComponentsDict = new ()
        {
            {
                (Age)0,
                new ()
                {
                    new BuildingConstructionDataInfo()
                    {
                        // The time is 60 and the costs list is empty, so no resource amounts are
                        // listed for building the port.
                        time = 60,
                        costs = new()
                        {
                        }
                    }
                }
            }
        };

        // Each storage component places stacks by the same offsets used in baseOffsets, with a
        // height for each tile. Every storage tile lies on a solid footprint tile except the
        // construction drop at (-1, 0) and the trade-ship stack at (0, 7), which sit on walkable
        // tiles. The list ends with the trade terminal settings: ships every 60, at least 45
        // docked, 7 to land and 7 to depart, at most 72 sales per visit, and floorCoord (0, 4) in
        // the middle of the walkable rows. Landing, minimum dock and departure add up to 7 + 45 +
        // 7 = 59, one less than shipInterval.
        b.componentInfos = new()
        {
            new BuildingStorageConstructionIncomingDataInfo()
            {
                // Construction deliveries use a single spot, not the solid incoming tiles.
                storageOffsets = new()
                {
                    new ()
                    {
                        // The spot is (-1, 0), the first walkable tile inside the south entrance
                        // at (-1, -1), with height 3.
                        coord = new (-1, 0),
                        height = 3
                    },
                }
            },
            new BuildingStorageConstructionDataInfo()
            {
                storageOffsets = new()
                {
                    new ()
                    {
                        // The spot is (0, 2) with height 20. The incoming storage below reuses
                        // this same tile with height 3, so the two components share one
                        // coordinate.
                        coord = new (0, 2),
                        height = 20
                    },
                }
            },
            new BuildingStorageIncomingDataInfo()
            {
                storageOffsets = new()
                {
                    new ()
                    {
                        // The six incoming stacks all have height 3. Three sit on column 0 in rows
                        // 2, 1 and 0, and three sit on the west edge x = -2 in rows 3, 1 and 0.
                        // The edge stacks skip (-2, 2), which is the open gap for the west
                        // entrance.
                        coord = new (0, 2),
                        height = 3
                    },
                    new ()
                    {
                        coord = new (0, 1),
                        height = 3
                    },
                    new ()
                    {
                        coord = new (0, 0),
                        height = 3
                    },

                    new ()
                    {
                        coord = new (-2, 3),
                        height = 3
                    },
                    new ()
                    {
                        coord = new (-2, 1),
                        height = 3
                    },
                    new ()
                    {
                        coord = new (-2, 0),
                        height = 3
                    }
                }
            },
        new BuildingStorageOutgoingDataInfo()
            {
                             defaultMode = BuildingStorageData.DefaultMode.NOTHING,
                isAllowedRules = false,
                storageOffsets = new()
                {
                    new ()
                    {
                        // Only this component sets defaultMode to NOTHING and isAllowedRules to
                        // false. Its six height-3 stacks sit on column 1 in rows 2 to 0 and on the
                        // east edge x = 3 in rows 3, 1 and 0. The edge stacks skip (3, 2), which
                        // is the open gap for the east entrance, just as the incoming stacks skip
                        // (-2, 2).
                        coord = new (1, 2),
                        height = 3
                    },
                    new ()
                    {
                        coord = new (3, 3),
                        height = 3
                    },

                    new ()
                    {
                        coord = new (1, 1),
                        height = 3
                    },
                    new ()
                    {
                        coord = new (3, 1),
                        height = 3
                    },
                    
                    new ()
                    {
                        coord = new (1, 0),
                        height = 3
                    },
                    new ()
                    {
                        coord = new (3, 0),
                        height = 3
                    },
                }
            },

        new BuildingStorageTradeShipSaleDataInfo()
            {
                storageOffsets = new()
                {
                    new ()
                    {
                        // Sale storage uses one stack at (0, 7) with height 999 and slotOffset 0.
                        // This tile is in the walkable lane of rows 6 to 8.
                        coord = new (0, 7),
                        height = 999,
                        slotOffset = 0
                    },
                }
            },
            new BuildingStorageTradeShipPurchaseDataInfo()
            {
                storageOffsets = new()
                {
                    new ()
                    {
                        // Purchase storage repeats the sale entry exactly, so both sit on the same
                        // tile with the same height and slotOffset. Changing one without the other
                        // puts them on different tiles.
                        coord = new (0, 7),
                        height = 999,
                        slotOffset = 0
                    },
                }
            },

            new BuildingTradeTerminalDataInfo()
            {
                shipInterval = 60,
                minShipDockDuration = 45,
                shipLandingDuration = 7,
                shipDepartDuration = 7,
                maxSalesPerVisit = 72,
                floorCoord = new (0, 4)
            }
        };

        // All four entrance tiles lie just outside the footprint, at y = -1, x = -3 and x = 4.
        // Each dir is one step pointing back into the building.
        b.customEntranceDirections = new()
        {
            new ()
            {
                // For example, (-1, -1) + (0, 1) = (-1, 0) reaches the walkable tile that holds
                // the construction drop. In the same way, (4, 2) + (-1, 0) = (3, 2) reaches the
                // open east gap.
                coord = new (-1, -1),
                dir = new (0, 1)
            },
            new ()
            {
                coord = new (2, -1),
                dir = new (0, 1)
            },
            new ()
            {
                coord = new (-3, 2),
                dir = new (1, 0)
            },
            new ()
            {
                coord = new (4, 2),
                dir = new (-1, 0)
            }
        };

        // Eight utility units are listed, four on each of two tiles.
        b.unitPositions = new()
        {
            new ()
            {
                // Every unit is initial. The first four share tile (-1, 4) and the last four share
                // (2, 4), both walkable. Their sub offsets of ±0.25 in x and y place one unit in
                // each quarter of its tile, so no two units on a tile share a point.
                unitTypeId = UnitID.UTILITY,
                isInitial = true,
                homeLayerOffset = new ()
                {
                    coord = new (-1, 4),
                    subX = -0.25f,
                    subY = -0.25f
                },
            },
            new ()
            {
                unitTypeId = UnitID.UTILITY,
                isInitial = true,
                homeLayerOffset = new ()
                {
                    coord = new (-1, 4),
                    subX = 0.25f,
                    subY = -0.25f
                },
            },
            new ()
            {
                unitTypeId = UnitID.UTILITY,
                isInitial = true,
                homeLayerOffset = new ()
                {
                    coord = new (-1, 4),
                    subX = 0.25f,
                    subY = 0.25f
                },
            },
            new ()
            {
                unitTypeId = UnitID.UTILITY,
                isInitial = true,
                homeLayerOffset = new ()
                {
                    coord = new (-1, 4),
                    subX = -0.25f,
                    subY = 0.25f
                },
            },

            new ()
            {
                unitTypeId = UnitID.UTILITY,
                isInitial = true,
                homeLayerOffset = new ()
                {
                    coord = new (2, 4),
                    subX = -0.25f,
                    subY = -0.25f
                },
            },
            new ()
            {
                unitTypeId = UnitID.UTILITY,
                isInitial = true,
                homeLayerOffset = new ()
                {
                    coord = new (2, 4),
                    subX = 0.25f,
                    subY = -0.25f
                },
            },
            new ()
            {
                unitTypeId = UnitID.UTILITY,
                isInitial = true,
                homeLayerOffset = new ()
                {
                    coord = new (2, 4),
                    subX = 0.25f,
                    subY = 0.25f
                },
            },
            new ()
            {
                unitTypeId = UnitID.UTILITY,
                isInitial = true,
                homeLayerOffset = new ()
                {
                    coord = new (2, 4),
                    subX = -0.25f,
                    subY = 0.25f
                },
            },
        };

        // Sets maxAmount to 1 on this entry before it is added.
        b.maxAmount = 1;
        // Sets isAvailable to false on this entry as well.
        b.isAvailable = false;

        // The Add comes last, after every field is set. The list stores a reference to b rather
        // than a copy, so the shared registry and this local point to the same object.
        buildings.Add(b);
    }
}
