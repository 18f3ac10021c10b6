/// <summary>
/// Carries a request to assign a transport boat as the expedition ship of a port building, holding
/// only uids so it can be encoded into a byte buffer and rebuilt later. Process looks both entities
/// up again, returns false if either is gone, and otherwise returns whatever the port data's
/// AssignExpeditionShip reports. Serialise writes the three ints before the base fields, and
/// Deserialise reads them back in the same order, so the two methods must change together.
/// </summary>
public class AssignHarbourExpeditionShipUserCommand : UserCommand
{
	//PROPERTIES
	public override byte byteTypeId { get => (byte)UserCommandID.Assign_Harbour_Expedition_Ship; set { } }

	//FIELDS
	public int basePortUId;
	public int dockIndex;
	public int targetBoatUId;

	#region CONSTRUCT
	public AssignHarbourExpeditionShipUserCommand() { }
	public AssignHarbourExpeditionShipUserCommand(Building basePort, int dockIndex, TransportBoat targetBoat)
	{
		// Only uids are kept, so a destroyed entity shows up as a failed lookup in Process rather
		// than as a stale reference.
		this.basePortUId = basePort.uid;
		this.dockIndex = dockIndex;
		this.targetBoatUId = targetBoat.uid;
	}
	#endregion

	public override bool Process()
	{
		Building basePort = Game.instance.GetEntityByUId<Building>(this.basePortUId);
		TransportBoat targetBoat = Game.instance.GetEntityByUId<TransportBoat>(this.targetBoatUId);

		//Validate
		if (basePort == null || targetBoat == null)
		{
			return false;
		}

		return basePort.portData.AssignExpeditionShip(targetBoat);
	}

	public override string ToString()
	{
		return ReusableData.FormatString(
			"{0} - " +
			"basePortUId: {1}, " +
			"dockIndex: {2}, " +
			"targetBoatUId: {3}",
			base.ToString(),
			this.basePortUId,
			this.dockIndex,
			this.targetBoatUId);
	}

	#region UserCommand Serialisation
	/// <summary>
	/// This class's fields go first and the base fields after them; the returned offset is the end
	/// of everything written.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.basePortUId, buffer, offset);
		offset = DataEncoder.Encode(this.dockIndex, buffer, offset);
		offset = DataEncoder.Encode(this.targetBoatUId, buffer, offset);

		return base.Serialise(buffer, offset);
	}
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.basePortUId, buffer, offset);
		offset = DataEncoder.Decode(out this.dockIndex, buffer, offset);
		offset = DataEncoder.Decode(out this.targetBoatUId, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
	#endregion
}
