/*
 * Builds one building definition at load time and appends it to the shared Buildings.buildings
 * list, so the registered entry is a plain BuildingInfo filled in by OnInit. The definition has a
 * 3-by-5 cell footprint, one age-independent set of components plus a per-age set under the
 * default Age key, a limit of one instance, and three unit slots. All sub-objects are created
 * inline, and the info is added to the list only after every field is set, so anything reading the
 * list never sees a half-built entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeadquartersInfo : BuildingInfo
{
	/// <summary>
	/// Unity calls this static method once after scene load without any instance, which is why all
	/// setup happens here instead of in a constructor.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static private void OnInit()
	{
		List<BuildingInfo> list = Buildings.buildings;
		BuildingInfo i = new BuildingInfo
		{
			typeId = BuildingID.Colony_Ship,
			category = Building.Category.None
		};
		// The footprint spans x from -1 to 1 and y from 0 to 4, fifteen offsets in all, added row
		// by row as centre, west and east cells.
		List<BuildingBaseOffset> list2 = new List<BuildingBaseOffset>();
		// The centre column sets no isPassable and lists no blocked directions in rows 0 to 3,
		// while most side cells set isPassable to false.
		BuildingBaseOffset buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 0),
			inaccessibleDirections = new List<FloorIntVector2>(),
			heightOccupation = 12
		};
		list2.Add(buildingBaseOffset);
		// Side cells list their outward edge in both inaccessibleDirections and sidesToAdjust.
		// This cell also blocks SOUTH and NORTH, which no other west cell does.
		BuildingBaseOffset buildingBaseOffset2 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-1, 0),
			inaccessibleDirections = new List<FloorIntVector2>
			{
				FloorIntVector2.WEST,
				FloorIntVector2.SOUTH,
				FloorIntVector2.NORTH
			},
			sidesToAdjust = new List<FloorIntVector2>
			{
				FloorIntVector2.WEST
			},
			heightOccupation = 12
		};
		list2.Add(buildingBaseOffset2);
		BuildingBaseOffset buildingBaseOffset3 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(1, 0),
			inaccessibleDirections = new List<FloorIntVector2>
			{
				FloorIntVector2.EAST,
				FloorIntVector2.SOUTH
			},
			isPassable = false,
			sidesToAdjust = new List<FloorIntVector2>
			{
				FloorIntVector2.EAST
			},
			heightOccupation = 12
		};
		list2.Add(buildingBaseOffset3);
		// Each reassignment creates a new object before the next Add, so the entry already stored
		// in list2 keeps its own values.
		buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 1),
			inaccessibleDirections = new List<FloorIntVector2>(),
			heightOccupation = 12
		};
		list2.Add(buildingBaseOffset);
		buildingBaseOffset2 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-1, 1),
			inaccessibleDirections = new List<FloorIntVector2>
			{
				FloorIntVector2.WEST
			},
			isPassable = false,
			sidesToAdjust = new List<FloorIntVector2>
			{
				FloorIntVector2.WEST
			},
			heightOccupation = 12
		};
		list2.Add(buildingBaseOffset2);
		buildingBaseOffset3 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(1, 1),
			inaccessibleDirections = new List<FloorIntVector2>
			{
				FloorIntVector2.EAST
			},
			isPassable = false,
			sidesToAdjust = new List<FloorIntVector2>
			{
				FloorIntVector2.EAST
			},
			heightOccupation = 12
		};
		list2.Add(buildingBaseOffset3);
		buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 2),
			inaccessibleDirections = new List<FloorIntVector2>(),
			heightOccupation = 12
		};
		list2.Add(buildingBaseOffset);
		buildingBaseOffset2 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-1, 2),
			inaccessibleDirections = new List<FloorIntVector2>
			{
				FloorIntVector2.WEST
			},
			isPassable = false,
			sidesToAdjust = new List<FloorIntVector2>
			{
				FloorIntVector2.WEST
			},
			heightOccupation = 12
		};
		list2.Add(buildingBaseOffset2);
		buildingBaseOffset3 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(1, 2),
			inaccessibleDirections = new List<FloorIntVector2>
			{
				FloorIntVector2.EAST
			},
			isPassable = false,
			sidesToAdjust = new List<FloorIntVector2>
			{
				FloorIntVector2.EAST
			},
			heightOccupation = 12
		};
		list2.Add(buildingBaseOffset3);
		// Height steps up from 12 in rows 0 to 2 to 45 in the centre and 40 at the sides for rows
		// 3 and 4.
		buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 3),
			inaccessibleDirections = new List<FloorIntVector2>(),
			heightOccupation = 45
		};
		list2.Add(buildingBaseOffset);
		buildingBaseOffset2 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-1, 3),
			inaccessibleDirections = new List<FloorIntVector2>
			{
				FloorIntVector2.WEST
			},
			isPassable = false,
			sidesToAdjust = new List<FloorIntVector2>
			{
				FloorIntVector2.WEST
			},
			heightOccupation = 40
		};
		list2.Add(buildingBaseOffset2);
		buildingBaseOffset3 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(1, 3),
			inaccessibleDirections = new List<FloorIntVector2>
			{
				FloorIntVector2.EAST
			},
			isPassable = false,
			sidesToAdjust = new List<FloorIntVector2>
			{
				FloorIntVector2.EAST
			},
			heightOccupation = 40
		};
		list2.Add(buildingBaseOffset3);
		// Row 4 is the last row, so its cells add NORTH to both lists. The corners list two
		// directions each.
		buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 4),
			inaccessibleDirections = new List<FloorIntVector2>
			{
				FloorIntVector2.NORTH
			},
			sidesToAdjust = new List<FloorIntVector2>
			{
				FloorIntVector2.NORTH
			},
			heightOccupation = 45
		};
		list2.Add(buildingBaseOffset);
		buildingBaseOffset2 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-1, 4),
			inaccessibleDirections = new List<FloorIntVector2>
			{
				FloorIntVector2.WEST,
				FloorIntVector2.NORTH
			},
			isPassable = false,
			sidesToAdjust = new List<FloorIntVector2>
			{
				FloorIntVector2.WEST,
				FloorIntVector2.NORTH
			},
			heightOccupation = 40
		};
		list2.Add(buildingBaseOffset2);
		buildingBaseOffset3 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(1, 4),
			inaccessibleDirections = new List<FloorIntVector2>
			{
				FloorIntVector2.EAST,
				FloorIntVector2.NORTH
			},
			isPassable = false,
			sidesToAdjust = new List<FloorIntVector2>
			{
				FloorIntVector2.EAST,
				FloorIntVector2.NORTH
			},
			heightOccupation = 40
		};
		list2.Add(buildingBaseOffset3);
		i.baseOffsets = list2;
		// Only default(Age) has an entry, so these components are the only per-age set this
		// definition provides.
		i.ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
		{
			{
				default(Age),
				new List<EntityDataComponentInfo>
				{
					new BuildingConstructionDataInfo
					{
						// Zero time and an empty cost list describe a building that has nothing to
						// pay or wait for.
						time = 0f,
						costs = new List<Cost>()
					},
					new BuildingMilitaryDataInfo
					{
						hitPoints = -1,
						canBeAttacked = false,
						canAttack = false,
						ownershipRange = 13,
						ownershipPower = 1,
						targetLocations = new List<BuildingMilitaryFireLocationOffset>
						{
							new BuildingMilitaryFireLocationOffset
							{
								// The single target location sits on the tall centre cell (0,3),
								// at height 30, below that cell's occupation height of 45.
								coord = new FloorIntVector2(0, 3),
								height = 30
							}
						},
						canRepair = false
					},
					new BuildingProductionDataInfo
					{
						processTime = 60f,
						additionalTime = 0f,
						itemStackGroupsProduced = new List<ItemStackGroup>
						{
							new ItemStackGroup
							{
								id = 0,
								stacks = new List<ItemStack>
								{
									new ItemStack
									{
										itemTypeId = ItemID.ENERGY_L1,
										quantity = 1
									}
								}
							},
							new ItemStackGroup
							{
								id = 1,
								stacks = new List<ItemStack>
								{
									new ItemStack
									{
										itemTypeId = ItemID.LOGS,
										quantity = 1
									}
								}
							}
						},
						itemRequirements = new List<BuildingProductionRequirement>(),
						defaultProductionBalance = 50
					}
				}
			}
		};
		// These components are stored outside the age dictionary, so they stay the same in every
		// age.
		i.componentInfos = new List<EntityDataComponentInfo>
		{
			new BuildingStorageConstructionDataInfo
			{
				// The construction, special and production storages all sit on cell (0,3), told
				// apart by height: 2 for construction and production, and 16 for special.
				storageOffsets = new List<StorageOffset>
				{
					new StorageOffset
					{
						coord = new FloorIntVector2(0, 3),
						height = 2
					}
				}
			},
			new BuildingStorageOutgoingDataInfo
			{
				storageOffsets = new List<StorageOffset>
				{
					new StorageOffset
					{
						// Outgoing storage uses the two east cells at rows 0 and 1, both marked
						// impassable in the footprint.
						coord = new FloorIntVector2(1, 0),
						height = 3
					},
					new StorageOffset
					{
						coord = new FloorIntVector2(1, 1),
						height = 3
					}
				}
			},
			new BuildingStorageSpecialDataInfo
			{
				storageOffsets = new List<StorageOffset>
				{
					new StorageOffset
					{
						// The special storage has 60 shelf slots and starts with 16 LOGS and 8
						// ENERGY_L1, which matches the two items the production component makes.
						coord = new FloorIntVector2(0, 3),
						height = 16,
						slotOffset = 0f,
						heightOffset = 2f,
						shelfItemSlotCount = 60
					}
				},
				startingItems = new List<ItemStack>
				{
					new ItemStack
					{
						itemTypeId = ItemID.LOGS,
						quantity = 16
					},
					new ItemStack
					{
						itemTypeId = ItemID.ENERGY_L1,
						quantity = 8
					}
				}
			},
			new BuildingStorageProductionDataInfo
			{
				storageOffsets = new List<StorageOffset>
				{
					new StorageOffset
					{
						coord = new FloorIntVector2(0, 3),
						height = 2
					}
				}
			},
			new BuildingBotCreationDataInfo
			{
				creationDuration = 2f,
				floorCoord = new FloorIntVector2(-1, 0),
				floorRotation = FloorIntVector2.WEST
			}
		};
		// A limit of 1 allows only one headquarters to exist at a time.
		i.maxAmount = 1;
		i.unitPositions = new List<UnitPositionInfo>
		{
			new UnitPositionInfo
			{
				// The worker uses the same spot for home and work, (0,3) shifted -0.25 in subY.
				// The two UTILITY slots below define only a home position.
				unitTypeId = UnitID.COLONY_SHIP_WORKER,
				homeLayerOffset = new FloorIntVector2SubLocation
				{
					coord = new FloorIntVector2(0, 3),
					subX = 0f,
					subY = -0.25f
				},
				workLayerOffset = new FloorIntVector2SubLocation
				{
					coord = new FloorIntVector2(0, 3),
					subX = 0f,
					subY = -0.25f
				}
			},
			new UnitPositionInfo
			{
				unitTypeId = UnitID.UTILITY,
				homeLayerOffset = new FloorIntVector2SubLocation
				{
					coord = new FloorIntVector2(0, 1),
					subX = -0.25f,
					subY = 0.25f
				}
			},
			new UnitPositionInfo
			{
				unitTypeId = UnitID.UTILITY,
				homeLayerOffset = new FloorIntVector2SubLocation
				{
					coord = new FloorIntVector2(0, 1),
					subX = -0.25f,
					subY = -0.25f
				}
			}
		};
		// Registration comes last, so the entry is complete when it becomes visible in the list.
		list.Add(i);
	}
}
