/*
 * Builds the cattle farm definition when the game loads and appends it to Buildings.buildings. It
 * follows the same staged pattern: footprint, CLASSIC-age components, age-independent storage,
 * then unit positions. The object created and registered is a plain BuildingInfo, while
 * CowFarmInfo only hosts the initializer. The footprint has two parts: an occupied 4 by 2 building
 * block, and a 2 by 2 patch of non-occupying tiles that carry terrain requirements and seed a
 * Cow_Field structure. Production yields two products, each sent to its own restricted outgoing
 * spot.
 */
using System.Collections.Generic;
using UnityEngine;

public class CowFarmInfo : BuildingInfo
{
	/// <summary>
	/// Unity runs this parameterless static method automatically at start-up because of the
	/// attribute.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		List<global::BuildingInfo> buildings = Buildings.buildings;
		// The registered instance is a BuildingInfo, and obj and buildingInfo2 to buildingInfo4
		// below are all aliases of it.
		BuildingInfo buildingInfo = new BuildingInfo();
		buildingInfo.typeId = BuildingID.Cow_Farm;
		buildingInfo.category = global::Building.Category.Food_Production2;
		BuildingInfo obj = buildingInfo;
		// Building tiles span x from -1 to 2 and y from 0 to 1. The left pair of columns (x = -1
		// and 0) occupies height 12 and the right pair (x = 1 and 2) height 15. Only the two x =
		// -1 tiles are impassable.
		List<BuildingBaseOffset> list = new List<BuildingBaseOffset>();
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-1, 0),
			heightOccupation = 12,
			isPassable = false
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 0),
			heightOccupation = 12
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(1, 0),
			heightOccupation = 15
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(2, 0),
			heightOccupation = 15
		});
		BuildingBaseOffset buildingBaseOffset = new BuildingBaseOffset();
		buildingBaseOffset.coord = new FloorIntVector2(-1, 1);
		buildingBaseOffset.heightOccupation = 12;
		buildingBaseOffset.isPassable = false;
		// The two left tiles of row 1 mark their north side for adjustment, the side that faces
		// the field patch at y = 2.
		buildingBaseOffset.sidesToAdjust = new List<FloorIntVector2> { FloorIntVector2.NORTH };
		list.Add(buildingBaseOffset);
		BuildingBaseOffset buildingBaseOffset2 = new BuildingBaseOffset();
		buildingBaseOffset2.coord = new FloorIntVector2(0, 1);
		buildingBaseOffset2.heightOccupation = 12;
		buildingBaseOffset2.sidesToAdjust = new List<FloorIntVector2> { FloorIntVector2.NORTH };
		list.Add(buildingBaseOffset2);
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(1, 1),
			heightOccupation = 15
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(2, 1),
			heightOccupation = 15
		});
		// Rows y = 2 and 3 at x = -1 and 0 are not occupied, bypass verification, turn off
		// auto-adjust and each require terrain category 0. Only (-1, 2) names Cow_Field as the
		// structure to create.
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-1, 2),
			isOccupy = false,
			isBypassVerify = true,
			structureToCreate = StructureID.Cow_Field,
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.IsTerrainCategory,
					matchIdHash = new HashSet<int> { 0 }
				}
			}
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 2),
			isOccupy = false,
			isBypassVerify = true,
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.IsTerrainCategory,
					matchIdHash = new HashSet<int> { 0 }
				}
			}
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-1, 3),
			isOccupy = false,
			isBypassVerify = true,
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.IsTerrainCategory,
					matchIdHash = new HashSet<int> { 0 }
				}
			}
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 3),
			isOccupy = false,
			isBypassVerify = true,
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.IsTerrainCategory,
					matchIdHash = new HashSet<int> { 0 }
				}
			}
		});
		// The footprint is complete, and buildingInfo2 below is the same instance.
		obj.baseOffsets = list;
		BuildingInfo buildingInfo2 = buildingInfo;
		Dictionary<Age, List<EntityDataComponentInfo>> dictionary = new Dictionary<Age, List<EntityDataComponentInfo>>();
		Dictionary<Age, List<EntityDataComponentInfo>> dictionary2 = dictionary;
		// Only Age.CLASSIC receives components, and list3 to list5 all alias list2.
		Age key = Age.CLASSIC;
		List<EntityDataComponentInfo> list2 = new List<EntityDataComponentInfo>();
		List<EntityDataComponentInfo> list3 = list2;
		BuildingConstructionDataInfo buildingConstructionDataInfo = new BuildingConstructionDataInfo();
		// Construction takes time 90 and costs 8 stone, 8 planks and 4 bricks, behind the same
		// tech id 51 as the cocoa plantation.
		buildingConstructionDataInfo.time = 90f;
		buildingConstructionDataInfo.costs = new List<Cost>
		{
			new Cost
			{
				type = Cost.Type.ITEM,
				itemTypeId = ItemID.STONE,
				quantity = 8
			},
			new Cost
			{
				type = Cost.Type.ITEM,
				itemTypeId = ItemID.PLANKS,
				quantity = 8
			},
			new Cost
			{
				type = Cost.Type.ITEM,
				itemTypeId = ItemID.BRICKS,
				quantity = 4
			}
		};
		buildingConstructionDataInfo.requirements = new List<Requirement>
		{
			new Requirement
			{
				type = Requirement.Type.Tech_Researched,
				targetId = 51
			}
		};
		BuildingConstructionDataInfo buildingConstructionDataInfo2 = buildingConstructionDataInfo;
		list3.Add(buildingConstructionDataInfo);
		List<EntityDataComponentInfo> list4 = list2;
		// Each cycle yields two separate stack groups, id 0 with 2 milk and id 1 with 2 hide. It
		// requires cows rather than a field category.
		BuildingProductionDataInfo buildingProductionDataInfo = new BuildingProductionDataInfo();
		buildingProductionDataInfo.processTime = 60f;
		// Process time bounds: processTime is 60 and minProcessTime is 15.
		buildingProductionDataInfo.minProcessTime = 15f;
		buildingProductionDataInfo.itemStackGroupsProduced = new List<ItemStackGroup>
		{
			new ItemStackGroup
			{
				id = 0,
				stacks = new List<ItemStack>
				{
					new ItemStack
					{
						itemTypeId = ItemID.MILK,
						quantity = 2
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
						itemTypeId = ItemID.HIDE,
						quantity = 2
					}
				}
			}
		};
		buildingProductionDataInfo.itemRequirements = new List<BuildingProductionRequirement>
		{
			new BuildingProductionRequirement
			{
				animalTypeId = AnimalID.COW
			}
		};
		BuildingProductionDataInfo buildingProductionDataInfo2 = buildingProductionDataInfo;
		list4.Add(buildingProductionDataInfo);
		List<EntityDataComponentInfo> list5 = list2;
		BuildingStructuresDataInfo buildingStructuresDataInfo = new BuildingStructuresDataInfo();
		// Cow_Field allowance: amount 20, minAmount 11, reductionInProcessTime 5, anchored at
		// baseCoord (0, 2) and requiring a continuous layout. As arithmetic, 20 - 11 = 9 fields
		// above the minimum, and 9 × 5 = 45, which equals the gap between processTime 60 and
		// minProcessTime 15.
		buildingStructuresDataInfo.structureAllowances = new List<BuildingStructureAllowanceDataInfo>
		{
			new BuildingStructureAllowanceDataInfo
			{
				structureTypeId = StructureID.Cow_Field,
				amount = 20,
				minAmount = 11,
				reductionInProcessTime = 5f,
				baseCoord = new FloorIntVector2(0, 2),
				doesRequiresContinuous = true
			}
		};
		BuildingStructuresDataInfo buildingStructuresDataInfo2 = buildingStructuresDataInfo;
		list5.Add(buildingStructuresDataInfo);
		dictionary2.Add(key, list2);
		buildingInfo2.ageComponentsDict = dictionary;
		BuildingInfo buildingInfo3 = buildingInfo;
		// list7 to list10 all alias list6, so four storage components go into the age-independent
		// list.
		List<EntityDataComponentInfo> list6 = new List<EntityDataComponentInfo>();
		List<EntityDataComponentInfo> list7 = list6;
		BuildingStorageConstructionIncomingDataInfo buildingStorageConstructionIncomingDataInfo = new BuildingStorageConstructionIncomingDataInfo();
		buildingStorageConstructionIncomingDataInfo.storageOffsets = new List<StorageOffset>
		{
			new StorageOffset
			{
				// Construction deliveries arrive at (-1, 0) with height 3, the same tile the milk
				// output spot below uses.
				coord = new FloorIntVector2(-1, 0),
				height = 3
			}
		};
		BuildingStorageConstructionIncomingDataInfo buildingStorageConstructionIncomingDataInfo2 = buildingStorageConstructionIncomingDataInfo;
		list7.Add(buildingStorageConstructionIncomingDataInfo);
		List<EntityDataComponentInfo> list8 = list6;
		BuildingStorageConstructionDataInfo buildingStorageConstructionDataInfo = new BuildingStorageConstructionDataInfo();
		buildingStorageConstructionDataInfo.storageOffsets = new List<StorageOffset>
		{
			new StorageOffset
			{
				// The construction stock sits at (1, 0) with height 10.
				coord = new FloorIntVector2(1, 0),
				height = 10
			}
		};
		BuildingStorageConstructionDataInfo buildingStorageConstructionDataInfo2 = buildingStorageConstructionDataInfo;
		list8.Add(buildingStorageConstructionDataInfo);
		List<EntityDataComponentInfo> list9 = list6;
		BuildingStorageOutgoingDataInfo buildingStorageOutgoingDataInfo = new BuildingStorageOutgoingDataInfo();
		// One outgoing component holds two spots of height 2, each restricted to one item: milk at
		// (-1, 0) and hide at (-1, 1), matching the two produced groups.
		buildingStorageOutgoingDataInfo.storageOffsets = new List<StorageOffset>
		{
			new StorageOffset
			{
				coord = new FloorIntVector2(-1, 0),
				height = 2,
				restrictedItemTypeId = ItemID.MILK
			},
			new StorageOffset
			{
				coord = new FloorIntVector2(-1, 1),
				height = 2,
				restrictedItemTypeId = ItemID.HIDE
			}
		};
		BuildingStorageOutgoingDataInfo buildingStorageOutgoingDataInfo2 = buildingStorageOutgoingDataInfo;
		list9.Add(buildingStorageOutgoingDataInfo);
		List<EntityDataComponentInfo> list10 = list6;
		BuildingStorageProductionDataInfo buildingStorageProductionDataInfo = new BuildingStorageProductionDataInfo();
		buildingStorageProductionDataInfo.storageOffsets = new List<StorageOffset>
		{
			new StorageOffset
			{
				// Production storage sits on tile (2, 0) with height 4, and its centre is shifted
				// by 0.2 along y.
				coord = new FloorIntVector2(2, 0),
				height = 4,
				slotOffset = 0f,
				centreOffset = new FloorVector2(0f, 0.2f)
			}
		};
		BuildingStorageProductionDataInfo buildingStorageProductionDataInfo2 = buildingStorageProductionDataInfo;
		list10.Add(buildingStorageProductionDataInfo);
		buildingInfo3.componentInfos = list6;
		BuildingInfo buildingInfo4 = buildingInfo;
		// The worker lives at (0, 1) and works at (2, 0), the production storage tile. One initial
		// utility unit sits at (1, 1).
		buildingInfo4.unitPositions = new List<UnitPositionInfo>
		{
			new UnitPositionInfo
			{
				unitTypeId = UnitID.DEFAULT_WORKER,
				homeLayerOffset = new FloorIntVector2SubLocation
				{
					coord = new FloorIntVector2(0, 1),
					subX = 0f,
					subY = -0.25f
				},
				workLayerOffset = new FloorIntVector2SubLocation
				{
					coord = new FloorIntVector2(2, 0),
					subX = 0f,
					subY = 0f
				}
			},
			new UnitPositionInfo
			{
				unitTypeId = UnitID.UTILITY,
				isInitial = true,
				homeLayerOffset = new FloorIntVector2SubLocation
				{
					coord = new FloorIntVector2(1, 1),
					subX = -0.25f,
					subY = 0f
				}
			}
		};
		// The entry is registered only after all of its fields are set.
		buildings.Add(buildingInfo);
	}
}
