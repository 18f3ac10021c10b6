/*
 * Defines the descriptions of buildable structures and registers the built-in ones into one shared
 * static list. StructureInfo and its subclasses hold a structure's tile footprint, costs, timing
 * and flags. Each Serialise writes its own fields and then chains to its base class, and the
 * matching Deserialise must read the same fields in the same order, skipping fields that older
 * bundles lack by checking Game.instance.currentBundleVersion. Static OnInit methods, which Unity
 * runs at load, each build one description and append it to Structures.structures; Get returns
 * that same list.
 */
#pragma warning disable 168 // variable declared but not used.
#pragma warning disable 219 // variable assigned but not used.
#pragma warning disable 414 // private field assigned but not used.

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Equality comparer for StructureID keys, comparing and hashing on the enum's numeric value.
/// </summary>
public class StructureIDComparer : IEqualityComparer<StructureID>
{
	public bool Equals(StructureID x, StructureID y)
	{
		return x == y;
	}

	public int GetHashCode(StructureID x)
	{
		// The hash is the id's underlying value cast to int, so ids that compare equal always hash
		// alike.
		return (int)x;
	}

	/// <summary>
	/// One shared instance; the comparer has no state, so sharing it needs no locking.
	/// </summary>
	public static StructureIDComparer instance = new StructureIDComparer();
};

/// <summary>
/// Base description for every structure type; the fields marked JsonIgnore are left out of JSON but
/// still travel in the binary stream below.
/// </summary>
public class StructureInfo : EntityInfo 
{
	public StructureID typeId;

	public Structure.Category category;

	public FloorTileLayer.OccupierType occupierType;

	/// <summary>
	/// Tile offsets relative to the structure's origin that make up its footprint, each with
	/// optional placement requirements.
	/// </summary>
	public List<BuildingBaseOffset> baseOffsets = new List<BuildingBaseOffset>();

	[Newtonsoft.Json.JsonIgnore]
	public float buildTime;

	public bool isRequiresFlat;

	public int minimumNeighbours;

	[Newtonsoft.Json.JsonIgnore]
	public float zzz_maximumSlope = -1f;

	public List<Cost> buildCosts = new List<Cost>();

	/// <summary>
	/// Byte view of typeId for the base class; the cast round-trips only for ids whose value fits
	/// in one byte.
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (StructureID)value; } }

	public bool canRotate;
	public AnimalID animalTypeId = AnimalID._NONE;

	/// <summary>
	/// Writes this class's fields, then the base fields, and returns the offset just past the last
	/// byte written. The order is occupierType, baseOffsets, buildCosts, buildTime, isRequiresFlat,
	/// minimumNeighbours, zzz_maximumSlope, canRotate, category, animalTypeId. Every field is
	/// written unconditionally, so data written here reads back correctly only with a bundle
	/// version at or above every threshold checked in Deserialise.
	/// </summary>
	public override int Serialise (byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode (occupierType, buffer, offset);
		offset = DataEncoder.EncodeList <BuildingBaseOffset>(baseOffsets, buffer, offset);
		offset = DataEncoder.EncodeList <Cost>(buildCosts, buffer, offset);		

		offset = DataEncoder.Encode (buildTime, buffer, offset);

		offset = DataEncoder.Encode (isRequiresFlat, buffer, offset);
		offset = DataEncoder.Encode (minimumNeighbours, buffer, offset);
		offset = DataEncoder.Encode (zzz_maximumSlope, buffer, offset);

		offset = DataEncoder.Encode (canRotate, buffer, offset);
		offset = DataEncoder.Encode (category, buffer, offset);
		offset = DataEncoder.Encode (animalTypeId, buffer, offset);
		return base.Serialise (buffer, offset);
	}

	/// <summary>
	/// Mirror of Serialise, so any field added there must be added here at the same position.
	/// Subclasses call this only after reading their own fields, so this section starts after
	/// theirs.
	/// </summary>
	public override int Deserialise (byte[] buffer, int offset)
	{
		float dummy;
		// In bundles older than 1068, Cow_Field and Sheep_Field entries carry one extra float
		// ahead of this section. It is read into dummy and thrown away so the following reads stay
		// aligned. typeId must already be set before this call, because this method never decodes
		// it.
		if( typeId == StructureID.Cow_Field && Game.instance.currentBundleVersion < 1068 )
			offset = DataEncoder.Decode (out dummy, buffer, offset);
		else if( typeId == StructureID.Sheep_Field && Game.instance.currentBundleVersion < 1068 )
			offset = DataEncoder.Decode (out dummy, buffer, offset);

		offset = DataEncoder.Decode (out occupierType, buffer, offset);
		// DecodeList assigns through out, so the lists created by the field initializers are
		// replaced rather than filled.
		offset = DataEncoder.DecodeList <BuildingBaseOffset>(out baseOffsets, buffer, offset);
		offset = DataEncoder.DecodeList <Cost>(out buildCosts, buffer, offset);		
		
		offset = DataEncoder.Decode (out buildTime, buffer, offset);

		offset = DataEncoder.Decode (out isRequiresFlat, buffer, offset);
		offset = DataEncoder.Decode (out minimumNeighbours, buffer, offset);
		offset = DataEncoder.Decode (out zzz_maximumSlope, buffer, offset);

		// Bundles older than 452 hold no canRotate value, so the field keeps its current value,
		// which is false on a freshly built object.
		if( Game.instance.currentBundleVersion >= 452 )
			offset = DataEncoder.Decode (out canRotate, buffer, offset);

		// Bundles older than 1022 lack both fields. In that case animalTypeId keeps its
		// initializer _NONE on a new instance, and category keeps the enum's default.
		if( Game.instance.currentBundleVersion >= 1022 )
		{
			offset = DataEncoder.Decode (out category, buffer, offset);
			offset = DataEncoder.Decode (out animalTypeId, buffer, offset);
		}
		return base.Deserialise (buffer, offset);
	}
}
		
/// <summary>
/// Description for crop fields that are seeded, grow and are harvested tile by tile.
/// </summary>
public class PlantableFieldInfo : StructureInfo 
{
	public float seedTime;

	public float growthTime;

	[Newtonsoft.Json.JsonIgnore]
	public float zzz_expirationTime;

	public float harvestTileTime;

	public float unitSpeedFactor;	// multiplier on movement speed when moving through a field of *this type*

	public int plantTypeCount;

	/// <summary>
	/// Writes seedTime, growthTime, zzz_expirationTime, harvestTileTime, unitSpeedFactor and
	/// plantTypeCount before the StructureInfo section.
	/// </summary>
	public override int Serialise (byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode (seedTime, buffer, offset);
		
		offset = DataEncoder.Encode (growthTime, buffer, offset);
		offset = DataEncoder.Encode (zzz_expirationTime, buffer, offset);
		
		offset = DataEncoder.Encode (harvestTileTime, buffer, offset);
		offset = DataEncoder.Encode (unitSpeedFactor, buffer, offset);
		offset = DataEncoder.Encode (plantTypeCount, buffer, offset);
		return base.Serialise (buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode (out seedTime, buffer, offset);
		
		offset = DataEncoder.Decode (out growthTime, buffer, offset);
		offset = DataEncoder.Decode (out zzz_expirationTime, buffer, offset);
		// harvestTileTime and unitSpeedFactor exist only from bundle 491 onward; with older data
		// both stay 0 on a fresh instance.
		if( Game.instance.currentBundleVersion >= 491 ) {
			offset = DataEncoder.Decode (out harvestTileTime, buffer, offset);
			offset = DataEncoder.Decode (out unitSpeedFactor, buffer, offset);
		}
		// plantTypeCount was added at bundle 1035; older data leaves it at 0.
		if( Game.instance.currentBundleVersion >= 1035 )
		{
			offset = DataEncoder.Decode (out plantTypeCount, buffer, offset);
		}
		// Chaining last keeps the layout: subclass fields first, then the base fields.
		return base.Deserialise (buffer, offset);
	}
}
		
/// <summary>
/// Field description with two growth durations, serialised ahead of the base fields.
/// </summary>
public class TreeFieldInfo : StructureInfo 
{
	public float treeGrowthTime;

	public float growthTime;

	public override int Serialise (byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode (treeGrowthTime, buffer, offset);
		
		offset = DataEncoder.Encode (growthTime, buffer, offset);
		return base.Serialise (buffer, offset);
	}

	/// <summary>
	/// Reads the two floats in the same order Serialise wrote them, with no version gating.
	/// </summary>
	public override int Deserialise (byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode (out treeGrowthTime, buffer, offset);
		
		offset = DataEncoder.Decode (out growthTime, buffer, offset);
		return base.Deserialise (buffer, offset);
	}
}
		
/// <summary>
/// Description with a production gap and a radius; tempProductionGap defaults to 20 for instances
/// built in code.
/// </summary>
public class RaisedBedInfo : StructureInfo 
{
	public float tempProductionGap = 20;

	public float radius;

	public override int Serialise (byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode (tempProductionGap, buffer, offset);
		
		offset = DataEncoder.Encode (radius, buffer, offset);
		return base.Serialise (buffer, offset);
	}

	/// <summary>
	/// Deserialise overwrites the default of 20 with whatever value was stored.
	/// </summary>
	public override int Deserialise (byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode (out tempProductionGap, buffer, offset);
		
		offset = DataEncoder.Decode (out radius, buffer, offset);
		return base.Deserialise (buffer, offset);
	}
}
		
/// <summary>
/// Platform description with a height offset that is serialised ahead of the base fields.
/// </summary>
public class TrainPlatformInfo : StructureInfo 
{
	public int heightOffset = 2;

	/// <summary>
	/// Unity calls each method marked this way once at runtime load and does not define their
	/// order, so code should not rely on where each entry sits in Structures.structures.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static void OnInit ()
	{
		List<StructureInfo> structureInfos = Structures.structures;
		TrainPlatformInfo trainPlatformInfo;
		// A single occupied tile at the origin, costing one PLANKS item, with minimumNeighbours 1.
		trainPlatformInfo = new TrainPlatformInfo
		{
			typeId = StructureID.Train_Platform,
			baseOffsets = new List<BuildingBaseOffset>{
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(0, 0),
					isOccupy = true
				},
			},
			occupierType = FloorTileLayer.OccupierType.HARD,
			buildCosts = new List<Cost> {
				new Cost{ type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS, quantity = 1 },
			},
			heightOffset = 2,
			minimumNeighbours = 1
		}; 

		// Appends without checking for an existing Train_Platform entry, so a second call would
		// add a duplicate.
		structureInfos.Add (trainPlatformInfo);
	}

	public override int Serialise (byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode (heightOffset, buffer, offset);
		return base.Serialise (buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode (out heightOffset, buffer, offset);
		return base.Deserialise (buffer, offset);
	}
}
		
/// <summary>
/// This class only hosts the registration; the entry it adds is a PlantableFieldInfo, so its binary
/// layout is PlantableFieldInfo's.
/// </summary>
public class WheatFieldInfo : StructureInfo 
{
	[RuntimeInitializeOnLoadMethod]
	static void OnInit ()
	{
		List<StructureInfo> structureInfos = Structures.structures;
		PlantableFieldInfo wheatFieldInfo;
		// The footprint is a 4 by 4 block, x and y each running 0 to 3, giving 16 offsets. Every
		// tile carries the same two requirements: an IsTerrainCategory check with id set {0} and
		// amount 2, plus Wheat_Field_Slope.
		wheatFieldInfo = new PlantableFieldInfo
		{
			typeId = StructureID.Wheat_Field,
			baseOffsets = new List<BuildingBaseOffset>{
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(0, 0),
					requirements = new List< Requirement >{
						new	Requirement{
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new	Requirement{ type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(0, 1),
					requirements = new List< Requirement >{
						new	Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(0, 2),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(0, 3),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(1, 0),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(1, 1),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(1, 2),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(1, 3),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(2, 0),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(2, 1),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(2, 2),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(2, 3),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(3, 0),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(3, 1),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(3, 2),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(3, 3),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
			},
			category = Structure.Category.Fixed_Field,
			occupierType = FloorTileLayer.OccupierType.HARD,
			seedTime = 5,
			growthTime = 105,
			harvestTileTime = 0.9f,
			unitSpeedFactor = 0.8f,
			zzz_expirationTime = 300000
		}; 

		// seedTime 5 plus growthTime 105 gives 110 time units from sowing to ripeness; units
		// crossing the field move at 0.8 times their normal speed.
		structureInfos.Add (wheatFieldInfo);
	}
}
		
/// <summary>
/// Like the wheat registration, this adds a PlantableFieldInfo, not an instance of this class.
/// </summary>
public class VegetableFieldInfo : StructureInfo 
{
	[RuntimeInitializeOnLoadMethod]
	static void OnInit ()
	{
		List<StructureInfo> structureInfos = Structures.structures;
		PlantableFieldInfo vegFieldInfo;
		// The footprint is a 1 by 5 strip from (0,0) to (0,4), with the same per-tile requirements
		// as wheat. canRotate is set, and plantTypeCount is 3.
		vegFieldInfo = new PlantableFieldInfo
		{
			typeId = StructureID.Vegetable_Field,
			baseOffsets = new List<BuildingBaseOffset>{
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(0, 0),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(0, 1),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(0, 2),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(0, 3),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(0, 4),
					requirements = new List< Requirement >{
						new Requirement {
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0 },
							amount = 2
						},
						new Requirement { type = Requirement.Type.Wheat_Field_Slope },
					}
				},
			},
			category = Structure.Category.Fixed_Field,
			occupierType = FloorTileLayer.OccupierType.HARD,
			canRotate = true,
			seedTime = 5,
			plantTypeCount = 3,
			growthTime = 90,
			harvestTileTime = 1,
			unitSpeedFactor = 0.75f,
			zzz_expirationTime = 300000
		}; 

		// Appended to the same shared list as the other registrations.
		structureInfos.Add (vegFieldInfo);
	}
}
		
/// <summary>
/// The registered entry is created as an AnimalFieldInfo, and its typeId Sheep_Field triggers the
/// extra-float skip in StructureInfo.Deserialise for bundles older than 1068.
/// </summary>
public class SheepFieldInfo : AnimalFieldInfo 
{
	[RuntimeInitializeOnLoadMethod]
	static void OnInit ()
	{
		List<StructureInfo> structureInfos = Structures.structures;
		AnimalFieldInfo sheepFieldInfo;
		// A single-tile footprint that accepts terrain category ids 0 or 4 and adds a
		// Sheep_Field_Slope requirement. It needs at least one neighbour and links to
		// AnimalID.SHEEP.
		sheepFieldInfo = new AnimalFieldInfo
		{
			typeId = StructureID.Sheep_Field,
			baseOffsets = new List<BuildingBaseOffset>{
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(0, 0),
					requirements = new List< Requirement >{
						new	Requirement{
							type = Requirement.Type.IsTerrainCategory,
							matchIdHash = new HashSet<int >{ 0, 4 },
							amount = 2
						},
						new	Requirement { type = Requirement.Type.Sheep_Field_Slope },
					}
				},
			},
			category = Structure.Category.Custom_Field,
			occupierType = FloorTileLayer.OccupierType.HARD,
			minimumNeighbours = 1,
			animalTypeId = AnimalID.SHEEP
		}; 

		structureInfos.Add (sheepFieldInfo);
	}
}
		
public class RicePaddyFieldInfo : AnimalFieldInfo 
{
	[RuntimeInitializeOnLoadMethod]
	static void OnInit ()
	{
	}

}
		
/// <summary>
/// Holder of the process-wide registry of structure descriptions that the OnInit methods fill.
/// </summary>
public class Structures
{
	/// <summary>
	/// A public, mutable static list. Entries are only ever appended here, and nothing guards
	/// against concurrent access.
	/// </summary>
	public static List<StructureInfo> structures = new List<StructureInfo>();
	
	/// <summary>
	/// Returns the live list itself, so changes a caller makes are seen by every other user.
	/// </summary>
	public static List<StructureInfo> Get()
	{
		return Structures.structures;
	}

}
#pragma warning restore 168 // variable declared but not used.
#pragma warning restore 219 // variable assigned but not used.
#pragma warning restore 414 // private field assigned but not used.

#pragma warning restore 168, 219, 414
		
/// <summary>
/// Pier description with no fields of its own; its Serialise and Deserialise just forward to
/// StructureInfo.
/// </summary>
public class PierInfo : StructureInfo 
{
	[RuntimeInitializeOnLoadMethod]
	static void OnInit ()
	{
		List<StructureInfo> structureInfos = Structures.structures;
		PierInfo pierInfo;
		// A single occupied tile that must satisfy a Terrain_Type requirement with targetId 1 and
		// costs one PLANKS item.
		pierInfo = new PierInfo
		{
			typeId = StructureID.Pier,
			baseOffsets = new List<BuildingBaseOffset>{
				new BuildingBaseOffset { 
					coord = new FloorIntVector2(0, 0),
					isOccupy = true,
					requirements = new List< Requirement >{
						new Requirement{
							type = Requirement.Type.Terrain_Type,
							targetId = 1
						},
					}
				},
			},
			occupierType = FloorTileLayer.OccupierType.HARD,
			buildCosts = new List<Cost> {
				new Cost{ type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS, quantity = 1 },
			},
		}; 

		structureInfos.Add (pierInfo);
	}

	/// <summary>
	/// Adds nothing to the stream, so a pier's layout is identical to a plain StructureInfo's.
	/// </summary>
	public override int Serialise (byte[] buffer, int offset)
	{

		return base.Serialise (buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset)
	{

		return base.Deserialise (buffer, offset);
	}
}
		
#pragma warning restore 168, 219, 414
