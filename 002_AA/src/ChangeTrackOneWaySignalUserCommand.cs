
/// <summary>
/// Sets the one-way direction of a track, found by uid, to a floor direction vector. A missing
/// track makes the command fail, and the focus layer is the track's main base layer. Serialise
/// writes the uid, then the direction, then the base data. Deserialise reads the uid with
/// DecodeEntity for bundles below version 966 and with plain Decode from 966 on.
/// </summary>
public class ChangeTrackOneWaySignalUserCommand : UserCommand {
	private int trackUId;
	private FloorIntVector2 dir;

	public override byte byteTypeId {
		get { return 112; }
		set { }
	}

	public ChangeTrackOneWaySignalUserCommand() { }

	public ChangeTrackOneWaySignalUserCommand(Track track, FloorIntVector2 dir) {
		trackUId = track.uid;
		this.dir = dir;
	}

	public override bool Process() {
		Track track = Game.instance.GetEntityByUId<Track>(trackUId);
        if (track == null) {
            return false;
        }

		// Any track that is found counts as success, because SetOneWayDirection returns nothing
		// that is checked here.
		track.SetOneWayDirection(dir);
		return true;
	}

	public override FloorTileLayer GetFocusLayer() {
		Track building = Game.instance.GetEntityByUId<Track>(trackUId);
		if (building == null) {
			return null;
		}
		return building.occupierData.mainBaseLayer;
	}

	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(trackUId, buffer, offset);
		offset = DataEncoder.Encode(dir, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		// The version check has to come before the first read, since it picks the decoder for the
		// uid. The direction and base fields are read from wherever that decoder leaves the
		// offset.
		if (CoreManager.instance.currentDeserialiseBundleVersion < 966) {
			offset = DataEncoder.DecodeEntity(out trackUId, buffer, offset);
		} else {
			offset = DataEncoder.Decode(out trackUId, buffer, offset);
		}
		offset = DataEncoder.Decode(out dir, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
