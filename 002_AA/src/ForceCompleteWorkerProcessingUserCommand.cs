/*
 * Schedules a complete-worker-processing timestamp action on one unit, identified by uid, and logs
 * a worker error line with the game tick on each run.
 */
using UnityEngine;

public class ForceCompleteWorkerProcessingUserCommand : UserCommand {
    public int unitUId;

    public override byte byteTypeId { get { return 190; } set { } }

    public ForceCompleteWorkerProcessingUserCommand() { }
    public ForceCompleteWorkerProcessingUserCommand(Unit unit) {
        this.unitUId = unit.uid;
    }

    public override bool Process() {
        Debug.Log($"#WORKER ERROR# - [{Game.instance.gameTick}] ForceCompleteWorkerProcessingUserCommand:{this}");
        // A uid that no longer resolves returns false and schedules nothing.
        Unit unit = Game.instance.GetEntityByUId<Unit>(unitUId);
        if (unit == null) {
            return false;
        }
        
        unit.timestampData.MarkNextTimestamp(TimestampAction.UNIT_COMPLETE_WORKER_PROCESSING, 1);
        return true;
    }

    public override FloorTileLayer GetFocusLayer() {
        // Focus is the unit's current locomotor layer, or null when the unit is gone.
        return Game.instance.GetEntityByUId<Unit>(unitUId)?.locomotorData.currentLayer;
    }

    public override string ToString() {
        return $"{base.ToString()} - unitUId: {unitUId}";
    }

    public override int Serialise(byte[] buffer, int offset) {
        // Only the uid is encoded, before the base fields.
        offset = DataEncoder.Encode(unitUId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out unitUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
