/*
 * Describes one building type: its per-age component data, placement and construction-site layout,
 * limits and requirements, and its binary encoding. Lookups go through GetAgeCompInfos, which
 * falls back to the default(Age) entry, and the two GetAgeCompInfo overloads search that list by
 * component type id or by C# type. Serialise always writes the newest layout. Deserialise first
 * skips building-specific fields that older bundles stored ahead of the common data, then reads
 * the common fields, gating the later ones on the current bundle version.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;


public class BuildingInfo : EntityInfo
{
    /// <summary>
    /// Keyed by Age using AgeComparer.instance; each value is the list of component infos that
    /// apply in that age.
    /// </summary>
    public Dictionary<Age, List<EntityDataComponentInfo>> ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>(AgeComparer.instance);
    [JsonProperty(Order = 2)] public Building.Category category = Building.Category.None;
    public List<BuildingBaseOffset> baseOffsets = new List<BuildingBaseOffset>();
    public bool doesHeightRequireModulus2;
    public List<FloorIntVector2Direction> customEntranceDirections = new List<FloorIntVector2Direction>();
    /// <summary>
    /// The zzz_ fields are hidden from JSON but are still written and read in the binary format, so
    /// they keep their place in the buffer.
    /// </summary>
    [JsonIgnore] public int zzz_maxFlags;
    [JsonIgnore] public int zzz_unlockEnergyCost;
    /// <summary>
    /// Starts at -1; Deserialise always replaces it with the stored value.
    /// </summary>
    public int maxAmount = -1;
    public List<UnitPositionInfo> unitPositions = new List<UnitPositionInfo>();
    public List<Requirement> requirements = new List<Requirement>();
    public bool isAvailable = true;
    public FloorIntVector2SubLocation constructionSiteIdleLoc;
    public List<FloorIntVector2SubLocation> constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>();
    public bool zzz_doesRequireLandOwnership = true;
    public TerritoryOwnershipRequirementType territoryOwnershipRequirementType;
    /// <summary>
    /// Order -100 puts the type id ahead of the other JSON properties.
    /// </summary>
    [JsonProperty(Order = -100)] public BuildingID typeId;
    /// <summary>
    /// Exposes typeId as a byte for the base class by casting in each direction; the enum cast does
    /// not check that the byte is a defined BuildingID.
    /// </summary>
    [JsonIgnore] public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (BuildingID)value; } }

    /// <summary>
    /// The defaults of 3 and 5 remain only when a bundle older than version 241 is read.
    /// </summary>
    [JsonIgnore] public float zzz_destructionTime1 = 3;
    [JsonIgnore] public float zzz_destructionTime2 = 5;
    


    /// <summary>
    /// Scans the age's component list from the end, so when two entries share typeId the later one
    /// is returned. An entry with the matching typeId that is not a T makes the cast throw
    /// InvalidCastException. Returns null when there is no list or no match.
    /// </summary>
    public T GetAgeCompInfo<T>(Age age, EntityDataComponent.TypeID typeId) where T : EntityDataComponentInfo
    {
        List<EntityDataComponentInfo> info = GetAgeCompInfos(age);
        if (info == null)
            return null;

        int index = info.Count;

        while (index-- > 0)
        {
            if (info[index].typeId == typeId)
                return (T) info[index];
        }

        return null;
    }
    
    /// <summary>
    /// Matches by runtime type instead of typeId, so a subclass of T also matches; as above, the
    /// last matching entry in the list wins.
    /// </summary>
    public T GetAgeCompInfo<T>(Age age) where T : EntityDataComponentInfo
    {
        List<EntityDataComponentInfo> info = GetAgeCompInfos(age);
        if (info == null)
            return null;

        int index = info.Count;

        while (index-- > 0)
        {
            if (info[index] is T)
                return (T) info[index];
        }

        return null;
    }


    /// <summary>
    /// The age's components; a definition keyed only by default(Age) gives that set to every age.
    /// </summary>
    public List<EntityDataComponentInfo> GetAgeCompInfos(Age age)
    {
        // Example: with keys for default(Age) and one other age, asking for that other age returns
        // its own list, while asking for any remaining age returns the default list. With neither
        // key present the result is null.
        List<EntityDataComponentInfo> info;
        if (ageComponentsDict.TryGetValue(age, out info) || ageComponentsDict.TryGetValue(default(Age), out info))
            return info;
        return null;
    }

    public bool HasAge(Age age)
    {
        // Checks only the exact key, so an age that GetAgeCompInfos serves through the
        // default(Age) fallback still returns false here.
        return ageComponentsDict.ContainsKey(age);
    }

    public override string ToString()
    {
        return ReusableData.FormatString("[{0}]: {1}", GetType(), typeId);
    }


    public override int Serialise(byte[] buffer, int offset)
    {
        // Writes no legacy per-building prefix and writes every version-gated field. This output
        // therefore reads back correctly only while the current bundle version is 1372 or later,
        // where Deserialise skips no prefix and passes every gate.
        offset = DataEncoder.Encode(ageComponentsDict, buffer, offset);
        offset = DataEncoder.Encode(category, buffer, offset);
        offset = DataEncoder.EncodeList(baseOffsets, buffer, offset);
        offset = DataEncoder.Encode(doesHeightRequireModulus2, buffer, offset);
        offset = DataEncoder.EncodeList(customEntranceDirections, buffer, offset);
        offset = DataEncoder.Encode(zzz_maxFlags, buffer, offset);
        offset = DataEncoder.Encode(maxAmount, buffer, offset);
        offset = DataEncoder.EncodeList(unitPositions, buffer, offset);
        offset = DataEncoder.EncodeList(requirements, buffer, offset);
        offset = DataEncoder.Encode(isAvailable, buffer, offset);
        offset = DataEncoder.Encode(zzz_unlockEnergyCost, buffer, offset);
        offset = DataEncoder.Encode(zzz_destructionTime1, buffer, offset);
        offset = DataEncoder.Encode(zzz_destructionTime2, buffer, offset);
        offset = DataEncoder.EncodeObj(constructionSiteIdleLoc, buffer, offset);
        offset = DataEncoder.EncodeList(constructionSiteWorkerSubLocs, buffer, offset);
        offset = DataEncoder.Encode(zzz_doesRequireLandOwnership, buffer, offset);
        offset = DataEncoder.Encode(territoryOwnershipRequirementType, buffer, offset);

        return base.Serialise(buffer, offset);
    }


    public override int Deserialise(byte[] buffer, int offset)
    {
        // typeId must already be set before this runs, because it picks which legacy prefix to
        // skip. Each branch reads old building-specific values that come before the common data
        // and discards them, only to advance offset.
        if (typeId == BuildingID.Forestry && Game.instance.currentBundleVersion < 1068)
        {
            offset = DataEncoder.Decode(out List<FloraID> zzz_decodedResourceTypeIds, buffer, offset);
            offset = DataEncoder.Decode(out int _, buffer, offset);
            offset = DataEncoder.Decode(out int _, buffer, offset);
        }
        else if (typeId == BuildingID.Lumberjack_Hut && Game.instance.currentBundleVersion < 1068)
        {
            offset = DataEncoder.Decode(out int _, buffer, offset);
        }
        else if (typeId == BuildingID.Orchard && Game.instance.currentBundleVersion < 1068)
        {
            offset = DataEncoder.Decode(out float _, buffer, offset);
        }
        else if (typeId == BuildingID.Surface_Mine && Game.instance.currentBundleVersion < 1068)
        {
            offset = DataEncoder.DecodeList(out List<ResourceCollectorProductionAbility> _, buffer, offset);
        }
        else if (typeId == BuildingID.Shaft_Mine && Game.instance.currentBundleVersion < 1053)
        {
            offset = DataEncoder.Decode(out FloorIntVector2 _, buffer, offset);
            offset = DataEncoder.DecodeList(out List<FloorIntVector2> _, buffer, offset);
        }
        else if (typeId == BuildingID.Small_Train_Station && Game.instance.currentBundleVersion < 1068)
        {
            // Example: at version 700 this branch skips an int and a FloorIntVector2, at 1060 it
            // skips only the int, and below 364 it skips nothing.
            if (Game.instance.currentBundleVersion >= 364)
            {
                offset = DataEncoder.Decode(out int _, buffer, offset);
            }
            if (Game.instance.currentBundleVersion >= 632 && Game.instance.currentBundleVersion < 1050)
            {
                offset = DataEncoder.Decode(out FloorIntVector2 _, buffer, offset);
            }
        }
        else if (typeId == BuildingID.Well && Game.instance.currentBundleVersion < 1068)
        {
            offset = DataEncoder.DecodeObj(out FloorIntVector2 _, buffer, offset);
        }
        else if (typeId == BuildingID.Wheat_Farm && Game.instance.currentBundleVersion < 1068)
        {
            offset = DataEncoder.Decode(out float _, buffer, offset);
        }
        else if (typeId == BuildingID.Town_Hall && Game.instance.currentBundleVersion < 1068)
        {
            offset = DataEncoder.Decode(out int _, buffer, offset);
            offset = DataEncoder.Decode(out int _, buffer, offset);
            offset = DataEncoder.DecodeList(out List<ItemStack> _, buffer, offset);
            offset = DataEncoder.Decode(out int _, buffer, offset);
        }
        else if (typeId == BuildingID.Residence && Game.instance.currentBundleVersion < 1068)
        {
            offset = DataEncoder.Decode(out bool _, buffer, offset);
            offset = DataEncoder.Decode(out Dictionary<Age, int> _, buffer, offset);
        }
        else if (typeId == BuildingID.Boat_Yard && Game.instance.currentBundleVersion < 1053)
        {
            //// Was moved into other comps.
            offset = DataEncoder.DecodeList(out List<BoatYardDockDataInfo> _, buffer, offset);
            offset = DataEncoder.Decode(out List<BoatID> _, buffer, offset); // supportedBoatTypes
        }
        else if (typeId == BuildingID.Fishing_Hut && Game.instance.currentBundleVersion < 1070)
        {
            offset = DataEncoder.Decode(out FloorIntVector2 _, buffer, offset);
            offset = DataEncoder.Decode(out int _, buffer, offset);
        }
        else if (typeId == BuildingID.Harbour || typeId == BuildingID.Harbour_Large)
        {
            if (Game.instance.currentBundleVersion < 1070)
            {
                // Example: at version 600 the prefix is an int, an ItemStack list, a
                // FloorIntVector2, a BoatID set and another int; the second FloorIntVector2 needs
                // version 936 or later.
                if (Game.instance.currentBundleVersion >= 322)
                {
                    offset = DataEncoder.Decode(out int _, buffer, offset);
                }

                offset = DataEncoder.DecodeList(out List<ItemStack> _, buffer, offset);

                if (Game.instance.currentBundleVersion >= 538)
                {
                    offset = DataEncoder.Decode(out FloorIntVector2 _, buffer, offset);
                }

                if (Game.instance.currentBundleVersion >= 548)
                {
                    offset = DataEncoder.Decode(out HashSet<BoatID> _, buffer, offset);
                }

                if (Game.instance.currentBundleVersion >= 555)
                {
                    offset = DataEncoder.Decode(out int _, buffer, offset);
                }

                if (Game.instance.currentBundleVersion >= 936)
                {
                    offset = DataEncoder.Decode(out FloorIntVector2 _, buffer, offset);
                }
            }
        }

        // Logs the type id of every building decoded.
        Debug.LogFormat("typeId: {0}", typeId);
        // The common fields are read in the order Serialise writes them, so any change must be
        // made on both sides.
        offset = DataEncoder.Decode(out ageComponentsDict, buffer, offset);
        offset = DataEncoder.Decode(out category, buffer, offset);
        offset = DataEncoder.DecodeList(out baseOffsets, buffer, offset);
        offset = DataEncoder.Decode(out doesHeightRequireModulus2, buffer, offset);
        offset = DataEncoder.DecodeList(out customEntranceDirections, buffer, offset);
        offset = DataEncoder.Decode(out zzz_maxFlags, buffer, offset);
        offset = DataEncoder.Decode(out maxAmount, buffer, offset);
        offset = DataEncoder.DecodeList(out unitPositions, buffer, offset);
        offset = DataEncoder.DecodeList(out requirements, buffer, offset);
        offset = DataEncoder.Decode(out isAvailable, buffer, offset);

        // Each gate below marks the version at which a field appears. For older bundles the field
        // keeps the value it held before this call, such as the initialisers here.
        if (Game.instance.currentBundleVersion >= 152)
        {
            offset = DataEncoder.Decode(out zzz_unlockEnergyCost, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 241)
        {
            offset = DataEncoder.Decode(out zzz_destructionTime1, buffer, offset);
        }

        // Uses the same threshold as the check above, so both destruction times are either read or
        // both keep their defaults.
        if (Game.instance.currentBundleVersion >= 241)
        {
            offset = DataEncoder.Decode(out zzz_destructionTime2, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 267)
        {
            offset = DataEncoder.DecodeObj(out constructionSiteIdleLoc, buffer, offset);
            offset = DataEncoder.DecodeList(out constructionSiteWorkerSubLocs, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 1012)
        {
            offset = DataEncoder.Decode(out zzz_doesRequireLandOwnership, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 1372)
        {
            offset = DataEncoder.Decode(out territoryOwnershipRequirementType, buffer, offset);
        }

        // The base class data is read last, matching Serialise, which writes it after the building
        // fields.
        return base.Deserialise(buffer, offset);
    }
}
