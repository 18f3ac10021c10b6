/// <summary>
/// Cancels the colony ship provisions of a port building. Process resolves the port by uid, returns
/// false if it is missing, and otherwise returns the result of the port data's
/// CancelColonyShipProvisions. Only the port uid is serialised, before the base fields.
/// </summary>
public class CancelColonyShipProvisionsUserCommand : UserCommand
{
	//PROPERTIES
	public override byte byteTypeId { get => (byte)UserCommandID.Cancel_Colony_Ship_Provisions; set { } }

	//FIELDS
	private int basePortUId;

	#region CONSTRUCT
	public CancelColonyShipProvisionsUserCommand() { }
	public CancelColonyShipProvisionsUserCommand(Building basePort)
	{
		this.basePortUId = basePort.uid;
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

		return basePort.portData.CancelColonyShipProvisions();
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

		return base.Serialise(buffer, offset);
	}
	/// <summary>
	/// The uid is read before calling the base so that the layout matches Serialise.
	/// </summary>
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.basePortUId, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
	#endregion
}
