/*
 * The hop a transport boat makes from one port of its round to the next. Items for it wait in the first
 * port, are loaded when the boat is docked there and unloaded at the second port. What may
 * be loaded follows the boat's stop rules at the first port.
 */
public class SeaConnection : TransportConnection
{
    /// <summary>
    /// Fixed cost for loading and unloading, on top of the distance.
    /// </summary>
    public const int HANDLING_COST = 600;
    /// <summary>
    /// Added once per tile of distance between the two ports. See GetCost below for a worked case.
    /// </summary>
    public const int COST_PER_TILE = 30;

    public TransportBoat boat;
    public Building startPort;
    public Building endPort;
    public VehicleStop startStop;

    /// <summary>
    /// Uids read by Deserialise and held only until OnPostDeserialise turns them back into live
    /// references. The value -1 stands for no reference.
    /// </summary>
    int ppBoatUId = -1;
    int ppStartStationUId = -1;
    int ppEndStationUId = -1;
    int ppStartStopUId = -1;

    /// <summary>
    /// The type id is fixed at 5 for this class, and the setter ignores any value given to it.
    /// </summary>
    public override byte byteTypeId { get { return 5; } set { } }

    public SeaConnection()
    {
        type = Type.SEA;
    }

    public void OnCreation(TransportBoat boat, VehicleStop startStop, Building endPort)
    {
        OnCreation();
        this.boat = boat;
        this.startStop = startStop;
        // The start port is taken from the stop's building, so startStop must be non-null here.
        startPort = startStop.building;
        this.endPort = endPort;
    }

    public override void OnPostDeserialise(bool shouldReport = false)
    {
        base.OnPostDeserialise(shouldReport);
        // Resolved after loading, once the entities can be looked up by uid. The stop is searched
        // on the boat, so it stays null when the boat is not found.
        boat = Game.instance.GetEntityByUId<TransportBoat>(ppBoatUId);
        startPort = Game.instance.GetEntityByUId<Building>(ppStartStationUId);
        endPort = Game.instance.GetEntityByUId<Building>(ppEndStationUId);
        startStop = boat != null ? boat.FindVehicleStopByUId(ppStartStopUId) : null;
    }

    public override Building GetStartBuilding() { return startPort; }
    public override Building GetEndBuilding() { return endPort; }
    public override FloorIntVector2 GetStartCoord() { return startPort.occupierData.mainBaseLayer.coord; }
    public override FloorIntVector2 GetEndCoord() { return endPort.occupierData.mainBaseLayer.coord; }

    public override bool DoesAcceptAtStart(ItemID itemTypeId, TransportRuleDirection ruleDirection)
    {
        // With no stop, every item is accepted. The rule direction is not used.
        return startStop == null || startStop.DoesAcceptItemAtAll(itemTypeId);
    }

    public override bool IsBannedExceptForStorageAtStart(ItemID itemTypeId, TransportRuleDirection ruleDirection)
    {
        // With no stop, no item is banned.
        return startStop != null && startStop.IsBannedExceptForStorage(itemTypeId);
    }

    public override bool IsBannedExceptForStorage(ItemID itemTypeId, TransportRuleDirection ruleDirection)
    {
        // Bans are checked only at the start port, where items are loaded.
        return IsBannedExceptForStorageAtStart(itemTypeId, ruleDirection);
    }

    public override int GetCost(ItemID itemTypeId)
    {
        // For example, a distance of 10 gives 600 + 10 * 30 = 900, whatever the item type.
        return HANDLING_COST + FloorIntVector2.VeryCheapDistance(GetStartCoord(), GetEndCoord()) * COST_PER_TILE;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("[SEA CON][{0}] {1}: {2}->{3}", uid, boat, startPort, endPort);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Missing references are written as -1. The four uids go first, before the base data, in
        // the same order Deserialise reads them back.
        offset = DataEncoder.Encode(boat != null ? boat.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(startPort != null ? startPort.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(endPort != null ? endPort.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(startStop != null ? startStop.uid : -1, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppBoatUId, buffer, offset);
        offset = DataEncoder.Decode(out ppStartStationUId, buffer, offset);
        offset = DataEncoder.Decode(out ppEndStationUId, buffer, offset);
        offset = DataEncoder.Decode(out ppStartStopUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
