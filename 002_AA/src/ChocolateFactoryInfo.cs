/*
 * Registers the chocolate factory's fixed definition once at startup by filling a
 * ChocolateFactoryInfo and appending it to the shared Buildings.buildings list. OnInit works in a
 * fixed order. It sets a 6x4 tile footprint, then construction and production components under the
 * default Age, then storage-spot components and unit positions, and finally the entrance tiles and
 * construction-site spots before the add. All coordinates are tile offsets from the building
 * origin. Storage spots, unit homes, the work spot and the construction spots reuse footprint
 * tiles, so changing one tile means checking every list that names it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChocolateFactoryInfo : BuildingInfo
{
	/// <summary>
	/// Unity runs this static method once at startup through the attribute, so no scene object or
	/// instance is needed.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		// Local alias of the shared registry. It is written only by the final Add at the end.
		List<BuildingInfo> buildings = Buildings.buildings;
		// The object created here is the one registered, so a type check against
		// ChocolateFactoryInfo matches this entry.
		ChocolateFactoryInfo chocolateFactoryInfo = new ChocolateFactoryInfo
		{
			typeId = BuildingID.Chocolate_Factory,
			category = Building.Category.Food_Production2
		};
		// The footprint is 24 tiles, x from -2 to 3 and y from 0 to 3, added row by row from y 0
		// upward. Every listN alias refers to this same list.
		List<BuildingBaseOffset> list = new List<BuildingBaseOffset>();
		List<BuildingBaseOffset> list2 = list;
		// Heights are 12 on the x -2 to 0 tiles of rows 0 and 1, and 24 on the rest of those rows
		// and on rows 2 and 3.
		BuildingBaseOffset buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-2, 0),
			heightOccupation = 12
		};
		BuildingBaseOffset buildingBaseOffset2 = buildingBaseOffset;
		List<FloorIntVector2> list3 = new List<FloorIntVector2>();
		list3.Add(FloorIntVector2.WEST);
		list3.Add(FloorIntVector2.SOUTH);
		buildingBaseOffset2.inaccessibleDirections = list3;
		list2.Add(buildingBaseOffset);
		// (-1,0), (2,0) and (-1,2) get an explicit empty direction list. Along row 0 this leaves
		// SOUTH open on (-1,0) and (2,0), while their neighbours block it.
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-1, 0),
			heightOccupation = 12,
			inaccessibleDirections = new List<FloorIntVector2>()
		});
		List<BuildingBaseOffset> list4 = list;
		buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 0),
			heightOccupation = 12
		};
		BuildingBaseOffset buildingBaseOffset3 = buildingBaseOffset;
		List<FloorIntVector2> list5 = new List<FloorIntVector2>();
		list5.Add(FloorIntVector2.SOUTH);
		buildingBaseOffset3.inaccessibleDirections = list5;
		list4.Add(buildingBaseOffset);
		List<BuildingBaseOffset> list6 = list;
		buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(1, 0),
			heightOccupation = 24
		};
		BuildingBaseOffset buildingBaseOffset4 = buildingBaseOffset;
		List<FloorIntVector2> list7 = new List<FloorIntVector2>();
		list7.Add(FloorIntVector2.SOUTH);
		buildingBaseOffset4.inaccessibleDirections = list7;
		list6.Add(buildingBaseOffset);
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(2, 0),
			heightOccupation = 24,
			inaccessibleDirections = new List<FloorIntVector2>()
		});
		List<BuildingBaseOffset> list8 = list;
		buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(3, 0),
			heightOccupation = 24
		};
		BuildingBaseOffset buildingBaseOffset5 = buildingBaseOffset;
		List<FloorIntVector2> list9 = new List<FloorIntVector2>();
		list9.Add(FloorIntVector2.SOUTH);
		list9.Add(FloorIntVector2.EAST);
		buildingBaseOffset5.inaccessibleDirections = list9;
		list8.Add(buildingBaseOffset);
		List<BuildingBaseOffset> list10 = list;
		buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-2, 1),
			heightOccupation = 12
		};
		BuildingBaseOffset buildingBaseOffset6 = buildingBaseOffset;
		List<FloorIntVector2> list11 = new List<FloorIntVector2>();
		list11.Add(FloorIntVector2.WEST);
		buildingBaseOffset6.inaccessibleDirections = list11;
		list10.Add(buildingBaseOffset);
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-1, 1),
			heightOccupation = 12
		});
		// (0,1), (1,1), (0,2) and (1,2) are the only impassable tiles. Together they form a 2x2
		// block in the middle of the footprint.
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 1),
			heightOccupation = 12,
			isPassable = false
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(1, 1),
			heightOccupation = 24,
			isPassable = false
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(2, 1),
			heightOccupation = 24
		});
		List<BuildingBaseOffset> list12 = list;
		buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(3, 1),
			heightOccupation = 24
		};
		BuildingBaseOffset buildingBaseOffset7 = buildingBaseOffset;
		List<FloorIntVector2> list13 = new List<FloorIntVector2>();
		list13.Add(FloorIntVector2.EAST);
		buildingBaseOffset7.inaccessibleDirections = list13;
		list12.Add(buildingBaseOffset);
		List<BuildingBaseOffset> list14 = list;
		// (-2,2) blocks SOUTH and WEST, and (3,2) blocks SOUTH and EAST. These middle-row edge
		// tiles therefore close one more side than (-2,1) and (3,1).
		buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-2, 2),
			heightOccupation = 24
		};
		BuildingBaseOffset buildingBaseOffset8 = buildingBaseOffset;
		List<FloorIntVector2> list15 = new List<FloorIntVector2>();
		list15.Add(FloorIntVector2.WEST);
		list15.Add(FloorIntVector2.SOUTH);
		buildingBaseOffset8.inaccessibleDirections = list15;
		list14.Add(buildingBaseOffset);
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-1, 2),
			heightOccupation = 24,
			inaccessibleDirections = new List<FloorIntVector2>()
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 2),
			heightOccupation = 24,
			isPassable = false
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(1, 2),
			heightOccupation = 24,
			isPassable = false
		});
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(2, 2),
			heightOccupation = 24
		});
		List<BuildingBaseOffset> list20 = list;
		buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(3, 2),
			heightOccupation = 24
		};
		BuildingBaseOffset buildingBaseOffset9 = buildingBaseOffset;
		List<FloorIntVector2> list21 = new List<FloorIntVector2>();
		list21.Add(FloorIntVector2.EAST);
		list21.Add(FloorIntVector2.SOUTH);
		buildingBaseOffset9.inaccessibleDirections = list21;
		list20.Add(buildingBaseOffset);
		List<BuildingBaseOffset> list22 = list;
		// Row 3 is the back edge: each of its tiles blocks NORTH, and the two corners also block
		// WEST or EAST.
		buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-2, 3),
			heightOccupation = 24
		};
		BuildingBaseOffset buildingBaseOffset10 = buildingBaseOffset;
		List<FloorIntVector2> list23 = new List<FloorIntVector2>();
		list23.Add(FloorIntVector2.WEST);
		list23.Add(FloorIntVector2.NORTH);
		buildingBaseOffset10.inaccessibleDirections = list23;
		list22.Add(buildingBaseOffset);
		List<BuildingBaseOffset> list24 = list;
		buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(-1, 3),
			heightOccupation = 24
		};
		BuildingBaseOffset buildingBaseOffset11 = buildingBaseOffset;
		List<FloorIntVector2> list25 = new List<FloorIntVector2>();
		list25.Add(FloorIntVector2.NORTH);
		buildingBaseOffset11.inaccessibleDirections = list25;
		list24.Add(buildingBaseOffset);
		List<BuildingBaseOffset> list26 = list;
		buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 3),
			heightOccupation = 24
		};
		BuildingBaseOffset buildingBaseOffset12 = buildingBaseOffset;
		List<FloorIntVector2> list27 = new List<FloorIntVector2>();
		list27.Add(FloorIntVector2.NORTH);
		buildingBaseOffset12.inaccessibleDirections = list27;
		list26.Add(buildingBaseOffset);
		List<BuildingBaseOffset> list28 = list;
		buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(1, 3),
			heightOccupation = 24
		};
		BuildingBaseOffset buildingBaseOffset13 = buildingBaseOffset;
		List<FloorIntVector2> list29 = new List<FloorIntVector2>();
		list29.Add(FloorIntVector2.NORTH);
		buildingBaseOffset13.inaccessibleDirections = list29;
		list28.Add(buildingBaseOffset);
		List<BuildingBaseOffset> list30 = list;
		buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(2, 3),
			heightOccupation = 24
		};
		BuildingBaseOffset buildingBaseOffset14 = buildingBaseOffset;
		List<FloorIntVector2> list31 = new List<FloorIntVector2>();
		list31.Add(FloorIntVector2.NORTH);
		buildingBaseOffset14.inaccessibleDirections = list31;
		list30.Add(buildingBaseOffset);
		List<BuildingBaseOffset> list32 = list;
		// This corner is the only tile with heightOccupation 32.
		buildingBaseOffset = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(3, 3),
			heightOccupation = 32
		};
		BuildingBaseOffset buildingBaseOffset15 = buildingBaseOffset;
		List<FloorIntVector2> list33 = new List<FloorIntVector2>();
		list33.Add(FloorIntVector2.EAST);
		list33.Add(FloorIntVector2.NORTH);
		buildingBaseOffset15.inaccessibleDirections = list33;
		list32.Add(buildingBaseOffset);
		chocolateFactoryInfo.baseOffsets = list;
		ChocolateFactoryInfo obj = chocolateFactoryInfo;
		// Only default(Age) is filled, so the construction and production components below make up
		// the whole per-Age dictionary.
		Dictionary<Age, List<EntityDataComponentInfo>> dictionary = new Dictionary<Age, List<EntityDataComponentInfo>>();
		Dictionary<Age, List<EntityDataComponentInfo>> dictionary2 = dictionary;
		List<EntityDataComponentInfo> list34 = new List<EntityDataComponentInfo>();
		List<EntityDataComponentInfo> list35 = list34;
		BuildingConstructionDataInfo buildingConstructionDataInfo = new BuildingConstructionDataInfo();
		BuildingConstructionDataInfo buildingConstructionDataInfo2 = buildingConstructionDataInfo;
		List<Cost> list36 = new List<Cost>();
		// Construction costs 10 STEEL, 20 BRICKS and 10 GLASS and takes time 240, four times the
		// charcoal burner's 60. It needs Tech_Researched with targetId 51.
		list36.Add(new Cost
		{
			type = Cost.Type.ITEM,
			itemTypeId = ItemID.STEEL,
			quantity = 10
		});
		list36.Add(new Cost
		{
			type = Cost.Type.ITEM,
			itemTypeId = ItemID.BRICKS,
			quantity = 20
		});
		list36.Add(new Cost
		{
			type = Cost.Type.ITEM,
			itemTypeId = ItemID.GLASS,
			quantity = 10
		});
		buildingConstructionDataInfo2.costs = list36;
		buildingConstructionDataInfo.time = 240f;
		BuildingConstructionDataInfo buildingConstructionDataInfo3 = buildingConstructionDataInfo;
		List<Requirement> list37 = new List<Requirement>();
		list37.Add(new Requirement
		{
			type = Requirement.Type.Tech_Researched,
			targetId = 51
		});
		buildingConstructionDataInfo3.requirements = list37;
		list35.Add(buildingConstructionDataInfo);
		List<EntityDataComponentInfo> list38 = list34;
		// Recipe: each cycle consumes 3 COCOA_BEANS and 2 MILK and yields one group of 8
		// CHOCOLATE. Two cycles therefore take 6 beans and 4 milk and give 16 chocolate.
		BuildingProductionDataInfo buildingProductionDataInfo = new BuildingProductionDataInfo();
		BuildingProductionDataInfo buildingProductionDataInfo2 = buildingProductionDataInfo;
		List<ItemStackGroup> list39 = new List<ItemStackGroup>();
		List<ItemStackGroup> list40 = list39;
		ItemStackGroup itemStackGroup = new ItemStackGroup();
		ItemStackGroup itemStackGroup2 = itemStackGroup;
		List<ItemStack> list41 = new List<ItemStack>();
		list41.Add(new ItemStack
		{
			itemTypeId = ItemID.CHOCOLATE,
			quantity = 8
		});
		itemStackGroup2.stacks = list41;
		list40.Add(itemStackGroup);
		buildingProductionDataInfo2.itemStackGroupsProduced = list39;
		BuildingProductionDataInfo buildingProductionDataInfo3 = buildingProductionDataInfo;
		List<BuildingProductionRequirement> list42 = new List<BuildingProductionRequirement>();
		list42.Add(new BuildingProductionRequirement
		{
			itemTypeId = ItemID.COCOA_BEANS,
			amount = 3
		});
		list42.Add(new BuildingProductionRequirement
		{
			itemTypeId = ItemID.MILK,
			amount = 2
		});
		buildingProductionDataInfo3.itemRequirements = list42;
		// processTime is 25 while displayProcessTime is set separately to 30. activeDirtyType
		// ANIMATION is set on this production component, whereas the charcoal burner leaves both
		// fields unset.
		buildingProductionDataInfo.processTime = 25f;
		buildingProductionDataInfo.activeDirtyType = EntityDirtyType.ANIMATION;
		buildingProductionDataInfo.displayProcessTime = 30f;
		list38.Add(buildingProductionDataInfo);
		dictionary2.Add(default(Age), list34);
		obj.ageComponentsDict = dictionary;
		ChocolateFactoryInfo obj2 = chocolateFactoryInfo;
		// Storage components go in componentInfos. Here production incoming is added before
		// production storage, the reverse of the charcoal burner's order.
		List<EntityDataComponentInfo> list43 = new List<EntityDataComponentInfo>();
		List<EntityDataComponentInfo> list44 = list43;
		// The construction incoming spot on (3,0) shares its tile with the first outgoing spot.
		BuildingStorageConstructionIncomingDataInfo buildingStorageConstructionIncomingDataInfo = new BuildingStorageConstructionIncomingDataInfo();
		BuildingStorageConstructionIncomingDataInfo buildingStorageConstructionIncomingDataInfo2 = buildingStorageConstructionIncomingDataInfo;
		List<StorageOffset> list45 = new List<StorageOffset>();
		list45.Add(new StorageOffset
		{
			coord = new FloorIntVector2(3, 0),
			height = 3
		});
		buildingStorageConstructionIncomingDataInfo2.storageOffsets = list45;
		list44.Add(buildingStorageConstructionIncomingDataInfo);
		List<EntityDataComponentInfo> list46 = list43;
		// Construction storage on (2,2) has height 20, and it is the tile that both
		// construction-site worker spots use.
		BuildingStorageConstructionDataInfo buildingStorageConstructionDataInfo = new BuildingStorageConstructionDataInfo();
		BuildingStorageConstructionDataInfo buildingStorageConstructionDataInfo2 = buildingStorageConstructionDataInfo;
		List<StorageOffset> list47 = new List<StorageOffset>();
		list47.Add(new StorageOffset
		{
			coord = new FloorIntVector2(2, 2),
			height = 20
		});
		buildingStorageConstructionDataInfo2.storageOffsets = list47;
		list46.Add(buildingStorageConstructionDataInfo);
		List<EntityDataComponentInfo> list48 = list43;
		BuildingStorageIncomingDataInfo buildingStorageIncomingDataInfo = new BuildingStorageIncomingDataInfo();
		BuildingStorageIncomingDataInfo buildingStorageIncomingDataInfo2 = buildingStorageIncomingDataInfo;
		List<StorageOffset> list49 = new List<StorageOffset>();
		// Incoming storage has two spots along the west edge, (-2,0) and (-2,1), each with height
		// 3.
		list49.Add(new StorageOffset
		{
			coord = new FloorIntVector2(-2, 0),
			height = 3
		});
		list49.Add(new StorageOffset
		{
			coord = new FloorIntVector2(-2, 1),
			height = 3
		});
		buildingStorageIncomingDataInfo2.storageOffsets = list49;
		list48.Add(buildingStorageIncomingDataInfo);
		List<EntityDataComponentInfo> list50 = list43;
		BuildingStorageOutgoingDataInfo buildingStorageOutgoingDataInfo = new BuildingStorageOutgoingDataInfo();
		BuildingStorageOutgoingDataInfo buildingStorageOutgoingDataInfo2 = buildingStorageOutgoingDataInfo;
		List<StorageOffset> list51 = new List<StorageOffset>();
		// Outgoing storage uses the east-edge tiles (3,0) and (3,1), each with height 3.
		list51.Add(new StorageOffset
		{
			coord = new FloorIntVector2(3, 0),
			height = 3
		});
		list51.Add(new StorageOffset
		{
			coord = new FloorIntVector2(3, 1),
			height = 3
		});
		buildingStorageOutgoingDataInfo2.storageOffsets = list51;
		list50.Add(buildingStorageOutgoingDataInfo);
		List<EntityDataComponentInfo> list52 = list43;
		BuildingStorageProductionIncomingDataInfo buildingStorageProductionIncomingDataInfo = new BuildingStorageProductionIncomingDataInfo();
		BuildingStorageProductionIncomingDataInfo buildingStorageProductionIncomingDataInfo2 = buildingStorageProductionIncomingDataInfo;
		List<StorageOffset> list53 = new List<StorageOffset>();
		// Production incoming sits on (-1,3) in the back row. Its centreOffset is set explicitly
		// to (0,0), as is the production spot's.
		list53.Add(new StorageOffset
		{
			coord = new FloorIntVector2(-1, 3),
			height = 3,
			centreOffset = new FloorVector2(0f, 0f)
		});
		buildingStorageProductionIncomingDataInfo2.storageOffsets = list53;
		list52.Add(buildingStorageProductionIncomingDataInfo);
		List<EntityDataComponentInfo> list54 = list43;
		BuildingStorageProductionDataInfo buildingStorageProductionDataInfo = new BuildingStorageProductionDataInfo();
		BuildingStorageProductionDataInfo buildingStorageProductionDataInfo2 = buildingStorageProductionDataInfo;
		List<StorageOffset> list55 = new List<StorageOffset>();
		// Production storage on (2,3) is also the baker's work tile.
		list55.Add(new StorageOffset
		{
			coord = new FloorIntVector2(2, 3),
			height = 3,
			centreOffset = new FloorVector2(0f, 0f)
		});
		buildingStorageProductionDataInfo2.storageOffsets = list55;
		list54.Add(buildingStorageProductionDataInfo);
		obj2.componentInfos = list43;
		ChocolateFactoryInfo obj3 = chocolateFactoryInfo;
		List<UnitPositionInfo> list56 = new List<UnitPositionInfo>();
		// The BAKER is the only unit with a work spot. Its home is (2,1) at sub-offset
		// (-0.4,-0.3), and it works at the origin of tile (2,3).
		list56.Add(new UnitPositionInfo
		{
			unitTypeId = UnitID.BAKER,
			homeLayerOffset = new FloorIntVector2SubLocation
			{
				coord = new FloorIntVector2(2, 1),
				subX = -0.4f,
				subY = -0.3f
			},
			workLayerOffset = new FloorIntVector2SubLocation
			{
				coord = new FloorIntVector2(2, 3),
				subX = 0f,
				subY = 0f
			}
		});
		// Five isInitial UTILITY units follow, three homed on (0,0) and two on (1,0), told apart
		// only by sub-offset. (0,0) and (1,0) each use the same (-0.4,-0.3) offset once.
		list56.Add(new UnitPositionInfo
		{
			unitTypeId = UnitID.UTILITY,
			isInitial = true,
			homeLayerOffset = new FloorIntVector2SubLocation
			{
				coord = new FloorIntVector2(0, 0),
				subX = 0.3f,
				subY = 0.4f
			}
		});
		list56.Add(new UnitPositionInfo
		{
			unitTypeId = UnitID.UTILITY,
			isInitial = true,
			homeLayerOffset = new FloorIntVector2SubLocation
			{
				coord = new FloorIntVector2(1, 0),
				subX = -0.1f,
				subY = 0.4f
			}
		});
		list56.Add(new UnitPositionInfo
		{
			unitTypeId = UnitID.UTILITY,
			isInitial = true,
			homeLayerOffset = new FloorIntVector2SubLocation
			{
				coord = new FloorIntVector2(1, 0),
				subX = -0.4f,
				subY = -0.3f
			}
		});
		list56.Add(new UnitPositionInfo
		{
			unitTypeId = UnitID.UTILITY,
			isInitial = true,
			homeLayerOffset = new FloorIntVector2SubLocation
			{
				coord = new FloorIntVector2(0, 0),
				subX = -0.4f,
				subY = -0.3f
			}
		});
		list56.Add(new UnitPositionInfo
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
		obj3.unitPositions = list56;
		ChocolateFactoryInfo obj4 = chocolateFactoryInfo;
		List<FloorIntVector2Direction> list57 = new List<FloorIntVector2Direction>();
		// The two entrance tiles lie at y -1, one row below the footprint. Each has dir (0,1),
		// which steps up onto row 0 at x -1 and x 2, exactly the two row-0 tiles whose direction
		// lists are empty.
		list57.Add(new FloorIntVector2Direction
		{
			coord = new FloorIntVector2(-1, -1),
			dir = new FloorIntVector2(0, 1)
		});
		list57.Add(new FloorIntVector2Direction
		{
			coord = new FloorIntVector2(2, -1),
			dir = new FloorIntVector2(0, 1)
		});
		obj4.customEntranceDirections = list57;
		// During construction the idle spot is tile (2,1), the same tile as the baker's home.
		chocolateFactoryInfo.constructionSiteIdleLoc = new FloorIntVector2SubLocation
		{
			coord = new FloorIntVector2(2, 1),
			subX = 0f,
			subY = 0f
		};
		ChocolateFactoryInfo obj5 = chocolateFactoryInfo;
		List<FloorIntVector2SubLocation> list58 = new List<FloorIntVector2SubLocation>();
		// The two construction-site worker spots share tile (2,2), at sub-offsets (-0.2,0.2) and
		// (0.3,0.1).
		list58.Add(new FloorIntVector2SubLocation
		{
			coord = new FloorIntVector2(2, 2),
			subX = -0.2f,
			subY = 0.2f
		});
		list58.Add(new FloorIntVector2SubLocation
		{
			coord = new FloorIntVector2(2, 2),
			subX = 0.3f,
			subY = 0.1f
		});
		obj5.constructionSiteWorkerSubLocs = list58;
		// The entry is added last, after every field is set. Running OnInit again would append a
		// second entry, because List.Add does not check for duplicates.
		buildings.Add(chocolateFactoryInfo);
	}
}
