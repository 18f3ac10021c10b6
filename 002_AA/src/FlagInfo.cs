/// <summary>
/// A flag record whose height leeway defaults to 10 and is written before the common entity fields.
/// Bundles older than version 521 do not contain it, so loading them keeps the default.
/// </summary>
public class FlagInfo :EntityInfo
{
	public FlagID typeId;
	public int heightLeeway = 10;

	public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (FlagID)value; } }

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(heightLeeway, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		if (Game.instance.currentBundleVersion >= 521)
			offset = DataEncoder.Decode(out heightLeeway, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}
