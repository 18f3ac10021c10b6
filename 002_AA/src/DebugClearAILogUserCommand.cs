/// <summary>
/// Debug command that clears the process log of a target player's AI. The player is found by the
/// stored game id, not by the command's own playerId.
/// </summary>
public class DebugClearAILogUserCommand : UserCommand {
	/// <summary>
	/// Holds the target's game id and is serialised as a single byte.
	/// </summary>
	byte targetPlayerUId;

	public override byte byteTypeId { get => (byte)UserCommandTypeId.DEBUG_CLEAR_AI_LOG; set { } }

	public DebugClearAILogUserCommand() : base() {
	}

	public DebugClearAILogUserCommand(Player player) {
		this.targetPlayerUId = player.gameId;
	}

	public override bool Process() {
		Player player = Game.instance.playerManager.GetPlayerByGameId(targetPlayerUId);
		if(player == null) {
			return false;
		}

		player.ai2.ClearProcessLog();

		return true;
	}

	public override string ToString() {
		return ReusableData.FormatString("{0} - targetPlayerUId: {1}", base.ToString(), targetPlayerUId);
	}

	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(targetPlayerUId, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out targetPlayerUId, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
