using System.Linq;

/// <summary>
/// Cancels the construction running on one dock of a boatyard building. Process resolves the
/// building and rejects it when it has no docks collection or when the dock index lies outside the
/// list. Otherwise it returns the dock's own CancelConstruction result. The uid and dock index are
/// serialised ahead of the base fields.
/// </summary>
public class CancelBoatConstructionUserCommand : UserCommand
{
	//PROPERTIES
	public override byte byteTypeId { get => (byte)UserCommandID.Cancel_Boat_Construction; set { } }

	//FIELDS
	public int baseBoatYardUId;
	public int dockIndex;

	#region CONSTRUCT
	public CancelBoatConstructionUserCommand() { }
	public CancelBoatConstructionUserCommand(Building baseBoatYard, int dockIndex)
	{
		this.baseBoatYardUId = baseBoatYard.uid;
		this.dockIndex = dockIndex;
	}
	#endregion

	public override bool Process()
	{
		//Get
		Building baseBoatYard = Game.instance.GetEntityByUId<Building>(this.baseBoatYardUId);

		//Validate
		if (baseBoatYard?.boatyardDocksData?.docks == null)
		{
			return false;
		}
		// Valid indices run from 0 to Count minus one; with 3 docks, an index of 3 or -1 returns
		// false before the list is indexed.
		if (this.dockIndex < 0 || this.dockIndex >= baseBoatYard.boatyardDocksData.docks.Count())
		{
			return false;
		}

		return baseBoatYard.boatyardDocksData.docks[dockIndex].CancelConstruction();
	}

	public override string ToString()
	{
		return ReusableData.FormatString(
			"{0} - " +
			"baseBoatYardUId: {1}, " +
			"dockIndex: {2}",
			base.ToString(),
			this.baseBoatYardUId,
			this.dockIndex);
	}

	#region UserCommand Serialisation
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.baseBoatYardUId, buffer, offset);
		offset = DataEncoder.Encode(this.dockIndex, buffer, offset);

		return base.Serialise(buffer, offset);
	}
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.baseBoatYardUId, buffer, offset);
		offset = DataEncoder.Decode(out this.dockIndex, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
	#endregion
}
