/*
 * Holds game-wide tuning numbers, each given a default in the constructor, and moves them to and
 * from a byte buffer in one fixed field order. Serialise writes every field unconditionally.
 * Deserialise reads the same sequence but skips any group of fields whose bundle version threshold
 * is above Game.instance.currentBundleVersion, and skipped fields keep their constructor defaults.
 * Both methods pass a running offset through DataEncoder calls and return the position just past
 * the last value, so the two sequences must stay in step. Fields marked JsonIgnore are left out of
 * JSON output but are still part of the binary form.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

public class GlobalInfo : ISerialisable {
    /// <summary>
    /// The constructor sets 1000 here and its comment calls that one second, so this interval is in
    /// milliseconds, while the float frequencies below are in seconds.
    /// </summary>
    [JsonIgnore]
    public int syncCheckInterval;

    [JsonIgnore]
    public float zzz_itemDemandRecheckFrequency;

    [JsonIgnore]
    public float unitDemandRecheckFrequency;

    [JsonIgnore]
    public float zzz_playersEnergyCheckFrequency;

    [JsonIgnore]
    public float zzz_playersUnitCapacityCheckFrequency;

    [JsonIgnore]
    public int minFixedRoadLength;

    [JsonIgnore]
    public int maxFixedRoadLength;

    public int maxPathToFlagLength;
    
    [JsonIgnore]
    public float minUnitDestructionTime;

    [JsonIgnore]
    public float maxUnitDestructionTime;

    [JsonIgnore]
    public float minBuildingDestructionTime;

    [JsonIgnore]
    public float maxBuildingDestructionTime;

    [JsonIgnore]
    public float buildingDestructionAgeMultiplier;

    public float treeStumpLifetime;

    /// <summary>
    /// Defaults to all five Age levels, LEVEL_1 through LEVEL_5, in order.
    /// </summary>
    [JsonIgnore]
    public List<Age> gameAges;

    public int maxUnsupportedBridgeLength;
    public int maxBridgeSupportHeight;
    public int roadPathHeightLeewayNeeded;
    public int trackHeightLeewayNeeded;

    public float aiHardModeBaseBoost;

    /// <summary>
    /// Pairs an item type with a projectile type. It is built with ItemIDComparer, which compares
    /// keys by their integer value, and by default maps ARROWS to ARROW and CANNONBALLS to
    /// CANNONBALL.
    /// </summary>
    public Dictionary<ItemID, ProjectileID> resourceProjectileConversionDict;

    public float militaryBuildingMinimumDistanceFixedAmount;

    public int minTunnelHeight;
    public int maxTunnelLength;

    public float collapsingMilitaryBuildingRepairMultiplier;


    //////

    public int Serialise(byte[] buffer, int offset) {
        // Each Encode writes one value at offset and returns the next free position, which feeds
        // the following call; the order of these calls is the wire format and must match
        // Deserialise exactly.
        offset = DataEncoder.Encode(syncCheckInterval, buffer, offset);
        offset = DataEncoder.Encode(zzz_itemDemandRecheckFrequency, buffer, offset);
        offset = DataEncoder.Encode(unitDemandRecheckFrequency, buffer, offset);
        offset = DataEncoder.Encode(zzz_playersEnergyCheckFrequency, buffer, offset);
        offset = DataEncoder.Encode(zzz_playersUnitCapacityCheckFrequency, buffer, offset);

        offset = DataEncoder.Encode(minFixedRoadLength, buffer, offset);
        offset = DataEncoder.Encode(maxFixedRoadLength, buffer, offset);

        // gameAges sits between the fixed road lengths and maxPathToFlagLength rather than in
        // declaration order, because Deserialise reads it at that point.
        offset = DataEncoder.Encode(gameAges, buffer, offset);

        offset = DataEncoder.Encode(maxPathToFlagLength, buffer, offset);

        offset = DataEncoder.Encode(minUnitDestructionTime, buffer, offset);
        offset = DataEncoder.Encode(maxUnitDestructionTime, buffer, offset);
        offset = DataEncoder.Encode(minBuildingDestructionTime, buffer, offset);
        offset = DataEncoder.Encode(maxBuildingDestructionTime, buffer, offset);
        offset = DataEncoder.Encode(buildingDestructionAgeMultiplier, buffer, offset);

        offset = DataEncoder.Encode(treeStumpLifetime, buffer, offset);

        offset = DataEncoder.Encode(maxUnsupportedBridgeLength, buffer, offset);
        offset = DataEncoder.Encode(maxBridgeSupportHeight, buffer, offset);

        offset = DataEncoder.Encode(roadPathHeightLeewayNeeded, buffer, offset);
        offset = DataEncoder.Encode(trackHeightLeewayNeeded, buffer, offset);

        offset = DataEncoder.Encode(aiHardModeBaseBoost, buffer, offset);

        offset = DataEncoder.Encode(resourceProjectileConversionDict, buffer, offset);

        offset = DataEncoder.Encode(militaryBuildingMinimumDistanceFixedAmount, buffer, offset);

        offset = DataEncoder.Encode(minTunnelHeight, buffer, offset);
        offset = DataEncoder.Encode(maxTunnelLength, buffer, offset);

        offset = DataEncoder.Encode(collapsingMilitaryBuildingRepairMultiplier, buffer, offset);

        return offset;
    }

    /// <summary>
    /// Only the first five reads are unconditional; each later group is read only once the bundle
    /// version reaches its threshold, and a skipped field consumes no bytes. For example, at bundle
    /// version 200 the road lengths (130), gameAges (152) and maxPathToFlagLength (161) are read,
    /// while everything from the destruction times (273) onward is skipped and keeps its
    /// constructor value.
    /// </summary>
    public int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out syncCheckInterval, buffer, offset);
        offset = DataEncoder.Decode(out zzz_itemDemandRecheckFrequency, buffer, offset);
        offset = DataEncoder.Decode(out unitDemandRecheckFrequency, buffer, offset);
        offset = DataEncoder.Decode(out zzz_playersEnergyCheckFrequency, buffer, offset);
        offset = DataEncoder.Decode(out zzz_playersUnitCapacityCheckFrequency, buffer, offset);

        // The thresholds only increase down this method, so any bundle version reads a leading
        // part of the full sequence Serialise writes.
        if (Game.instance.currentBundleVersion >= 130) {
            offset = DataEncoder.Decode(out minFixedRoadLength, buffer, offset);
            offset = DataEncoder.Decode(out maxFixedRoadLength, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 152) {
            offset = DataEncoder.Decode(out gameAges, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 161) {
            offset = DataEncoder.Decode(out maxPathToFlagLength, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 273) {
            offset = DataEncoder.Decode(out minUnitDestructionTime, buffer, offset);
            offset = DataEncoder.Decode(out maxUnitDestructionTime, buffer, offset);
            offset = DataEncoder.Decode(out minBuildingDestructionTime, buffer, offset);
            offset = DataEncoder.Decode(out maxBuildingDestructionTime, buffer, offset);
            offset = DataEncoder.Decode(out buildingDestructionAgeMultiplier, buffer, offset);
        }
        
        if (Game.instance.currentBundleVersion >= 281) {
            offset = DataEncoder.Decode(out treeStumpLifetime, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 517) {
            offset = DataEncoder.Decode(out maxUnsupportedBridgeLength, buffer, offset);
            offset = DataEncoder.Decode(out maxBridgeSupportHeight, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 520) {
            offset = DataEncoder.Decode(out roadPathHeightLeewayNeeded, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 526) {
            offset = DataEncoder.Decode(out trackHeightLeewayNeeded, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 757) {
            offset = DataEncoder.Decode(out aiHardModeBaseBoost, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 1043) {
            offset = DataEncoder.Decode(out resourceProjectileConversionDict, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 1059) {
            offset = DataEncoder.Decode(out militaryBuildingMinimumDistanceFixedAmount, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 1382) {
            offset = DataEncoder.Decode(out minTunnelHeight, buffer, offset);
            offset = DataEncoder.Decode(out maxTunnelLength, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 1394) {
            offset = DataEncoder.Decode(out collapsingMilitaryBuildingRepairMultiplier, buffer, offset);
        }

        return offset;
    }

    //////

    public GlobalInfo() {
        // These values remain in effect for every field that Deserialise skips on an older bundle.
        this.syncCheckInterval = 1000; // 1 sec

        this.zzz_itemDemandRecheckFrequency = 2f; // 2 secs

        this.unitDemandRecheckFrequency = 2f; // 2 secs

        this.zzz_playersEnergyCheckFrequency = 1f; // 1 sec

        this.zzz_playersUnitCapacityCheckFrequency = 1f; // 1 sec

        this.minFixedRoadLength = 5;
        this.maxFixedRoadLength = 5;

        this.maxPathToFlagLength = 20;

        this.minUnitDestructionTime = 3f; // 3 sec
        this.maxUnitDestructionTime = 5f; // 5 sec
        this.minBuildingDestructionTime = 45f; // 45 sec
        this.maxBuildingDestructionTime = 60f; // 60 sec
        this.buildingDestructionAgeMultiplier = 1f;

        this.treeStumpLifetime = 480f; // 8 mins

        this.gameAges = new List<Age>() { Age.LEVEL_1, Age.LEVEL_2, Age.LEVEL_3, Age.LEVEL_4, Age.LEVEL_5 };

        this.maxUnsupportedBridgeLength = 8;
        this.maxBridgeSupportHeight = 40;

        this.roadPathHeightLeewayNeeded = 8;
        this.trackHeightLeewayNeeded = 12;

        this.aiHardModeBaseBoost = 0.25f;

        this.resourceProjectileConversionDict = new Dictionary<ItemID, ProjectileID>(ItemIDComparer.instance) {
            { ItemID.ARROWS, ProjectileID.ARROW },
            { ItemID.CANNONBALLS, ProjectileID.CANNONBALL },
        };

        this.militaryBuildingMinimumDistanceFixedAmount = 8;

        this.minTunnelHeight = 20;
        this.maxTunnelLength = 50;

        this.collapsingMilitaryBuildingRepairMultiplier = 2f;
    }
}
