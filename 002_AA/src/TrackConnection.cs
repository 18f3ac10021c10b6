/*
 * The hop a train makes from one station of its round to the next. Items for it wait in the first
 * station, are loaded when the train is docked there and unloaded at the second station. What may
 * be loaded follows the train's stop rules at the first station.
 */
public class TrackConnection : TransportConnection
{
    /// <summary>
    /// Fixed cost for loading and unloading, on top of the distance.
    /// </summary>
    public const int HANDLING_COST = 600;
    /// <summary>
    /// GetCost multiplies this by the distance between the two stations' main cells. For stations
    /// 10 tiles apart by that measure, the cost is 600 + 10 × 20 = 800.
    /// </summary>
    public const int COST_PER_TILE = 20;

    public Train train;
    public Building startStation;
    public Building endStation;
    public VehicleStop startStop;

    /// <summary>
    /// These hold the uids read by Deserialise, with -1 for none. OnPostDeserialise turns them into
    /// references once the entities exist.
    /// </summary>
    int ppTrainUId = -1;
    int ppStartStationUId = -1;
    int ppEndStationUId = -1;
    int ppStartStopUId = -1;

    /// <summary>
    /// The type byte is constant, and assigning to it does nothing.
    /// </summary>
    public override byte byteTypeId { get { return 4; } set { } }

    public TrackConnection()
    {
        type = Type.TRACK;
    }

    public void OnCreation(Train train, VehicleStop startStop, Building endStation)
    {
        // The base creation runs before the fields are set. startStop must not be null, because
        // the start station is taken from its building.
        OnCreation();
        this.train = train;
        this.startStop = startStop;
        startStation = startStop.building;
        this.endStation = endStation;
    }

    public override void OnPostDeserialise(bool shouldReport = false)
    {
        base.OnPostDeserialise(shouldReport);
        train = Game.instance.GetEntityByUId<Train>(ppTrainUId);
        startStation = Game.instance.GetEntityByUId<Building>(ppStartStationUId);
        endStation = Game.instance.GetEntityByUId<Building>(ppEndStationUId);
        // The stop is looked up through the train, so it stays null when the train is not found.
        startStop = train != null ? train.FindVehicleStopByUId(ppStartStopUId) : null;
    }

    public override Building GetStartBuilding() { return startStation; }
    public override Building GetEndBuilding() { return endStation; }
    /// <summary>
    /// Both coordinates read the stations' main layers, so GetCost needs both stations set.
    /// </summary>
    public override FloorIntVector2 GetStartCoord() { return startStation.occupierData.mainBaseLayer.coord; }
    public override FloorIntVector2 GetEndCoord() { return endStation.occupierData.mainBaseLayer.coord; }

    public override bool DoesAcceptAtStart(ItemID itemTypeId, TransportRuleDirection ruleDirection)
    {
        // A missing stop accepts every item; otherwise the stop's rules decide.
        return startStop == null || startStop.DoesAcceptItemAtAll(itemTypeId);
    }

    public override bool IsBannedExceptForStorageAtStart(ItemID itemTypeId, TransportRuleDirection ruleDirection)
    {
        // Without a stop nothing is banned.
        return startStop != null && startStop.IsBannedExceptForStorage(itemTypeId);
    }

    public override bool IsBannedExceptForStorage(ItemID itemTypeId, TransportRuleDirection ruleDirection)
    {
        // Only the start stop's rules apply to the connection, so the general ban check is the
        // start check.
        return IsBannedExceptForStorageAtStart(itemTypeId, ruleDirection);
    }

    public override int GetCost(ItemID itemTypeId)
    {
        return HANDLING_COST + FloorIntVector2.VeryCheapDistance(GetStartCoord(), GetEndCoord()) * COST_PER_TILE;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("[TRACK CON][{0}] {1}: {2}->{3}", uid, train, startStation, endStation);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Each reference is written as its uid, or -1 when null. Deserialise reads the four back
        // in this same order before the base data.
        offset = DataEncoder.Encode(train != null ? train.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(startStation != null ? startStation.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(endStation != null ? endStation.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(startStop != null ? startStop.uid : -1, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppTrainUId, buffer, offset);
        offset = DataEncoder.Decode(out ppStartStationUId, buffer, offset);
        offset = DataEncoder.Decode(out ppEndStationUId, buffer, offset);
        offset = DataEncoder.Decode(out ppStartStopUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
