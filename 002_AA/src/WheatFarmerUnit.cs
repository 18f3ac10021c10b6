/// <summary>
/// Farmer unit that writes its carrying flag before the base data and reads it back from the same
/// place, with no version check.
/// </summary>
public class WheatFarmerUnit : Unit
{
	private bool zzz_isCarryingRawMaterial;

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode<bool>(zzz_isCarryingRawMaterial, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode<bool>(out zzz_isCarryingRawMaterial, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
