using UnityEngine;

/// <summary>
/// Turns a building's fire against one target player on or off. The target is stored as that
/// player's game id and resolved again in Process. Process logs the flag through Unity's Debug.Log,
/// returns false when the building or its military data is missing, and otherwise calls
/// ToggleAttacking with the target and the flag. The uid, target id and flag are serialised in that
/// order before the base fields.
/// </summary>
public class ChangeBuildingMilitaryFireUserCommand : UserCommand
{
    //PROPERTIES
    public override byte byteTypeId { get => (byte)UserCommandID.Change_Building_Military_Fire; set { } }

    //FIELDS
    private int buildingUId;
	/// <summary>
	/// A byte, matching the gameId read from the player in the constructor.
	/// </summary>
	private byte targetPlayerGameId;
    public bool isOn;

	#region CONSTRUCT
	public ChangeBuildingMilitaryFireUserCommand() { }
	public ChangeBuildingMilitaryFireUserCommand(Building building, Player targetPlayer, bool isOn)
	{
		this.buildingUId = building.uid;
		this.targetPlayerGameId = targetPlayer.gameId;
		this.isOn = isOn;
	}
	#endregion

	public override bool Process()
	{
		Debug.Log("ChangeBuildingMilitaryFireUserCommand.Process - isOn:" + isOn);

		//Get
		Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);
		Player targetPlayer = Game.instance.playerManager.GetPlayerByGameId(this.targetPlayerGameId);

		//Validate
		if (building?.militaryData == null)
		{
			return false;
		}

		building.militaryData.ToggleAttacking(targetPlayer, this.isOn);

		//We don't remove the target here

		return true;
	}

	#region OPTIMISATION
	public override FloorTileLayer GetFocusLayer()
	{
		return Game.instance.GetEntityByUId<Building>(this.buildingUId)?.occupierData.mainBaseLayer;
	}
	#endregion

	#region ISerialisable
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.buildingUId, buffer, offset);
		offset = DataEncoder.Encode(this.targetPlayerGameId, buffer, offset);
		offset = DataEncoder.Encode(this.isOn, buffer, offset);

		return base.Serialise(buffer, offset);
	}
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out this.targetPlayerGameId, buffer, offset);
		offset = DataEncoder.Decode(out this.isOn, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
    #endregion
}
