/// <summary>
/// Holds a special bot creation building's creation time, building offset and optional restricted
/// unit type, and writes and reads all three in one fixed order ahead of the base component data.
/// </summary>
public class BuildingBotCreationSpecialDataInfo : EntityDataComponentInfo
{
    public float creationDuration;
    public FloorIntVector2 buildingOffset;
    /// <summary>
    /// Starts as _NONE; Deserialise always overwrites it with the value stored in the buffer.
    /// </summary>
    public UnitID restrictedUnitTypeId = UnitID._NONE;

    public BuildingBotCreationSpecialDataInfo()
    {
        typeId = EntityDataComponent.TypeID.Building_Bot_Creation_Special;
    }


    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(creationDuration, buffer, offset);
        offset = DataEncoder.Encode(buildingOffset, buffer, offset);
        offset = DataEncoder.Encode(restrictedUnitTypeId, buffer, offset);

        return base.Serialise(buffer, offset);
    }


    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out creationDuration, buffer, offset);
        offset = DataEncoder.Decode(out buildingOffset, buffer, offset);
        offset = DataEncoder.Decode(out restrictedUnitTypeId, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
