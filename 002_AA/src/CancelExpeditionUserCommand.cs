/// <summary>
/// Cancels a transport boat's expedition: Process resolves the boat by uid, returns false if it is
/// gone, and otherwise calls CancelExpedition and reports success, while only the uid is serialised
/// ahead of the base fields.
/// </summary>
public class CancelExpeditionUserCommand : UserCommand
{
	//PROPERTIES
	public override byte byteTypeId { get => (byte)UserCommandID.Cancel_Expedition; set { } }

	//FIELDS
	private int boatUId;

	#region CONSTRUCT
	public CancelExpeditionUserCommand() { }
	public CancelExpeditionUserCommand(TransportBoat boat)
	{
		this.boatUId = boat.uid;
	}
	#endregion

	public override bool Process()
	{
		//Get
		TransportBoat boat = Game.instance.GetEntityByUId<TransportBoat>(this.boatUId);

		//Validate
		if (boat == null)
		{
			return false;
		}

		boat.CancelExpedition();
		return true;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.boatUId, buffer, offset);
		
		return base.Serialise(buffer, offset);
	}
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.boatUId, buffer, offset);
		
		return base.Deserialise(buffer, offset);
	}
}
