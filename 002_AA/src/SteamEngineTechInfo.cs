/*
 * Defines a tech kind that carries a speed multiplier, and adds two of them to the shared
 * Techs.techs list when the runtime loads. Serialise writes the multiplier ahead of the base
 * TechInfo fields. Deserialise reads it back in that same order, but skips it for bundles older
 * than version 367.
 */
using System.Collections.Generic;
using UnityEngine;

public class SteamEngineTechInfo : TechInfo
{
	public float speedIncreaseMultiplier;

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(speedIncreaseMultiplier, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		// Bundles below version 367 store no multiplier. Reading then goes straight to the base
		// fields, and the field keeps its default of 0.
		if (Game.instance.currentBundleVersion >= 367)
		{
			offset = DataEncoder.Decode(out speedIncreaseMultiplier, buffer, offset);
		}
        return base.Deserialise(buffer, offset);
	}

    protected override string PopulateDescription(string description)
	{
		return base.PopulateDescription(description);
	}

	/// <summary>
	/// Unity runs this once on load. The first entry sets no requirements, so it keeps TechInfo's
	/// empty list.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		Techs.techs.Add(new SteamEngineTechInfo
		{
			typeId = TechID.STEAM_ENGINE_1,
			category = TechCategory.TRANSPORTATION,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
			},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.IRON,
					quantity = 15
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 30
				}
			},
			researchTime = 300f,
			isAvailable = true,
			speedIncreaseMultiplier = 1f,
			gridPos = new FloorIntVector2(0, -5),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(1, -5, 5, 0)
			}
		});
		// The second level costs three items instead of two and takes 450 research time instead of
		// 300. It raises the multiplier from 1 to 1.3 and requires a researched tech with target
		// id 115.
		Techs.techs.Add(new SteamEngineTechInfo
		{
			typeId = TechID.STEAM_ENGINE_2,
			category = TechCategory.TRANSPORTATION,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_3)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 115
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
					itemTypeId = ItemID.TOOLS,
					quantity = 30
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.BOOKS,
					quantity = 30
				}
			},
			researchTime = 450f,
			isAvailable = true,
			speedIncreaseMultiplier = 1.3f,
			gridPos = new FloorIntVector2(0, -5),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(-6, -5, 5, 0)
			}
		});
	}
}
