/// <summary>
/// Changes the colour of the sending player, found through the base command's playerId. When that
/// player is on a team, the colour changes for the whole team.
/// </summary>
public class ChangeColonyColourUserCommand : UserCommand {
	public override byte byteTypeId { get { return 143; } set { } }

	public PlayerColourId playerColourId;
	
	public ChangeColonyColourUserCommand () { }

    public ChangeColonyColourUserCommand (PlayerColourId playerColourId) {
		this.playerColourId = playerColourId;
    }

    public override bool Process () {
		Player player = Game.instance.playerManager.GetPlayerByGameId(this.playerId);
		if (player == null) { return false; }

		// A team player sets the team's colour and then recolours every team member, which
		// includes the sender. A player without a team changes only their own colour.
		if (player.team != null) {
			// Update the players on the team first
            player.team.colourId = playerColourId;
            foreach (Player playerOnMyTeam in player.team.players) {
                playerOnMyTeam.ChangeColour(playerColourId);
            }
		} else {
			// Otherwise just update the one player
            player.ChangeColour(playerColourId);
		}

		return true;
	}

	public override string ToString () {
		return ReusableData.FormatString("{0} - playerColourId: {1}", base.ToString(), this.playerColourId);
	}

	/// <summary>
	/// Only the colour id is encoded here. The player comes from the base command's own data.
	/// </summary>
	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.playerColourId, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.playerColourId, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}
