/*
 * Registers one building definition at game start. A static Unity load hook builds a single
 * BuildingInfo for the harbour and appends it to the shared Buildings.buildings list. The
 * definition is pure data: a footprint three tiles wide and five deep, some components that depend
 * on the age and some that do not, and unit placements. Every coordinate in it is an offset from
 * the building's origin tile (0,0). Many components point back into the footprint, so storage
 * spots, the docking line, the bot spawn tile and the worker homes must stay on tiles listed in
 * baseOffsets whenever the footprint changes.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Derives from BasePortInfo. Its one member here is the static hook below, which needs no instance
/// of the class and puts everything it defines into the BuildingInfo it registers.
/// </summary>
public class HarbourInfo : BasePortInfo
{
/// <summary>
/// Unity calls this static method itself when the game loads, so no code invokes it directly. Unity
/// sets no order among several such hooks, so another load hook that reads Buildings.buildings may
/// run before the harbour has been added.
/// </summary>
[RuntimeInitializeOnLoadMethod]
static void OnInit()
{
	// The shared list must already exist when this runs, because the method only appends to it and
	// a null list would make the final Add throw.
	var list = Buildings.buildings;
	// ENTRY: ID:Harbour, BuildingCat:Transport...
	var newBuildingInfo = new BuildingInfo
	{
		typeId = BuildingID.Harbour,
		category = Building.Category.Transport,
		baseOffsets = new List<BuildingBaseOffset>() 
		{
			// BUILDING OFFSETS(0)
			new BuildingBaseOffset
			{
				// The fifteen offsets form columns x -1 to 1 and rows y 0 to 4. Row 0 requires
				// terrain id 0 with amount 1, rows 1 and 2 require terrain id 2, and rows 3 and 4
				// require terrain id 1. Rows 1 to 4 set isBypassVerify, and rows 3 and 4 drop the
				// owned-territory requirement. Rows 0 to 3 create PIER layers with
				// heightOccupation 12, while row 4 creates no layer and uses AutoAdjustType NONE
				// with height 0. The centre column never sets isPassable false, which leaves a
				// walkable lane from y 0 to y 4, and inaccessibleDirections close the outer sides
				// of the edge tiles.
				coord = new FloorIntVector2(0, 0),
				inaccessibleDirections = new(),
				requirements = new List<Requirement>() { new Requirement { type = Requirement.Type.Terrain_Type, targetId = 0, amount = 1 } }
,
				autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
				layerTypeToCreate = FloorTileLayer.Type.PIER,
				heightOccupation = 12,
			},
			// BUILDING OFFSETS(1)
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(1, 0),
				inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.EAST, FloorIntVector2.SOUTH },
				requirements = new List<Requirement>() { new Requirement { type = Requirement.Type.Terrain_Type, targetId = 0, amount = 1 } }
,
				autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
				layerTypeToCreate = FloorTileLayer.Type.PIER,
				heightOccupation = 12,
				isPassable = false,
			},
			// BUILDING OFFSETS(2)
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-1, 0),
				inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.WEST, FloorIntVector2.SOUTH, FloorIntVector2.NORTH },
				requirements = new List<Requirement>() { new Requirement { type = Requirement.Type.Terrain_Type, targetId = 0, amount = 1 } }
,
				autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
				layerTypeToCreate = FloorTileLayer.Type.PIER,
				heightOccupation = 12,
			},
			// BUILDING OFFSETS(3)
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(0, 1),
				inaccessibleDirections = new(),
				requirements = new List<Requirement>() { new Requirement { type = Requirement.Type.Terrain_Type, targetId = 2 } }
,
				autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
				layerTypeToCreate = FloorTileLayer.Type.PIER,
				isBypassVerify = true,
				heightOccupation = 12,
			},
			// BUILDING OFFSETS(4)
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(1, 1),
				inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.EAST },
				requirements = new List<Requirement>() { new Requirement { type = Requirement.Type.Terrain_Type, targetId = 2 } }
,
				autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
				layerTypeToCreate = FloorTileLayer.Type.PIER,
				isBypassVerify = true,
				heightOccupation = 12,
				isPassable = false,
			},
			// BUILDING OFFSETS(5)
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-1, 1),
				inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.WEST },
				requirements = new List<Requirement>() { new Requirement { type = Requirement.Type.Terrain_Type, targetId = 2 } }
,
				autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
				layerTypeToCreate = FloorTileLayer.Type.PIER,
				isBypassVerify = true,
				heightOccupation = 12,
				isPassable = false,
			},
			// BUILDING OFFSETS(6)
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(0, 2),
				inaccessibleDirections = new(),
				requirements = new List<Requirement>() { new Requirement { type = Requirement.Type.Terrain_Type, targetId = 2 } }
,
				autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
				layerTypeToCreate = FloorTileLayer.Type.PIER,
				isBypassVerify = true,
				heightOccupation = 12,
			},
			// BUILDING OFFSETS(7)
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(1, 2),
				inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.EAST, FloorIntVector2.NORTH },
				requirements = new List<Requirement>() { new Requirement { type = Requirement.Type.Terrain_Type, targetId = 2 } }
,
				autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
				layerTypeToCreate = FloorTileLayer.Type.PIER,
				isBypassVerify = true,
				isPassable = false,
				heightOccupation = 12,
			},
			// BUILDING OFFSETS(8)
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-1, 2),
				inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.WEST, FloorIntVector2.NORTH },
				requirements = new List<Requirement>() { new Requirement { type = Requirement.Type.Terrain_Type, targetId = 2 } }
,
				autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
				layerTypeToCreate = FloorTileLayer.Type.PIER,
				isBypassVerify = true,
				isPassable = false,
				heightOccupation = 12,
			},
			// BUILDING OFFSETS(9)
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(0, 3),
				requirements = new List<Requirement>() { new Requirement { type = Requirement.Type.Terrain_Type, targetId = 1 } }
,
				autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
				layerTypeToCreate = FloorTileLayer.Type.PIER,
				isBypassVerify = true,
				isOccupy = false,
				isOwnedTerritoryRequired = false,
				heightOccupation = 12,
			},
			// BUILDING OFFSETS(10)
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(1, 3),
				requirements = new List<Requirement>() { new Requirement { type = Requirement.Type.Terrain_Type, targetId = 1 } }
,
				autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
				layerTypeToCreate = FloorTileLayer.Type.PIER,
				isBypassVerify = true,
				isOccupy = false,
				isOwnedTerritoryRequired = false,
				heightOccupation = 12,
			},
			// BUILDING OFFSETS(11)
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-1, 3),
				requirements = new List<Requirement>() { new Requirement { type = Requirement.Type.Terrain_Type, targetId = 1 } }
,
				autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
				layerTypeToCreate = FloorTileLayer.Type.PIER,
				isBypassVerify = true,
				isOccupy = false,
				isOwnedTerritoryRequired = false,
				heightOccupation = 12,
			},
			// BUILDING OFFSETS(12)
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(0, 4),
				requirements = new List<Requirement>() { new Requirement { type = Requirement.Type.Terrain_Type, targetId = 1 } }
,
				autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
				isBypassVerify = true,
				isOccupy = true,
				isOwnedTerritoryRequired = false,
				heightOccupation = 0,
			},
			// BUILDING OFFSETS(13)
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(1, 4),
				requirements = new List<Requirement>() { new Requirement { type = Requirement.Type.Terrain_Type, targetId = 1 } }
,
				autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
				isBypassVerify = true,
				isOccupy = true,
				isOwnedTerritoryRequired = false,
				heightOccupation = 0,
			},
			// BUILDING OFFSETS(14)
			new BuildingBaseOffset
			{
				coord = new FloorIntVector2(-1, 4),
				requirements = new List<Requirement>() { new Requirement { type = Requirement.Type.Terrain_Type, targetId = 1 } }
,
				autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
				isBypassVerify = true,
				isOccupy = true,
				isOwnedTerritoryRequired = false,
				heightOccupation = 0,
			}
		} // end baseOffsets array
		,
		ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
		{
			{ Age.Any
				 , new List<EntityDataComponentInfo>
				{
					// COMPONENT: BuildingConstructionDataInfo
					new BuildingConstructionDataInfo
					{
						// Components listed under Age.Any. Construction takes time 60.0, costs 8
						// stone and 4 planks, and is gated on the research requirement with
						// targetId 50. The structure allowance permits up to 10 Pier structures.
						// The military block pairs hitPoints -1 with canBeAttacked, canRepair and
						// canAttack all false, keeps ownershipRange 7 and ownershipPower 4, and
						// places its single target location on centre tile (0,2) at height 20.
						time = 60.0f,
						costs = new List<Cost>() { new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.STONE, quantity = 8 },new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS, quantity = 4 } }
,
						requirements = new List<Requirement>() { new Requirement { type = Requirement.Type.Tech_Researched, targetId = 50 } }
					},
					// COMPONENT: BuildingStructuresDataInfo
					new BuildingStructuresDataInfo
					{
						structureAllowances = new List<BuildingStructureAllowanceDataInfo>() { new BuildingStructureAllowanceDataInfo { structureTypeId = StructureID.Pier, amount = 10 } }
					},
					// COMPONENT: BuildingMilitaryDataInfo
					new BuildingMilitaryDataInfo
					{
						hitPoints = -1,
						canBeAttacked = false,
						canRepair = false,
						canAttack = false,
						ownershipRange = 7,
						ownershipPower = 4,
						targetLocations = new List<BuildingMilitaryFireLocationOffset>()  { new BuildingMilitaryFireLocationOffset { coord = new FloorIntVector2(0, 2), height = 20 } } 
				
					},
				}} // end of age list
		}, // end ageComponentsDict
		componentInfos = new List<EntityDataComponentInfo>()
		{
			// COMPONENT: BuildingStorageConstructionIncomingDataInfo
			new BuildingStorageConstructionIncomingDataInfo
			{
				// Components that apply in every age. All storage spots lie on footprint rows 1
				// and 2, and two tiles are shared. Tile (-1,1) holds construction-incoming storage
				// at height 10 and the first outgoing transport spot at height 3. Tile (1,1) holds
				// both expedition and transport-buffer storage at height 3. Colony ship provisions
				// repeat the construction cost of 8 stone and 4 planks. Only Clippers are
				// supported, at most six, and their queue buoy starts at (0,6), two rows past the
				// footprint. dockingOffsets and dockingRotations are parallel one-entry lists
				// equal to the zzz_main values. The docking location starts at (1,4), points west
				// and has length 3, the full width of row 4.
				storageOffsets = new List<StorageOffset>() { new StorageOffset { coord = new FloorIntVector2(-1, 1), height = 10 } }
			},
			// COMPONENT: BuildingStorageConstructionDataInfo
			new BuildingStorageConstructionDataInfo
			{
				storageOffsets = new List<StorageOffset>() { new StorageOffset { coord = new FloorIntVector2(0, 1), height = 10 } }
			},
			// COMPONENT: BuildingStorageTransportOutgoingDataInfo
			new BuildingStorageTransportOutgoingDataInfo
			{
				storageOffsets = new List<StorageOffset>() { new StorageOffset { coord = new FloorIntVector2(-1, 1), height = 3 }, new StorageOffset { coord = new FloorIntVector2(-1, 2), height = 3 } }
			},
			// COMPONENT: BuildingStorageTransportIncomingDataInfo
			new BuildingStorageTransportIncomingDataInfo
			{
				storageOffsets = new List<StorageOffset>() { new StorageOffset { coord = new FloorIntVector2(1, 2), height = 3 } }
			},
			// COMPONENT: BuildingStorageHarbourExpeditionDataInfo
			new BuildingStorageHarbourExpeditionDataInfo
			{
				storageOffsets = new List<StorageOffset>() { new StorageOffset { coord = new FloorIntVector2(1, 1), height = 3 } }
			},
			// COMPONENT: BuildingStorageTransportBufferDataInfo
			new BuildingStorageTransportBufferDataInfo
			{
				storageOffsets = new List<StorageOffset>() { new StorageOffset { coord = new FloorIntVector2(1, 1), height = 3 } }
			},
			// COMPONENT: BuildingPortDataInfo
			new BuildingPortDataInfo
			{
				colonyShipProvisionItems = new List<ItemStack>() { new ItemStack { itemTypeId = ItemID.STONE, quantity = 8 },new ItemStack { itemTypeId = ItemID.PLANKS, quantity = 4 } }
,
				queueBuoyStartOffset = new FloorIntVector2(0, 6),
				queueBuoyCustomSearchOffset = new FloorIntVector2(0, 4),
				maxSupportedBoats = 6,
				supportedBoatTypeHash = new HashSet<BoatID> { BoatID.Clipper }
			},
			// COMPONENT: BuildingPierDataInfo
			new BuildingPierDataInfo
			{
				isCustomisable = false,
				zzz_mainDockingOffset = new FloorIntVector2(0, 4),
				zzz_mainDockingRotation = new FloorIntVector2(1, 0),
				dockingOffsets = new List<FloorIntVector2>() { new FloorIntVector2(0, 4) } 
,
				dockingRotations = new List<FloorIntVector2>() { new FloorIntVector2(1, 0) } 
,
				visualDockingOffset = new FloorIntVector2(0, 4),
				visualPierLoadingOffset = new FloorIntVector2(0, 3),
				dockingLocations = new List<BuildingPierDataInfoDockingLocation>() { new BuildingPierDataInfoDockingLocation { coord = new FloorIntVector2(1, 4), direction = FloorIntVector2.WEST, length = 3 } }
			},
			// COMPONENT: BuildingBotCreationDataInfo
			new BuildingBotCreationDataInfo
			{
				creationDuration = 2.0f,
				floorCoord = new FloorIntVector2(1, 0),
				floorRotation = FloorIntVector2.EAST,
				heightOffset = 0.1f,
			},
			// COMPONENT: BuildingPortExpeditionDataInfo
			new BuildingPortExpeditionDataInfo
			{
				supportedExpeditionIds = new List<PortExpeditionId> { PortExpeditionId.ColonyShipHarbour, PortExpeditionId.FloatingWatchtower }
			}
		}, // end componentInfos
		unitPositions = new List<UnitPositionInfo>
		{
			// INITIAL NBR OF UNITS FOR THIS TYPE
			new UnitPositionInfo
			{
				// Four UTILITY entries, each marked isInitial. All four home on tile (-1,0), and
				// their subX and subY of plus or minus 0.25 put one unit in each quadrant of that
				// tile. Adding or removing an entry changes how many start there. Bots appear on
				// tile (1,0) facing east after a creationDuration of 2.0. The construction-site
				// idle spot and both worker spots below share tile (0,1), the tile that also holds
				// construction storage.
				unitTypeId = UnitID.UTILITY,
				isInitial = true,
				homeLayerOffset = new FloorIntVector2SubLocation() { coord = new FloorIntVector2(-1, 0), subX = -0.25f, subY = 0.25f },
			},
			// INITIAL NBR OF UNITS FOR THIS TYPE
			new UnitPositionInfo
			{
				unitTypeId = UnitID.UTILITY,
				isInitial = true,
				homeLayerOffset = new FloorIntVector2SubLocation() { coord = new FloorIntVector2(-1, 0), subX = 0.25f, subY = -0.25f },
			},
			// INITIAL NBR OF UNITS FOR THIS TYPE
			new UnitPositionInfo
			{
				unitTypeId = UnitID.UTILITY,
				isInitial = true,
				homeLayerOffset = new FloorIntVector2SubLocation() { coord = new FloorIntVector2(-1, 0), subX = 0.25f, subY = 0.25f },
			},
			// INITIAL NBR OF UNITS FOR THIS TYPE
			new UnitPositionInfo
			{
				unitTypeId = UnitID.UTILITY,
				isInitial = true,
				homeLayerOffset = new FloorIntVector2SubLocation() { coord = new FloorIntVector2(-1, 0), subX = -0.25f, subY = -0.25f },
			}
		}, // end unitPositions
		constructionSiteIdleLoc = new FloorIntVector2SubLocation() { coord = new FloorIntVector2(0, 1), subX = 0f, subY = -0.25f },
		constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>
		{
			new FloorIntVector2SubLocation { coord = new FloorIntVector2(0, 1), subX = -0.2f, subY = -0.1f},
			new FloorIntVector2SubLocation { coord = new FloorIntVector2(0, 1), subX = -0.3f, subY = 0.1f}
		}
	};
	// The harbour reaches the rest of the game only through this list, and only once the whole
	// initializer above has been built.
	list.Add(newBuildingInfo);
}
}
