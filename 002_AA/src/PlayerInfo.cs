/*
 * Holds a player's default settings: priority lists, energy and military values, scouting values,
 * record rates per day and notification lengths. Init fills the priority lists. Serialise and
 * Deserialise pass every field, public or private, through DataEncoder in one fixed order.
 * JsonIgnore only keeps a field out of JSON; the binary form still carries it. Deserialise skips
 * fields that older bundles lack, and those fields keep whatever value they held before the call.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// One entry of a building energy priority list: a building id and a lock flag, encoded in that
/// order.
/// </summary>
public class PlayerBuildingEnergyPriorityInfo : ISerialisable {
	public BuildingID buildingTypeId;
	public bool isLocked;

	public int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.buildingTypeId, buffer, offset);
		offset = DataEncoder.Encode(this.isLocked, buffer, offset);
	
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.buildingTypeId, buffer, offset);
		offset = DataEncoder.Decode(out this.isLocked, buffer, offset);

		return offset;
	}
}

public class PlayerInfo : ISerialisable {
	/// <summary>
	/// Starts empty. Init and Deserialise each replace the whole list rather than add to it.
	/// </summary>
	public List<ItemDemandBase.SourceType> defaultSourceDemandPriorities = new List<ItemDemandBase.SourceType>();
	[JsonIgnore]
	private List<BuildingID> zzz_defaultBuildingSourceDemandPriorities = new List<BuildingID>();

	public List<BuildingID> defaultBuildingConstructionPriorities = new List<BuildingID>();
	
	public List<ItemID> defaultResourceTransportPriorities = new List<ItemID>();
	
	[JsonIgnore]
	private int zzz_scoutRadius = 25;
	[JsonIgnore]
	private int zzz_scoutStartCost = 10;
	[JsonIgnore]
	private int zzz_scoutCostIncrease = 2;
	
	[JsonIgnore]
	private List<PlayerBuildingEnergyPriorityInfo> zzz_defaultBuildingEnergyPriorities = new List<PlayerBuildingEnergyPriorityInfo>();
	[JsonIgnore]
	private int zzz_startingSpendableEnergy = 30;
	[JsonIgnore]
	private int zzz_startingMaxSpendableEnergy = 30;


	/// <summary>
	/// Built with AgeComparer, with one entry for each level from LEVEL_1 to LEVEL_5, all set to
	/// zero. Deserialise replaces the whole dictionary with the decoded one.
	/// </summary>
	[JsonIgnore]
	private Dictionary<Age, int> zzz_residenceProgressCountDict = new Dictionary<Age, int>(new AgeComparer())
	{
		{ Age.LEVEL_1, 0 },
		{ Age.LEVEL_2, 0 },
		{ Age.LEVEL_3, 0 },
		{ Age.LEVEL_4, 0 },
		{ Age.LEVEL_5, 0 }
	};
	/// <summary>
	/// Has the same five levels, each starting at 10.
	/// </summary>
	[JsonIgnore]
	private Dictionary<Age, int> zzz_maxMilitarySizeAgeDict = new Dictionary<Age, int>(new AgeComparer())
	{
		{ Age.LEVEL_1, 10 },
		{ Age.LEVEL_2, 10 },
		{ Age.LEVEL_3, 10 },
		{ Age.LEVEL_4, 10 },
		{ Age.LEVEL_5, 10 }
	};
	
	[JsonIgnore]
	private int zzz_militaryGrowthStartingCost = 10;
	/// <summary>
	/// Holds four tiers in ascending maximumCost order (20, 40, 100 and 1000) with increments of 2,
	/// 4, 6 and 10. EncodeList writes each tier's two ints in turn.
	/// </summary>
	[JsonIgnore]
	private List<PlayerMilitaryGrowthCostInfo> zzz_militaryGrowthCosts = new List<PlayerMilitaryGrowthCostInfo>()
		{
			new PlayerMilitaryGrowthCostInfo() { maximumCost = 20, increment = 2 },
			new PlayerMilitaryGrowthCostInfo() { maximumCost = 40, increment = 4 },
			new PlayerMilitaryGrowthCostInfo() { maximumCost = 100, increment = 6 },
			new PlayerMilitaryGrowthCostInfo() { maximumCost = 1000, increment = 10 }
		};
	
	/// <summary>
	/// Each of these three rates defaults to 16. Each stays at 16 when the bundle is below its gate
	/// in Deserialise: 193, 208 and 209 in turn.
	/// </summary>
	public int buildingProductionRecordsPerDay = 16;
	
	public int playerItemQuantityRecordsPerDay = 16;
	
	public int playerItemRateRecordsPerDay = 16;
	
	public float defaultNotificationLength = 30.0f;
	/// <summary>
	/// Starts with no entries. It is decoded together with defaultNotificationLength, so bundles
	/// below version 201 leave both at their initial values.
	/// </summary>
	[JsonIgnore]
	private Dictionary<Notification2.Type, float> zzz_customNotificationLengths = new Dictionary<Notification2.Type, float>()
	{
	};

	[JsonIgnore]
	private float zzz_energyCalculationMultiplier = 0.00013333333f;


    /// <summary>
    /// Replaces the three public priority lists and the private building demand list with fixed
    /// default orders. Call it before Serialise if these defaults should be written, because the
    /// field initialisers leave the lists empty. A later Deserialise overwrites the lists.
    /// </summary>
    public void Init() {
        this.defaultSourceDemandPriorities = new List<ItemDemandBase.SourceType>() {
            ItemDemandBase.SourceType.Military,
            ItemDemandBase.SourceType.Repair,
            ItemDemandBase.SourceType.Market_Contracts,
            ItemDemandBase.SourceType.Construction,
            ItemDemandBase.SourceType.Research,
            ItemDemandBase.SourceType.Production,
            ItemDemandBase.SourceType.Residents_Active_Needs,
            ItemDemandBase.SourceType.Fuel,
            ItemDemandBase.SourceType.Upgrade,
            ItemDemandBase.SourceType.Trade,
            ItemDemandBase.SourceType.Boat_Construction,
            ItemDemandBase.SourceType.Train_Construction,
            ItemDemandBase.SourceType.Road_Bridge_Construction,
            ItemDemandBase.SourceType.Expedition,
            ItemDemandBase.SourceType.Team_Storage,
            ItemDemandBase.SourceType.Storage
		};

        this.zzz_defaultBuildingSourceDemandPriorities = new List<BuildingID>() {
			BuildingID.Lumberjack_Hut,
			BuildingID.Surface_Mine,
			BuildingID.Shaft_Mine,
			BuildingID.Workshop,
			BuildingID.Fletcher,
			BuildingID.Sawmill,
		};

        this.defaultBuildingConstructionPriorities = new List<BuildingID>() {
			BuildingID.Lumberjack_Hut,
			BuildingID.Residence,
			BuildingID.Forestry,
			BuildingID.Fletcher,
			BuildingID.Well,
			BuildingID.Fishing_Hut,
			BuildingID.Sheep_Farm,
			BuildingID.Vegetable_Farm,
			BuildingID.Cider_Press,
			BuildingID.Orchard,
			BuildingID.Bakery,
			BuildingID.Flour_Mill,
			BuildingID.Wheat_Farm,
			BuildingID.Watchtower,
			BuildingID.Workshop,
			BuildingID.Surface_Mine,
			BuildingID.Storehouse_Small,
			BuildingID.Storehouse,
		};

        this.defaultResourceTransportPriorities = new List<ItemID>() {
			ItemID.LOGS,
			ItemID.ENERGY_L1,
			ItemID.ENERGY_L2,
			ItemID.ENERGY_L3,
			ItemID.STONE,
			ItemID.PLANKS,
			ItemID.WATER,
			ItemID.MEAT,
			ItemID.FISH,
			ItemID.CIDER,
			ItemID.APPLES
		};
    }

	/// <summary>
	/// Writes every field starting at offset and returns the offset just past the last byte
	/// written. Deserialise reads in exactly this order, so adding, removing or moving a line here
	/// needs the same change there. Otherwise every later field decodes from the wrong bytes.
	/// </summary>
	public int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.defaultSourceDemandPriorities, buffer, offset);
		offset = DataEncoder.Encode(this.zzz_defaultBuildingSourceDemandPriorities, buffer, offset);
		offset = DataEncoder.Encode(this.defaultBuildingConstructionPriorities, buffer, offset);
		offset = DataEncoder.Encode(this.defaultResourceTransportPriorities, buffer, offset);
		offset = DataEncoder.EncodeList(this.zzz_defaultBuildingEnergyPriorities, buffer, offset);
		offset = DataEncoder.Encode(this.zzz_startingSpendableEnergy, buffer, offset);
		offset = DataEncoder.Encode(this.zzz_startingMaxSpendableEnergy, buffer, offset);
		offset = DataEncoder.Encode(this.zzz_residenceProgressCountDict, buffer, offset);
		offset = DataEncoder.Encode(this.zzz_maxMilitarySizeAgeDict, buffer, offset);
		offset = DataEncoder.Encode(this.zzz_militaryGrowthStartingCost, buffer, offset);
		offset = DataEncoder.EncodeList(this.zzz_militaryGrowthCosts, buffer, offset);
		offset = DataEncoder.Encode(this.zzz_scoutRadius, buffer, offset);
		offset = DataEncoder.Encode(this.zzz_scoutStartCost, buffer, offset);
		offset = DataEncoder.Encode(this.zzz_scoutCostIncrease, buffer, offset);
		offset = DataEncoder.Encode(this.zzz_energyCalculationMultiplier, buffer, offset);
		offset = DataEncoder.Encode(this.buildingProductionRecordsPerDay, buffer, offset);
		offset = DataEncoder.Encode(this.playerItemQuantityRecordsPerDay, buffer, offset);
		offset = DataEncoder.Encode(this.playerItemRateRecordsPerDay, buffer, offset);
		offset = DataEncoder.Encode(this.defaultNotificationLength, buffer, offset);
		offset = DataEncoder.Encode(this.zzz_customNotificationLengths, buffer, offset);
	
		return offset;
	}

	/// <summary>
	/// Reads the fields in write order, gating each field that older bundles lack on
	/// Game.instance.currentBundleVersion. The gates are not in ascending order, so each gate must
	/// stay beside its own field. At version 205, buildingProductionRecordsPerDay is read because
	/// 205 is at least 193. The quantity and rate counts are skipped because 205 is below 208 and
	/// 209, so they keep 16. Both notification fields are read because 205 is at least 201.
	/// </summary>
	public  int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.defaultSourceDemandPriorities, buffer, offset);
		// Bundles below version 295 have no building demand list, so the field keeps what Init or
		// its initialiser gave it.
		if (Game.instance.currentBundleVersion >= 295) {
			offset = DataEncoder.Decode(out this.zzz_defaultBuildingSourceDemandPriorities, buffer, offset);
		}
		offset = DataEncoder.Decode(out this.defaultBuildingConstructionPriorities, buffer, offset);
		// Bundles below version 248 have no transport priorities, so the list keeps its current
		// contents.
		if (Game.instance.currentBundleVersion >= 248) {
			offset = DataEncoder.Decode(out this.defaultResourceTransportPriorities, buffer, offset);
		}
		offset = DataEncoder.DecodeList(out this.zzz_defaultBuildingEnergyPriorities, buffer, offset);
		offset = DataEncoder.Decode(out this.zzz_startingSpendableEnergy, buffer, offset);
		offset = DataEncoder.Decode(out this.zzz_startingMaxSpendableEnergy, buffer, offset);
		offset = DataEncoder.Decode(out this.zzz_residenceProgressCountDict, buffer, offset);
		offset = DataEncoder.Decode(out this.zzz_maxMilitarySizeAgeDict, buffer, offset);
		offset = DataEncoder.Decode(out this.zzz_militaryGrowthStartingCost, buffer, offset);
		offset = DataEncoder.DecodeList(out this.zzz_militaryGrowthCosts, buffer, offset);
		offset = DataEncoder.Decode(out this.zzz_scoutRadius, buffer, offset);
		offset = DataEncoder.Decode(out this.zzz_scoutStartCost, buffer, offset);
		offset = DataEncoder.Decode(out this.zzz_scoutCostIncrease, buffer, offset);
		offset = DataEncoder.Decode(out this.zzz_energyCalculationMultiplier, buffer, offset);

		if (Game.instance.currentBundleVersion >= 193) {
			offset = DataEncoder.Decode(out this.buildingProductionRecordsPerDay, buffer, offset);
		}

		if (Game.instance.currentBundleVersion >= 208) {
			offset = DataEncoder.Decode(out this.playerItemQuantityRecordsPerDay, buffer, offset);
		}

		if (Game.instance.currentBundleVersion >= 209) {
			offset = DataEncoder.Decode(out this.playerItemRateRecordsPerDay, buffer, offset);
		}

		if (Game.instance.currentBundleVersion >= 201) {
			offset = DataEncoder.Decode(out this.defaultNotificationLength, buffer, offset);

			offset = DataEncoder.Decode(out this.zzz_customNotificationLengths, buffer, offset);
		}
		
		return offset;
	}
}
