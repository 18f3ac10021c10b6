/// <summary>
/// 로컬 로그를 위한 커맨드. 유저에 의해 로그가 찍히는것을 기록합니다.
/// </summary>
public class DebugPlayerCustomLogCommand : UserCommand {
	/// <summary>
	/// The only payload, serialised ahead of the base fields.
	/// </summary>
	public string message;

	public override byte byteTypeId { get => (byte)UserCommandTypeId.DEBUG_PLAYER_CUSTOM_LOG; set { } }

	public DebugPlayerCustomLogCommand() : base() {
	}

	public DebugPlayerCustomLogCommand(string message) {
		this.message = message;
	}

	/// <summary>
	/// Advances the timestamp only in LIVE playback and always returns true.
	/// </summary>
	public override bool Process() {
		if(Game.instance.playbackMode == Game.PlaybackMode.LIVE) {
			timestamp++;
		}

		return true;
	}

	/// <summary>
	/// Replay does nothing for this command, unlike DebugGameCustomLogCommand.
	/// </summary>
	public override void ProcessReplay() {
	}

	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(message, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out message, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
