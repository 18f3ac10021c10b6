/// <summary>
/// Biome component of a floor tile layer holding temperature, moisture and fertility. Serialise and
/// Deserialise write and read the three floats in that fixed order with no version check, so the
/// order has to match on both sides.
/// </summary>
public class BiomeData : FloorTileLayerDataComponent
{
	public float temperature;
	public float moisture;
	public float fertility;

	public BiomeData()
	{
		typeId = FloorTileLayerDataComponent.TypeID.BIOME;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(temperature, buffer, offset);
		offset = DataEncoder.Encode(moisture, buffer, offset);
		offset = DataEncoder.Encode(fertility, buffer, offset);
		return offset;
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode<float>(out temperature, buffer, offset);
		offset = DataEncoder.Decode<float>(out moisture, buffer, offset);
		offset = DataEncoder.Decode<float>(out fertility, buffer, offset);
		return offset;
	}
}
