/// <summary>
/// Destroys a train by uid. The command returns true once the train is found and passed to the
/// game's destroy call, and false when the train no longer exists.
/// </summary>
public class DestroyTrainUserCommand : UserCommand {
    public int trainUId;

    public override byte byteTypeId { get { return 100; } set { } }

    public DestroyTrainUserCommand() { }
    public DestroyTrainUserCommand(Train train) {
        trainUId = train.uid;
    }

    public override bool Process() {
        Train train = Game.instance.GetEntityByUId<Train>(trainUId);
        if (train == null) {
            return false;
        }

        Game.instance.DestroyTrain(train);
        return true;
    }

    public override string ToString() {
        return $"{base.ToString()} - trainUId: {trainUId}";
    }

    public override int Serialise(byte[] buffer, int offset) {
        // Only the uid is encoded, ahead of the base fields, and Deserialise reads it back in the
        // same order.
        offset = DataEncoder.Encode(trainUId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out trainUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
