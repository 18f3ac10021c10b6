/// <summary>
/// Sets a building's production balance to a new value. Process resolves the building, returns
/// false when it or its production data is missing, and otherwise returns the result of
/// UpdateProductionBalance. GetFocusLayer returns the building's main base layer, or null once the
/// building is gone. The uid and the balance are serialised before the base fields.
/// </summary>
public class ChangeBuildingProductionBalanceUserCommand : UserCommand
{
    //PROPERTIES
    public override byte byteTypeId { get => (byte)UserCommandID.Change_Building_Production_Balance; set { } }

    //FIELDS
    private int buildingUId;
    private int newBalance;

	#region CONSTRUCT
	public ChangeBuildingProductionBalanceUserCommand() { }
	public ChangeBuildingProductionBalanceUserCommand(Building building, int newBalance)
	{
		this.buildingUId = building.uid;
		this.newBalance = newBalance;
	}
	#endregion

	public override bool Process()
	{
		//Get
		Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);

		if (building?.productionData == null)
		{
			return false;
		}

		return building.productionData.UpdateProductionBalance(this.newBalance);
	}

	public override FloorTileLayer GetFocusLayer()
	{
		return Game.instance.GetEntityByUId<Building>(this.buildingUId)?.occupierData.mainBaseLayer;
	}

	public override string ToString()
	{
		return ReusableData.FormatString(
			"{0} - " +
			"buildingUId: {1}, " +
			"newBalance: {2}",
			base.ToString(),
			this.buildingUId,
			this.newBalance);
	}

	#region UserCommand Serialisation
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.buildingUId, buffer, offset);
		offset = DataEncoder.Encode(this.newBalance, buffer, offset);

		return base.Serialise(buffer, offset);
	}
	/// <summary>
	/// Reads the uid and then the balance, mirroring Serialise, before handing the rest of the
	/// buffer to the base.
	/// </summary>
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out this.newBalance, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
	#endregion
}
