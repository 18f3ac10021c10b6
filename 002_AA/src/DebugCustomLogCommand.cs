/// <summary>
/// Debug command carrying an entity uid and a message. In live playback, Process advances the
/// command's own timestamp by one. It succeeds only while the entity still exists.
/// </summary>
public class DebugCustomLogCommand : UserCommand {
	int entityUId;
	string message;

	public override byte byteTypeId { get => (byte)UserCommandTypeId.DEBUG_CUSTOM_LOG; set { } }

	public DebugCustomLogCommand() : base() {
	}

	public DebugCustomLogCommand(Entity entity, string message) {
		this.entityUId = entity.uid;
		this.message = message;
	}

	public override bool Process() {
		if(Game.instance.playbackMode == Game.PlaybackMode.LIVE) {
			// Only in LIVE playback; in other modes the timestamp stays as recorded.
			timestamp++;
		}
		
		return Game.instance.GetEntityByUId<Entity>(entityUId) != null;
	}

	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(entityUId, buffer, offset);
		offset = DataEncoder.Encode(message, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out entityUId, buffer, offset);
		offset = DataEncoder.Decode(out message, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
