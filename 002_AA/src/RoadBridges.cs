/*
 * Get builds a new list on each call with three road bridge definitions, in the order Wood, Iron,
 * Steel. Each definition requires a researched tech (targets 130, 131 and 132). Each also has a
 * length range, per-segment costs, a time of 30 per segment and a lower height occupation of 2.
 */
using System.Collections.Generic;

public class RoadBridges
{
	public static List<RoadBridgeInfo> Get()
	{
		List<RoadBridgeInfo> list = new List<RoadBridgeInfo>();
		List<RoadBridgeInfo> list2 = list;
		RoadBridgeInfo obj = new RoadBridgeInfo
		{
			typeId = RoadBridgeID.Wood
		};
		RoadBridgeInfo roadBridgeInfo = obj;
		List<Requirement> list3 = new List<Requirement>();
		list3.Add(new Requirement
		{
			type = Requirement.Type.Tech_Researched,
			targetId = 130
		});
		roadBridgeInfo.requirements = list3;
		// Wood spans 2 to 6 and costs 4 planks per segment.
		obj.minLength = 2;
		obj.maxLength = 6;
		RoadBridgeInfo roadBridgeInfo2 = obj;
		List<Cost> list4 = new List<Cost>();
		list4.Add(new Cost
		{
			itemTypeId = ItemID.PLANKS,
			quantity = 4
		});
		roadBridgeInfo2.costsPerSegment = list4;
		obj.timePerSegment = 30f;
		obj.lowerHeightOccupation = 2;
		list2.Add(obj);
		List<RoadBridgeInfo> list5 = list;
		RoadBridgeInfo obj2 = new RoadBridgeInfo
		{
			typeId = RoadBridgeID.Iron
		};
		RoadBridgeInfo roadBridgeInfo3 = obj2;
		List<Requirement> list6 = new List<Requirement>();
		list6.Add(new Requirement
		{
			type = Requirement.Type.Tech_Researched,
			targetId = 131
		});
		roadBridgeInfo3.requirements = list6;
		// Iron spans 4 to 12, and each segment takes 4 iron plus 2 planks.
		obj2.minLength = 4;
		obj2.maxLength = 12;
		RoadBridgeInfo roadBridgeInfo4 = obj2;
		List<Cost> list7 = new List<Cost>();
		list7.Add(new Cost
		{
			itemTypeId = ItemID.IRON,
			quantity = 4
		});
		list7.Add(new Cost
		{
			itemTypeId = ItemID.PLANKS,
			quantity = 2
		});
		roadBridgeInfo4.costsPerSegment = list7;
		obj2.timePerSegment = 30f;
		obj2.lowerHeightOccupation = 2;
		list5.Add(obj2);
		List<RoadBridgeInfo> list8 = list;
		RoadBridgeInfo obj3 = new RoadBridgeInfo
		{
			typeId = RoadBridgeID.Steel
		};
		RoadBridgeInfo roadBridgeInfo5 = obj3;
		List<Requirement> list9 = new List<Requirement>();
		list9.Add(new Requirement
		{
			type = Requirement.Type.Tech_Researched,
			targetId = 132
		});
		roadBridgeInfo5.requirements = list9;
		obj3.minLength = 8;
		// Steel has a minimum length of 8 and a maxLength of -1, the only non-positive bound here.
		// Code that reads maxLength must handle this value.
		obj3.maxLength = -1;
		RoadBridgeInfo roadBridgeInfo6 = obj3;
		List<Cost> list10 = new List<Cost>();
		list10.Add(new Cost
		{
			itemTypeId = ItemID.STEEL,
			quantity = 4
		});
		// Every type except Wood adds 2 planks on top of its main material.
		list10.Add(new Cost
		{
			itemTypeId = ItemID.PLANKS,
			quantity = 2
		});
		roadBridgeInfo6.costsPerSegment = list10;
		obj3.timePerSegment = 30f;
		obj3.lowerHeightOccupation = 2;
		list8.Add(obj3);
		return list;
	}
}
