// ReSharper disable once CheckNamespace
public class AdvanceTransportBoatPortUserCommand : UserCommand
{
    public override byte byteTypeId { get => 44; set { } }

    private int boatUId;

    public AdvanceTransportBoatPortUserCommand()
    { }

    public AdvanceTransportBoatPortUserCommand(TransportBoat boat)
    {
        boatUId = boat.uid;
    }

    /// <summary>
    /// Fails when the boat is gone. Otherwise it returns whether the advance succeeded, passing
    /// null as the only argument.
    /// </summary>
    public override bool Process()
    {
        var boat = Game.instance.GetEntityByUId<TransportBoat>(boatUId);
        if (boat == null)
        {
            return false;
        }

        return boat.TryAdvanceToNextVehicleStop(null);
    }

    /// <summary>
    /// Focus is the boat locomotor's current layer, or null when the boat cannot be found.
    /// </summary>
    public override FloorTileLayer GetFocusLayer()
    {
        return Game.instance.GetEntityByUId<TransportBoat>(boatUId)?.boatLocomotorData.currentLayer;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - boatUId: {1}", base.ToString(), boatUId);
    }

    /// <summary>
    /// The boat uid is the only field ahead of the base data.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(boatUId, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out boatUId, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
