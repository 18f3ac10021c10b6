/// <summary>
/// Adds no state to the base placement spec apart from byte type id 0: serialisation defers wholly
/// to the base class, and ToString prints the entrance coordinate.
/// </summary>
public class AI2FishingHutPlacementSpec : AI2BuildingPlacementSpec
{
	override public byte byteTypeId { get { return 0; } set {} }

	public override string ToString()
	{
		return string.Format("AI2FishingHutPlacementSpec {0}",
			this.entranceCoord.ToString());
	}

	public override int Serialise(byte[] buffer, int offset)
	{

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{

		return base.Deserialise(buffer, offset);
	}
}
