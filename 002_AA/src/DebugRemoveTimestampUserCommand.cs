/// <summary>
/// Removes the next scheduled timestamp of a given action from one entity, which is identified by
/// its uid so the command can be encoded to bytes and rebuilt. Process looks the entity up again
/// when it runs and creates timestamp data first if the entity has none, so the removal never meets
/// missing data. It reports false only when the uid no longer resolves. Serialise and Deserialise
/// write and read the uid and the action in the same order, then pass the rest of the buffer to the
/// base class.
/// </summary>
public class DebugRemoveTimestampUserCommand : UserCommand {
    private int entityUId;
    private TimestampAction timestampAction;

    public override byte byteTypeId { get { return 203; } set { } }

    public DebugRemoveTimestampUserCommand() { }
    public DebugRemoveTimestampUserCommand(Entity entity, TimestampAction timestampAction) {
        this.entityUId = entity.uid;
        this.timestampAction = timestampAction;
    }

    public override bool Process() {
        Entity entity = Game.instance.GetEntityByUId<Entity>(entityUId);
        if (entity == null) {
            return false;
        }

        if (entity.timestampData == null) {
            entity.CreateTimestampData();
        }
        entity.timestampData.RemoveNextTimestamp(timestampAction);
        return true;
    }

    public override FloorTileLayer GetFocusLayer() {
        return Game.instance.GetEntityByUId<Entity>(entityUId)?.occupierData.mainBaseLayer;
    }

    public override string ToString() {
        return $"{base.ToString()} - entityUId: {entityUId}, timestampAction: {timestampAction}";
    }

    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(entityUId, buffer, offset);
        offset = DataEncoder.Encode(timestampAction, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out entityUId, buffer, offset);
        offset = DataEncoder.Decode(out timestampAction, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
