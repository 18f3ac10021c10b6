/*
 * Builds the definition of the huge storehouse and appends it to the shared Buildings.buildings
 * list once, when the game loads. The definition is filled in a fixed order: the 7-by-5 footprint,
 * the construction cost for the bronze age, three storage components, four entrance points and
 * four starting workers. Everything is plain data; the method reads no other state and returns
 * nothing. The storage slots, entrances and worker spots all refer to coordinates inside or just
 * outside the footprint, so changing the footprint means checking those lists too. The definition
 * is marked unavailable before it is registered.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only hosts the registration method; OnInit creates a plain BuildingInfo, not an instance of this
/// class.
/// </summary>
public class StorehouseHugeInfo : BuildingInfo
{
	/// <summary>
	/// Unity calls this static method by itself once per run, so nothing else needs to call it;
	/// Unity does not fix the order among several such methods, so the position of this entry in
	/// the list relative to other buildings is not fixed.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		// Needs Buildings.buildings to exist already when this runs; otherwise the Add at the end
		// throws.
		List<BuildingInfo> buildings = Buildings.buildings;
		BuildingInfo buildingInfo = new BuildingInfo
		{
			typeId = BuildingID.Storehouse_Huge,
			category = Building.Category.Storage
		};
		// Tiles run from x = -3 to 3 and y = 0 to 4, 35 in all, each with heightOccupation 10.
		// Columns x = ±1 and ±3 are set impassable. The outer ring blocks the side facing out:
		// SOUTH on row 0, NORTH on row 4, WEST on column -3, EAST on column 3.
		buildingInfo.baseOffsets = new List<BuildingBaseOffset>
		{
			new BuildingBaseOffset
			{
				// Column x = 0 and row y = 2 set no blocked sides and, apart from the column ±1
				// and ±3 tiles of row 2, leave passability unset. Together they form a cross of
				// open lanes, and each of the four entrances below leads into one end of it.
				coord = new FloorIntVector2(0, 0),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-1, 0),
				isPassable = false,
				inaccessibleDirections = new List<FloorIntVector2>
				{
					FloorIntVector2.SOUTH
				},
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-2, 0),
				inaccessibleDirections = new List<FloorIntVector2>
				{
					FloorIntVector2.SOUTH
				},
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-3, 0),
				isPassable = false,
				inaccessibleDirections = new List<FloorIntVector2>
				{
					FloorIntVector2.SOUTH,
					FloorIntVector2.WEST
				},
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(1, 0),
				isPassable = false,
				inaccessibleDirections = new List<FloorIntVector2>
				{
					FloorIntVector2.SOUTH
				},
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(2, 0),
				inaccessibleDirections = new List<FloorIntVector2>
				{
					FloorIntVector2.SOUTH
				},
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(3, 0),
				isPassable = false,
				inaccessibleDirections = new List<FloorIntVector2>
				{
					FloorIntVector2.SOUTH,
					FloorIntVector2.EAST
				},
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(0, 1),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-1, 1),
				isPassable = false,
				inaccessibleDirections = new List<FloorIntVector2>(),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-2, 1),
				inaccessibleDirections = new List<FloorIntVector2>(),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-3, 1),
				isPassable = false,
				inaccessibleDirections = new List<FloorIntVector2>
				{
					FloorIntVector2.WEST
				},
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(1, 1),
				isPassable = false,
				inaccessibleDirections = new List<FloorIntVector2>(),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(2, 1),
				inaccessibleDirections = new List<FloorIntVector2>(),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(3, 1),
				isPassable = false,
				inaccessibleDirections = new List<FloorIntVector2>
				{
					FloorIntVector2.EAST
				},
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(0, 2),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-1, 2),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-2, 2),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-3, 2),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(1, 2),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(2, 2),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(3, 2),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(0, 3),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-1, 3),
				isPassable = false,
				inaccessibleDirections = new List<FloorIntVector2>(),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-2, 3),
				inaccessibleDirections = new List<FloorIntVector2>(),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-3, 3),
				isPassable = false,
				inaccessibleDirections = new List<FloorIntVector2>
				{
					FloorIntVector2.WEST
				},
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(1, 3),
				isPassable = false,
				inaccessibleDirections = new List<FloorIntVector2>(),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(2, 3),
				inaccessibleDirections = new List<FloorIntVector2>(),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(3, 3),
				isPassable = false,
				inaccessibleDirections = new List<FloorIntVector2>
				{
					FloorIntVector2.EAST
				},
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(0, 4),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-1, 4),
				isPassable = false,
				inaccessibleDirections = new List<FloorIntVector2>
				{
					FloorIntVector2.NORTH
				},
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-2, 4),
				inaccessibleDirections = new List<FloorIntVector2>
				{
					FloorIntVector2.NORTH
				},
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-3, 4),
				isPassable = false,
				inaccessibleDirections = new List<FloorIntVector2>
				{
					FloorIntVector2.NORTH,
					FloorIntVector2.WEST
				},
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(1, 4),
				isPassable = false,
				inaccessibleDirections = new List<FloorIntVector2>
				{
					FloorIntVector2.NORTH
				},
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(2, 4),
				inaccessibleDirections = new List<FloorIntVector2>
				{
					FloorIntVector2.NORTH
				},
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(3, 4),
				isPassable = false,
				inaccessibleDirections = new List<FloorIntVector2>
				{
					FloorIntVector2.NORTH,
					FloorIntVector2.EAST
				},
				heightOccupation = 10
			}
		};
		// Only BRONZE has an entry, so a lookup for any other age finds no construction data here.
		buildingInfo.ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
		{
			{
				Age.BRONZE,
				new List<EntityDataComponentInfo>
				{
					new BuildingConstructionDataInfo
					{
						// Construction takes 30 in whatever time unit BuildingConstructionDataInfo
						// uses; the costs match the regular storehouse exactly.
						time = 30f,
						costs = new List<Cost>
						{
							new Cost
							{
								// Each Cost names one item type and a count: 2 logs here, then 4
								// stone.
								type = Cost.Type.ITEM,
								itemTypeId = ItemID.LOGS,
								quantity = 2
							},
							new Cost
							{
								type = Cost.Type.ITEM,
								itemTypeId = ItemID.STONE,
								quantity = 4
							}
						}
					}
				}
			}
		};
		// Three storage components: one for incoming construction items, one for construction
		// material and one for general goods.
		buildingInfo.componentInfos = new List<EntityDataComponentInfo>
		{
			new BuildingStorageConstructionIncomingDataInfo
			{
				storageOffsets = new List<StorageOffset>
				{
					new StorageOffset
					{
						// The incoming slot shares tile (1,0) with one of the general storage
						// slots below.
						coord = new FloorIntVector2(1, 0),
						height = 3
					}
				}
			},
			new BuildingStorageConstructionDataInfo
			{
				storageOffsets = new List<StorageOffset>
				{
					new StorageOffset
					{
						// Uses tile (0,1), an open tile on the centre lane, with height 20 against
						// height 3 for every other slot in this building.
						coord = new FloorIntVector2(0, 1),
						height = 20
					}
				}
			},
			new BuildingStorageTemporaryDataInfo
			{
				storageOffsets = new List<StorageOffset>
				{
					new StorageOffset
					{
						// There are 16 slots, one on each impassable tile outside row 2 (x in -3,
						// -1, 1, 3 and y in 0, 1, 3, 4). centreOffset moves a slot toward the
						// inside of the building by 0.15 on each outer edge it touches. For
						// example, corner (-3,0) gets (+0.15, +0.15), and (1,1), which touches no
						// edge, gets (0,0).
						coord = new FloorIntVector2(-3, 0),
						height = 3,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(0.15f, 0.15f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(-3, 1),
						height = 3,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(0.15f, 0f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(-3, 3),
						height = 3,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(0.15f, 0f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(-3, 4),
						height = 3,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(0.15f, -0.15f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(1, 0),
						height = 3,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(0f, 0.15f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(1, 1),
						height = 3,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(0f, 0f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(1, 3),
						height = 3,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(0f, 0f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(1, 4),
						height = 3,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(0f, -0.15f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(-1, 0),
						height = 3,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(0f, 0.15f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(-1, 1),
						height = 3,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(0f, 0f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(-1, 3),
						height = 3,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(0f, 0f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(-1, 4),
						height = 3,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(0f, -0.15f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(3, 0),
						height = 3,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(-0.15f, 0.15f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(3, 1),
						height = 3,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(-0.15f, 0f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(3, 3),
						height = 3,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(-0.15f, 0f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(3, 4),
						height = 3,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(-0.15f, -0.15f)
					}
				},
				isStorehouse = true,
				isAllowedRules = true,
				defaultMode = BuildingStorageData.DefaultMode.NOTHING
			}
		};
		// Each entry gives a tile just outside the footprint and the step that leads into it. The
		// four entries sit at the ends of the open cross.
		buildingInfo.customEntranceDirections = new List<FloorIntVector2Direction>
		{
			new FloorIntVector2Direction
			{
				// Worked example: (0,-1) plus dir (0,1) gives (0,0), the bottom tile of the centre
				// column, whose SOUTH side is left open for this reason. Likewise (-4,2) plus
				// (1,0) gives (-3,2), which blocks no WEST side.
				coord = new FloorIntVector2(0, -1),
				dir = new FloorIntVector2(0, 1)
			},
			new FloorIntVector2Direction
			{
				coord = new FloorIntVector2(0, 5),
				dir = new FloorIntVector2(0, -1)
			},
			new FloorIntVector2Direction
			{
				coord = new FloorIntVector2(-4, 2),
				dir = new FloorIntVector2(1, 0)
			},
			new FloorIntVector2Direction
			{
				coord = new FloorIntVector2(4, 2),
				dir = new FloorIntVector2(-1, 0)
			}
		};
		// Four workers start in the building, all on the central tile (0,2) where the two lanes
		// cross.
		buildingInfo.unitPositions = new List<UnitPositionInfo>
		{
			new UnitPositionInfo
			{
				// The sub-offsets of ±0.25 place the four workers at the four corners of tile
				// (0,2), so they do not overlap.
				unitTypeId = UnitID.UTILITY,
				isInitial = true,
				homeLayerOffset = new FloorIntVector2SubLocation
				{
					coord = new FloorIntVector2(0, 2),
					subX = -0.25f,
					subY = 0.25f
				}
			},
			new UnitPositionInfo
			{
				unitTypeId = UnitID.UTILITY,
				isInitial = true,
				homeLayerOffset = new FloorIntVector2SubLocation
				{
					coord = new FloorIntVector2(0, 2),
					subX = 0.25f,
					subY = 0.25f
				}
			},
			new UnitPositionInfo
			{
				unitTypeId = UnitID.UTILITY,
				isInitial = true,
				homeLayerOffset = new FloorIntVector2SubLocation
				{
					coord = new FloorIntVector2(0, 2),
					subX = 0.25f,
					subY = -0.25f
				}
			},
			new UnitPositionInfo
			{
				unitTypeId = UnitID.UTILITY,
				isInitial = true,
				homeLayerOffset = new FloorIntVector2SubLocation
				{
					coord = new FloorIntVector2(0, 2),
					subX = -0.25f,
					subY = -0.25f
				}
			}
		};
		// Of the two storehouse definitions, only this one sets isAvailable.
		buildingInfo.isAvailable = false;
		// The list receives the definition only after every field above has been set.
		buildings.Add(buildingInfo);
	}
}
