/*
 * Registers the cow field definition when Unity loads the game. OnInit builds an AnimalFieldInfo
 * for Cow_Field with the Custom_Field category and a HARD occupier. It gives the definition a
 * 2-by-2 footprint in which every tile carries a terrain-category rule and a Cow_Field_Slope rule.
 * It then sets a minimum of two neighbours and the COW animal type, and appends the result to
 * Structures.structures.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds no members. Its OnInit creates an AnimalFieldInfo rather than a CowFieldInfo.
/// </summary>
public class CowFieldInfo : AnimalFieldInfo
{
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		List<StructureInfo> structures = Structures.structures;
		AnimalFieldInfo obj = new AnimalFieldInfo
		{
			typeId = StructureID.Cow_Field,
			category = Structure.Category.Custom_Field,
			occupierType = FloorTileLayer.OccupierType.HARD
		};
		AnimalFieldInfo animalFieldInfo = obj;
		// Footprint list. The variables list2, list5, list8 and list11 alias it, so all four tiles
		// land here: (0,0), (0,1), (1,0) and (1,1).
		List<BuildingBaseOffset> list = new List<BuildingBaseOffset>();
		List<BuildingBaseOffset> list2 = list;
		BuildingBaseOffset obj2 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 0)
		};
		BuildingBaseOffset buildingBaseOffset = obj2;
		List<Requirement> list3 = new List<Requirement>();
		List<Requirement> list4 = list3;
		Requirement obj3 = new Requirement
		{
			type = Requirement.Type.IsTerrainCategory
		};
		Requirement requirement = obj3;
		// Each tile gets its own id set holding 0, paired with amount 2. These are the same values
		// the tree fields use.
		HashSet<int> hashSet = new HashSet<int>();
		hashSet.Add(0);
		requirement.matchIdHash = hashSet;
		obj3.amount = 2;
		list4.Add(obj3);
		// This slope rule differs from the tree fields: it uses Cow_Field_Slope instead of
		// Orchard_Field_Slope.
		list3.Add(new Requirement
		{
			type = Requirement.Type.Cow_Field_Slope
		});
		buildingBaseOffset.requirements = list3;
		list2.Add(obj2);
		List<BuildingBaseOffset> list5 = list;
		BuildingBaseOffset obj4 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 1)
		};
		BuildingBaseOffset buildingBaseOffset2 = obj4;
		List<Requirement> list6 = new List<Requirement>();
		List<Requirement> list7 = list6;
		Requirement obj5 = new Requirement
		{
			type = Requirement.Type.IsTerrainCategory
		};
		Requirement requirement2 = obj5;
		HashSet<int> hashSet2 = new HashSet<int>();
		hashSet2.Add(0);
		requirement2.matchIdHash = hashSet2;
		obj5.amount = 2;
		list7.Add(obj5);
		list6.Add(new Requirement
		{
			type = Requirement.Type.Cow_Field_Slope
		});
		buildingBaseOffset2.requirements = list6;
		list5.Add(obj4);
		List<BuildingBaseOffset> list8 = list;
		BuildingBaseOffset obj6 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(1, 0)
		};
		BuildingBaseOffset buildingBaseOffset3 = obj6;
		List<Requirement> list9 = new List<Requirement>();
		List<Requirement> list10 = list9;
		Requirement obj7 = new Requirement
		{
			type = Requirement.Type.IsTerrainCategory
		};
		Requirement requirement3 = obj7;
		HashSet<int> hashSet3 = new HashSet<int>();
		hashSet3.Add(0);
		requirement3.matchIdHash = hashSet3;
		obj7.amount = 2;
		list10.Add(obj7);
		list9.Add(new Requirement
		{
			type = Requirement.Type.Cow_Field_Slope
		});
		buildingBaseOffset3.requirements = list9;
		list8.Add(obj6);
		List<BuildingBaseOffset> list11 = list;
		BuildingBaseOffset obj8 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(1, 1)
		};
		BuildingBaseOffset buildingBaseOffset4 = obj8;
		List<Requirement> list12 = new List<Requirement>();
		List<Requirement> list13 = list12;
		Requirement obj9 = new Requirement
		{
			type = Requirement.Type.IsTerrainCategory
		};
		Requirement requirement4 = obj9;
		HashSet<int> hashSet4 = new HashSet<int>();
		hashSet4.Add(0);
		requirement4.matchIdHash = hashSet4;
		obj9.amount = 2;
		list13.Add(obj9);
		list12.Add(new Requirement
		{
			type = Requirement.Type.Cow_Field_Slope
		});
		buildingBaseOffset4.requirements = list12;
		list11.Add(obj8);
		animalFieldInfo.baseOffsets = list;
		// The neighbour minimum of 2 and the animal type are set after the footprint is attached.
		// Neither value depends on the footprint.
		obj.minimumNeighbours = 2;
		obj.animalTypeId = AnimalID.COW;
		// Appends the entry without checking whether a Cow_Field entry already exists.
		structures.Add(obj);
	}
}
