/// <summary>
/// Moves a building type to a new position in the issuing player's construction priority. Nothing
/// is looked up by entity uid: Process finds the player by the command's playerId, returns false if
/// none matches, and otherwise calls ChangeBuildingConstructionPriority and reports success. The
/// building type and the index are serialised before the base fields.
/// </summary>
public class ChangeBuildingConstructionPriorityUserCommand : UserCommand
{
    //PROPERTIES
    public override byte byteTypeId { get => (byte)UserCommandID.Change_Building_Construction_Priority; set { } }

    //FIELDS
    public BuildingID buildingTypeId;
    /// <summary>
    /// Stored as a byte, so the index can only range from 0 to 255.
    /// </summary>
    public byte newIndex;

    #region CONSTRUCT
    public ChangeBuildingConstructionPriorityUserCommand() { }
    public ChangeBuildingConstructionPriorityUserCommand(BuildingID buildingTypeId, byte newIndex)
    {
        this.buildingTypeId = buildingTypeId;
        this.newIndex = newIndex;
    }
    #endregion

    public override bool Process()
    {
        Player player = Game.instance.playerManager.GetPlayerByGameId(this.playerId);

        if (player == null)
        {
            return false;
        }

        player.ChangeBuildingConstructionPriority(this.buildingTypeId, this.newIndex);

        return true;
    }

    public override string ToString()
    {
        return ReusableData.FormatString(
            "{0} - buildingTypeId: {1}, newIndex: {2}",
            base.ToString(),
            this.buildingTypeId,
            this.newIndex);
    }

    #region UserCommand Serialisation
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(this.buildingTypeId, buffer, offset);
        offset = DataEncoder.Encode(this.newIndex, buffer, offset);

        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out this.buildingTypeId, buffer, offset);
        offset = DataEncoder.Decode(out this.newIndex, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
    #endregion
}
