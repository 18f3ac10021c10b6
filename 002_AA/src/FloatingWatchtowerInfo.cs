/*
 * Builds one BuildingInfo record for the floating watchtower and appends it to the shared
 * Buildings.buildings list at startup. The rest of the game reads the tower's footprint, cost,
 * combat, storage, docking and unit layout from that list, not from this class. All data is one
 * object initializer, evaluated once inside OnInit, and nothing here keeps state or runs per
 * frame. Coordinates are tile offsets from the building origin at (0,0); heights and sub-locations
 * place things more finely inside those tiles. The registration must have run before any code
 * looks up BuildingID.Floating_Watchtower in the list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derives from BasePortInfo but adds no members; its only work is the static registration below.
/// </summary>
public class FloatingWatchtowerInfo : BasePortInfo {
	/// <summary>
	/// Unity calls a static method with this attribute once when the game starts, with no instance
	/// or scene object needed, so the tower is in the list before play.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static void OnInit() {
		// The footprint is a 3 by 3 block of pier tiles, with x from -1 to 1 and y from -1 to 1,
		// plus a row of three tiles at y = -2 that is occupied but gets no pier layer. Every tile
		// requires the same terrain type id and accepts tiles the player owns or that nobody owns.
		Buildings.buildings.Add(new BuildingInfo() {
			typeId = BuildingID.Floating_Watchtower,
			category = Building.Category.Military,
			baseOffsets = new () {
                new () { coord = new FloorIntVector2(0,0), inaccessibleDirections = new () { FloorIntVector2.EAST, FloorIntVector2.WEST }, 
                    requirements = new () { new Requirement() {
                        // The centre tile holds the tower: heightOccupation is 30 here against 12
                        // for the other pier tiles, and east and west are both listed as
                        // inaccessible. Only this tile and its two centre-row neighbours give the
                        // terrain requirement an amount of 1; the rest leave amount unset.
                        type = Requirement.Type.Terrain_Type,
                        targetId = 1,
                        amount = 1
                    }}, autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE, layerTypeToCreate = FloorTileLayer.Type.PIER, territoryOwnershipRequirementType = TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned, heightOccupation = 30 
                },
                new () { coord = new FloorIntVector2(1,0), inaccessibleDirections = new () { FloorIntVector2.EAST },
                    requirements = new () { new Requirement() {
                        // East neighbour of the centre; it lists only east, the outer edge of the
                        // footprint, as inaccessible.
                        type = Requirement.Type.Terrain_Type,
                        targetId = 1,
                        amount = 1
                    }}, autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE, layerTypeToCreate = FloorTileLayer.Type.PIER, territoryOwnershipRequirementType = TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned, heightOccupation = 12 
                },
                new () { coord = new FloorIntVector2(-1,0), inaccessibleDirections = new () { FloorIntVector2.WEST },
                    requirements = new () { new Requirement() {
                        // Mirror of the east tile: only west, its outer edge, is inaccessible.
                        type = Requirement.Type.Terrain_Type,
                        targetId = 1,
                        amount = 1
                    }}, autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE, layerTypeToCreate = FloorTileLayer.Type.PIER, territoryOwnershipRequirementType = TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned, heightOccupation = 12 
                },
                new () { coord = new FloorIntVector2(0,1), inaccessibleDirections = new (), requirements = new () { new Requirement() {
                        // On the y = 1 row, (0,1) and (1,1) are marked not passable. This tile and
                        // every tile outside the centre row also set isBypassVerify, which the
                        // three centre-row tiles do not.
                        type = Requirement.Type.Terrain_Type,
                        targetId = 1
                }}, isPassable = false, autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE, layerTypeToCreate = FloorTileLayer.Type.PIER, isBypassVerify = true, territoryOwnershipRequirementType = TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned, heightOccupation = 12 },
                new () { coord = new FloorIntVector2(1,1), inaccessibleDirections = new () { FloorIntVector2.NORTH, FloorIntVector2.EAST }, requirements = new () { new Requirement() {
                        // Corner tile: north and east, both outer edges of the block, are
                        // inaccessible.
                        type = Requirement.Type.Terrain_Type,
                        targetId = 1
                }}, isPassable = false, autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE, layerTypeToCreate = FloorTileLayer.Type.PIER, isBypassVerify = true, territoryOwnershipRequirementType = TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned, heightOccupation = 12 },
                new () { coord = new FloorIntVector2(-1,1), inaccessibleDirections = new () { FloorIntVector2.NORTH, FloorIntVector2.WEST }, requirements = new () { new Requirement() {
                        // This corner leaves isPassable at its default, unlike (0,1) and (1,1),
                        // but still closes its outer north and west sides.
                        type = Requirement.Type.Terrain_Type,
                        targetId = 1
                }}, autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE, layerTypeToCreate = FloorTileLayer.Type.PIER, isBypassVerify = true, territoryOwnershipRequirementType = TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned, heightOccupation = 12 },
                new () { coord = new FloorIntVector2(0,-1), inaccessibleDirections = new (), requirements = new () { new Requirement() {
                        // Front middle tile, with no inaccessible directions; it is the home tile
                        // of the two initial utility units and the work tile of the repairer
                        // below.
                        type = Requirement.Type.Terrain_Type,
                        targetId = 1
                }}, autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE, layerTypeToCreate = FloorTileLayer.Type.PIER, isBypassVerify = true, territoryOwnershipRequirementType = TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned, heightOccupation = 12 },
                new () { coord = new FloorIntVector2(1,-1), inaccessibleDirections = new () { FloorIntVector2.EAST }, requirements = new () { new Requirement() {
                        // The two front corners also set isOwnedTerritoryRequired to false, on top
                        // of the PlayerOwnerOrUnowned ownership rule.
                        type = Requirement.Type.Terrain_Type,
                        targetId = 1
                }}, autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE, layerTypeToCreate = FloorTileLayer.Type.PIER, isBypassVerify = true, isOwnedTerritoryRequired = false, territoryOwnershipRequirementType = TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned, heightOccupation = 12 },
                new () { coord = new FloorIntVector2(-1,-1), inaccessibleDirections = new () { FloorIntVector2.WEST }, requirements = new () { new Requirement() {
                        // Same as the east front corner, mirrored to close west.
                        type = Requirement.Type.Terrain_Type,
                        targetId = 1
                }}, autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE, layerTypeToCreate = FloorTileLayer.Type.PIER, isBypassVerify = true, isOwnedTerritoryRequired = false, territoryOwnershipRequirementType = TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned, heightOccupation = 12 },
                new () { coord = new FloorIntVector2(0,-2), requirements = new () { new Requirement() {
                        // The y = -2 row occupies its tiles with zero height and creates no layer.
                        // These three tiles are the same span the pier's docking location covers.
                        type = Requirement.Type.Terrain_Type,
                        targetId = 1
                }}, autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE, isBypassVerify = true, isOccupy = true, territoryOwnershipRequirementType = TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned, heightOccupation = 0 },
                new () { coord = new FloorIntVector2(1,-2), requirements = new () { new Requirement() {
                        // Unlike the west end of this row, this tile keeps
                        // isOwnedTerritoryRequired at its default.
                        type = Requirement.Type.Terrain_Type,
                        targetId = 1
                }}, autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE, isBypassVerify = true, isOccupy = true, territoryOwnershipRequirementType = TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned, heightOccupation = 0 },
                new () { coord = new FloorIntVector2(-1,-2), requirements = new () { new Requirement() {
                        type = Requirement.Type.Terrain_Type,
                        targetId = 1
                }}, autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE, isBypassVerify = true, isOccupy = true, isOwnedTerritoryRequired = false, territoryOwnershipRequirementType = TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned, heightOccupation = 0 },
            },
			ageComponentsDict = new () {
				{ Age.LEVEL_1, new () {
                    new BuildingConstructionDataInfo() {
						// Level 1 is the only age given construction and combat data. It is a
						// 120-second build costing 12 planks, allowed only once both MAJORDOMUS
						// and MILITARY are researched.
						time = 120f,
						costs = new () {
							new(){type=Cost.Type.ITEM, itemTypeId=ItemID.PLANKS, quantity=12},
						},
						requirements = new () {
							new(){type=Requirement.Type.Tech_Researched, targetId=(int)TechID.MAJORDOMUS},
							new(){type=Requirement.Type.Tech_Researched, targetId=(int)TechID.MILITARY},
						}
                    },
					new BuildingMilitaryDataInfo() {
						ownershipPower = 8,
						ownershipRange = 15,
						hitPoints = 400,
						canAttack = true,
                        attackRequirements = new() { new Requirement() {
                            // Attacking needs MILITARY research again, separately from
                            // construction, and each attack needs 1 arrow. The tower fires from,
                            // and is targeted at, the centre tile at height 20, below the centre's
                            // occupied height of 30. Its attack range of 16 is one more than its
                            // ownership range of 15.
                            type = Requirement.Type.Tech_Researched,
                            targetId = (int)TechID.MILITARY
                        }},
                        attackItemRequirement = new BuildingMilitaryAttackRequirement { itemTypeId = ItemID.ARROWS, amount = 1 },
						preparingFireTime = 0.5f,
						fireTime = 0.15f,
						attackRange = 16,
						fireAmount = 6,
						reloadTime = 15f,
						armourDamageReductionMultiplier = 1,
						hitPointsPerRepair = 20,
						repairItemRequirements = new () {
							new () {
								// Each repair takes 15 seconds, uses 2 planks and restores 20 hit
								// points. Bringing the tower from 0 back to its 400 hit points
								// therefore takes 20 repairs and 40 planks.
								itemTypeId = ItemID.PLANKS,
								amount = 2
							}
						},
						repairTime = 15f,
						fireLocations = new () {
                            new () { coord = new FloorIntVector2(0,0), height = 20 }
                        },
						targetLocations = new () {
							new () { coord = new FloorIntVector2(0,0), height = 20 }
						}
					},
				}}
            },
			componentInfos = new () {
				new BuildingStorageConstructionIncomingDataInfo() {
					// Construction deliveries come in at (-1,0) and are stored at the centre.
					// Transport outgoing at (-1,1) and (-1,2), and transport incoming at (1,2),
					// include spots on the y = 2 row, outside the footprint. Harbour expedition
					// and transport buffer share (1,1). Production incoming shares (0,1) with the
					// bot creation floor below.
					storageOffsets = new () {
						new () { coord = new FloorIntVector2(-1,0), height = 10 },
					}
				},
				new BuildingStorageConstructionDataInfo() {
					storageOffsets = new () {
						new () { coord = new FloorIntVector2(0,0), height = 10 },
					}
				},
				new BuildingStorageTransportOutgoingDataInfo() {
					storageOffsets = new () {
						new () { coord = new FloorIntVector2(-1,1), height = 3 },
						new () { coord = new FloorIntVector2(-1,2), height = 3 }
					}
				},
				new BuildingStorageTransportIncomingDataInfo() {
					storageOffsets = new () {
						new () { coord = new FloorIntVector2(1,2), height = 3 },
					}
				},
				new BuildingStorageHarbourExpeditionDataInfo() {
					storageOffsets = new () {
						new () { coord = new FloorIntVector2(1,1), height = 3 },
					}
				},
				new BuildingStorageTransportBufferDataInfo() {
					storageOffsets = new () {
						new () { coord = new FloorIntVector2(1,1), height = 3 },
					}
				},
				new BuildingStorageIncomingDataInfo() {
					storageOffsets = new () {
						new () { coord = new FloorIntVector2(1,0), height = 4 },
					}
				},
				new BuildingStorageProductionIncomingDataInfo() {
					storageOffsets = new () {
						new () { coord = new FloorIntVector2(0,1), height = 2, slotOffset = 0f },
					}
				},
				new BuildingPortDataInfo() {
					queueBuoyStartOffset = new FloorIntVector2(0, -4),
					queueBuoyCustomSearchOffset = new FloorIntVector2(0, -2),
					maxSupportedBoats = 6,
					supportedBoatTypeHash = new HashSet<BoatID>{ BoatID.Clipper }
				},
				new BuildingPierDataInfo() {  
					dockingOffsets = new() { new FloorIntVector2(0, -2) },
					dockingRotations = new() { new FloorIntVector2(1, 0) },
					visualDockingOffset = new FloorIntVector2(0, -2),
					visualPierLoadingOffset = new FloorIntVector2(0, -1),  
					isCustomisable = false, 
					dockingLocations = new() {
						new () {
							// Starting at (1,-2) and stepping west for length 3 covers (1,-2),
							// (0,-2) and (-1,-2), the occupied row. dockingOffsets and
							// visualDockingOffset both name its middle tile, and loading is shown
							// one tile inland at (0,-1). Boats queue from a buoy at (0,-4), two
							// tiles further out. Up to 6 boats are supported, and only the Clipper
							// type.
							coord = new FloorIntVector2(1,-2),
							direction = FloorIntVector2.WEST,
							length = 3,
						},
					},
					zzz_mainDockingRotation = new FloorIntVector2(1, 0), 
					zzz_mainDockingOffset = new FloorIntVector2(0, 2)
				},
				new BuildingBotCreationDataInfo() {
					creationDuration = 2f,
					floorCoord = new FloorIntVector2(0,1),
					floorRotation = FloorIntVector2.EAST
				}
			},
			unitPositions = new () {
				new UnitPositionInfo {
					// Two utility units start with the building and stand side by side on the
					// front tile (0,-1), at sub-x -0.25 and 0.25. The repairer lives on (-1,0) and
					// works on (0,-1). The soldier has per-age positions on the centre tile, with
					// home and work identical for each age. It also has plain home and work
					// offsets at the centre with zero sub-offsets.
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation() {
						coord = new FloorIntVector2(0,-1),
						subX = -0.25f,
						subY = 0.2f
					}
				},
				new UnitPositionInfo {
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation() {
						coord = new FloorIntVector2(0,-1),
						subX = 0.25f,
						subY = 0.15f
					}
				},
				new UnitPositionInfo {
					unitTypeId = UnitID.MILITARY_REPAIRER,
					homeLayerOffset = new FloorIntVector2SubLocation() {
						coord = new FloorIntVector2(-1,0),
						subX = -0.3f,
						subY = 0.3f
					},
					workLayerOffset = new FloorIntVector2SubLocation() {
						coord = new FloorIntVector2(0,-1),
						subX = -0f,
						subY = 0.4f
					}
				},
				new UnitPositionInfo {
					unitTypeId = UnitID.SOLDIER,
					homeLayerOffsetDict = new() {
						{ Age.LEVEL_1, new FloorIntVector2SubLocation() { coord = new FloorIntVector2(0, 0), subX = -0.05f, subY = -0.06f } },
						{ Age.LEVEL_2, new FloorIntVector2SubLocation() { coord = new FloorIntVector2(0, 0), subX = -0.00f, subY = 0.09f } },
						{ Age.LEVEL_3, new FloorIntVector2SubLocation() { coord = new FloorIntVector2(0, 0), subX = 0.15f, subY = -0.175f } },
					},
					workLayerOffsetDict = new() {
						{ Age.LEVEL_1, new FloorIntVector2SubLocation() { coord = new FloorIntVector2(0, 0), subX = -0.05f, subY = -0.06f } },
						{ Age.LEVEL_2, new FloorIntVector2SubLocation() { coord = new FloorIntVector2(0, 0), subX = -0.00f, subY = 0.09f } },
						{ Age.LEVEL_3, new FloorIntVector2SubLocation() { coord = new FloorIntVector2(0, 0), subX = 0.15f, subY = -0.175f } },
					},
					homeLayerOffset = new FloorIntVector2SubLocation() {
						coord = new FloorIntVector2(0,0),
						subX = -0.0f,
						subY = 0f
					},
					workLayerOffset = new FloorIntVector2SubLocation() {
						coord = new FloorIntVector2(0,0),
						subX = -0.0f,
						subY = 0f
					}
				},
			},
			constructionSiteIdleLoc = new FloorIntVector2SubLocation() { 
                coord = new FloorIntVector2(1,0), 
                subX = 0.25f,
                subY = 0f
            },
			constructionSiteWorkerSubLocs = new () { 
                new FloorIntVector2SubLocation() { 
                    // Builders idle on the east tile (1,0) at sub-x 0.25 and work from two other
                    // spots on that same tile. The single custom entrance uses
                    // FloorIntVector2.INVALID as its coordinate. The building-wide ownership rule
                    // matches the rule on every tile.
                    coord = new FloorIntVector2(1,0), 
                    subX = -0.2f,
                    subY = -0.1f
                },
                new FloorIntVector2SubLocation() { 
                    coord = new FloorIntVector2(1,0), 
                    subX = -0.3f,
                    subY = 0.1f
                }
            },
			customEntranceDirections = new () {
				new () { coord = FloorIntVector2.INVALID }
			},
			territoryOwnershipRequirementType = TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned
		});
	}
}
