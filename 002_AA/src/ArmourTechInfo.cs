/*
 * Registers three armour techs in Techs.techs at load, one per workshop age, with each tier from
 * the second on requiring the one before. Each stores a damage multiplier whose complement the
 * description shows as a percentage. On save, that multiplier is written ahead of the base
 * TechInfo data, and it is read back in the same place.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArmourTechInfo : TechInfo
{
	/// <summary>
	/// Values below 1 give a positive percentage in the description; the three registrations use
	/// 0.8, 0.6 and 0.4.
	/// </summary>
	public float damageReductionMultiplier;

	protected override string PopulateDescription(string description)
	{
		// Shows the part removed. For 0.8, (1 - 0.8) * 100 comes out as about 19.999998 in float
		// arithmetic; RoundToInt turns that into 20, where a cast would give 19.
		return base.PopulateDescription(description).Replace("<amount>", Mathf.RoundToInt((1f - damageReductionMultiplier) * 100f).ToString());
	}

	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		// All three tiers share grid cell (0, 0) and differ only in their connecting lines.
		Techs.techs.Add(new ArmourTechInfo
		{
			typeId = TechID.ARMOUR_1,
			category = TechCategory.MILITARY,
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
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.PLANKS,
					quantity = 10
				}
			},
			researchTime = 150f,
			isAvailable = true,
			damageReductionMultiplier = 0.8f,
			gridPos = new FloorIntVector2(0, 0),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(1, 0, 5, 0)
			}
		});
		Techs.techs.Add(new ArmourTechInfo
		{
			typeId = TechID.ARMOUR_2,
			category = TechCategory.MILITARY,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					// Research of this tier requires the tech with this numeric id to be
					// researched first.
					type = Requirement.Type.Tech_Researched,
					targetId = 30
				}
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
					itemTypeId = ItemID.IRON,
					quantity = 10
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
			damageReductionMultiplier = 0.6f,
			gridPos = new FloorIntVector2(0, 0),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(-6, 0, 5, 0),
				new TechGridLine(1, 0, 5, 0)
			}
		});
		Techs.techs.Add(new ArmourTechInfo
		{
			typeId = TechID.ARMOUR_3,
			category = TechCategory.MILITARY,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_3)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 31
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
					itemTypeId = ItemID.STEEL,
					quantity = 20
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 30
				}
			},
			researchTime = 450f,
			isAvailable = true,
			damageReductionMultiplier = 0.4f,
			gridPos = new FloorIntVector2(0, 0),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(-6, 0, 5, 0)
			}
		});
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		// Writes the multiplier before the base fields; Deserialise reads it back from the same
		// position, so the two methods must change together.
		offset = DataEncoder.Encode(damageReductionMultiplier, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out damageReductionMultiplier, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
