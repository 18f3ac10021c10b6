/// <summary>
/// Destroys a track by uid, returning false only when the uid no longer resolves.
/// </summary>
public class DestroyTrackUserCommand : UserCommand {
    public int trackUId;

    public override byte byteTypeId { get { return 99; } set { } }

    public DestroyTrackUserCommand() { }
    public DestroyTrackUserCommand(Track track) {
        trackUId = track.uid;
    }

    public override bool Process() {
        Track trackFocus = Game.instance.GetEntityByUId<Track>(trackUId);
        if (trackFocus == null) {
            return false;
        }

        // Any result of the destroy call is ignored, so success means only that the track was
        // found.
        Game.instance.DestroyTrack(trackFocus);
        return true;
    }

    public override FloorTileLayer GetFocusLayer() {
        // A missing track gives a null focus instead of an exception.
        Track track = Game.instance.GetEntityByUId<Track>(trackUId);
        return track == null ? null : track.occupierData.mainBaseLayer;
    }

    public override string ToString() {
        return $"{base.ToString()} - trackUId: {trackUId}";
    }

    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(trackUId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out trackUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
