/// <summary>
/// Cancels the colony ship of a port building. Process resolves the port by uid, returns false if
/// it is gone, and otherwise returns the port data's CancelColonyShip result. Both the port uid and
/// the dock index are serialised, in that order, before the base fields.
/// </summary>
public class CancelColonyShipUserCommand : UserCommand
{
	//PROPERTIES
	public override byte byteTypeId { get => (byte)UserCommandID.Cancel_Colony_Ship; set { } }

	//FIELDS
	public int basePortUId;
	public int dockIndex;

	#region CONSTRUCT
	public CancelColonyShipUserCommand() { }
	public CancelColonyShipUserCommand(Building basePort, int dockIndex)
	{
		this.basePortUId = basePort.uid;
		this.dockIndex = dockIndex;
	}
	#endregion

	public override bool Process()
	{
		//Get
		Building basePort = Game.instance.GetEntityByUId<Building>(this.basePortUId);

		//Validate
		if (basePort == null)
		{
			return false;
		}

		return basePort.portData.CancelColonyShip();
	}

	public override string ToString()
	{
		return ReusableData.FormatString(
			"{0} - " +
			"basePortUId: {1}",
			base.ToString(),
			this.basePortUId);
	}

	#region UserCommand Serialisation
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.basePortUId, buffer, offset);
		offset = DataEncoder.Encode(this.dockIndex, buffer, offset);

		return base.Serialise(buffer, offset);
	}
	/// <summary>
	/// The dock index must be read after the uid, mirroring Serialise, or every later base field
	/// would be read from the wrong offset.
	/// </summary>
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.basePortUId, buffer, offset);
		offset = DataEncoder.Decode(out this.dockIndex, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
	#endregion
}
