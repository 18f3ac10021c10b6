/// <summary>
/// Turns prioritisation of a building on or off for the issuing player. Prepare and Unprepare
/// register and unregister this command with the player found by playerId, each after the base call
/// and each only when the building uid still resolves. Process returns false if the building is
/// gone; otherwise it prioritises the building when isOn is true and deprioritises it when isOn is
/// false. The uid and the flag are serialised before the base fields.
/// </summary>
public class ChangeBuildingPrioritisationUserCommand : UserCommand
{
    //PROPERTIES
    public override byte byteTypeId { get => (byte)UserCommandID.Change_Building_Prioritisation; set { } }

    //FIELDS
    public int buildingUId;
    public bool isOn;

    #region CONSTRUCT
    public ChangeBuildingPrioritisationUserCommand() { }
    /// <summary>
    /// Takes the uid directly rather than a Building, so the id supplied may not resolve; Prepare,
    /// Unprepare and Process each look it up again.
    /// </summary>
    public ChangeBuildingPrioritisationUserCommand(int buildingUId, bool isOn)
    {
        this.buildingUId = buildingUId;
        this.isOn = isOn;
    }
    #endregion

    public override void Prepare()
    {
        base.Prepare();

        if (Game.instance.GetEntityByUId<Building>(buildingUId) == null)
        {
            return;
        }
        Game.instance.playerManager.GetPlayerByGameId(this.playerId).AddPreparedChangePrioritisationCommand(this);
    }
    public override void Unprepare()
    {
        base.Unprepare();

        // Uses the same existence check as Prepare before removing the command from the player.
        if (Game.instance.GetEntityByUId<Building>(buildingUId) == null)
        {
            return;
        }
        Game.instance.playerManager.GetPlayerByGameId(this.playerId).RemovePreparedChangePrioritisationCommand(this);
    }
    public override bool Process()
    {
        //Get
        Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);

        //Validate
        if (building == null)
        {
            return false;
        }

        //Get
        Player player = Game.instance.playerManager.GetPlayerByGameId(this.playerId);

        // The flag chooses between two player calls rather than flipping the current state.
        if (this.isOn)
        {
            player.PrioritiseBuilding(building);
        }
        else
        {
           player.DeprioritiseBuilding(building);
        }

        return true;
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
