/*
 * Builds one fully filled building definition for the cocoa plantation when the game loads and
 * appends it to the shared Buildings.buildings catalogue. The single instance is filled in stages:
 * first the tile footprint, then a per-age component list with construction, tree-farm production
 * and field allowance, then the age-independent storage components, the unit home spots and the
 * construction-site positions. Locals such as obj, cocoaFarmInfo2 to cocoaFarmInfo5, list3 to
 * list5 and list7 to list11 are only extra names for the same instance or list, so every
 * assignment through them lands on the one entry. The entry joins the catalogue only as the last
 * step.
 */
using System.Collections.Generic;
using UnityEngine;

public class CocoaFarmInfo : BuildingInfo
{
	/// <summary>
	/// Unity invokes this parameterless static method at runtime start-up because of the attribute,
	/// so the entry is registered without any scene object.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		// Reference to the shared catalogue list; the new entry is appended to it at the very end.
		List<global::BuildingInfo> buildings = Buildings.buildings;
		CocoaFarmInfo cocoaFarmInfo = new CocoaFarmInfo();
		cocoaFarmInfo.typeId = BuildingID.Cocoa_Farm;
		cocoaFarmInfo.category = global::Building.Category.Food_Production2;
		// obj is a second name for the same instance and adds no data of its own.
		CocoaFarmInfo obj = cocoaFarmInfo;
		// The footprint is a 3 by 4 block relative to the building origin, with x from -1 to 1 and
		// y from 0 to 3. Rows 0 to 2 occupy height 12 and row 3 occupies 18. The left column (x =
		// -1) is impassable from row 1 upward, and each tile lists its own inaccessible
		// directions.
		List<BuildingBaseOffset> list = new List<BuildingBaseOffset>();
		BuildingBaseOffset buildingBaseOffset = new BuildingBaseOffset();
		// Corner tile (-1, 0) closes west and south, the two outer edges of the block at that
		// corner.
		buildingBaseOffset.coord = new FloorIntVector2(-1, 0);
		buildingBaseOffset.heightOccupation = 12;
		buildingBaseOffset.inaccessibleDirections = new List<FloorIntVector2>
		{
			FloorIntVector2.WEST,
			FloorIntVector2.SOUTH
		};
		BuildingBaseOffset buildingBaseOffset2 = buildingBaseOffset;
		list.Add(buildingBaseOffset);
		// The origin tile gets an explicit empty direction list rather than leaving the field
		// unset.
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 0),
			heightOccupation = 12,
			inaccessibleDirections = new List<FloorIntVector2>()
		});
		BuildingBaseOffset buildingBaseOffset3 = new BuildingBaseOffset();
		buildingBaseOffset3.coord = new FloorIntVector2(1, 0);
		buildingBaseOffset3.heightOccupation = 12;
		buildingBaseOffset3.inaccessibleDirections = new List<FloorIntVector2>
		{
			FloorIntVector2.EAST,
			FloorIntVector2.SOUTH
		};
		list.Add(buildingBaseOffset3);
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-1, 1),
			heightOccupation = 12,
			isPassable = false
		});
		BuildingBaseOffset buildingBaseOffset4 = new BuildingBaseOffset();
		buildingBaseOffset4.coord = new FloorIntVector2(0, 1);
		buildingBaseOffset4.heightOccupation = 12;
		buildingBaseOffset4.inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.NORTH };
		list.Add(buildingBaseOffset4);
		BuildingBaseOffset buildingBaseOffset5 = new BuildingBaseOffset();
		buildingBaseOffset5.coord = new FloorIntVector2(1, 1);
		buildingBaseOffset5.heightOccupation = 12;
		buildingBaseOffset5.inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.EAST };
		list.Add(buildingBaseOffset5);
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-1, 2),
			heightOccupation = 12,
			isPassable = false,
			inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.WEST }
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 2),
			heightOccupation = 12,
			inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.SOUTH }
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(1, 2),
			heightOccupation = 12,
			inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.EAST }
		});
		// Row 3 is the taller back row, 18 against 12, and all three of its tiles close their
		// north side, the far edge of the footprint. The west tile here is also impassable.
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-1, 3),
			heightOccupation = 18,
			inaccessibleDirections = new List<FloorIntVector2>
			{
				FloorIntVector2.NORTH,
				FloorIntVector2.WEST,
				FloorIntVector2.SOUTH
			},
			isPassable = false
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 3),
			heightOccupation = 18,
			inaccessibleDirections = new List<FloorIntVector2>
			{
				FloorIntVector2.NORTH,
				FloorIntVector2.SOUTH
			}
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(1, 3),
			heightOccupation = 18,
			inaccessibleDirections = new List<FloorIntVector2>
			{
				FloorIntVector2.NORTH,
				FloorIntVector2.EAST
			}
		});
		obj.baseOffsets = list;
		CocoaFarmInfo cocoaFarmInfo2 = cocoaFarmInfo;
		// Components in ageComponentsDict are grouped by Age, and only the Age.CLASSIC key is
		// filled here.
		Dictionary<Age, List<EntityDataComponentInfo>> dictionary = new Dictionary<Age, List<EntityDataComponentInfo>>();
		Dictionary<Age, List<EntityDataComponentInfo>> dictionary2 = dictionary;
		Age key = Age.CLASSIC;
		// list3, list4 and list5 below all alias list2, so construction, production and field
		// allowance go into the same CLASSIC list in that order.
		List<EntityDataComponentInfo> list2 = new List<EntityDataComponentInfo>();
		List<EntityDataComponentInfo> list3 = list2;
		BuildingConstructionDataInfo buildingConstructionDataInfo = new BuildingConstructionDataInfo();
		// Construction takes time 60 and costs 10 planks, 15 bricks and 10 iron.
		buildingConstructionDataInfo.time = 60f;
		buildingConstructionDataInfo.costs = new List<Cost>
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
				itemTypeId = ItemID.BRICKS,
				quantity = 15
			},
			new Cost
			{
				type = Cost.Type.ITEM,
				itemTypeId = ItemID.IRON,
				quantity = 10
			}
		};
		// Construction is gated by a researched tech with targetId 51, the same id the cattle farm
		// uses.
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
		// Tree-farm production: one cycle yields a single stack group of 6 cocoa beans.
		BuildingProductionTreeFarmDataInfo buildingProductionTreeFarmDataInfo = new BuildingProductionTreeFarmDataInfo();
		buildingProductionTreeFarmDataInfo.processTime = 30f;
		// displayProcessTime 45 is kept separate from processTime 30, and additionalTime is set
		// explicitly to zero.
		buildingProductionTreeFarmDataInfo.displayProcessTime = 45f;
		buildingProductionTreeFarmDataInfo.additionalTime = 0f;
		buildingProductionTreeFarmDataInfo.itemStackGroupsProduced = new List<ItemStackGroup>
		{
			new ItemStackGroup
			{
				stacks = new List<ItemStack>
				{
					new ItemStack
					{
						itemTypeId = ItemID.COCOA_BEANS,
						quantity = 6
					}
				}
			}
		};
		// Production depends on the cocoa field miscellaneous category rather than on an input
		// item or an animal.
		buildingProductionTreeFarmDataInfo.itemRequirements = new List<BuildingProductionRequirement>
		{
			new BuildingProductionRequirement
			{
				miscCatTypeId = Game.MiscellaneousCategory.COCOA_FARM_FIELD
			}
		};
		BuildingProductionTreeFarmDataInfo buildingProductionTreeFarmDataInfo2 = buildingProductionTreeFarmDataInfo;
		list4.Add(buildingProductionTreeFarmDataInfo);
		List<EntityDataComponentInfo> list5 = list2;
		BuildingStructuresDataInfo buildingStructuresDataInfo = new BuildingStructuresDataInfo();
		// Cocoa_Farm_Field allowance with amount 2 only, without the minimum, time-reduction or
		// base-coordinate settings the cattle farm sets.
		buildingStructuresDataInfo.structureAllowances = new List<BuildingStructureAllowanceDataInfo>
		{
			new BuildingStructureAllowanceDataInfo
			{
				structureTypeId = StructureID.Cocoa_Farm_Field,
				amount = 2
			}
		};
		BuildingStructuresDataInfo buildingStructuresDataInfo2 = buildingStructuresDataInfo;
		list5.Add(buildingStructuresDataInfo);
		// Stores the CLASSIC list, then attaches the dictionary to the entry through the
		// cocoaFarmInfo2 alias.
		dictionary2.Add(key, list2);
		cocoaFarmInfo2.ageComponentsDict = dictionary;
		CocoaFarmInfo cocoaFarmInfo3 = cocoaFarmInfo;
		// componentInfos is a single list not keyed by age. list7 to list11 all alias list6, so
		// five storage components are appended in order.
		List<EntityDataComponentInfo> list6 = new List<EntityDataComponentInfo>();
		List<EntityDataComponentInfo> list7 = list6;
		BuildingStorageConstructionIncomingDataInfo buildingStorageConstructionIncomingDataInfo = new BuildingStorageConstructionIncomingDataInfo();
		// Construction deliveries arrive at (1, 0) with stack height 3.
		buildingStorageConstructionIncomingDataInfo.storageOffsets = new List<StorageOffset>
		{
			new StorageOffset
			{
				coord = new FloorIntVector2(1, 0),
				height = 3
			}
		};
		BuildingStorageConstructionIncomingDataInfo buildingStorageConstructionIncomingDataInfo2 = buildingStorageConstructionIncomingDataInfo;
		list7.Add(buildingStorageConstructionIncomingDataInfo);
		List<EntityDataComponentInfo> list8 = list6;
		BuildingStorageConstructionDataInfo buildingStorageConstructionDataInfo = new BuildingStorageConstructionDataInfo();
		// The construction stock sits at (1, 3) in the tall back row, with height 20, far larger
		// than the other spots.
		buildingStorageConstructionDataInfo.storageOffsets = new List<StorageOffset>
		{
			new StorageOffset
			{
				coord = new FloorIntVector2(1, 3),
				height = 20
			}
		};
		BuildingStorageConstructionDataInfo buildingStorageConstructionDataInfo2 = buildingStorageConstructionDataInfo;
		list8.Add(buildingStorageConstructionDataInfo);
		List<EntityDataComponentInfo> list9 = list6;
		// Two separate outgoing storage components are added, at (-1, 1) and then (-1, 0), each of
		// height 3 and both in the left column.
		BuildingStorageOutgoingDataInfo buildingStorageOutgoingDataInfo = new BuildingStorageOutgoingDataInfo();
		buildingStorageOutgoingDataInfo.storageOffsets = new List<StorageOffset>
		{
			new StorageOffset
			{
				coord = new FloorIntVector2(-1, 1),
				height = 3
			}
		};
		BuildingStorageOutgoingDataInfo buildingStorageOutgoingDataInfo2 = buildingStorageOutgoingDataInfo;
		list9.Add(buildingStorageOutgoingDataInfo);
		List<EntityDataComponentInfo> list10 = list6;
		BuildingStorageOutgoingDataInfo buildingStorageOutgoingDataInfo3 = new BuildingStorageOutgoingDataInfo();
		buildingStorageOutgoingDataInfo3.storageOffsets = new List<StorageOffset>
		{
			new StorageOffset
			{
				coord = new FloorIntVector2(-1, 0),
				height = 3
			}
		};
		BuildingStorageOutgoingDataInfo buildingStorageOutgoingDataInfo4 = buildingStorageOutgoingDataInfo3;
		list10.Add(buildingStorageOutgoingDataInfo3);
		List<EntityDataComponentInfo> list11 = list6;
		// Finished beans are held at (0, 3), the middle of the back row, with height 3 and no slot
		// offset.
		BuildingStorageProductionDataInfo buildingStorageProductionDataInfo = new BuildingStorageProductionDataInfo();
		buildingStorageProductionDataInfo.storageOffsets = new List<StorageOffset>
		{
			new StorageOffset
			{
				coord = new FloorIntVector2(0, 3),
				height = 3,
				slotOffset = 0f
			}
		};
		BuildingStorageProductionDataInfo buildingStorageProductionDataInfo2 = buildingStorageProductionDataInfo;
		list11.Add(buildingStorageProductionDataInfo);
		cocoaFarmInfo3.componentInfos = list6;
		CocoaFarmInfo cocoaFarmInfo4 = cocoaFarmInfo;
		// One picker lives at (1, 0). Two initial utility units share tile (0, 0), but their
		// sub-positions (-0.3, -0.3) and (-0.2, 0.2) put them at separate points.
		cocoaFarmInfo4.unitPositions = new List<UnitPositionInfo>
		{
			new UnitPositionInfo
			{
				unitTypeId = UnitID.COCOA_FARM_PICKER,
				homeLayerOffset = new FloorIntVector2SubLocation
				{
					coord = new FloorIntVector2(1, 0),
					subX = 0f,
					subY = 0.1f
				}
			},
			new UnitPositionInfo
			{
				unitTypeId = UnitID.UTILITY,
				isInitial = true,
				homeLayerOffset = new FloorIntVector2SubLocation
				{
					coord = new FloorIntVector2(0, 0),
					subX = -0.3f,
					subY = -0.3f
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
					subY = 0.2f
				}
			}
		};
		// Construction workers idle at the centre of tile (1, 2).
		cocoaFarmInfo.constructionSiteIdleLoc = new FloorIntVector2SubLocation
		{
			coord = new FloorIntVector2(1, 2),
			subX = 0f,
			subY = 0f
		};
		CocoaFarmInfo cocoaFarmInfo5 = cocoaFarmInfo;
		// Two builder spots share tile (0, 2), with slightly different sub-offsets.
		cocoaFarmInfo5.constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>
		{
			new FloorIntVector2SubLocation
			{
				coord = new FloorIntVector2(0, 2),
				subX = -0.2f,
				subY = 0.2f
			},
			new FloorIntVector2SubLocation
			{
				coord = new FloorIntVector2(0, 2),
				subX = -0.3f,
				subY = 0.1f
			}
		};
		// Because the append comes last, the catalogue never holds a half-filled cocoa entry while
		// this method runs.
		buildings.Add(cocoaFarmInfo);
	}
}
