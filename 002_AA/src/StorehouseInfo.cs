/*
 * Builds the definition of the regular storehouse, a 3-by-3 building, and appends it to
 * Buildings.buildings once when the game loads. It follows the same order as the huge storehouse
 * and uses the same construction cost and the same construction slots. It differs in having five
 * smaller general slots, zzz_maxFlags set to 2, no custom entrances and three workers who share
 * one corner tile.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only hosts OnInit; the registered object is a plain BuildingInfo.
/// </summary>
public class StorehouseInfo : BuildingInfo
{
	/// <summary>
	/// Unity calls this once by itself; its order against other registration methods is not fixed.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		// Buildings.buildings must already exist, or the final Add throws.
		List<BuildingInfo> buildings = Buildings.buildings;
		BuildingInfo buildingInfo = new BuildingInfo
		{
			typeId = BuildingID.Storehouse,
			category = Building.Category.Storage
		};
		// Nine tiles: x = -1 to 1 and y = 0 to 2. The centre column x = 0 and tile (-1,0) leave
		// passability unset, and the rest are impassable. Blocked sides cover the corners and row
		// 2. The middle side tiles (-1,1) and (1,1) and the south side of (0,0) list no blocked
		// side.
		buildingInfo.baseOffsets = new List<BuildingBaseOffset>
		{
			new BuildingBaseOffset
			{
				// (0,0) has no blocked sides, so units can step in from the south.
				coord = new FloorIntVector2(0, 0),
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-1, 0),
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
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(1, 1),
				isPassable = false,
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(0, 2),
				inaccessibleDirections = new List<FloorIntVector2>
				{
					FloorIntVector2.NORTH
				},
				heightOccupation = 10
			},
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-1, 2),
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
				coord = new FloorIntVector2(1, 2),
				isPassable = false,
				inaccessibleDirections = new List<FloorIntVector2>
				{
					FloorIntVector2.NORTH,
					FloorIntVector2.EAST
				},
				heightOccupation = 10
			}
		};
		// Same single BRONZE entry as the huge storehouse: 30 time, 2 logs and 4 stone.
		buildingInfo.ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
		{
			{
				Age.BRONZE,
				new List<EntityDataComponentInfo>
				{
					new BuildingConstructionDataInfo
					{
						time = 30f,
						costs = new List<Cost>
						{
							new Cost
							{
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
		buildingInfo.componentInfos = new List<EntityDataComponentInfo>
		{
			new BuildingStorageConstructionIncomingDataInfo
			{
				storageOffsets = new List<StorageOffset>
				{
					new StorageOffset
					{
						// The incoming construction slot is at (1,0) with height 3, as in the huge
						// storehouse.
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
						// The construction material slot is at (0,1), the middle tile, with height
						// 20.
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
						// Five slots with height 2 sit on the impassable tiles; (-1,0) is left
						// free for the workers. The offsets move each slot inward by 0.15 per
						// outer edge, e.g. (1,2) gets (-0.15, -0.15).
						coord = new FloorIntVector2(1, 0),
						height = 2,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(-0.15f, 0.15f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(-1, 1),
						height = 2,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(0.15f, 0f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(1, 1),
						height = 2,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(-0.15f, 0f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(-1, 2),
						height = 2,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(0.15f, -0.15f)
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(1, 2),
						height = 2,
						slotOffset = 0.2f,
						centreOffset = new FloorVector2(-0.15f, -0.15f)
					}
				},
				isStorehouse = true,
				isAllowedRules = true,
				defaultMode = BuildingStorageData.DefaultMode.NOTHING
			}
		};
		buildingInfo.zzz_maxFlags = 2;
		// Three workers start on tile (-1,0), which stays passable and holds no slot. They are
		// spread out by differing sub-offsets.
		buildingInfo.unitPositions = new List<UnitPositionInfo>
		{
			new UnitPositionInfo
			{
				unitTypeId = UnitID.UTILITY,
				isInitial = true,
				homeLayerOffset = new FloorIntVector2SubLocation
				{
					coord = new FloorIntVector2(-1, 0),
					subX = 0.1f,
					subY = -0.1f
				}
			},
			new UnitPositionInfo
			{
				unitTypeId = UnitID.UTILITY,
				isInitial = true,
				homeLayerOffset = new FloorIntVector2SubLocation
				{
					coord = new FloorIntVector2(-1, 0),
					subX = -0.15f,
					subY = 0.25f
				}
			},
			new UnitPositionInfo
			{
				unitTypeId = UnitID.UTILITY,
				isInitial = true,
				homeLayerOffset = new FloorIntVector2SubLocation
				{
					coord = new FloorIntVector2(-1, 0),
					subX = 0.3f,
					subY = 0.2f
				}
			}
		};
		// The definition is added only once it is fully built; unlike the huge storehouse,
		// isAvailable is not set here.
		buildings.Add(buildingInfo);
	}
}
