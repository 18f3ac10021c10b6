/*
 * Registers a tree-field structure definition at load and defines how two float timings are
 * written to and read from a byte buffer. OnInit runs when Unity loads the game. It builds a
 * TreeFieldInfo for the Cocoa_Farm_Field id, fills in an 8-by-2 tile footprint with placement
 * rules on every tile, a growth time, a rotation flag and one storage component, and appends the
 * result to the shared Structures.structures list. Serialise and Deserialise are a matched pair.
 * Each handles this class's two floats first and then passes the advanced offset to the base
 * class, so both must keep the same field order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds two float timings that travel through Serialise and Deserialise. The static OnInit creates
/// a TreeFieldInfo, not an instance of this class, so the growth time it sets lands on that object.
/// </summary>
public class CocoaFarmFieldInfo : StructureInfo
{
	/// <summary>
	/// Written first by Serialise and read first by Deserialise, ahead of growthTime.
	/// </summary>
	public float treeGrowthTime;

	/// <summary>
	/// Second float in the encoded layout. The 75 assigned in OnInit goes to the TreeFieldInfo
	/// object's growthTime, not to this field.
	/// </summary>
	public float growthTime;

	/// <summary>
	/// Unity calls this parameterless static method once on load, so the definition reaches the
	/// registry without any explicit call. It runs whether or not a CocoaFarmFieldInfo instance
	/// ever exists.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		// Local alias for the shared registry. The new definition becomes visible to other code
		// only at the final Add.
		List<StructureInfo> structures = Structures.structures;
		// The Fixed_Field category and HARD occupier are set in the initializer, and everything
		// else is attached afterwards. The variables obj, treeFieldInfo and treeFieldInfo2 all
		// refer to this same object.
		TreeFieldInfo obj = new TreeFieldInfo
		{
			typeId = StructureID.Cocoa_Farm_Field,
			category = Structure.Category.Fixed_Field,
			occupierType = FloorTileLayer.OccupierType.HARD
		};
		TreeFieldInfo treeFieldInfo = obj;
		// One footprint list collects every tile. The variables list2, list5, list8 and the other
		// listN aliases that come before each tile all point to it, so every Add lands in this
		// single list.
		List<BuildingBaseOffset> list = new List<BuildingBaseOffset>();
		List<BuildingBaseOffset> list2 = list;
		// First footprint tile, at (0,0). The sixteen tiles cover x from 0 to 7 across y 0 and 1.
		// They are added column by column: (0,0), (0,1), (1,0), (1,1) and so on.
		BuildingBaseOffset obj2 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 0)
		};
		BuildingBaseOffset buildingBaseOffset = obj2;
		// Each tile gets its own requirements list, so editing one tile's rules never changes
		// another tile's rules.
		List<Requirement> list3 = new List<Requirement>();
		List<Requirement> list4 = list3;
		// The first rule on each tile is a terrain-category check. Because obj3 and requirement
		// are the same object, both the id set and the amount land on it.
		Requirement obj3 = new Requirement
		{
			type = Requirement.Type.IsTerrainCategory
		};
		Requirement requirement = obj3;
		// A fresh HashSet holding only id 0 is created for each tile. Sets are not shared between
		// tiles, so adding an id here affects this tile alone.
		HashSet<int> hashSet = new HashSet<int>();
		hashSet.Add(0);
		requirement.matchIdHash = hashSet;
		// Every tile's terrain check uses amount 2. To keep the footprint uniform, change all
		// sixteen together.
		obj3.amount = 2;
		list4.Add(obj3);
		// The second rule on each tile is the orchard slope check. Only its type is set; all other
		// fields keep their defaults.
		list3.Add(new Requirement
		{
			type = Requirement.Type.Orchard_Field_Slope
		});
		// Attaches this tile's own pair of rules to the tile.
		buildingBaseOffset.requirements = list3;
		// Appends tile (0,0) to the shared footprint list.
		list2.Add(obj2);
		List<BuildingBaseOffset> list5 = list;
		// Tile (0,1) gets the same two rules as (0,0), each built as new objects.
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
		List<BuildingBaseOffset> list14 = list;
		BuildingBaseOffset obj10 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(2, 0)
		};
		BuildingBaseOffset buildingBaseOffset5 = obj10;
		List<Requirement> list15 = new List<Requirement>();
		List<Requirement> list16 = list15;
		Requirement obj11 = new Requirement
		{
			type = Requirement.Type.IsTerrainCategory
		};
		Requirement requirement5 = obj11;
		HashSet<int> hashSet5 = new HashSet<int>();
		hashSet5.Add(0);
		requirement5.matchIdHash = hashSet5;
		obj11.amount = 2;
		list16.Add(obj11);
		list15.Add(new Requirement
		{
			type = Requirement.Type.Orchard_Field_Slope
		});
		buildingBaseOffset5.requirements = list15;
		list14.Add(obj10);
		List<BuildingBaseOffset> list17 = list;
		BuildingBaseOffset obj12 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(2, 1)
		};
		BuildingBaseOffset buildingBaseOffset6 = obj12;
		List<Requirement> list18 = new List<Requirement>();
		List<Requirement> list19 = list18;
		Requirement obj13 = new Requirement
		{
			type = Requirement.Type.IsTerrainCategory
		};
		Requirement requirement6 = obj13;
		HashSet<int> hashSet6 = new HashSet<int>();
		hashSet6.Add(0);
		requirement6.matchIdHash = hashSet6;
		obj13.amount = 2;
		list19.Add(obj13);
		list18.Add(new Requirement
		{
			type = Requirement.Type.Orchard_Field_Slope
		});
		buildingBaseOffset6.requirements = list18;
		list17.Add(obj12);
		List<BuildingBaseOffset> list20 = list;
		BuildingBaseOffset obj14 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(3, 0)
		};
		BuildingBaseOffset buildingBaseOffset7 = obj14;
		List<Requirement> list21 = new List<Requirement>();
		List<Requirement> list22 = list21;
		Requirement obj15 = new Requirement
		{
			type = Requirement.Type.IsTerrainCategory
		};
		Requirement requirement7 = obj15;
		HashSet<int> hashSet7 = new HashSet<int>();
		hashSet7.Add(0);
		requirement7.matchIdHash = hashSet7;
		obj15.amount = 2;
		list22.Add(obj15);
		list21.Add(new Requirement
		{
			type = Requirement.Type.Orchard_Field_Slope
		});
		buildingBaseOffset7.requirements = list21;
		list20.Add(obj14);
		List<BuildingBaseOffset> list23 = list;
		BuildingBaseOffset obj16 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(3, 1)
		};
		BuildingBaseOffset buildingBaseOffset8 = obj16;
		List<Requirement> list24 = new List<Requirement>();
		List<Requirement> list25 = list24;
		Requirement obj17 = new Requirement
		{
			type = Requirement.Type.IsTerrainCategory
		};
		Requirement requirement8 = obj17;
		HashSet<int> hashSet8 = new HashSet<int>();
		hashSet8.Add(0);
		requirement8.matchIdHash = hashSet8;
		obj17.amount = 2;
		list25.Add(obj17);
		list24.Add(new Requirement
		{
			type = Requirement.Type.Orchard_Field_Slope
		});
		buildingBaseOffset8.requirements = list24;
		list23.Add(obj16);
		List<BuildingBaseOffset> list26 = list;
		BuildingBaseOffset obj18 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(4, 0)
		};
		BuildingBaseOffset buildingBaseOffset9 = obj18;
		List<Requirement> list27 = new List<Requirement>();
		List<Requirement> list28 = list27;
		Requirement obj19 = new Requirement
		{
			type = Requirement.Type.IsTerrainCategory
		};
		Requirement requirement9 = obj19;
		HashSet<int> hashSet9 = new HashSet<int>();
		hashSet9.Add(0);
		requirement9.matchIdHash = hashSet9;
		obj19.amount = 2;
		list28.Add(obj19);
		list27.Add(new Requirement
		{
			type = Requirement.Type.Orchard_Field_Slope
		});
		buildingBaseOffset9.requirements = list27;
		list26.Add(obj18);
		List<BuildingBaseOffset> list29 = list;
		BuildingBaseOffset obj20 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(4, 1)
		};
		BuildingBaseOffset buildingBaseOffset10 = obj20;
		List<Requirement> list30 = new List<Requirement>();
		List<Requirement> list31 = list30;
		Requirement obj21 = new Requirement
		{
			type = Requirement.Type.IsTerrainCategory
		};
		Requirement requirement10 = obj21;
		HashSet<int> hashSet10 = new HashSet<int>();
		hashSet10.Add(0);
		requirement10.matchIdHash = hashSet10;
		obj21.amount = 2;
		list31.Add(obj21);
		list30.Add(new Requirement
		{
			type = Requirement.Type.Orchard_Field_Slope
		});
		buildingBaseOffset10.requirements = list30;
		list29.Add(obj20);
		List<BuildingBaseOffset> list32 = list;
		BuildingBaseOffset obj22 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(5, 0)
		};
		BuildingBaseOffset buildingBaseOffset11 = obj22;
		List<Requirement> list33 = new List<Requirement>();
		List<Requirement> list34 = list33;
		Requirement obj23 = new Requirement
		{
			type = Requirement.Type.IsTerrainCategory
		};
		Requirement requirement11 = obj23;
		HashSet<int> hashSet11 = new HashSet<int>();
		hashSet11.Add(0);
		requirement11.matchIdHash = hashSet11;
		obj23.amount = 2;
		list34.Add(obj23);
		list33.Add(new Requirement
		{
			type = Requirement.Type.Orchard_Field_Slope
		});
		buildingBaseOffset11.requirements = list33;
		list32.Add(obj22);
		List<BuildingBaseOffset> list35 = list;
		BuildingBaseOffset obj24 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(5, 1)
		};
		BuildingBaseOffset buildingBaseOffset12 = obj24;
		List<Requirement> list36 = new List<Requirement>();
		List<Requirement> list37 = list36;
		Requirement obj25 = new Requirement
		{
			type = Requirement.Type.IsTerrainCategory
		};
		Requirement requirement12 = obj25;
		HashSet<int> hashSet12 = new HashSet<int>();
		hashSet12.Add(0);
		requirement12.matchIdHash = hashSet12;
		obj25.amount = 2;
		list37.Add(obj25);
		list36.Add(new Requirement
		{
			type = Requirement.Type.Orchard_Field_Slope
		});
		buildingBaseOffset12.requirements = list36;
		list35.Add(obj24);
		List<BuildingBaseOffset> list38 = list;
		BuildingBaseOffset obj26 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(6, 0)
		};
		BuildingBaseOffset buildingBaseOffset13 = obj26;
		List<Requirement> list39 = new List<Requirement>();
		List<Requirement> list40 = list39;
		Requirement obj27 = new Requirement
		{
			type = Requirement.Type.IsTerrainCategory
		};
		Requirement requirement13 = obj27;
		HashSet<int> hashSet13 = new HashSet<int>();
		hashSet13.Add(0);
		requirement13.matchIdHash = hashSet13;
		obj27.amount = 2;
		list40.Add(obj27);
		list39.Add(new Requirement
		{
			type = Requirement.Type.Orchard_Field_Slope
		});
		buildingBaseOffset13.requirements = list39;
		list38.Add(obj26);
		List<BuildingBaseOffset> list41 = list;
		BuildingBaseOffset obj28 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(6, 1)
		};
		BuildingBaseOffset buildingBaseOffset14 = obj28;
		List<Requirement> list42 = new List<Requirement>();
		List<Requirement> list43 = list42;
		Requirement obj29 = new Requirement
		{
			type = Requirement.Type.IsTerrainCategory
		};
		Requirement requirement14 = obj29;
		HashSet<int> hashSet14 = new HashSet<int>();
		hashSet14.Add(0);
		requirement14.matchIdHash = hashSet14;
		obj29.amount = 2;
		list43.Add(obj29);
		list42.Add(new Requirement
		{
			type = Requirement.Type.Orchard_Field_Slope
		});
		buildingBaseOffset14.requirements = list42;
		list41.Add(obj28);
		List<BuildingBaseOffset> list44 = list;
		BuildingBaseOffset obj30 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(7, 0)
		};
		BuildingBaseOffset buildingBaseOffset15 = obj30;
		List<Requirement> list45 = new List<Requirement>();
		List<Requirement> list46 = list45;
		Requirement obj31 = new Requirement
		{
			type = Requirement.Type.IsTerrainCategory
		};
		Requirement requirement15 = obj31;
		HashSet<int> hashSet15 = new HashSet<int>();
		hashSet15.Add(0);
		requirement15.matchIdHash = hashSet15;
		obj31.amount = 2;
		list46.Add(obj31);
		list45.Add(new Requirement
		{
			type = Requirement.Type.Orchard_Field_Slope
		});
		buildingBaseOffset15.requirements = list45;
		list44.Add(obj30);
		List<BuildingBaseOffset> list47 = list;
		// Last tile, (7,1). After it is added, the footprint holds sixteen entries in two rows of
		// eight.
		BuildingBaseOffset obj32 = new BuildingBaseOffset
		{
			coord = new FloorIntVector2(7, 1)
		};
		BuildingBaseOffset buildingBaseOffset16 = obj32;
		List<Requirement> list48 = new List<Requirement>();
		List<Requirement> list49 = list48;
		Requirement obj33 = new Requirement
		{
			type = Requirement.Type.IsTerrainCategory
		};
		Requirement requirement16 = obj33;
		HashSet<int> hashSet16 = new HashSet<int>();
		hashSet16.Add(0);
		requirement16.matchIdHash = hashSet16;
		obj33.amount = 2;
		list49.Add(obj33);
		list48.Add(new Requirement
		{
			type = Requirement.Type.Orchard_Field_Slope
		});
		buildingBaseOffset16.requirements = list48;
		list47.Add(obj32);
		// Hands the sixteen-tile footprint to the definition.
		treeFieldInfo.baseOffsets = list;
		// Growth time of 75, set on the TreeFieldInfo. For comparison, OrchardFieldInfo sets 300
		// on its orchard field.
		obj.growthTime = 75f;
		// Marks this field as rotatable. The orchard field registered by OrchardFieldInfo leaves
		// this flag unset.
		obj.canRotate = true;
		TreeFieldInfo treeFieldInfo2 = obj;
		// Component list with a single storage component, built through the list50 and list51
		// aliases.
		List<EntityDataComponentInfo> list50 = new List<EntityDataComponentInfo>();
		List<EntityDataComponentInfo> list51 = list50;
		// Storage component whose only storage point sits on tile (0,0).
		EntityStorageDataInfo obj34 = new EntityStorageDataInfo();
		EntityStorageDataInfo entityStorageDataInfo = obj34;
		List<StorageOffset> list52 = new List<StorageOffset>();
		// The storage point uses tile (0,0), height 1, a slot offset of 0.18 and a centre offset
		// of (0.25, 0.25).
		list52.Add(new StorageOffset
		{
			coord = new FloorIntVector2(0, 0),
			height = 1,
			slotOffset = 0.18f,
			centreOffset = new FloorVector2(0.25f, 0.25f)
		});
		entityStorageDataInfo.storageOffsets = list52;
		list51.Add(obj34);
		// Components are attached before registration so that the registered entry is complete
		// when it is added.
		treeFieldInfo2.componentInfos = list50;
		// Appends the entry to the shared registry without checking whether a Cocoa_Farm_Field
		// entry already exists.
		structures.Add(obj);
	}

	/// <summary>
	/// Writes treeGrowthTime and then growthTime starting at offset. Each Encode returns the
	/// position after what it wrote, and that position feeds the next step. The base class then
	/// appends its own fields and returns the end offset. The buffer must be large enough for all
	/// of it.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(treeGrowthTime, buffer, offset);
		offset = DataEncoder.Encode(growthTime, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	/// <summary>
	/// Mirror of Serialise: reads the two floats in the same order before the base fields. Reading
	/// them in another order, or adding a field on only one side, shifts every later value and
	/// misreads the base data.
	/// </summary>
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out treeGrowthTime, buffer, offset);
		offset = DataEncoder.Decode(out growthTime, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
