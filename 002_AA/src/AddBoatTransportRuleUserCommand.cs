/// <summary>
/// Queues a request to add an item transport rule at one stop on a transport boat's route and
/// carries it out later. The constructor stores the uids of the boat and the stop, along with the
/// item and rule type. Serialise and Deserialise move these four values in one fixed order ahead of
/// the base data. Process resolves the boat first and then finds the stop through that boat.
/// </summary>
public class AddBoatTransportRuleUserCommand : UserCommand
{
    /// <summary>
    /// -1 is also what the constructor stores when no boat or stop is given.
    /// </summary>
    int boatUId = -1;
    int vehicleStopUId = -1;
    ItemID itemTypeId;
    TransportRuleType transportRuleType;

    /// <summary>
    /// The id is fixed for this class and the setter discards any value.
    /// </summary>
    public override byte byteTypeId { get => (byte)UserCommandID.Add_Boat_Transport_Rule; set { } }

    public AddBoatTransportRuleUserCommand()
    {
    }

    public AddBoatTransportRuleUserCommand(Boat boat, VehicleStop vehicleStop, ItemID itemTypeId, TransportRuleType transportRuleType)
    {
        // A null boat or stop is recorded as -1 instead of throwing.
        this.boatUId = boat != null ? boat.uid : -1;
        this.vehicleStopUId = vehicleStop != null ? vehicleStop.uid : -1;
        this.itemTypeId = itemTypeId;
        this.transportRuleType = transportRuleType;
    }

    public override bool Process()
    {
        var transportBoat = Game.instance.GetEntityByUId<TransportBoat>(boatUId);
        // The stop is searched for only among this boat's stops, and the null-conditional skips
        // the search when the boat was not found.
        var vehicleStop = transportBoat?.FindVehicleStopByUId(vehicleStopUId);
        if (transportBoat == null)
            return false;
        if (vehicleStop == null)
            return false;

        // The outcome of AddTransportRule is not checked, so Process returns true whenever both
        // the boat and the stop were found.
        vehicleStop.AddTransportRule(itemTypeId, transportRuleType);
        return true;
    }

    public override string ToString()
    {
        return "{0} - boatUId: {1}, vehicleStopUId: {2}, itemTypeId: {3}, transportRuleType: {4}".FormatString(base.ToString(), boatUId, vehicleStopUId, itemTypeId, transportRuleType);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Deserialise reads boat uid, stop uid, item and rule type back in this order, before the
        // base data.
        offset = DataEncoder.Encode(boatUId, buffer, offset);
        offset = DataEncoder.Encode(vehicleStopUId, buffer, offset);
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(transportRuleType, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out boatUId, buffer, offset);
        offset = DataEncoder.Decode(out vehicleStopUId, buffer, offset);
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        offset = DataEncoder.Decode(out transportRuleType, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
