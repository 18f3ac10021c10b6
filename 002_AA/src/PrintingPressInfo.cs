/*
 * Builds one BuildingInfo for the printing press and appends it to the shared Buildings.buildings
 * list when Unity runs OnInit on load. All the data sits in a single object literal: a 6 by 5 tile
 * footprint with per-tile heights and blocked sides, Medieval-age construction and production
 * data, storage spots, unit spots and construction-site spots. Every position is a FloorIntVector2
 * offset from the building's (0,0) tile. Footprint, storage, unit and site entries therefore share
 * one frame, so moving or removing a tile means checking every other entry that names it.
 */
using System.Collections.Generic;

/// <summary>
/// The class declares no members of its own; its only job is the static hook below, and the object
/// that hook registers is a plain BuildingInfo, not an instance of this class.
/// </summary>
public class PrintingPressInfo : BuildingInfo {

	/// <summary>
	/// Unity calls this static method itself when the runtime loads, so no other code has to call
	/// it for the printing press to be registered.
	/// </summary>
	[UnityEngine.RuntimeInitializeOnLoadMethod]
	static void OnInit()
	{
		// The footprint is listed row by row, y from 0 to 4 and x from 0 to 5 within each row, 30
		// tiles in all. Edge tiles list the outer sides that cannot be entered: x=0 blocks WEST,
		// x=5 blocks EAST, y=0 blocks SOUTH for x 1 to 5, and y=4 blocks NORTH, with corners
		// listing two sides. Inner tiles list no blocked sides.
		Buildings.buildings.Add(new BuildingInfo() {
			typeId = BuildingID.Printing_Press,
			category = Building.Category.Item_Production,
			baseOffsets = new List<BuildingBaseOffset>() {
				new BuildingBaseOffset() {
					// Tile (0,0) lists only WEST, so unlike the rest of row 0 its south side is
					// not in a blocked list. Heights are 12 for x 0 to 2 in rows 0 and 1 and 24
					// elsewhere, except (5,3) and (5,4) at 32. Tile (1,1) is the only one with
					// isPassable set to false.
					coord = new FloorIntVector2 (0, 0),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.WEST }
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (1, 0),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.SOUTH }
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (2, 0),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.SOUTH }
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (3, 0),
					heightOccupation = 24,
					inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.SOUTH }
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (4, 0),
					heightOccupation = 24,
					inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.SOUTH }
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (5, 0),
					heightOccupation = 24,
					inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.SOUTH, FloorIntVector2.EAST }
				},

				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (0, 1),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.WEST }
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (1, 1),
					heightOccupation = 12,
					isPassable = false
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (2, 1),
					heightOccupation = 12,
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (3, 1),
					heightOccupation = 24,
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (4, 1),
					heightOccupation = 24,
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (5, 1),
					heightOccupation = 24,
					inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.EAST }
				},

				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (0, 2),
					heightOccupation = 24,
					inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.WEST }
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (1, 2),
					heightOccupation = 24
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (2, 2),
					heightOccupation = 24,
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (3, 2),
					heightOccupation = 24,
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (4, 2),
					heightOccupation = 24,
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (5, 2),
					heightOccupation = 24,
					inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.EAST }
				},

				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (0, 3),
					heightOccupation = 24,
					inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.WEST }
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (1, 3),
					heightOccupation = 24,
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (2, 3),
					heightOccupation = 24,
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (3, 3),
					heightOccupation = 24,
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (4, 3),
					heightOccupation = 24,
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (5, 3),
					heightOccupation = 32,
					inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.EAST }
				},


				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (0, 4),
					heightOccupation = 24,
					inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.WEST, FloorIntVector2.NORTH}
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (1, 4),
					heightOccupation = 24,
					inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.NORTH }
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (2, 4),
					heightOccupation = 24,
					inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.NORTH }
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (3, 4),
					heightOccupation = 24,
					inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.NORTH }
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (4, 4),
					heightOccupation = 24,
					inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.NORTH }
				},
				new BuildingBaseOffset() {
					coord = new FloorIntVector2 (5, 4),
					heightOccupation = 32,
					inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.NORTH, FloorIntVector2.EAST}
				},
			},
			ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>() {
				{
					Age.Medieval,
					new List<EntityDataComponentInfo>() {
						new BuildingConstructionDataInfo() {
							// Construction takes time 240 and costs 20 planks, 20 bricks and 10
							// iron, 50 items in total. Construction and production data are keyed
							// only under Age.Medieval, so this dictionary has no entry for any
							// other age.
							time = 240,
							costs = new List<Cost>() {
								new Cost() {
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.PLANKS,
									quantity = 20
								},
								new Cost() {
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.BRICKS,
									quantity = 20
								},
								new Cost() {
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.IRON,
									quantity = 10
								},
							},
							requirements = new List<Requirement>() {
								new Requirement() {
									// Both requirements are of type Tech_Researched and name their
									// tech only by the numeric targetId, so 51 and 102 must match
									// tech ids the game actually uses.
									type = Requirement.Type.Tech_Researched,
									targetId = 51

								},
								new Requirement() {
									type = Requirement.Type.Tech_Researched,
									targetId = 102

								}
							}
						},
						new BuildingProductionDataInfo() {
							processTime = 14,
							displayProcessTime = 15,
							itemStackGroupsProduced = new List<ItemStackGroup>() {
								new ItemStackGroup() {
									// One group holding one stack forms the whole output of a
									// cycle.
									stacks = new List<ItemStack>() {
										new ItemStack() {
											itemTypeId = ItemID.BOOKS,
											quantity = 1
										}
									}
								}
							},
							itemRequirements = new List<BuildingProductionRequirement>() {
								new BuildingProductionRequirement() {
									// Each cycle consumes 2 paper and 1 leather to make 1 book.
									// For example, 10 books need 20 paper and 10 leather.
									// processTime 14 and displayProcessTime 15 are separate
									// fields, so changing one leaves the other as it is.
									itemTypeId = ItemID.PAPER,
									amount = 2
								},
								new BuildingProductionRequirement() {
									itemTypeId = ItemID.LEATHER,
									amount = 1
								},
							}
						}
					}
				}
			},
			componentInfos = new List<EntityDataComponentInfo>() {
				new BuildingStorageConstructionIncomingDataInfo() {
					// Each of the six storage components gives exactly one spot, as a tile plus a
					// height. Construction deliveries come in at (1,0), height 3.
					storageOffsets = new List<StorageOffset>() {
						new StorageOffset() {
							coord = new FloorIntVector2 (1, 0),
							height = 3
						}
					}
				},
				new BuildingStorageConstructionDataInfo() {
					storageOffsets = new List<StorageOffset>() {
						new StorageOffset() {
							// Construction storage and normal incoming storage below share tile
							// (1,1), at heights 20 and 2. This is also the one tile marked not
							// passable.
							coord = new FloorIntVector2 (1, 1),
							height = 20
						}
					}
				},
				new BuildingStorageIncomingDataInfo () {
					storageOffsets = new List<StorageOffset>() {
						new StorageOffset() {
							coord = new FloorIntVector2 (1, 1),
							height = 2
						}
					}
				},
				new BuildingStorageOutgoingDataInfo() {
					storageOffsets = new List<StorageOffset>() {
						new StorageOffset() {
							// Outgoing goods sit on (2,1), the tile next to the incoming spot.
							coord = new FloorIntVector2 (2, 1),
							height = 2
						}
					}
				},
				new BuildingStorageProductionIncomingDataInfo() {
					storageOffsets = new List<StorageOffset>() {
						new StorageOffset() {
							// Production incoming and production storage below share tile (3,0),
							// at heights 2 and 1.
							coord = new FloorIntVector2 (3, 0),
							height = 2
						}
					}
				},
				new BuildingStorageProductionDataInfo() {
					storageOffsets = new List<StorageOffset>() {
						new StorageOffset() {
							coord = new FloorIntVector2 (3, 0),
							height = 1
						}
					}
				},
			},
			unitPositions = new List<UnitPositionInfo>() {
				new UnitPositionInfo() {
					// The worker's home and work spots are on the same tile (4,0) with the same
					// subX of -0.2, and differ only in subY, 0 against 0.5. isInitial is not set
					// here, so it keeps the field's default. The three UTILITY entries that follow
					// have isInitial true and are spread around tile (0,0) at sub offsets (-0.3,
					// 0.2), (-0.3, -0.2) and (0.3, 0.2).
					unitTypeId = UnitID.DEFAULT_WORKER,
					homeLayerOffset = new FloorIntVector2SubLocation() {
						coord = new FloorIntVector2(4, 0),
						subX = -0.2f,
						subY = 0
					},
					workLayerOffset = new FloorIntVector2SubLocation() {
						coord = new FloorIntVector2(4, 0),
						subX = -0.2f,
						subY = 0.5f
					},
				},
				new UnitPositionInfo() {
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation() {
						coord = new FloorIntVector2(0, 0),
						subX = -0.3f,
						subY = 0.2f
					}
				},
				new UnitPositionInfo() {
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation() {
						coord = new FloorIntVector2(0, 0),
						subX = -0.3f,
						subY = -0.2f
					}
				},
				new UnitPositionInfo() {
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation() {
						coord = new FloorIntVector2(0, 0),
						subX = 0.3f,
						subY = 0.2f
					}
				},
			},
			constructionSiteIdleLoc = new FloorIntVector2SubLocation() {
				coord = new FloorIntVector2(1, 2),
				subX = 0,
				subY = 0
			},
			constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>() {
				new FloorIntVector2SubLocation() {
					// The idle spot and both worker spots for the construction site all lie on
					// tile (1,2). The idle spot uses sub offset (0,0), while the two workers stand
					// at (-0.2, 0.2) and (0.3, 0.1), so the spots do not overlap.
					coord = new FloorIntVector2(1, 2),
					subX = -0.2f,
					subY = 0.2f
				},
				new FloorIntVector2SubLocation() {
					coord = new FloorIntVector2(1, 2),
					subX = 0.3f,
					subY = 0.1f
				},
			},
		});
	}
}
