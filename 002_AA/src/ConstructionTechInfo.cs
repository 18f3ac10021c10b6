/*
 * Registers nine construction research entries that carry no bonus value of their own: three
 * scaffolding tiers, a stone, brick and glass chain, and three construction-era steps. OnInit runs
 * once when Unity loads and appends each entry to the shared Techs.techs list. Entries in the same
 * chain reuse one grid position, so the chain's tiers appear in one slot of the tech tree. The
 * Workshop level and research time rise along each chain. The class adds no fields, so its save
 * and load calls go straight to TechInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConstructionTechInfo : TechInfo
{
	/// <summary>
	/// Entries are appended in source order, with level 1 tiers first, then level 2, then level 3.
	/// Calling this more than once would register every entry again.
	/// </summary>
	[RuntimeInitializeOnLoadMethodAttribute]
	private static void OnInit()
	{
		List<TechInfo> techs = Techs.techs;
		TechID type = TechID.SCAFFOLDING_1;
		TechCategory villageTechCategory = TechCategory.CONSTRUCTION;
		// First scaffolding tier at grid (-2, 5). It sets no requirements list and costs only 10
		// planks over 90 seconds.
		techs.Add(new ConstructionTechInfo
		{
			typeId = type,
			category = villageTechCategory,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_1)
			},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.PLANKS,
					quantity = 10
				}
		},
			researchTime = 90f,
			gridPos = new FloorIntVector2(-2, 5),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(-1, 5, 1, 0)
			},
			isAvailable = true,
		});
		List<TechInfo> techs2 = Techs.techs;
		TechID type2 = TechID.STONEMASONRY_1;
		TechCategory villageTechCategory2 = TechCategory.CONSTRUCTION;
		// First stonemasonry tier shares the 90-second time of scaffolding 1 but sits at (-2, -1)
		// and costs stone.
		techs2.Add(new ConstructionTechInfo
		{
			typeId = type2,
			category = villageTechCategory2,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_1)
			},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.STONE,
					quantity = 10
				}
		},
			researchTime = 90f,
			gridPos = new FloorIntVector2(-2, -1),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(-1, -1, 1, 0)
			},
			isAvailable = true,
		});
		List<TechInfo> techs3 = Techs.techs;
		TechID type3 = TechID.CONSTRUCTION_MEDIEVAL;
		TechCategory villageTechCategory3 = TechCategory.CONSTRUCTION;
		// Medieval construction lists two Tech_Researched requirements, ids 52 and 54, yet still
		// only needs Workshop level 1. It sits at (3, 2), and its three lines link that slot to
		// the chains on its left.
		techs3.Add(new ConstructionTechInfo
		{
			typeId = type3,
			category = villageTechCategory3,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_1)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 52
				},
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 54
				}
		},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.STONE,
					quantity = 15
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.PLANKS,
					quantity = 15
				}
		},
			researchTime = 180f,
			gridPos = new FloorIntVector2(3, 2),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(0, 5, 0, 6),
				new TechGridLine(0, 2, 2, 0),
				new TechGridLine(4, 2, 2, 0),
			},
			isAvailable = true,
		});
		List<TechInfo> techs4 = Techs.techs;
		TechID type4 = TechID.SCAFFOLDING_2;
		TechCategory villageTechCategory4 = TechCategory.CONSTRUCTION;
		// Second scaffolding tier reuses (-2, 5) and lists id 50 as researched. It adds a fourth
		// line running back toward (-4, 5) and a line at (-6, 2).
		techs4.Add(new ConstructionTechInfo
		{
			typeId = type4,
			category = villageTechCategory4,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 50
				}
		},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.PLANKS,
					quantity = 20
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 10
				}
		},
			researchTime = 180f,
			isAvailable = true,
			gridPos = new FloorIntVector2(-2, 5),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(-6, 2, 2, 0),
				new TechGridLine(-4, 5, 1, 0),
				new TechGridLine(-1, 5, 1, 0),
				new TechGridLine(-4, 5, 0, 6),
			},
		});
		List<TechInfo> techs5 = Techs.techs;
		TechID type5 = TechID.BRICKWORK_1;
		TechCategory villageTechCategory5 = TechCategory.CONSTRUCTION;
		// Brickwork also lists id 50 and takes over the (-2, -1) slot from stonemasonry. Its
		// second line, from -4, joins it to the previous tier.
		techs5.Add(new ConstructionTechInfo
		{
			typeId = type5,
			category = villageTechCategory5,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 50
				}
		},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.CLAY,
					quantity = 20
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 10
				}
		},
			researchTime = 180f,
			isAvailable = true,
			gridPos = new FloorIntVector2(-2, -1),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(-1, -1, 1, 0),
				new TechGridLine(-4, -1, 1, 0),
			},
		});
		List<TechInfo> techs6 = Techs.techs;
		TechID type6 = TechID.CONSTRUCTION_INDUSTRIAL;
		TechCategory villageTechCategory6 = TechCategory.CONSTRUCTION;
		// Industrial construction reuses the (3, 2) slot and the same three lines as the medieval
		// step. It lists ids 56 and 55 and takes 300 seconds.
		techs6.Add(new ConstructionTechInfo
		{
			typeId = type6,
			category = villageTechCategory6,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 56
				},
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 55
				}
		},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.BRICKS,
					quantity = 20
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 20
				}
		},
			researchTime = 300f,
			isAvailable = true,
			gridPos = new FloorIntVector2(3, 2),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(0, 5, 0, 6),
				new TechGridLine(0, 2, 2, 0),
				new TechGridLine(4, 2, 2, 0),
			},
		});
		List<TechInfo> techs7 = Techs.techs;
		TechID type7 = TechID.GLASS_MAKING_1;
		TechCategory villageTechCategory7 = TechCategory.CONSTRUCTION;
		// Glass making is the third tier in the (-2, -1) chain and needs Workshop level 3 and id
		// 51. It is the first entry here to cost three item types.
		techs7.Add(new ConstructionTechInfo
		{
			typeId = type7,
			category = villageTechCategory7,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_3)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 51
				}
		},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.QUARTZ,
					quantity = 20
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 20
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.BOOKS,
					quantity = 20
				}
		},
			researchTime = 450f,
			isAvailable = true,
			gridPos = new FloorIntVector2(-2, -1),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(-1, -1, 1, 0),
				new TechGridLine(-4, -1, 1, 0),
			},
		});
		List<TechInfo> techs8 = Techs.techs;
		TechID type8 = TechID.SCAFFOLDING_3;
		TechCategory villageTechCategory8 = TechCategory.CONSTRUCTION;
		// Third scaffolding tier keeps the same four lines as tier 2, so it shows the links on
		// both sides even though it is the last entry at (-2, 5).
		techs8.Add(new ConstructionTechInfo
		{
			typeId = type8,
			category = villageTechCategory8,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_3)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 51
				}
		},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.STEEL,
					quantity = 20
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.BOOKS,
					quantity = 20
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 20
				}
		},
			researchTime = 450f,
			isAvailable = true,
			gridPos = new FloorIntVector2(-2, 5),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(-6, 2, 2, 0),
				new TechGridLine(-4, 5, 1, 0),
				new TechGridLine(-1, 5, 1, 0),
				new TechGridLine(-4, 5, 0, 6),
			},
		});
		List<TechInfo> techs9 = Techs.techs;
		TechID type9 = TechID.CONSTRUCTION_3;
		TechCategory villageTechCategory9 = TechCategory.CONSTRUCTION;
		// Final construction step at (3, 2), with the longest research time at 750 seconds. It
		// drops the right-hand line at (4, 2) that the two earlier steps drew.
		techs9.Add(new ConstructionTechInfo
		{
			typeId = type9,
			category = villageTechCategory9,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_3)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 57
				},
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 58
				}
		},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.GLASS,
					quantity = 30
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.BOOKS,
					quantity = 30
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 30
				}
		},
			researchTime = 750f,
			isAvailable = true,
			gridPos = new FloorIntVector2(3, 2),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(0, 5, 0, 6),
				new TechGridLine(0, 2, 2, 0),
			},
		});
	}
	
	/// <summary>
	/// Nothing subclass-specific is written, so the byte layout is exactly that of TechInfo.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		return base.Serialise(buffer, offset);
	}
	
	/// <summary>
	/// Must mirror Serialise. Any field added to this class has to be read here in the same
	/// position it is written.
	/// </summary>
	public override int Deserialise(byte[] buffer, int offset)
	{
		return base.Deserialise(buffer, offset);
	}
}
