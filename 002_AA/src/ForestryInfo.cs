/*
 * Registers the forestry at startup by adding one BuildingInfo to the shared Buildings.buildings
 * list. It describes a footprint 3 tiles wide and 2 deep, with blocked sides set per tile. Its
 * Age.I stage has a log-only build and a production step that takes seeds, yields saplings and
 * lists the tree species it may plant. Storage is set only for construction materials, and a
 * forester and one initial utility unit are housed on the two front side tiles.
 */
using System.Collections.Generic;
using UnityEngine;

public class ForestryInfo : BuildingInfo
{
	/// <summary>
	/// Runs once on load through Unity; it appends rather than replaces, so a repeat run would
	/// register a second Forestry entry.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static void OnInit()
	{
		var infos = Buildings.buildings;

		infos.Add(new BuildingInfo
		{
			typeId = BuildingID.Forestry,
			category = Building.Category.Resource_Collection,
			baseOffsets = new List<BuildingBaseOffset>
			{
				new BuildingBaseOffset
				{
					// inaccessibleDirections lists the sides of a tile that cannot be crossed. The
					// centre tile's empty list leaves all four sides open, (1,0) is open only to
					// the west towards the centre, and every back-row tile is closed on the north.
					// The right column is 8 high; the other tiles are 12.
					coord = new FloorIntVector2(0, 0),
					inaccessibleDirections = new List<FloorIntVector2>(),
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 0),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.NORTH,
						FloorIntVector2.EAST,
						FloorIntVector2.SOUTH
					},
					heightOccupation = 8
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 0),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST,
						FloorIntVector2.SOUTH
					},
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 1),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.NORTH,
						FloorIntVector2.WEST,
						FloorIntVector2.EAST
					},
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 1),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.NORTH,
						FloorIntVector2.EAST
					},
					heightOccupation = 8
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 1),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.NORTH,
						FloorIntVector2.WEST
					},
					heightOccupation = 12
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
							// The build costs only 2 logs, with energyCost set to 0 and no
							// requirements list.
							time = 10,
							costs = new List<Cost>
							{
								new Cost
								{
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.LOGS,
									quantity = 2
								}
							},
							energyCost = 0
						},
						new BuildingProductionForestryDataInfo
						{
							processTime = 10,
							additionalTime = 5,
							itemRequirements = new List<BuildingProductionRequirement>
							{
								new BuildingProductionRequirement
								{
									// The input is given only as the miscellaneous category SEEDS,
									// with no item type or amount.
									miscCatTypeId = Game.MiscellaneousCategory.SEEDS
								}
							},
							itemStackGroupsProduced = new List<ItemStackGroup>
							{
								new ItemStackGroup
								{
									id = 0,
									stacks = new List<ItemStack>
									{
										new ItemStack
										{
											itemTypeId = ItemID.SAPLING,
											quantity = 1
										}
									}
								}
							},
							miscCatProduced = Game.MiscellaneousCategory.TREES,
							plantableFloraSpecs = new List<BuildingProductionForestryDataPlantableFloraSpec>
							{
								new BuildingProductionForestryDataPlantableFloraSpec
								{
									// Five flora types are listed as plantable, alongside the
									// TREES category and the single one-sapling stack group (id 0)
									// produced.
									floraTypeId = FloraID.CYPRESS_TREE
								},
								new BuildingProductionForestryDataPlantableFloraSpec
								{
									floraTypeId = FloraID.FIR_TREE
								},
								new BuildingProductionForestryDataPlantableFloraSpec
								{
									floraTypeId = FloraID.PALM_TREE
								},
								new BuildingProductionForestryDataPlantableFloraSpec
								{
									floraTypeId = FloraID.CACTUS_TREE
								},
								new BuildingProductionForestryDataPlantableFloraSpec
								{
									floraTypeId = FloraID.SNOWMAN
								}
							}
						}
					}
				}
			},
			componentInfos = new List<EntityDataComponentInfo>
			{
				new BuildingPriorityLayersDataInfo
				{
				},
				new BuildingStorageConstructionIncomingDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							// Only construction stocks get tiles: incoming materials at (1,0),
							// height 3, and the construction pile at (-1,1), height 10. The empty
							// BuildingPriorityLayersDataInfo above keeps all its defaults.
							coord = new FloorIntVector2(1, 0),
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
							coord = new FloorIntVector2(-1, 1),
							height = 10
						}
					}
				}
			},
			unitPositions = new List<UnitPositionInfo>
			{
				new UnitPositionInfo
				{
					// The forester has a home spot at the centre of (-1,0) and, unlike the mill's
					// worker, no workLayerOffset.
					unitTypeId = UnitID.FORESTER,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(-1, 0),
						subX = 0,
						subY = 0
					}
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(1, 0),
						subX = 0,
						subY = 0
					}
				}
			}
		});
	}
}
