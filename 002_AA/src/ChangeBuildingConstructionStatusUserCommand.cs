/// <summary>
/// Pauses or resumes construction of a building. Prepare and Unprepare register and unregister this
/// command with the building's construction data, each after running the base version, and each is
/// skipped when the building or its construction data is missing. Process makes the same check,
/// then pauses when isPaused is true and resumes otherwise, and reports success. The uid and the
/// flag are serialised before the base fields.
/// </summary>
public class ChangeBuildingConstructionStatusUserCommand : UserCommand
{
	//PROPERTIES
	public override byte byteTypeId { get => (byte)UserCommandID.Change_Building_Construction_Status; set { } }

	//FIELDS
	public int buildingUId;
    public bool isPaused;

    #region CONSTRUCT
    public ChangeBuildingConstructionStatusUserCommand() { }
    public ChangeBuildingConstructionStatusUserCommand(Building building, bool isPaused)
    {
        this.buildingUId = building.uid;
        this.isPaused = isPaused;
    }
    #endregion

    public override void Prepare()
    {
        base.Prepare();

        Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);
		if (building?.constructionData == null)
		{
			return;
		}

		// The command object itself is what gets added, so Unprepare must be called on the same
		// instance to remove it.
		building.constructionData.AddPreparedConstructionState(this);
    }
    public override void Unprepare()
    {
        base.Unprepare();

        Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);
		if (building?.constructionData == null)
		{
			return;
		}

		building.constructionData.RemovePreparedConstructionState(this);
    }
    public override bool Process()
	{
		//Get
		Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);

		if (building?.constructionData == null)
		{
			return false;
		}

		// The requested state is applied directly, without being compared with the current one.
		if (this.isPaused)
		{
			building.constructionData.PauseConstruction();
		}
		else
		{
			building.constructionData.ResumeConstruction();
		}

		return true;
	}

	public override string ToString()
	{
		return ReusableData.FormatString(
			"{0} - " +
			"buildingUId: {1}, " +
			"isPaused: {2}",
			base.ToString(),
			this.buildingUId,
			this.isPaused);
	}

	#region UserCommand Serialisation
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.buildingUId, buffer, offset);
		offset = DataEncoder.Encode(this.isPaused, buffer, offset);

		return base.Serialise(buffer, offset);
	}
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out this.isPaused, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
	#endregion
}
