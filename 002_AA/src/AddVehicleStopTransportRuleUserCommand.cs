// ReSharper disable once CheckNamespace
public class AddVehicleStopTransportRuleUserCommand : UserCommand
{
    public override byte byteTypeId { get => 25; set { } }

    /// <summary>
    /// -1 marks an absent owner; the constructor stores it for a null boat or train.
    /// </summary>
    private int boatUId = -1;
    private int trainUId = -1;
    private int vehicleStopUId = -1;
    private ItemID itemTypeId;
    private TransportRuleType transportRuleType;

    public AddVehicleStopTransportRuleUserCommand()
    { }

    /// <summary>
    /// vehicleStop must be non-null, since its uid is read directly.
    /// </summary>
    public AddVehicleStopTransportRuleUserCommand(TransportBoat boat, Train train, VehicleStop vehicleStop, ItemID itemTypeId, TransportRuleType transportRuleType)
    {
        boatUId = (boat != null) ? boat.uid : -1;
        trainUId = (train != null) ? train.uid : -1;
        vehicleStopUId = vehicleStop.uid;
        this.itemTypeId = itemTypeId;
        this.transportRuleType = transportRuleType;
    }

    /// <summary>
    /// The stop is looked up through its owning vehicle, not globally. A boat uid above -1 takes
    /// precedence, so if both uids are set the train is ignored. With both at -1, or a stop uid the
    /// vehicle does not find, vehicleStop stays null and the method returns false.
    /// </summary>
    public override bool Process()
    {
        VehicleStop vehicleStop = null;
        if (boatUId > -1)
        {
            var boat = Game.instance.GetEntityByUId<TransportBoat>(boatUId);
            if (boat == null)
            {
                return false;
            }

            vehicleStop = boat.FindVehicleStopByUId(vehicleStopUId);
        }
        else if (trainUId > -1)
        {
            var train = Game.instance.GetEntityByUId<Train>(trainUId);
            if (train == null)
            {
                return false;
            }

            vehicleStop = train.FindVehicleStopByUId(vehicleStopUId);
        }
        if (vehicleStop == null)
        {
            return false;
        }

        vehicleStop.AddTransportRule(itemTypeId, transportRuleType);

        return true;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - boatUId: {1}, trainUId: {2}, vehicleStopUId: {3}, itemTypeId: {4}, transportRuleType: {5}", base.ToString(), boatUId, trainUId, vehicleStopUId, itemTypeId, transportRuleType);
    }

    /// <summary>
    /// Both owner uids are written even when one holds -1, so the layout is always five fields
    /// followed by the base data.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(boatUId, buffer, offset);
        offset = DataEncoder.Encode(trainUId, buffer, offset);
        offset = DataEncoder.Encode(vehicleStopUId, buffer, offset);
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(transportRuleType, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out boatUId, buffer, offset);
        offset = DataEncoder.Decode(out trainUId, buffer, offset);
        offset = DataEncoder.Decode(out vehicleStopUId, buffer, offset);
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        offset = DataEncoder.Decode(out transportRuleType, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
