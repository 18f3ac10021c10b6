/// <summary>
/// Turns a building's military attack on or off. Process resolves the building, returns false when
/// it or its military data is missing, and otherwise passes isOn to SetAttackEnabled and reports
/// success. GetFocusLayer returns the building's main base layer, or null once the building is
/// gone. The uid and flag are serialised before the base fields, in the order Deserialise reads
/// them.
/// </summary>
public class ChangeBuildingMilitaryArmingUserCommand : UserCommand
{
	//PROPERTIES
	public override byte byteTypeId { get => (byte)UserCommandID.Change_Building_Military_Arming; set { } }

	//FIELDS
	public int buildingUId;
	public bool isOn;

	#region CONSTRUCT
	public ChangeBuildingMilitaryArmingUserCommand() { }
	public ChangeBuildingMilitaryArmingUserCommand(Building building, bool isOn)
	{
		this.buildingUId = building.uid;
		this.isOn = isOn;
	}
	#endregion

	public override bool Process()
	{
		//Get
		Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);

		if (building?.militaryData == null)
		{
			return false;
		}

		building.militaryData.SetAttackEnabled(this.isOn);

		return true;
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
			"isOn: {2}",
			base.ToString(),
			this.buildingUId,
			this.isOn);
	}

	#region UserCommand Serialisation
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.buildingUId, buffer, offset);
		offset = DataEncoder.Encode(this.isOn, buffer, offset);

		return base.Serialise(buffer, offset);
	}
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out this.isOn, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
	#endregion
}
