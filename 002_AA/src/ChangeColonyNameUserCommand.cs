/// <summary>
/// Renames the colony of the player who sent the command. That player is found through the base
/// command's playerId rather than any uid carried here, and the name is the only field this class
/// encodes.
/// </summary>
public class ChangeColonyNameUserCommand : UserCommand {
	public override byte byteTypeId { get { return 97; } set { } }

	public string name;
	
	public ChangeColonyNameUserCommand () { }

    public ChangeColonyNameUserCommand (string name) {
		this.name = name;
    }

    public override bool Process () {
		Player player = Game.instance.playerManager.GetPlayerByGameId(this.playerId);
		// The command fails if no player matches that game id.
		if (player == null) { return false; }

		player.ChangeColonyName(this.name);

		return true;
	}

	public override string ToString () {
		return ReusableData.FormatString("{0} - name: {1}", base.ToString(), this.name);
	}

	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.name, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.name, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}
