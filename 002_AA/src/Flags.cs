/*
 * Builds the flag definitions on each call. The one standard flag has a single storage offset on
 * its own tile with height 1, so GetTotalStorageCapacity gives 4.
 */
using System.Collections.Generic;

public class Flags
{
	public static List<FlagInfo> Get()
	{
		List<FlagInfo> flags = new List<FlagInfo>();

		#region Standard Flag
		flags.Add(new FlagInfo()
		{
			typeId = FlagID.STANDARD,
			componentInfos = new List<EntityDataComponentInfo>()
			{
				new EntityStorageDataInfo()
				{
					storageOffsets = new List<StorageOffset>()
					{
						new StorageOffset()
						{
							coord = new FloorIntVector2(0, 0),
							height = 1,
							slotOffset = 0.18f,
						},
					},
				},
			},
		});
		#endregion

		return flags;
	}
}
