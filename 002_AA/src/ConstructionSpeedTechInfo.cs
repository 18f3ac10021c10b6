/*
 * Registers three construction-speed research tiers and formats their bonus for display. When
 * Unity loads, OnInit appends three instances to the shared Techs.techs list. The Workshop level
 * rises from 1 to 3 across the tiers, each later tier lists a Tech_Researched requirement, and the
 * multiplier goes 1.2, 1.5 and 2. All three share grid position (0, -6) and differ only in the
 * connecting lines drawn. Serialise and Deserialise put the multiplier ahead of the base TechInfo
 * data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConstructionSpeedTechInfo : TechInfo
{
	/// <summary>
	/// Factor applied to construction speed, where 1 means no change. The description shows only
	/// the part above 1, so a value below 1 would show a negative percentage.
	/// </summary>
	public float multiplier = 0f;
	
	/// <summary>
	/// The base text is filled first, then every "&lt;amount&gt;" is replaced with the bonus as a
	/// whole percentage. For 1.2, (1.2 - 1) * 100 gives about 20.0000005, and RoundToInt makes it
	/// 20; 1.5 gives 50 and 2 gives 100.
	/// </summary>
	protected override string PopulateDescription(string description)
	{
		return base.PopulateDescription(description).Replace("<amount>", Mathf.RoundToInt((float)(multiplier - 1) * 100).ToString());
	}
	
	/// <summary>
	/// Unity calls this static method once at load with no instance. It only appends entries, so
	/// running it twice would add duplicate tiers to Techs.techs.
	/// </summary>
	[RuntimeInitializeOnLoadMethodAttribute]
	private static void OnInit()
	{
		List<TechInfo> techs = Techs.techs;
		TechID type = TechID.CONSTRUCTION_SPEED_1;
		TechCategory villageTechCategory = TechCategory.CONSTRUCTION;
		techs.Add(new ConstructionSpeedTechInfo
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
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.STONE,
					quantity = 10
				}
		},
			researchTime = 180f,
			isAvailable = true,
			multiplier = 1.2f,
			gridPos = new FloorIntVector2(0, -6),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(1, -6, 5, 0)
			}
		});
		List<TechInfo> techs2 = Techs.techs;
		TechID type2 = TechID.CONSTRUCTION_SPEED_2;
		TechCategory villageTechCategory2 = TechCategory.CONSTRUCTION;
		// Second tier needs Workshop level 2 and lists the tech with id 5 as researched; its two
		// grid lines join it to the tiers on either side.
		techs2.Add(new ConstructionSpeedTechInfo
		{
			typeId = type2,
			category = villageTechCategory2,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 5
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
					quantity = 30
				}
		},
			researchTime = 270f,
			isAvailable = true,
			multiplier = 1.5f,
			gridPos = new FloorIntVector2(0, -6),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(-6, -6, 5, 0),
				new TechGridLine(1, -6, 5, 0)
			}
		});
		List<TechInfo> techs3 = Techs.techs;
		TechID type3 = TechID.CONSTRUCTION_SPEED_3;
		TechCategory villageTechCategory3 = TechCategory.CONSTRUCTION;
		// Last tier draws only the line starting at -6, so nothing is drawn beyond it.
		techs3.Add(new ConstructionSpeedTechInfo
		{
			typeId = type3,
			category = villageTechCategory3,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_3)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 6
				}
			},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.STEEL,
					quantity = 30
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
					quantity = 30
				}
		},
			researchTime = 360f,
			isAvailable = true,
			multiplier = 2f,
			gridPos = new FloorIntVector2(0, -6),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(-6, -6, 5, 0),
			}
		});
	}
	
	/// <summary>
	/// The multiplier is written before the base fields and read back in the same order in
	/// Deserialise. Swapping the order in only one of the two methods would misalign every field
	/// after it.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode((float)multiplier, buffer, offset);
		return base.Serialise(buffer, offset);
	}
	
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out multiplier, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
