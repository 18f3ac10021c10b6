/*
 * Storage settings: a storage type and a list of stacking offsets, whose heights set the total
 * capacity. All of it is written to the binary format before the base type id.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class EntityStorageDataInfo : EntityDataComponentInfo
{
	public EntityStorageDataInfo() { typeId = EntityDataComponent.TypeID.Storage; }

	public EntityStorageData.StorageType storageType;
	public List<StorageOffset> storageOffsets = new List<StorageOffset>();

	/// <summary>
	/// Left out of JSON, but still written and read in binary, between the offsets and the type id.
	/// It defaults to -1.
	/// </summary>
	[JsonIgnore]
	public int zzz_maximumIncomingSimultaneously = -1;

	/// <summary>
	/// Each offset adds four slots per unit of height. For example, heights 1 and 3 give 4 + 12 =
	/// 16, and an empty list gives 0.
	/// </summary>
	public int GetTotalStorageCapacity()
	{
		int res = 0;
		for (int i = 0; i < storageOffsets.Count; ++i)
		{
			res += storageOffsets[i].height * 4;
		}
		return res;
	}

	#region Serialised
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(storageType, buffer, offset);
		offset = DataEncoder.EncodeList(storageOffsets, buffer, offset);

		offset = DataEncoder.Encode(zzz_maximumIncomingSimultaneously, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out storageType, buffer, offset);
		offset = DataEncoder.DecodeList(out storageOffsets, buffer, offset);

		offset = DataEncoder.Decode(out zzz_maximumIncomingSimultaneously, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
	#endregion
}
