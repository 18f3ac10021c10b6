/*
 * One stop on a train's or transport boat's round (a station or a port), with the transport
 * rules that decide which items are loaded there: blacklisted types are not loaded (or only when
 * headed for storage), and once any whitelist rule exists only whitelisted types are loaded.
 */
using System.Collections.Generic;

public class VehicleStop : ISerialisable
{
    public int uid;
    public Building building;
    public Dictionary<ItemID, TransportRuleType> transportRules = new Dictionary<ItemID, TransportRuleType>();

    int ppBuildingUId = -1;

    public void OnCreation(int uid, Building building)
    {
        this.uid = uid;
        this.building = building;
    }

    /// <summary>
    /// Makes the buildings a vehicle's round, in order: a building whose stop is already in the
    /// round keeps it (uid and rules); the others get new stops numbered from nextUId.
    /// </summary>
    public static void SetRound(List<VehicleStop> vehicleStops, List<Building> buildings, ref int nextUId)
    {
        List<VehicleStop> old = new List<VehicleStop>(vehicleStops);
        vehicleStops.Clear();
        foreach (Building building in buildings)
        {
            VehicleStop vehicleStop = old.Find(stop => stop.building == building);
            if (vehicleStop != null)
                old.Remove(vehicleStop);
            else
            {
                vehicleStop = new VehicleStop();
                vehicleStop.OnCreation(nextUId++, building);
            }
            vehicleStops.Add(vehicleStop);
        }
    }

    public void OnPostDeserialise()
    {
        building = Game.instance.GetEntityByUId<Building>(ppBuildingUId);
    }

    public void AddTransportRule(ItemID itemTypeId, TransportRuleType transportRuleType)
    {
        transportRules[itemTypeId] = transportRuleType;
    }

    public void RemoveTransportRule(ItemID itemTypeId, TransportRuleType transportRuleType)
    {
        TransportRuleType current;
        if (transportRules.TryGetValue(itemTypeId, out current) && current == transportRuleType)
            transportRules.Remove(itemTypeId);
    }

    public bool HasRuleFor(ItemID itemTypeId)
    {
        return transportRules.ContainsKey(itemTypeId);
    }

    bool HasWhitelist()
    {
        foreach (TransportRuleType ruleType in transportRules.Values)
        {
            if (ruleType == TransportRuleType.WHITELIST_FULL || ruleType == TransportRuleType.WHITELIST_ONLY_STORAGE)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Whether items of the type may be loaded here (for some destination).
    /// </summary>
    public bool DoesAcceptItemAtAll(ItemID itemTypeId)
    {
        TransportRuleType ruleType;
        bool hasRule = transportRules.TryGetValue(itemTypeId, out ruleType);
        if (hasRule && ruleType == TransportRuleType.BLACKLIST_FULL)
            return false;
        return !HasWhitelist() || (hasRule && (ruleType == TransportRuleType.WHITELIST_FULL || ruleType == TransportRuleType.WHITELIST_ONLY_STORAGE));
    }

    /// <summary>
    /// Whether items of the type may be loaded here only when they are headed for storage.
    /// </summary>
    public bool IsBannedExceptForStorage(ItemID itemTypeId)
    {
        TransportRuleType ruleType;
        return transportRules.TryGetValue(itemTypeId, out ruleType) && (ruleType == TransportRuleType.BLACKLIST_EXCEPTSTORAGE || ruleType == TransportRuleType.WHITELIST_ONLY_STORAGE);
    }

    public override string ToString()
    {
        return ReusableData.FormatString("VehicleStop[{0}] {1}", uid, building);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(uid, buffer, offset);
        offset = DataEncoder.Encode(building != null ? building.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(transportRules, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out uid, buffer, offset);
        offset = DataEncoder.Decode(out ppBuildingUId, buffer, offset);
        offset = DataEncoder.Decode(out transportRules, buffer, offset);
        return offset;
    }
}
