/// <summary>
/// Pairs a storage type with an integer change, written and read as those two values in order;
/// production data keeps a list of these.
/// </summary>
public class BuildingProductionDataInfoStorageHeightChange : ISerialisable
{
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.storageType, buffer, offset);
		offset = DataEncoder.Encode(this.change, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.storageType, buffer, offset);
		offset = DataEncoder.Decode(out this.change, buffer, offset);
		return offset;
	}

	public EntityStorageData.StorageType storageType;

	public int change;
}
