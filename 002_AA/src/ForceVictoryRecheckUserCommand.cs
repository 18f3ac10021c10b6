/*
 * Schedules a conditional recheck for the issuing player one tick after the current game tick, and
 * logs the request.
 */
using UnityEngine;

public class ForceVictoryRecheckUserCommand : UserCommand {
    public override byte byteTypeId { get { return 192; } set { } }

    public ForceVictoryRecheckUserCommand() { }

    public override bool Process() {
        Player player = Game.instance.playerManager.GetPlayerByGameId(playerId);
        Debug.Log($"<{Game.instance.gameTick}> ForceVictoryRecheckUserCommand - player:{player}");
        Game.instance.MarkNextPlayerTimestamp(player, Game.instance.gameTick + 1, TimestampAction.PLAYER_RECHECK_CONDITIONAL);
        // Returns false even though the recheck has been scheduled.
        return false;
    }

    /// <summary>
    /// The command has no fields of its own, so serialisation is handled by the base class alone.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset) {
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        return base.Deserialise(buffer, offset);
    }
}
