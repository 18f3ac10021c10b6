/// <summary>
/// A fishing-boat catch component with no fields of its own. Its binary form is just the type id
/// written by the base class.
/// </summary>
public class FishingBoatCatchDataInfo : EntityDataComponentInfo
{
	public FishingBoatCatchDataInfo() { typeId = EntityDataComponent.TypeID.FishingBoat_Catch; }

	public override int Serialise(byte[] buffer, int offset)
	{
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		return base.Deserialise(buffer, offset);
	}
}
