/// <summary>
/// Farmer unit that writes only base data but, when loading older saves, skips fields that come
/// before the base data.
/// </summary>
public class VegetableFarmerUnit : Unit
{
	private bool zzz_isCarryingRawMaterial;

	public override int Serialise(byte[] buffer, int offset)
	{
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		// Saves from bundle versions 251 to 1034 hold a carrying flag here.
		if (Game.instance.currentBundleVersion >= 251 && Game.instance.currentBundleVersion < 1035)
		{
			offset = DataEncoder.Decode<bool>(out zzz_isCarryingRawMaterial, buffer, offset);
		}

		// Saves from versions 700 to 1034 also hold an int here, which is read and thrown away.
		if (Game.instance.currentBundleVersion >= 700 && Game.instance.currentBundleVersion < 1035)
		{
			int deprecated;
			offset = DataEncoder.Decode<int>(out deprecated, buffer, offset);
		}

		return base.Deserialise(buffer, offset);
	}
}
