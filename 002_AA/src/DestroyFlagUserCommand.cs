/// <summary>
/// Destroys a flag by uid. Prepare marks the flag as pending destruction, Unprepare clears that
/// mark, and Process asks the game to destroy it and passes on the result. A uid that no longer
/// resolves makes the prepare steps do nothing and makes Process return false.
/// </summary>
public class DestroyFlagUserCommand : UserCommand {
    private int flagUId;

    public override byte byteTypeId { get { return 11; } set { } }

    public DestroyFlagUserCommand() { }
    public DestroyFlagUserCommand(Flag flag) {
        flagUId = flag.uid;
    }

    public override void Prepare() {
        base.Prepare();

        Flag flag = Game.instance.GetEntityByUId<Flag>(flagUId);
        if (flag == null) {
            return;
        }

        flag.SetPreparedDestroy();
    }

    public override void Unprepare() {
        base.Unprepare();

        Flag flag = Game.instance.GetEntityByUId<Flag>(flagUId);
        if (flag == null) {
            return;
        }

        flag.UnsetPreparedDestroy();
    }

    public override bool Process() {
        Flag flag = Game.instance.GetEntityByUId<Flag>(flagUId);
        if (flag == null) {
            return false;
        }

        return Game.instance.DestroyFlag(flag);
    }

    public override FloorTileLayer GetFocusLayer() {
        // The focus is the layer the flag stands on.
        return Game.instance.GetEntityByUId<Flag>(flagUId)?.layer;
    }

    public override string ToString() {
        return $"{base.ToString()} - flagUId: {flagUId}";
    }

    public override int Serialise(byte[] buffer, int offset) {
        // Only the uid travels; the flag itself is looked up again on the receiving side.
        offset = DataEncoder.Encode(flagUId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out flagUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
