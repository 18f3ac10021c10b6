/// <summary>
/// Debug command that schedules a timestamp action on any entity a given number of ticks ahead.
/// Process looks the entity up by uid and creates its timestamp data on first use. It then calls
/// MarkNextTimestamp. Uid, action and tick count serialise in that order.
/// </summary>
public class DebugAddTimestampUserCommand : UserCommand {
	int entityUId;
	TimestampAction timestampAction;
	/// <summary>
	/// Relative tick count, passed straight to MarkNextTimestamp.
	/// </summary>
	int ticksInFuture;

	public override byte byteTypeId { get => (byte)UserCommandTypeId.DEBUG_ADD_TIMESTAMP; set { } }

	public DebugAddTimestampUserCommand() : base() {
	}

	public DebugAddTimestampUserCommand(Entity entity, TimestampAction timestampAction, int ticksInFuture) {
		this.entityUId = entity.uid;
		this.timestampAction = timestampAction;
		this.ticksInFuture = ticksInFuture;
	}

	public override bool Process() {
		Entity entity = Game.instance.GetEntityByUId<Entity>(entityUId);
		if(entity == null) {
			return false;
		}

		// Timestamp data is created on demand, so entities without it can still be scheduled.
		if (entity.timestampData == null)
			entity.CreateTimestampData();

		entity.timestampData.MarkNextTimestamp(timestampAction, ticksInFuture);

		return true;
	}

	public override FloorTileLayer GetFocusLayer() {
		// Returns null when the entity no longer exists.
		return Game.instance.GetEntityByUId<Entity>(entityUId)?.occupierData.mainBaseLayer;
	}

	public override string ToString() {
		return ReusableData.FormatString("{0} - entityUId: {1}, timestampAction: {2}, ticksInFuture: {3}", base.ToString(), entityUId, timestampAction, ticksInFuture);
	}

	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(entityUId, buffer, offset);
		offset = DataEncoder.Encode(timestampAction, buffer, offset);
		offset = DataEncoder.Encode(ticksInFuture, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out entityUId, buffer, offset);
		offset = DataEncoder.Decode(out timestampAction, buffer, offset);
		offset = DataEncoder.Decode(out ticksInFuture, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
