/*
 * Registers the flour mill at startup by adding one fully built BuildingInfo to the shared
 * Buildings.buildings list. The entry sets a 3-by-3 footprint and an Age.I stage that holds the
 * build recipe and a wheat-to-flour cycle. It also sets the tiles used for each stock and where
 * the worker and the utility units stand. FlourMillInfo only holds the initialiser; the entry
 * added is a plain BuildingInfo, and other definitions add to the same list, so look entries up by
 * typeId rather than by position.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlourMillInfo : BuildingInfo
{
	/// <summary>
	/// Unity calls this once on load and no game code calls it; it only appends, so a second run
	/// would add a duplicate Flour_Mill entry.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static void OnInit()
	{
		var infos = Buildings.buildings;

		infos.Add(new BuildingInfo
		{
			typeId = BuildingID.Flour_Mill,
			category = Building.Category.Food_Production2,
			baseOffsets = new List<BuildingBaseOffset>
			{
				new BuildingBaseOffset
				{
					// The footprint spans x = -1..1 and y = 0..2. The front row is 12 high, the
					// middle row 40 and the back row 29. Only the front row and the centre tiles
					// (0,1) and (0,2) set no isPassable; the four side tiles of the back two rows
					// are marked impassable.
					coord = new FloorIntVector2(0, 0),
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 1),
					heightOccupation = 40
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 2),
					heightOccupation = 29
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 0),
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 1),
					heightOccupation = 40,
					isPassable = false
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 2),
					heightOccupation = 29,
					isPassable = false
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 0),
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 1),
					heightOccupation = 40,
					isPassable = false
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 2),
					heightOccupation = 29,
					isPassable = false
				}
			},
			ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
			{
				{
					Age.I,
					new List<EntityDataComponentInfo>
					{
						new BuildingConstructionDataInfo
						{
							time = 120,
							costs = new List<Cost>
							{
								new Cost
								{
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.PLANKS,
									quantity = 10
								},
								new Cost
								{
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.STONE,
									quantity = 10
								}
							},
							requirements = new List< Requirement>
							{
								new Requirement
								{
									type = Requirement.Type.Tech_Researched,
									targetId = 50
								},
								new Requirement
								{
									type = Requirement.Type.Tech_Researched,
									targetId = 105
								}
							}
						},
						new BuildingProductionDataInfo
						{
							processTime = 26,
							displayProcessTime = 30,
							itemStackGroupsProduced = new List<ItemStackGroup>
							{
								new ItemStackGroup
								{
									// One cycle turns 4 wheat into 4 flour. processTime (26) and
									// displayProcessTime (30) are separate values, so edit both
									// when changing the cycle length.
									stacks = new List<ItemStack>
									{
										new ItemStack
										{
											itemTypeId = ItemID.FLOUR,
											quantity = 4
										}
									}
								}
							},
							itemRequirements = new List<BuildingProductionRequirement>
							{
								new BuildingProductionRequirement
								{
									itemTypeId = ItemID.WHEAT,
									amount = 4
								}
							},
							activeDirtyType = EntityDirtyType.ANIMATION
						}
					}
				}
			},
			componentInfos = new List<EntityDataComponentInfo>
			{
				new BuildingStorageConstructionIncomingDataInfo
				{
					// Stock tiles use building-local coordinates, and one tile can hold several
					// stocks. (-1,0) holds incoming construction materials (height 3) and outgoing
					// flour (height 2), and (0,2) holds both production stocks.
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							coord = new FloorIntVector2(-1, 0),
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
							coord = new FloorIntVector2(0, 1),
							height = 10
						}
					}
				},
				new BuildingStorageIncomingDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							coord = new FloorIntVector2(1, 0),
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
							coord = new FloorIntVector2(-1, 0),
							height = 2
						}
					}
				},
				new BuildingStorageProductionIncomingDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							coord = new FloorIntVector2(0, 2),
							height = 1,
							slotOffset = 0
						}
					}
				},
				new BuildingStorageProductionDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							coord = new FloorIntVector2(0, 2),
							height = 1,
							slotOffset = 0
						}
					}
				}
			},
			unitPositions = new List<UnitPositionInfo>
			{
				new UnitPositionInfo
				{
					// The worker's home and work spots are the same point, just in front of the
					// centre of (0,1). The two initial utility units share (0,0), mirrored at subX
					// -0.2 and +0.2.
					unitTypeId = UnitID.DEFAULT_WORKER,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 1),
						subX = 0,
						subY = -0.2f
					},
					workLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 1),
						subX = 0,
						subY = -0.2f
					}
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 0),
						subX = -0.2f,
						subY = 0
					}
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 0),
						subX = 0.2f,
						subY = 0
					}
				}
			}
		});
	}
}
