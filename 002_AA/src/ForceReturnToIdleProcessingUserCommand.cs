/*
 * Schedules a return-to-idle timestamp action on one unit, found by uid. Before the lookup it
 * writes a worker error line with the game tick and the uid to the Unity log.
 */
using UnityEngine;

public class ForceReturnToIdleProcessingUserCommand : UserCommand {
    private int unitUId;

    public override byte byteTypeId { get { return 191; } set { } }

    public ForceReturnToIdleProcessingUserCommand() { }
    public ForceReturnToIdleProcessingUserCommand(Unit unit) {
        this.unitUId = unit.uid;
    }

    public override bool Process() {
        Debug.Log($"#WORKER ERROR# - [{Game.instance.gameTick}] ForceReturnToIdleProcessingUserCommand:{this}, {unitUId}");
        Unit unit = Game.instance.GetEntityByUId<Unit>(unitUId);
        if (unit == null) {
            return false;
        }

        // Requires the unit to have timestamp data already; the command only marks it.
        unit.timestampData.MarkNextTimestamp(TimestampAction.UNIT_RETURN_TO_IDLE, 1);
        return true;
    }

    public override FloorTileLayer GetFocusLayer() {
        // Focus is the unit's current locomotor layer, or null when the unit no longer exists.
        return Game.instance.GetEntityByUId<Unit>(unitUId)?.locomotorData.currentLayer;
    }

    public override string ToString() {
        return $"{base.ToString()}, unitUId:{unitUId}";
    }

    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(unitUId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out unitUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
