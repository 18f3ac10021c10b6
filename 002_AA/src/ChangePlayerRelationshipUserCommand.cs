/*
 * Changes the relationship status between two players. Both are captured by game id at
 * construction, so only their ids and the status are serialised, ahead of the base command's data.
 * Process looks both players up again and returns false if either is missing. Otherwise it asks
 * player1's relationship toward player2 to change status, passing true as the second argument.
 */
using System.Diagnostics;

public class ChangePlayerRelationshipUserCommand : UserCommand {

	/// <summary>
	/// Stored as single bytes, so only game ids 0 to 255 can be carried.
	/// </summary>
	byte player1GameId;
	byte player2GameId;
	public PlayerRelationship.Status newRelationshipStatus;

	public override byte byteTypeId {
		get { return 76; }
		set {}
	}

	public ChangePlayerRelationshipUserCommand() {}
	public ChangePlayerRelationshipUserCommand(Player player1, Player player2, PlayerRelationship.Status newRelationshipStatus) {
		this.player1GameId = player1.gameId;
		this.player2GameId = player2.gameId;
		this.newRelationshipStatus = newRelationshipStatus;
	}

	public override bool Process() {
		Player player1 = Game.instance.playerManager.GetPlayerByGameId(player1GameId);
		Player player2 = Game.instance.playerManager.GetPlayerByGameId(player2GameId);
		// If either player cannot be found on this side, the command fails without touching any
		// relationship.
		if (player1 == null || player2 == null) {
			return false;
		}
		// The change is made through player1's view of the relationship toward player2.
		player1.GetRelationship(player2).ChangeStatus(newRelationshipStatus, true);
		return true;
	}

	public override string ToString() {
		return string.Format("{0} - player1GameId: {1}, player2GameId: {2}, newRelationshipStatus: {3}", base.ToString(), player1GameId, player2GameId, newRelationshipStatus);
	}


	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(player1GameId, buffer, offset);
		offset = DataEncoder.Encode(player2GameId, buffer, offset);
		offset = DataEncoder.Encode(newRelationshipStatus, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out player1GameId, buffer, offset);
		offset = DataEncoder.Decode(out player2GameId, buffer, offset);
		offset = DataEncoder.Decode(out newRelationshipStatus, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
