/// <summary>
/// Adds no state to the base placement spec apart from byte type id 6: serialisation defers wholly
/// to the base class, and ToString prints the entrance coordinate.
/// </summary>
public class AI2HarbourPlacementSpec : AI2BuildingPlacementSpec
{
	override public byte byteTypeId { get { return 6; } set {} }

	public override string ToString()
	{
		return string.Format("AI2HarbourPlacementSpec {0}",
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
