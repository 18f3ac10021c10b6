/*
 * Registers the charcoal burner's fixed definition once at startup by filling one BuildingInfo and
 * appending it to the shared Buildings.buildings list. OnInit builds it in a fixed order. It sets
 * a 4x3 tile footprint, then the construction and production components keyed by the default Age,
 * then the storage-spot components, then the worker and utility unit positions, and finally the
 * availability flag and the add. Every coordinate is a tile offset from the building origin, and
 * every storage spot and unit home named here lies inside that footprint. If a tile is moved,
 * check each list that names it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharcoalBurnerInfo : BuildingInfo
{

	/// <summary>
	/// Unity calls this static method by itself once when the game starts, so no scene object or
	/// instance is needed. The entry it builds is a plain BuildingInfo, not a CharcoalBurnerInfo.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		// Local alias of the shared registry. It is written only by the final Add, so a half-built
		// entry is never placed in the list.
		List<BuildingInfo> buildings = Buildings.buildings;
		// typeId Charcoal_Burner and category Item_Production are set first. Every later step
		// fills another field of this same object.
		BuildingInfo buildingInfo = new BuildingInfo
		{
			typeId = BuildingID.Charcoal_Burner,
			category = Building.Category.Item_Production
		};
		// The footprint is twelve tiles, x from -1 to 2 and y from 0 to 2, added row by row from y
		// 0 upward. list2, list4 and the other listN locals all refer to this same list, so
		// entries keep their add order.
		List<BuildingBaseOffset> list = new List<BuildingBaseOffset>();
		List<BuildingBaseOffset> list2 = list;
		// (-1,0) and (-1,1) are the only tiles with isPassable false. The incoming storage sits on
		// (-1,0) and the outgoing storage on (-1,1).
		BuildingBaseOffset buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-1, 0),
			isPassable = false
		};
		BuildingBaseOffset buildingBaseOffset2 = buildingBaseOffset;
		List<FloorIntVector2> list3 = new List<FloorIntVector2>();
		// Edge tiles list the sides that cannot be entered: WEST on x -1, EAST on x 2 and SOUTH
		// along row 0. This corner blocks two of them.
		list3.Add(FloorIntVector2.WEST);
		list3.Add(FloorIntVector2.SOUTH);
		buildingBaseOffset2.inaccessibleDirections = list3;
		// Every footprint tile in this building uses heightOccupation 12.
		buildingBaseOffset.heightOccupation = 12;
		list2.Add(buildingBaseOffset);
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 0),
			heightOccupation = 12
		});
		List<BuildingBaseOffset> list4 = list;
		BuildingBaseOffset obj = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(1, 0)
		};
		BuildingBaseOffset buildingBaseOffset3 = obj;
		List<FloorIntVector2> list5 = new List<FloorIntVector2>();
		list5.Add(FloorIntVector2.SOUTH);
		buildingBaseOffset3.inaccessibleDirections = list5;
		obj.heightOccupation = 12;
		list4.Add(obj);
		List<BuildingBaseOffset> list6 = list;
		obj = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(2, 0)
		};
		BuildingBaseOffset buildingBaseOffset4 = obj;
		List<FloorIntVector2> list7 = new List<FloorIntVector2>();
		list7.Add(FloorIntVector2.EAST);
		list7.Add(FloorIntVector2.SOUTH);
		buildingBaseOffset4.inaccessibleDirections = list7;
		obj.heightOccupation = 12;
		list6.Add(obj);
		List<BuildingBaseOffset> list8 = list;
		buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-1, 1),
			isPassable = false
		};
		BuildingBaseOffset buildingBaseOffset5 = buildingBaseOffset;
		List<FloorIntVector2> list9 = new List<FloorIntVector2>();
		list9.Add(FloorIntVector2.WEST);
		buildingBaseOffset5.inaccessibleDirections = list9;
		buildingBaseOffset.heightOccupation = 12;
		list8.Add(buildingBaseOffset);
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 1),
			heightOccupation = 12
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(1, 1),
			heightOccupation = 12
		});
		List<BuildingBaseOffset> list10 = list;
		obj = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(2, 1)
		};
		BuildingBaseOffset buildingBaseOffset6 = obj;
		List<FloorIntVector2> list11 = new List<FloorIntVector2>();
		list11.Add(FloorIntVector2.EAST);
		buildingBaseOffset6.inaccessibleDirections = list11;
		obj.heightOccupation = 12;
		list10.Add(obj);
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-1, 2),
			heightOccupation = 12
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 2),
			heightOccupation = 12
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(1, 2),
			heightOccupation = 12
		});
		List<BuildingBaseOffset> list12 = list;
		// This far corner is the only tile that blocks NORTH. The other row-2 tiles set no
		// direction list.
		obj = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(2, 2),
			heightOccupation = 12
		};
		BuildingBaseOffset buildingBaseOffset7 = obj;
		List<FloorIntVector2> list13 = new List<FloorIntVector2>();
		list13.Add(FloorIntVector2.EAST);
		list13.Add(FloorIntVector2.NORTH);
		buildingBaseOffset7.inaccessibleDirections = list13;
		list12.Add(obj);
		buildingInfo.baseOffsets = list;
		BuildingInfo obj2 = buildingInfo;
		// Construction and production components are kept per Age, but only the default(Age) key
		// is filled.
		Dictionary<Age, List<EntityDataComponentInfo>> dictionary = new Dictionary<Age, List<EntityDataComponentInfo>>();
		Dictionary<Age, List<EntityDataComponentInfo>> dictionary2 = dictionary;
		List<EntityDataComponentInfo> list14 = new List<EntityDataComponentInfo>();
		List<EntityDataComponentInfo> list15 = list14;
		BuildingConstructionDataInfo buildingConstructionDataInfo = new BuildingConstructionDataInfo();
		BuildingConstructionDataInfo buildingConstructionDataInfo2 = buildingConstructionDataInfo;
		List<Cost> list16 = new List<Cost>();
		// Building one costs 12 STONE and takes time 60. It is gated by a Tech_Researched
		// requirement with targetId 50.
		list16.Add(new Cost
		{
			type = Cost.Type.ITEM,
			itemTypeId = ItemID.STONE,
			quantity = 12
		});
		buildingConstructionDataInfo2.costs = list16;
		buildingConstructionDataInfo.time = 60f;
		BuildingConstructionDataInfo buildingConstructionDataInfo3 = buildingConstructionDataInfo;
		List<Requirement> list17 = new List<Requirement>();
		list17.Add(new Requirement
		{
			type = Requirement.Type.Tech_Researched,
			targetId = 50
		});
		buildingConstructionDataInfo3.requirements = list17;
		list15.Add(buildingConstructionDataInfo);
		List<EntityDataComponentInfo> list18 = list14;
		// Recipe: each cycle of processTime 30 consumes 4 LOGS and yields one group holding 1
		// CHARCOAL. For example, 12 logs cover 3 cycles, or 90 time units, and give 3 charcoal.
		BuildingProductionDataInfo buildingProductionDataInfo = new BuildingProductionDataInfo();
		BuildingProductionDataInfo buildingProductionDataInfo2 = buildingProductionDataInfo;
		List<ItemStackGroup> list19 = new List<ItemStackGroup>();
		List<ItemStackGroup> list20 = list19;
		ItemStackGroup itemStackGroup = new ItemStackGroup();
		ItemStackGroup itemStackGroup2 = itemStackGroup;
		List<ItemStack> list21 = new List<ItemStack>();
		list21.Add(new ItemStack
		{
			itemTypeId = ItemID.CHARCOAL,
			quantity = 1
		});
		itemStackGroup2.stacks = list21;
		list20.Add(itemStackGroup);
		buildingProductionDataInfo2.itemStackGroupsProduced = list19;
		BuildingProductionDataInfo buildingProductionDataInfo3 = buildingProductionDataInfo;
		List<BuildingProductionRequirement> list22 = new List<BuildingProductionRequirement>();
		list22.Add(new BuildingProductionRequirement
		{
			itemTypeId = ItemID.LOGS,
			amount = 4
		});
		buildingProductionDataInfo3.itemRequirements = list22;
		buildingProductionDataInfo.processTime = 30f;
		list18.Add(buildingProductionDataInfo);
		dictionary2.Add(default(Age), list14);
		obj2.ageComponentsDict = dictionary;
		// Storage components go in componentInfos rather than the per-Age dictionary. Each one
		// names the tiles and heights of its spots.
		BuildingInfo obj4 = buildingInfo;
		List<EntityDataComponentInfo> list23 = new List<EntityDataComponentInfo>();
		List<EntityDataComponentInfo> list24 = list23;
		BuildingStorageConstructionIncomingDataInfo buildingStorageConstructionIncomingDataInfo = new BuildingStorageConstructionIncomingDataInfo();
		BuildingStorageConstructionIncomingDataInfo buildingStorageConstructionIncomingDataInfo2 = buildingStorageConstructionIncomingDataInfo;
		List<StorageOffset> list25 = new List<StorageOffset>();
		list25.Add(new StorageOffset
		{
			coord = new FloorIntVector2(-1, 0),
			height = 3
		});
		buildingStorageConstructionIncomingDataInfo2.storageOffsets = list25;
		list24.Add(buildingStorageConstructionIncomingDataInfo);
		List<EntityDataComponentInfo> list26 = list23;
		BuildingStorageConstructionDataInfo buildingStorageConstructionDataInfo = new BuildingStorageConstructionDataInfo();
		BuildingStorageConstructionDataInfo buildingStorageConstructionDataInfo2 = buildingStorageConstructionDataInfo;
		List<StorageOffset> list27 = new List<StorageOffset>();
		list27.Add(new StorageOffset
		{
			coord = new FloorIntVector2(1, 1),
			height = 10
		});
		buildingStorageConstructionDataInfo2.storageOffsets = list27;
		list26.Add(buildingStorageConstructionDataInfo);
		List<EntityDataComponentInfo> list28 = list23;
		// Incoming storage reuses (-1,0) with height 3, the same tile and height as the
		// construction incoming spot.
		BuildingStorageIncomingDataInfo buildingStorageIncomingDataInfo = new BuildingStorageIncomingDataInfo();
		BuildingStorageIncomingDataInfo buildingStorageIncomingDataInfo2 = buildingStorageIncomingDataInfo;
		List<StorageOffset> list29 = new List<StorageOffset>();
		list29.Add(new StorageOffset
		{
			coord = new FloorIntVector2(-1, 0),
			height = 3
		});
		buildingStorageIncomingDataInfo2.storageOffsets = list29;
		list28.Add(buildingStorageIncomingDataInfo);
		List<EntityDataComponentInfo> list30 = list23;
		BuildingStorageOutgoingDataInfo buildingStorageOutgoingDataInfo = new BuildingStorageOutgoingDataInfo();
		BuildingStorageOutgoingDataInfo buildingStorageOutgoingDataInfo2 = buildingStorageOutgoingDataInfo;
		List<StorageOffset> list31 = new List<StorageOffset>();
		list31.Add(new StorageOffset
		{
			coord = new FloorIntVector2(-1, 1),
			height = 2
		});
		buildingStorageOutgoingDataInfo2.storageOffsets = list31;
		list30.Add(buildingStorageOutgoingDataInfo);
		List<EntityDataComponentInfo> list32 = list23;
		// Production storage sits on (2,1) with height 1. It is added before production incoming
		// on (0,2), which has height 2.
		BuildingStorageProductionDataInfo buildingStorageProductionDataInfo = new BuildingStorageProductionDataInfo();
		BuildingStorageProductionDataInfo buildingStorageProductionDataInfo2 = buildingStorageProductionDataInfo;
		List<StorageOffset> list33 = new List<StorageOffset>();
		list33.Add(new StorageOffset
		{
			coord = new FloorIntVector2(2, 1),
			height = 1
		});
		buildingStorageProductionDataInfo2.storageOffsets = list33;
		list32.Add(buildingStorageProductionDataInfo);
		List<EntityDataComponentInfo> list34 = list23;
		BuildingStorageProductionIncomingDataInfo buildingStorageProductionIncomingDataInfo = new BuildingStorageProductionIncomingDataInfo();
		BuildingStorageProductionIncomingDataInfo buildingStorageProductionIncomingDataInfo2 = buildingStorageProductionIncomingDataInfo;
		List<StorageOffset> list35 = new List<StorageOffset>();
		list35.Add(new StorageOffset
		{
			coord = new FloorIntVector2(0, 2),
			height = 2
		});
		buildingStorageProductionIncomingDataInfo2.storageOffsets = list35;
		list34.Add(buildingStorageProductionIncomingDataInfo);
		obj4.componentInfos = list23;
		BuildingInfo obj5 = buildingInfo;
		List<UnitPositionInfo> list36 = new List<UnitPositionInfo>();
		// The DEFAULT_WORKER is the only unit with a work spot. Its home is (0,1), and it works at
		// sub-offset 0.3 on tile (1,1), which is also the construction storage tile.
		list36.Add(new UnitPositionInfo
		{
			unitTypeId = UnitID.DEFAULT_WORKER,
			homeLayerOffset = new FloorIntVector2SubLocation
			{
				coord = new FloorIntVector2(0, 1),
				subX = 0f,
				subY = 0f
			},
			workLayerOffset = new FloorIntVector2SubLocation
			{
				coord = new FloorIntVector2(1, 1),
				subX = 0.3f,
				subY = 0f
			}
		});
		// Both UTILITY units are isInitial and share home tile (0,0). They differ only by
		// sub-offsets (-0.2,0) and (0,0.3).
		list36.Add(new UnitPositionInfo
		{
			unitTypeId = UnitID.UTILITY,
			isInitial = true,
			homeLayerOffset = new FloorIntVector2SubLocation
			{
				coord = new FloorIntVector2(0, 0),
				subX = -0.2f,
				subY = 0f
			}
		});
		list36.Add(new UnitPositionInfo
		{
			unitTypeId = UnitID.UTILITY,
			isInitial = true,
			homeLayerOffset = new FloorIntVector2SubLocation
			{
				coord = new FloorIntVector2(0, 0),
				subX = 0f,
				subY = 0.3f
			}
		});
		obj5.unitPositions = list36;
		// Only this entry sets isAvailable explicitly. The chocolate factory entry leaves it
		// untouched.
		buildingInfo.isAvailable = true;
		buildings.Add(buildingInfo);
	}
}
