/*
 * Registers the orchard field definition at load and, like the cocoa field, encodes two float
 * timings ahead of the base data. OnInit builds a TreeFieldInfo for Orchard_Field with the
 * Fixed_Field category and a HARD occupier. It gives the definition a 2-by-2 footprint in which
 * each tile needs the terrain-category rule and the Orchard_Field_Slope rule, sets a growth time
 * of 300, and appends it to Structures.structures. Unlike the cocoa field, it sets no rotation
 * flag and no storage component.
 */
using System.Collections.Generic;
using UnityEngine;

public class OrchardFieldInfo : StructureInfo
{
	/// <summary>
	/// Encoded before growthTime. Serialise and Deserialise must keep that order.
	/// </summary>
	public float treeGrowthTime;

	/// <summary>
	/// The 300 set in OnInit goes to the TreeFieldInfo object's growthTime, not to this field.
	/// </summary>
	public float growthTime;

	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		List<StructureInfo> structures = Structures.structures;
		TreeFieldInfo obj = new TreeFieldInfo
		{
			typeId = StructureID.Orchard_Field,
			category = Structure.Category.Fixed_Field,
			occupierType = FloorTileLayer.OccupierType.HARD
		};
		TreeFieldInfo treeFieldInfo = obj;
		// Shared footprint list. The variables list2, list5, list8 and list11 alias it, collecting
		// tiles (0,0), (0,1), (1,0) and (1,1).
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
		// A fresh id set holding only 0 is created for each tile and paired with amount 2, so no
		// two tiles share a requirement object.
		HashSet<int> hashSet = new HashSet<int>();
		hashSet.Add(0);
		requirement.matchIdHash = hashSet;
		obj3.amount = 2;
		list4.Add(obj3);
		list3.Add(new Requirement
		{
			type = Requirement.Type.Orchard_Field_Slope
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
			type = Requirement.Type.Orchard_Field_Slope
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
			type = Requirement.Type.Orchard_Field_Slope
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
			type = Requirement.Type.Orchard_Field_Slope
		});
		buildingBaseOffset4.requirements = list12;
		list11.Add(obj8);
		treeFieldInfo.baseOffsets = list;
		// Growth time of 300, four times the cocoa field's 75.
		obj.growthTime = 300f;
		structures.Add(obj);
	}

	/// <summary>
	/// Writes treeGrowthTime, then growthTime, then the base fields. The offset returned by each
	/// step feeds the next, and the final offset is returned.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(treeGrowthTime, buffer, offset);
		offset = DataEncoder.Encode(growthTime, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	/// <summary>
	/// Reads in exactly the order Serialise writes. Any mismatch misplaces every later value.
	/// </summary>
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out treeGrowthTime, buffer, offset);
		offset = DataEncoder.Decode(out growthTime, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
