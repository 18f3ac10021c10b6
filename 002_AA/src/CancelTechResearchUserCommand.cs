/// <summary>
/// Cancels the tech research running in a building. Process resolves the building, returns false
/// when the building or its tech research data is missing, and otherwise returns the result of
/// CancelTechResearch. Serialise writes the building uid and then zzz_techId before the base
/// fields, and Deserialise reads both back in that order.
/// </summary>
public class CancelTechResearchUserCommand : UserCommand
{
	//PROPERTIES
	public override byte byteTypeId { get => (byte)UserCommandID.Cancel_Tech_Research; set { } }

	//FIELDS
	public int buildingUId;
	private TechID zzz_techId;

	#region CONSTRUCT
	public CancelTechResearchUserCommand() { }
	public CancelTechResearchUserCommand(Building building) { this.buildingUId = building.uid; }
	#endregion

	public override bool Process()
	{
		//Get
		Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);

		if (building?.techResearchData == null)
		{
			return false;
		}

		return building.techResearchData.CancelTechResearch();
	}

	public override FloorTileLayer GetFocusLayer()
	{
		// Null when the building is gone.
		return Game.instance.GetEntityByUId<Building>(this.buildingUId)?.occupierData.mainBaseLayer;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.buildingUId, buffer, offset);
		offset = DataEncoder.Encode(this.zzz_techId, buffer, offset);
		
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out this.zzz_techId, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}
