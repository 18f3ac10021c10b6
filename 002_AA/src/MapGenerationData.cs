/*
 * Holds map generation settings and per-option tuning tables, and writes them to and reads them
 * from a byte buffer. Each Serialise/Deserialise pair threads one offset through DataEncoder
 * calls, each call returning the position after what it handled, so fields must be read in exactly
 * the order they were written. MapGenerationSettings.Deserialise skips any field whose bundle
 * version threshold is above CoreManager.instance.currentDeserialiseBundleVersion, and that field
 * keeps its current value. GetSize maps sizeType to a number through a static table indexed by the
 * enum's ordinal.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MapGenerationIntMinMax : ISerialisable {
	public int min;

	public int max;

	/// <summary>
	/// Writes min then max; Deserialise reads them in that same order, so swapping either pair of
	/// lines would swap the two values on load.
	/// </summary>
	public int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(min, buffer, offset);
		offset = DataEncoder.Encode(max, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out min, buffer, offset);
		offset = DataEncoder.Decode(out max, buffer, offset);
		return offset;
	}

	/// <summary>
	/// The object initialiser in MapGenerationSettings.rockHeightBands builds instances through
	/// this kind of parameterless constructor before setting min and max.
	/// </summary>
	public MapGenerationIntMinMax(){
	
	}
}

[Serializable]
public class MapGenerationSpecRockHeightBand : ISerialisable {
	public int min;

	public int max;

	public int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(min, buffer, offset);
		offset = DataEncoder.Encode(max, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out min, buffer, offset);
		offset = DataEncoder.Decode(out max, buffer, offset);
		return offset;
	}

	public MapGenerationSpecRockHeightBand(){
		
	}
}

[Serializable]
public class MapGenerationSpec : ISerialisable {
	/// <summary>
	/// Tuning numbers for one FishAmountType, stored as values in fishAmountTypeDict; the
	/// dictionary field is encoded after the nine scalar fields.
	/// </summary>
	public class FishAmountTypeSpec : ISerialisable {
		public int shoreLimit;
		public float shoreTileMultiplier;
		public int fishAllocationMinAmount;
		public int fishAllocationMaxAmount;
		public int shoalStartOffsetMinAmount;
		public int shoalStartOffsetMaxAmount;
		public float shoalStartOffsetMultiplier;
		public int shoalSizeMinAmount;
		public int shoalSizeMaxAmount;
		public Dictionary<WaterContentID, MapGenerationIntMinMax> deepSeaWaterContentMinMaxDict;

		/// <summary>
		/// Field order here is the byte layout; ints and floats are mixed, so moving one line
		/// shifts every later read in Deserialise.
		/// </summary>
		public int Serialise(byte[] buffer, int offset) {
			offset = DataEncoder.Encode(shoreLimit, buffer, offset);
			offset = DataEncoder.Encode(shoreTileMultiplier, buffer, offset);
			offset = DataEncoder.Encode(fishAllocationMinAmount, buffer, offset);
			offset = DataEncoder.Encode(fishAllocationMaxAmount, buffer, offset);
			offset = DataEncoder.Encode(shoalStartOffsetMinAmount, buffer, offset);
			offset = DataEncoder.Encode(shoalStartOffsetMaxAmount, buffer, offset);
			offset = DataEncoder.Encode(shoalStartOffsetMultiplier, buffer, offset);
			offset = DataEncoder.Encode(shoalSizeMinAmount, buffer, offset);
			offset = DataEncoder.Encode(shoalSizeMaxAmount, buffer, offset);
			offset = DataEncoder.Encode(deepSeaWaterContentMinMaxDict, buffer, offset);
			return offset;
		}

		/// <summary>
		/// Mirrors Serialise field for field with no version checks, so any change to one method
		/// must be matched in the other.
		/// </summary>
		public int Deserialise(byte[] buffer, int offset) {
			offset = DataEncoder.Decode(out shoreLimit, buffer, offset);
			offset = DataEncoder.Decode(out shoreTileMultiplier, buffer, offset);
			offset = DataEncoder.Decode(out fishAllocationMinAmount, buffer, offset);
			offset = DataEncoder.Decode(out fishAllocationMaxAmount, buffer, offset);
			offset = DataEncoder.Decode(out shoalStartOffsetMinAmount, buffer, offset);
			offset = DataEncoder.Decode(out shoalStartOffsetMaxAmount, buffer, offset);
			offset = DataEncoder.Decode(out shoalStartOffsetMultiplier, buffer, offset);
			offset = DataEncoder.Decode(out shoalSizeMinAmount, buffer, offset);
			offset = DataEncoder.Decode(out shoalSizeMaxAmount, buffer, offset);
			offset = DataEncoder.Decode(out deepSeaWaterContentMinMaxDict, buffer, offset);
			return offset;
		}
	}
	
	/// <summary>
	/// One int base height and one float range per WaterAmountType, stored as values in
	/// waterAmountTypeHeightDict.
	/// </summary>
	public class WaterAmountHeightTypeSpec : ISerialisable {
		public int baseHeight;
		public float heightRange;

		public int Serialise(byte[] buffer, int offset) {
			offset = DataEncoder.Encode(baseHeight, buffer, offset);
			offset = DataEncoder.Encode(heightRange, buffer, offset);
			return offset;
		}

		public int Deserialise(byte[] buffer, int offset) {
			offset = DataEncoder.Decode(out baseHeight, buffer, offset);
			offset = DataEncoder.Decode(out heightRange, buffer, offset);
			return offset;
		}
	}

	public List<BiomeId> biomeIds = new List<BiomeId>();
	public Dictionary<MapGenerationSettings.WaterAmountType, WaterAmountHeightTypeSpec> waterAmountTypeHeightDict;
	public Dictionary<MapGenerationSettings.FishAmountType, FishAmountTypeSpec> fishAmountTypeDict;

	/// <summary>
	/// Unlike MapGenerationSettings, nothing here is version-gated; the out parameters in
	/// Deserialise replace biomeIds and both dictionaries with the decoded values.
	/// </summary>
	public int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(biomeIds, buffer, offset);
		offset = DataEncoder.Encode(waterAmountTypeHeightDict, buffer, offset);
		offset = DataEncoder.Encode(fishAmountTypeDict, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out biomeIds, buffer, offset);
		offset = DataEncoder.Decode(out waterAmountTypeHeightDict, buffer, offset);
		offset = DataEncoder.Decode(out fishAmountTypeDict, buffer, offset);
		return offset;
	}
}

[Serializable]
public class MapGenerationSettings : ISerialisable
{
	public enum CoastalRocksType {
		None,
		Little,
		Normal
	}

	public enum FishAmountType {
		None,
		Few,
		Medium,
		Plenty
	}

	public enum NaturalResourceAmountType {
		Few,
		Medium,
		Plenty
	}

	/// <summary>
	/// Member order matters: GetSize uses the ordinal as an index into sizes, so Tiny, at ordinal
	/// 4, maps to the fifth entry, 120.
	/// </summary>
	public enum SizeType {
		Small,
		Normal,
		Large,
		Huge,
		Tiny
	}

	public enum TreeAmountType {
		Few,
		Medium,
		Plenty
	}

	public enum WaterAmountType {
		Little,
		Some,
		Lots
	}

	/// <summary>
	/// Has no fields: both methods return the offset unchanged, so a PlayerSpec adds no bytes of
	/// its own to the encoding of playerSpecs.
	/// </summary>
	public class PlayerSpec : ISerialisable {
		public int Serialise(byte[] buffer, int offset) {
			return offset;
		}

		public int Deserialise(byte[] buffer, int offset) {
			return offset;
		}
	}

	/// <summary>
	/// Serialised first and shown by ToString; GetSize does not read it and works from sizeType
	/// instead.
	/// </summary>
	public int zzz_size = 200;
	public int seed;

	/// <summary>
	/// These defaults remain after Deserialise on a new instance whenever the bundle version is
	/// below the threshold that gates the field.
	/// </summary>
	public MapGenerationSettings.SizeType sizeType = MapGenerationSettings.SizeType.Normal;
	public MapGenerationSettings.WaterAmountType waterAmountType = MapGenerationSettings.WaterAmountType.Lots;
	public MapGenerationSettings.NaturalResourceAmountType naturalResourceAmountType;
	public BiomeId biomeType;
	public MapGenerationSettings.TreeAmountType treeAmountType = MapGenerationSettings.TreeAmountType.Medium;
	public MapGenerationSettings.FishAmountType fishAmountType = MapGenerationSettings.FishAmountType.Medium;
	public MapGenerationSettings.CoastalRocksType coastalRocksType = MapGenerationSettings.CoastalRocksType.Normal;
	public int terrainGenVersion;
	public List<MapGenerationSettings.PlayerSpec> playerSpecs = new List<MapGenerationSettings.PlayerSpec>();
	public List<TerrainGenPlayerData> players = new List<TerrainGenPlayerData>();
	public List<ScenarioVictoryConditionInfo> victoryConditions = new List<ScenarioVictoryConditionInfo>();
	public MarketOverrideInfo marketOverrideInfo;
	public TechOverrideInfo techOverrideInfo;
	public PlayerOverrideInfo playerOverrideInfo;
	public BuildingOverrideInfo buildingOverrideInfo;
	public bool isTerritoryDisabled;
	public float monumentBoostMultiplier;
	public int tickLimit;
	/// <summary>
	/// Starts with one band from 23 to 28; Deserialise replaces the whole list only when the bundle
	/// version is 1126 or later.
	/// </summary>
	public List<MapGenerationSpecRockHeightBand> rockHeightBands = new List<MapGenerationSpecRockHeightBand>() {
		new MapGenerationSpecRockHeightBand() { min = 23, max = 28 }
	};
	public List<ScenarioVictoryMeasurementInfo> victoryMeasurements = new List<ScenarioVictoryMeasurementInfo>();
	public List<string> modIds = new List<string>();

	public bool isDLC1Enabled;

	/// <summary>
	/// Indexed by the SizeType ordinal and filled once by the static constructor.
	/// </summary>
	public static List<int> sizes;

	/// <summary>
	/// Runs before the type is first used, so sizes is ready before any GetSize call; the local
	/// list shadows the static field until the final assignment.
	/// </summary>
	static MapGenerationSettings(){
		List<int> sizes = new List<int>();
		// Entry order follows SizeType: Small 160, Normal 200, Large 240, Huge 300, Tiny 120.
		sizes.Add(160);
		sizes.Add(200);
		sizes.Add(240);
		sizes.Add(300);
		sizes.Add(120);
		MapGenerationSettings.sizes = sizes;
	}

	/// <summary>
	/// Example: sizeType Large casts to 2, giving sizes[2] = 240; a cast value outside 0 to 4 makes
	/// the List indexer throw ArgumentOutOfRangeException.
	/// </summary>
	public int GetSize() {
		return sizes[(int)(sizeType)];
	}

	public override string ToString() {
		// Prints zzz_size rather than GetSize(), and a dash when buildingOverrideInfo is null.
		return ReusableData.FormatString<int, int, MapGenerationSettings.WaterAmountType, string>("MapGenerationSettings - size:{0}, seed:{1}, water:{2}, buildingOverrideInfo:{3}", zzz_size, seed, waterAmountType, buildingOverrideInfo != null ? buildingOverrideInfo.ToString() : "-");
	}

	/// <summary>
	/// Every field is written unconditionally, in the exact sequence Deserialise reads; adding a
	/// field means a matching read, behind its own version check, at the same position.
	/// </summary>
	public int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(zzz_size, buffer, offset);
		offset = DataEncoder.Encode(seed, buffer, offset);
		offset = DataEncoder.Encode(waterAmountType, buffer, offset);
		offset = DataEncoder.Encode(naturalResourceAmountType, buffer, offset);
		// players and the two victory lists use different list encoders, and the override objects
		// use EncodeObj; Deserialise must call the matching Decode variant for each.
		offset = DataEncoder.EncodeList<TerrainGenPlayerData>(players, buffer, offset);
		offset = DataEncoder.Encode(sizeType, buffer, offset);
		offset = DataEncoder.Encode(biomeType, buffer, offset);
		offset = DataEncoder.EncodeExtList<ScenarioVictoryConditionInfo>(victoryConditions, buffer, offset);
		offset = DataEncoder.Encode(terrainGenVersion, buffer, offset);
		offset = DataEncoder.EncodeObj(marketOverrideInfo, buffer, offset);
		offset = DataEncoder.EncodeObj(techOverrideInfo, buffer, offset);
		offset = DataEncoder.EncodeObj(playerOverrideInfo, buffer, offset);
		offset = DataEncoder.Encode(treeAmountType, buffer, offset);
		offset = DataEncoder.EncodeObj(buildingOverrideInfo, buffer, offset);
		offset = DataEncoder.Encode(isTerritoryDisabled, buffer, offset);
		offset = DataEncoder.Encode(fishAmountType, buffer, offset);
		offset = DataEncoder.Encode(monumentBoostMultiplier, buffer, offset);
		offset = DataEncoder.Encode(tickLimit, buffer, offset);
		offset = DataEncoder.EncodeExtList<ScenarioVictoryMeasurementInfo>(victoryMeasurements, buffer, offset);
		offset = DataEncoder.EncodeList<MapGenerationSpecRockHeightBand>(rockHeightBands, buffer, offset);
		offset = DataEncoder.Encode(modIds, buffer, offset);
		offset = DataEncoder.EncodeList<MapGenerationSettings.PlayerSpec>(playerSpecs, buffer, offset);
		offset = DataEncoder.Encode(isDLC1Enabled, buffer, offset);
		offset = DataEncoder.Encode(coastalRocksType, buffer, offset);
		return offset;
	}

	/// <summary>
	/// A gated read runs only when CoreManager.instance.currentDeserialiseBundleVersion reaches its
	/// threshold; a skipped read consumes no bytes, so the next read starts where the skipped field
	/// would have begun.
	/// </summary>
	public int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out zzz_size, buffer, offset);
		offset = DataEncoder.Decode(out seed, buffer, offset);
		offset = DataEncoder.Decode(out waterAmountType, buffer, offset);
		// For a bundle below 848 the reader goes straight on to players, and
		// naturalResourceAmountType keeps its prior value.
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 848) {
			offset = DataEncoder.Decode(out naturalResourceAmountType, buffer, offset);
		}
		offset = DataEncoder.DecodeList<TerrainGenPlayerData>(out players, buffer, offset);
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 851) {
			offset = DataEncoder.Decode(out sizeType, buffer, offset);
		}
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 853) {
			offset = DataEncoder.Decode(out biomeType, buffer, offset);
		}
		// Shares the 851 threshold with sizeType but comes after biomeType to match the write
		// order; a bundle at 851 or 852 reads sizeType, then victoryConditions, with no biomeType
		// in between.
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 851) {
			offset = DataEncoder.DecodeExtList<ScenarioVictoryConditionInfo>(out victoryConditions, buffer, offset);
		}
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 877) {
			offset = DataEncoder.Decode(out terrainGenVersion, buffer, offset);
		}
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 902) {
			offset = DataEncoder.DecodeObj<MarketOverrideInfo>(out marketOverrideInfo, buffer, offset);
		}
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 927) {
			offset = DataEncoder.DecodeObj<TechOverrideInfo>(out techOverrideInfo, buffer, offset);
		}
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 928) {
			offset = DataEncoder.DecodeObj<PlayerOverrideInfo>(out playerOverrideInfo, buffer, offset);
		}
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 932) {
			offset = DataEncoder.Decode(out treeAmountType, buffer, offset);
		}
		// buildingOverrideInfo and isTerritoryDisabled share one check, so they are read together
		// or not at all; the same holds for tickLimit and victoryMeasurements at 1113.
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 969) {
			offset = DataEncoder.DecodeObj<BuildingOverrideInfo>(out buildingOverrideInfo, buffer, offset);
			offset = DataEncoder.Decode(out isTerritoryDisabled, buffer, offset);
		}
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 976) {
			offset = DataEncoder.Decode(out fishAmountType, buffer, offset);
		}
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 978) {
			offset = DataEncoder.Decode(out monumentBoostMultiplier, buffer, offset);
		}
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 1113) {
			offset = DataEncoder.Decode(out tickLimit, buffer, offset);
			offset = DataEncoder.DecodeExtList<ScenarioVictoryMeasurementInfo>(out victoryMeasurements, buffer, offset);
		}
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 1126) {
			offset = DataEncoder.DecodeList<MapGenerationSpecRockHeightBand>(out rockHeightBands, buffer, offset);
		}
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 1140) {
			offset = DataEncoder.Decode(out modIds, buffer, offset);
		}
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 1349) {
			offset = DataEncoder.DecodeList<MapGenerationSettings.PlayerSpec>(out playerSpecs, buffer, offset);
		}
		if (CoreManager.instance.currentDeserialiseBundleVersion >= 1415) {
			offset = DataEncoder.Decode(out isDLC1Enabled, buffer, offset);
		}

		// Last field in both methods; the returned offset points just past it, where any data
		// after these settings begins.
		if (CoreManager.instance.currentDeserialiseBundleVersion >= 1481) {
			offset = DataEncoder.Decode(out coastalRocksType, buffer, offset);
		}
		return offset;
	}
}
