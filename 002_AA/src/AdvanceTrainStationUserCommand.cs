// ReSharper disable once CheckNamespace
public class AdvanceTrainStationUserCommand : UserCommand
{
    public override byte byteTypeId { get => 32; set { } }

    public int trainUId;

    public AdvanceTrainStationUserCommand()
    { }

    public AdvanceTrainStationUserCommand(Train train)
    {
        trainUId = train.uid;
    }

    /// <summary>
    /// Returns false if the train is gone. Otherwise the result of the advance attempt decides
    /// success.
    /// </summary>
    public override bool Process()
    {
        var train = Game.instance.GetEntityByUId<Train>(trainUId);
        if (train == null)
        {
            return false;
        }

        return train.TryAdvanceToNextVehicleStop();
    }

    /// <summary>
    /// Focus follows the engine's current layer, giving null once the train uid no longer resolves.
    /// </summary>
    public override FloorTileLayer GetFocusLayer()
    {
        return Game.instance.GetEntityByUId<Train>(trainUId)?.engine.locomotorData.currentLayer;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - trainUId: {1}", base.ToString(), trainUId);
    }

    /// <summary>
    /// Only the train uid precedes the base fields.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(trainUId, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out trainUId, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
