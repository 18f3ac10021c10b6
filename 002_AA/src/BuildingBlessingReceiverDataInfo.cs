/// <summary>
/// Describes a blessing receiver building. The constructor sets its component type, and Serialise
/// and Deserialise put requiredBlessingAmount first, then hand the rest of the buffer to the
/// production data base class.
/// </summary>
public class BuildingBlessingReceiverDataInfo : BuildingProductionDataInfo
{
    public int requiredBlessingAmount;


    public BuildingBlessingReceiverDataInfo()
    {
        typeId = EntityDataComponent.TypeID.Building_Blessing_Receiver;
    }


    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(requiredBlessingAmount, buffer, offset);

        return base.Serialise(buffer, offset);
    }


    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out requiredBlessingAmount, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
