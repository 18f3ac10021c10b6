/// <summary>
/// Destroys a boat named by its uid. The boat is looked up again when the command runs, so a boat
/// that is already gone yields false instead of an error.
/// </summary>
public class DestroyBoatUserCommand : UserCommand {
    public int boatUId;

    /// <summary>
    /// Fixed type byte for this command; the empty setter discards any assignment.
    /// </summary>
    public override byte byteTypeId { get { return 98; } set { } }

    public DestroyBoatUserCommand() { }
    public DestroyBoatUserCommand(Boat boat) {
        boatUId = boat.uid;
    }

    public override bool Process() {
        Boat boatFocus = Game.instance.GetEntityByUId<Boat>(boatUId);
        if (boatFocus == null) {
            return false;
        }

        Game.instance.DestroyBoat(boatFocus);
        boatFocus = null;
        return true;
    }

    public override FloorTileLayer GetFocusLayer() {
        // The focus is the layer the boat's locomotor currently reports, or null when the boat no
        // longer exists.
        return Game.instance.GetEntityByUId<Boat>(boatUId)?.boatLocomotorData.currentLayer;
    }

    public override string ToString() {
        return $"{base.ToString()} - boatUId: {boatUId}";
    }

    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(boatUId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out boatUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
