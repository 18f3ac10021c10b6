/*
 * Builds one BuildingInfo record for the Harbour_Beach_Landing type and appends it to the shared
 * Buildings.buildings list when the game starts. A single static method fills the record in a
 * fixed order: a fifteen-tile footprint, then per-age construction, pier-allowance and military
 * data, then storage, port, pier and bot-creation components, and last the worker and
 * construction-site positions. Every coordinate is an offset from the building's origin tile
 * (0,0). The footprint, storage spots, docking points and unit positions therefore have to stay
 * consistent with one another whenever any of them moves. The record goes into the shared list
 * only after every field, including isAvailable, has been set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds only a static initialiser, so the registration needs no instance of this class.
/// </summary>
public class HarbourBeachLandingInfo : BasePortInfo {
    /// <summary>
    /// Unity calls this static method once at start-up, with no object of the class, so the record
    /// exists without any scene object holding it.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void OnInit() {
		// Kept as a local so the finished record is appended at the very end; anything reading the
		// list before that point will not see this harbour.
		var buildings = Buildings.buildings;

		// Only the type id and category are set here; all other data is assigned to the record
		// step by step below.
		var building = new BuildingInfo() {
			typeId = BuildingID.Harbour_Beach_Landing,
			category = Building.Category.None,
		};

		// The footprint is a grid three tiles wide (x from -1 to 1) and five deep (y from 0 to 4),
		// added row by row. The bracketed index after each Add is that entry's position in this
		// list.
		var baseOffsets = new List<BuildingBaseOffset>();

		// Row y=0 is the only row whose terrain requirement uses targetId 0 with amount 1. It is
		// also the only row without isBypassVerify. This centre tile blocks no directions and
		// leaves isPassable at its default.
		baseOffsets.Add(new BuildingBaseOffset() { // [0]
			coord = new FloorIntVector2(0, 0),
			inaccessibleDirections = new List<FloorIntVector2>(),
			requirements = new List<Requirement>() {
				new Requirement() {
					type = Requirement.Type.Terrain_Type,
					targetId = 0,
					amount = 1,
				},
			},
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
			layerTypeToCreate = FloorTileLayer.Type.PIER,
			isOwnedTerritoryRequired = false,
			heightOccupation = 12,
		});

		// The east corner of row 0 is impassable and closed on its east and south sides, so the
		// outer edge of the footprint cannot be entered here.
		baseOffsets.Add(new BuildingBaseOffset() { // [1]
			coord = new FloorIntVector2(1, 0),
			isPassable = false,
			inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.EAST, FloorIntVector2.SOUTH },
			requirements = new List<Requirement>() {
				new Requirement() {
					type = Requirement.Type.Terrain_Type,
					targetId = 0,
					amount = 1,
				},
			},
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
			layerTypeToCreate = FloorTileLayer.Type.PIER,
			isOwnedTerritoryRequired = false,
			heightOccupation = 12,
		});

		// Unlike its east twin, the west corner of row 0 leaves isPassable at its default and
		// blocks north as well as west and south.
		baseOffsets.Add(new BuildingBaseOffset() { // [2]
			coord = new FloorIntVector2(-1, 0),
			inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.WEST, FloorIntVector2.SOUTH, FloorIntVector2.NORTH },
			requirements = new List<Requirement>() {
				new Requirement() {
					type = Requirement.Type.Terrain_Type,
					targetId = 0,
					amount = 1,
				},
			},
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
			layerTypeToCreate = FloorTileLayer.Type.PIER,
			isOwnedTerritoryRequired = false,
			heightOccupation = 12,
		});

		// Rows y=1 and y=2 require targetId 2, give no amount and set isBypassVerify. Each tile
		// still creates a PIER layer with heightOccupation 12, the same height the fire location
		// uses further down.
		baseOffsets.Add(new BuildingBaseOffset() { // [3]
			coord = new FloorIntVector2(0, 1),
			inaccessibleDirections = new List<FloorIntVector2>(),
			requirements = new List<Requirement>() {
				new Requirement() {
					type = Requirement.Type.Terrain_Type,
					targetId = 2,
				},
			},
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
			layerTypeToCreate = FloorTileLayer.Type.PIER,
			isBypassVerify = true,
			isOwnedTerritoryRequired = false,
			heightOccupation = 12,
		});

		// Side tiles of row 1 are impassable and block only their outer side, east here and west
		// for (-1,1).
		baseOffsets.Add(new BuildingBaseOffset() { // [4]
			coord = new FloorIntVector2(1, 1),
			isPassable = false,
			inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.EAST },
			requirements = new List<Requirement>() {
				new Requirement() {
					type = Requirement.Type.Terrain_Type,
					targetId = 2,
				},
			},
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
			layerTypeToCreate = FloorTileLayer.Type.PIER,
			isBypassVerify = true,
			isOwnedTerritoryRequired = false,
			heightOccupation = 12,
		});

		baseOffsets.Add(new BuildingBaseOffset() { // [5]
			coord = new FloorIntVector2(-1, 1),
			isPassable = false,
			inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.WEST },
			requirements = new List<Requirement>() {
				new Requirement() {
					type = Requirement.Type.Terrain_Type,
					targetId = 2,
				},
			},
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
			layerTypeToCreate = FloorTileLayer.Type.PIER,
			isBypassVerify = true,
			isOwnedTerritoryRequired = false,
			heightOccupation = 12,
		});

		// The centre tile (0,2), like (0,1), stays passable with no blocked directions, so column
		// x=0 is the only open path from row 1 to row 3.
		baseOffsets.Add(new BuildingBaseOffset() { // [6]
			coord = new FloorIntVector2(0, 2),
			inaccessibleDirections = new List<FloorIntVector2>(),
			requirements = new List<Requirement>() {
				new Requirement() {
					type = Requirement.Type.Terrain_Type,
					targetId = 2,
				},
			},
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
			layerTypeToCreate = FloorTileLayer.Type.PIER,
			isBypassVerify = true,
			isOwnedTerritoryRequired = false,
			heightOccupation = 12,
		});

		// Corner tiles of row 2 block both their outer side and north, closing off the edge toward
		// row 3 except through the centre column.
		baseOffsets.Add(new BuildingBaseOffset() { // [7]
			coord = new FloorIntVector2(1, 2),
			isPassable = false,
			inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.EAST, FloorIntVector2.NORTH },
			requirements = new List<Requirement>() {
				new Requirement() {
					type = Requirement.Type.Terrain_Type,
					targetId = 2,
				},
			},
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
			layerTypeToCreate = FloorTileLayer.Type.PIER,
			isBypassVerify = true,
			isOwnedTerritoryRequired = false,
			heightOccupation = 12,
		});

		baseOffsets.Add(new BuildingBaseOffset() { // [8]
			coord = new FloorIntVector2(-1, 2),
			isPassable = false,
			inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.WEST, FloorIntVector2.NORTH },
			requirements = new List<Requirement>() {
				new Requirement() {
					type = Requirement.Type.Terrain_Type,
					targetId = 2,
				},
			},
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
			layerTypeToCreate = FloorTileLayer.Type.PIER,
			isBypassVerify = true,
			isOwnedTerritoryRequired = false,
			heightOccupation = 12,
		});

		// Row y=3 switches to targetId 1 and sets isOccupy false. Its tiles still get a PIER layer
		// and a height but are not marked as occupied. The coordinate (0,3) matches
		// visualPierLoadingOffset below.
		baseOffsets.Add(new BuildingBaseOffset() { // [9]
			coord = new FloorIntVector2(0, 3),
			requirements = new List<Requirement>() {
				new Requirement() {
					type = Requirement.Type.Terrain_Type,
					targetId = 1,
				},
			},
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
			layerTypeToCreate = FloorTileLayer.Type.PIER,
			isBypassVerify = true,
			isOccupy = false,
			isOwnedTerritoryRequired = false,
			heightOccupation = 12,
		});

		baseOffsets.Add(new BuildingBaseOffset() { // [10]
			coord = new FloorIntVector2(1, 3),
			requirements = new List<Requirement>() {
				new Requirement() {
					type = Requirement.Type.Terrain_Type,
					targetId = 1,
				},
			},
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
			layerTypeToCreate = FloorTileLayer.Type.PIER,
			isBypassVerify = true,
			isOccupy = false,
			isOwnedTerritoryRequired = false,
			heightOccupation = 12,
		});

		baseOffsets.Add(new BuildingBaseOffset() { // [11]
			coord = new FloorIntVector2(-1, 3),
			requirements = new List<Requirement>() {
				new Requirement() {
					type = Requirement.Type.Terrain_Type,
					targetId = 1,
				},
			},
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
			layerTypeToCreate = FloorTileLayer.Type.PIER,
			isBypassVerify = true,
			isOccupy = false,
			isOwnedTerritoryRequired = false,
			heightOccupation = 12,
		});

		// Row y=4 sets autoAdjustType NONE, creates no layer and gives no heightOccupation, yet it
		// is the only row with isOccupy true. dockingOffsets and queueBuoyCustomSearchOffset both
		// point at (0,4) in this row.
		baseOffsets.Add(new BuildingBaseOffset() { // [12]
			coord = new FloorIntVector2(0, 4),
			requirements = new List<Requirement>() {
				new Requirement() {
					type = Requirement.Type.Terrain_Type,
					targetId = 1,
				},
			},
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
			isBypassVerify = true,
			isOccupy = true,
			isOwnedTerritoryRequired = false,
		});

		baseOffsets.Add(new BuildingBaseOffset() { // [13]
			coord = new FloorIntVector2(1, 4),
			requirements = new List<Requirement>() {
				new Requirement() {
					type = Requirement.Type.Terrain_Type,
					targetId = 1,
				},
			},
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
			isBypassVerify = true,
			isOccupy = true,
			isOwnedTerritoryRequired = false,
		});

		baseOffsets.Add(new BuildingBaseOffset() { // [14]
			coord = new FloorIntVector2(-1, 4),
			requirements = new List<Requirement>() {
				new Requirement() {
					type = Requirement.Type.Terrain_Type,
					targetId = 1,
				},
			},
			autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
			isBypassVerify = true,
			isOccupy = true,
			isOwnedTerritoryRequired = false,
		});

		building.baseOffsets = baseOffsets;

		// Per-age data has a single key, (Age)0. The construction, pier-allowance and military
		// settings below all belong to that one entry.
		building.ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>() {
			{
				(Age)0,
				new List<EntityDataComponentInfo>() {
					new BuildingConstructionDataInfo() {
						// Construction takes time 10 and costs 12 PLANKS, and it is gated on the
						// tech with id 50.
						time = 10f,
						costs = new List<Cost>() {
							new Cost() {
								type = Cost.Type.ITEM,
								itemTypeId = ItemID.PLANKS,
								quantity = 12,
							},
						},
						requirements = new List<Requirement>() {
							new Requirement() {
								type = Requirement.Type.Tech_Researched,
								targetId = 50,
							},
						},
					},
					new BuildingStructuresDataInfo() {
						structureAllowances = new List<BuildingStructureAllowanceDataInfo>() {
							new BuildingStructureAllowanceDataInfo() {
								// Allows up to 10 structures of type Pier for this building.
								structureTypeId = StructureID.Pier,
								amount = 10,
							},
						},
					},
					new BuildingMilitaryDataInfo() {
						ownershipPower = 40,
						ownershipRange = 4,
						hitPoints = 250,
						canAttack = true,
						attackRange = 16,
						attackRequirements = new List<Requirement>() {
							new Requirement() {
								// Attacking has its own gate, tech 20, separate from construction,
								// even though canAttack is true. attackItemRequirement asks for 1
								// ARROWS, and zzz_attackItemTypeId names the same item.
								type = Requirement.Type.Tech_Researched,
								targetId = 20,
							},
						},
						zzz_attackItemTypeId = ItemID.ARROWS,
						attackItemRequirement = new BuildingMilitaryAttackRequirement() {
							itemTypeId = ItemID.ARROWS,
							amount = 1,
						},
						preparingFireTime = (float)0.5,
						fireTime = (float)0.15,
						fireAmount = 6,
						reloadTime = (float)15,
						armourDamageReductionMultiplier = (float)1,
						hitPointsPerRepair = 20,
						repairItemRequirements = new List<BuildingMilitaryRepairRequirement>() {
							new BuildingMilitaryRepairRequirement() {
								// Each repair asks for 1 STONE and 1 PLANKS, with repairTime 25.
								// With hitPointsPerRepair 20 against 250 hit points, 12 repairs
								// reach only 240, so a 13th is needed to cover the full amount
								// from zero.
								itemTypeId = ItemID.STONE,
								amount = 1,
							},
							new BuildingMilitaryRepairRequirement() {
								itemTypeId = ItemID.PLANKS,
								amount = 1,
							},
						},
						repairTime = 25f,
						fireLocations = new List<BuildingMilitaryFireLocationOffset>() {
							new BuildingMilitaryFireLocationOffset() {
								// Shots leave from tile (0,1) at height 12, which equals the
								// heightOccupation given to the footprint tiles.
								coord = new FloorIntVector2(0, 1),
								height = 12,
							},
						},
						targetLocations = new List<BuildingMilitaryFireLocationOffset>() {
							new BuildingMilitaryFireLocationOffset() {
								// The building is aimed at on the same tile as its fire location,
								// but 8 units higher, at height 20.
								coord = new FloorIntVector2(0, 1),
								height = 20,
							},
						},
					},
				}
			},
		};

		// This component list is not keyed by age. Each storage component names its own spots, and
		// several share tiles. (-1,1) holds construction-incoming at height 10 and
		// transport-outgoing at height 3. (1,1) holds expedition and buffer at height 3 and
		// incoming at height 4.
		building.componentInfos = new List<EntityDataComponentInfo>() {
			new BuildingStorageConstructionIncomingDataInfo() {
				storageOffsets = new List<StorageOffset>() {
					new StorageOffset() {
						coord = new FloorIntVector2(-1, 1),
						height = 10,
					},
				},
			},
			new BuildingStorageConstructionDataInfo() {
				storageOffsets = new List<StorageOffset>() {
					new StorageOffset() {
						coord = new FloorIntVector2(0, 1),
						height = 10,
					},
				},
			},
			new BuildingStorageTransportOutgoingDataInfo() {
				storageOffsets = new List<StorageOffset>() {
					new StorageOffset() {
						coord = new FloorIntVector2(-1, 1),
						height = 3,
					},
					new StorageOffset() {
						coord = new FloorIntVector2(-1, 2),
						height = 3,
					},
				},
			},
			new BuildingStorageTransportIncomingDataInfo() {
				storageOffsets = new List<StorageOffset>() {
					new StorageOffset() {
						// Transport-incoming sits alone at (1,2), on the opposite side of the
						// centre column from the outgoing spots at (-1,1) and (-1,2).
						coord = new FloorIntVector2(1, 2),
						height = 3,
					},
				},
			},
			new BuildingStorageHarbourExpeditionDataInfo() {
				storageOffsets = new List<StorageOffset>() {
					new StorageOffset() {
						coord = new FloorIntVector2(1, 1),
						height = 3,
					},
				},
			},
			new BuildingStorageTransportBufferDataInfo() {
				storageOffsets = new List<StorageOffset>() {
					new StorageOffset() {
						coord = new FloorIntVector2(1, 1),
						height = 3,
					},
				},
			},
			new BuildingStorageIncomingDataInfo() {
				storageOffsets = new List<StorageOffset>() {
					new StorageOffset() {
						coord = new FloorIntVector2(1, 1),
						height = 4,
					},
				},
			},
			new BuildingStorageProductionIncomingDataInfo() {
				storageOffsets = new List<StorageOffset>() {
					new StorageOffset() {
						// Production-incoming shares tile (0,1) with construction storage but sits
						// lower, at height 2 against 10. It is the only storage offset here that
						// sets slotOffset explicitly.
						coord = new FloorIntVector2(0, 1),
						height = 2,
						slotOffset = 0f,
					},
				},
			},
			new BuildingPortDataInfo() {
				queueBuoyStartOffset = new FloorIntVector2(0, 6),
				queueBuoyCustomSearchOffset = new FloorIntVector2(0, 4),
				maxSupportedBoats = 6,
				supportedBoatTypeHash = new HashSet<BoatID>() {
					BoatID.Clipper
				},
			},
			new BuildingPierDataInfo() {
				isCustomisable = false,
				zzz_mainDockingOffset = new FloorIntVector2(0, 4),
				zzz_mainDockingRotation = new FloorIntVector2(1, 0),
				dockingOffsets = new List<FloorIntVector2>() {
					new FloorIntVector2(0, 4),
				},
				dockingRotations = new List<FloorIntVector2>() {
					new FloorIntVector2(1, 0),
				},
				visualDockingOffset = new FloorIntVector2(0, 4),
				visualPierLoadingOffset = new FloorIntVector2(0, 3),
				dockingLocations = new List<BuildingPierDataInfoDockingLocation>() {
					new BuildingPierDataInfoDockingLocation() {
						// The docking location runs with length 3 from (1,4) toward WEST, and row
						// 4 of the footprint is exactly three tiles wide. dockingOffsets,
						// dockingRotations and the zzz_ main fields each give (0,4) facing (1,0).
						// The port above accepts at most 6 boats, all of type Clipper, and its
						// queue starts at (0,6), two rows beyond the footprint's last row.
						coord = new FloorIntVector2(1, 4),
						direction = FloorIntVector2.WEST,
						length = 3,
					},
				},
			},
			new BuildingBotCreationDataInfo() {
				creationDuration = 2f,
				floorCoord = new FloorIntVector2(1, 0),
				floorRotation = FloorIntVector2.EAST,
			},
		};

		// Positions are tile offsets plus fractional sub offsets. The MILITARY_REPAIRER lives at
		// (0,0) and works on that same tile, 0.4 along y. The SOLDIER has home and work
		// dictionaries for LEVEL_1 to LEVEL_3 with equal values for each age, all on (0,1) where
		// the fire location sits. It also has plain home and work offsets at the centre of that
		// tile.
		building.unitPositions = new List<UnitPositionInfo>() {
			new UnitPositionInfo() {
				// Four initial UTILITY units share tile (-1,0), and the four combinations of ±0.25
				// in subX and subY place each one in a different quarter of it.
				unitTypeId = UnitID.UTILITY,
				isInitial = true,
				homeLayerOffset = new FloorIntVector2SubLocation() {
					coord = new FloorIntVector2(-1, 0),
					subX = (float)-0.25,
					subY = (float)0.25,
				},
			},
			new UnitPositionInfo() {
				unitTypeId = UnitID.UTILITY,
				isInitial = true,
				homeLayerOffset = new FloorIntVector2SubLocation() {
					coord = new FloorIntVector2(-1, 0),
					subX = (float)0.25,
					subY = (float)-0.25,
				},
			},
			new UnitPositionInfo() {
				unitTypeId = UnitID.UTILITY,
				isInitial = true,
				homeLayerOffset = new FloorIntVector2SubLocation() {
					coord = new FloorIntVector2(-1, 0),
					subX = (float)0.25,
					subY = (float)0.25,
				},
			},
			new UnitPositionInfo() {
				unitTypeId = UnitID.UTILITY,
				isInitial = true,
				homeLayerOffset = new FloorIntVector2SubLocation() {
					coord = new FloorIntVector2(-1, 0),
					subX = (float)-0.25,
					subY = (float)-0.25,
				},
			},
			new UnitPositionInfo() {
				unitTypeId = UnitID.MILITARY_REPAIRER,
				homeLayerOffset = new FloorIntVector2SubLocation() {
					coord = new FloorIntVector2(0, 0),
					subX = (float)-0.3,
					subY = (float)0.3,
				},
				workLayerOffset = new FloorIntVector2SubLocation() {
					coord = new FloorIntVector2(0, 0),
					subX = -0f,
					subY = (float)0.4,
				},
			},
			new UnitPositionInfo() {
				unitTypeId = UnitID.SOLDIER,
				homeLayerOffsetDict = new Dictionary<Age, FloorIntVector2SubLocation>() {
					{
						Age.LEVEL_1,
						new FloorIntVector2SubLocation() {
							coord = new FloorIntVector2(0, 1),
							subX = (float)-0.05,
							subY = (float)-0.06,
						}
					},
					{
						Age.LEVEL_2,
						new FloorIntVector2SubLocation() {
							coord = new FloorIntVector2(0, 1),
							subX = 0f,
							subY = (float)0.09,
						}
					},
					{
						Age.LEVEL_3,
						new FloorIntVector2SubLocation() {
							coord = new FloorIntVector2(0, 1),
							subX = (float)0.15,
							subY = (float)-0.175,
						}
					},
				},
				workLayerOffsetDict = new Dictionary<Age, FloorIntVector2SubLocation>() {
					{
						Age.LEVEL_1,
						new FloorIntVector2SubLocation() {
							coord = new FloorIntVector2(0, 1),
							subX = (float)-0.05,
							subY = (float)-0.06,
						}
					},
					{
						Age.LEVEL_2,
						new FloorIntVector2SubLocation() {
							coord = new FloorIntVector2(0, 1),
							subX = 0f,
							subY = (float)0.09,
						}
					},
					{
						Age.LEVEL_3,
						new FloorIntVector2SubLocation() {
							coord = new FloorIntVector2(0, 1),
							subX = (float)0.15,
							subY = (float)-0.175,
						}
					},
				},
				homeLayerOffset = new FloorIntVector2SubLocation() {
					coord = new FloorIntVector2(0, 1),
					subX = -0f,
					subY = 0f,
				},
				workLayerOffset = new FloorIntVector2SubLocation() {
					coord = new FloorIntVector2(0, 1),
					subX = -0f,
					subY = 0f,
				},
			},
		};

		// While under construction, idle workers wait on tile (0,1), 0.25 below its centre in y.
		building.constructionSiteIdleLoc = new FloorIntVector2SubLocation() {
			coord = new FloorIntVector2(0, 1),
			subX = 0f,
			subY = (float)-0.25,
		};

		// Two working spots, both on (0,1) and both left of centre, one slightly below and one
		// slightly above, so they differ from the idle spot and from each other.
		building.constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>() {
			new FloorIntVector2SubLocation() {
				coord = new FloorIntVector2(0, 1),
				subX = (float)-0.2,
				subY = (float)-0.1,
			},
			new FloorIntVector2SubLocation() {
				coord = new FloorIntVector2(0, 1),
				subX = (float)-0.3,
				subY = (float)0.1,
			},
		};

        // Set before the Add, so the record never sits in the shared list with any other value for
        // this field.
        building.isAvailable = false;

        // Appending last hands the list a fully built record. Nothing here checks for an existing
        // entry, so a second run of OnInit would add a duplicate Harbour_Beach_Landing record.
        buildings.Add(building);
    }
}
