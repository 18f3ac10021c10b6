/*
 * Builds one BuildingInfo record for the Fishing_Station building type and appends it to the
 * shared Buildings.buildings list when Unity loads the runtime. The record lays out a 3-by-5 tile
 * footprint whose rows carry different terrain requirements, pier layers and heights. It then
 * attaches Primitive-age construction and fishing-boat production data, storage tiles, a pier with
 * a docking strip, and the positions of its starting units and builders. Many later offsets reuse
 * footprint coordinates, so storage, docking and worker positions must stay in step with the
 * footprint rows declared first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inherits from BasePortInfo but adds no members of its own; all of its effect comes from the
/// static registration below.
/// </summary>
public class FishingStationInfo : BasePortInfo
{
	/// <summary>
	/// Unity calls this attribute-marked static method by itself at load, so nothing in the shown
	/// code calls OnInit directly.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		// The registry list is captured first, but the new record is appended only after the whole
		// object initializer has finished.
		List<BuildingInfo> buildings = Buildings.buildings;
		BuildingInfo buildingInfo = new BuildingInfo
		{
			typeId = BuildingID.Fishing_Station,
			category = Building.Category.Food_Production1,
			baseOffsets = new List<BuildingBaseOffset>
			{
				new BuildingBaseOffset
				{
					// Row y = 0 is the only row whose terrain requirement uses target id 0 with
					// amount 1; each of its tiles creates a PIER layer, adjusts only downward and
					// occupies height 12.
					coord = new FloorIntVector2(0, 0),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST
					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 0,
							amount = 1
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 0),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.SOUTH
					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Tile (1,0) is also the incoming construction storage spot declared
							// further down, so moving this tile means moving that storage offset
							// too.
							type = Requirement.Type.Terrain_Type,
							targetId = 0,
							amount = 1
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 0),
					isPassable = false,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.EAST,
						FloorIntVector2.NORTH
					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Column x = 2 is impassable in rows 0 to 2; this tile and (2,1) hold
							// the outgoing storage, and EAST and NORTH are listed as inaccessible
							// at this corner.
							type = Requirement.Type.Terrain_Type,
							targetId = 0,
							amount = 1
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 1),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST
					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Rows y = 1 to 3 switch to terrain target id 2 with no amount and set
							// isBypassVerify, unlike row 0, while still creating PIER layers.
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 1),
					inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.NORTH },
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 1),
					isPassable = false,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.NORTH,
						FloorIntVector2.EAST
					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 2),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST
					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Heights grow toward row 2: 16 on its first two tiles and 32 at
							// (2,2), where the production storage sits.
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 16
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 2),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.NORTH,
						FloorIntVector2.SOUTH
					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 16
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 2),
					isPassable = false,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.EAST,
						FloorIntVector2.NORTH,
						FloorIntVector2.SOUTH
					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// (2,2) lists three inaccessible directions, EAST, NORTH and SOUTH,
							// more than any other tile, leaving WEST as the only one not listed.
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 32
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 3),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Row y = 3 sets isOccupy false and does not require owned territory;
							// (0,3) is also the visual pier loading offset.
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 3),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
					heightOccupation = 32
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 3),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
					heightOccupation = 32
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 4),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Row y = 4 uses terrain target id 1, no auto-adjust, no pier layer
							// and height 0, yet still occupies its tiles; the docking offset and
							// docking strip both lie on this row.
							type = Requirement.Type.Terrain_Type,
							targetId = 1
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = true,
					isOwnedTerritoryRequired = false,
					heightOccupation = 0
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 4),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 1
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = true,
					isOwnedTerritoryRequired = false,
					heightOccupation = 0
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 4),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 1
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = true,
					isOwnedTerritoryRequired = false,
					heightOccupation = 0
				}
			},
			ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
			{
				{
					Age.Primitive,
					new List<EntityDataComponentInfo>
					{
						new BuildingConstructionDataInfo
						{
							// Construction takes time 60 and costs 12 STONE plus 6 PLANKS; these
							// values sit under Age.Primitive, the only key in ageComponentsDict.
							time = 60f,
							costs = new List<Cost>
							{
								new Cost
								{
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.STONE,
									quantity = 12
								},
								new Cost
								{
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.PLANKS,
									quantity = 6
								}
							},
							requirements = new List<Requirement>
							{
								new Requirement
								{
									// Two Tech_Researched requirements are listed, for ids 50 and
									// 65.
									type = Requirement.Type.Tech_Researched,
									targetId = 50
								},
								new Requirement
								{
									type = Requirement.Type.Tech_Researched,
									targetId = 65
								}
							}
						},
						new BuildingProductionFishingBoatDataInfo
						{
							boatTypeId = BoatID.Fishing_Boat,
							itemStackGroupsProduced = new List<ItemStackGroup>
							{
								new ItemStackGroup
								{
									// Production offers two groups with ids 0 and 1, each a single
									// stack of 4 items, FISH in one and LOBSTER in the other;
									// isRatioControlAvailable is false for this pair.
									id = 0,
									stacks = new List<ItemStack>
									{
										new ItemStack
										{
											itemTypeId = ItemID.FISH,
											quantity = 4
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
											itemTypeId = ItemID.LOBSTER,
											quantity = 4
										}
									}
								}
							},
							isRatioControlAvailable = false,
							itemRequirements = new List<BuildingProductionRequirement>
							{
								new BuildingProductionRequirement
								{
									// The production requirement names only a miscellaneous
									// category, DEEP_SEA_FISH, and no item type.
									miscCatTypeId = Game.MiscellaneousCategory.DEEP_SEA_FISH
								}
							}
						}
					}
				}
			},
			componentInfos = new List<EntityDataComponentInfo>
			{
				new BuildingPriorityEntitiesDataInfo(),
				new BuildingStorageConstructionIncomingDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							// Incoming construction storage is at (1,0) with height 10, while
							// general construction storage is at (0,1), the tile where builders
							// also idle and work.
							coord = new FloorIntVector2(1, 0),
							height = 10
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
				new BuildingStorageProductionDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							// Production storage at (2,2) is the only offset given a shelf slot
							// count, 100, and an explicit slot offset of 0.
							coord = new FloorIntVector2(2, 2),
							height = 8,
							slotOffset = 0f,
							shelfItemSlotCount = 100
						}
					}
				},
				new BuildingStorageOutgoingDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							// Outgoing goods use two stacks at (2,0) and (2,1), both impassable
							// footprint tiles, each at height 3.
							coord = new FloorIntVector2(2, 0),
							height = 3
						},
						new StorageOffset
						{
							coord = new FloorIntVector2(2, 1),
							height = 3
						}
					}
				},
				new BuildingPierDataInfo
				{
					dockingOffsets = new List<FloorIntVector2>
					{
						new FloorIntVector2(0, 4)
					},
					dockingRotations = new List<FloorIntVector2>
					{
						new FloorIntVector2(1, 0)
					},
					visualDockingOffset = new FloorIntVector2(0, 4),
					visualPierLoadingOffset = new FloorIntVector2(0, 3),
					dockingLocations = new List<BuildingPierDataInfoDockingLocation>
					{
						new BuildingPierDataInfoDockingLocation
						{
							// Starting at (2,4), facing WEST with length 3, the strip spans x = 2,
							// 1 and 0 if length counts tiles, ending on the docking offset (0,4),
							// whose rotation entry is (1,0).
							coord = new FloorIntVector2(2, 4),
							direction = FloorIntVector2.WEST,
							length = 3
						}
					},
					isCustomisable = false
				}
			},
			unitPositions = new List<UnitPositionInfo>
			{
				new UnitPositionInfo
				{
					// Two UTILITY units start with the building, both homed on tile (0,0) at
					// sub-offset x = -0.25 and differing only in y, +0.25 and -0.25.
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 0),
						subX = -0.25f,
						subY = 0.25f
					}
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 0),
						subX = -0.25f,
						subY = -0.25f
					}
				}
			},
			constructionSiteIdleLoc = new FloorIntVector2SubLocation
			{
				coord = new FloorIntVector2(0, 1),
				subX = 0f,
				subY = -0.25f
			},
			constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>
			{
				new FloorIntVector2SubLocation
				{
					// Builders stand on tile (0,1) at sub-offsets (-0.2, -0.1) and (-0.3, 0.1),
					// near the idle spot (0, -0.25) on the same tile.
					coord = new FloorIntVector2(0, 1),
					subX = -0.2f,
					subY = -0.1f
				},
				new FloorIntVector2SubLocation
				{
					coord = new FloorIntVector2(0, 1),
					subX = -0.3f,
					subY = 0.1f
				}
			},
			isAvailable = false
		};
		// The list is appended with no check for an existing Fishing_Station entry, so each call
		// to OnInit adds another record.
		buildings.Add(buildingInfo);
	}
}
