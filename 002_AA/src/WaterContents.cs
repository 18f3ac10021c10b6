/*
 * Builds a fresh list of the four water-resource definitions on every call. Each has a tile
 * footprint and one fish-provider component that says where the resource lives, what it yields and
 * how long one cycle takes. Shallow entries cover a single tile and yield one item. Deep-sea
 * entries cover a 3 by 3 block and yield four. Only the shallow lobster is marked unavailable.
 */
using System.Collections.Generic;

public class WaterContents
{
	/// <summary>
	/// Every call builds new objects, so a caller can change what it gets back without affecting
	/// later calls.
	/// </summary>
	public static List<WaterContentInfo> Get()
	{
		List<WaterContentInfo> waterContentInfos = new List<WaterContentInfo>();

		#region Rock Fish
		waterContentInfos.Add(new WaterContentInfo()
		{
			typeId = WaterContentID.ROCK_FISH,
			baseOffsets = new List<WaterContentBaseOffset>()
			{
				new WaterContentBaseOffset()
				{
					// A footprint of the single origin tile.
					coord = new FloorIntVector2(0, 0),
				},
			},
			componentInfos = new List<EntityDataComponentInfo>()
			{
				new WaterContentFishProviderDataInfo()
				{
					// All four entries share a processTime of 30. The deep version's quantity of 4
					// therefore gives four times this entry's yield per cycle.
					locationType = WaterContentFishProviderDataInfo.LocationType.Shallow,
					resourcesGenerated = new List<ItemStack>()
					{
						new ItemStack()
						{
							itemTypeId = ItemID.FISH,
							quantity = 1,
						},
					},
					processTime = 30f,
					processOffset = new FloorIntVector2(0, 0),
				}
			},
			isAvailable = true,
		});
		#endregion
		#region Lobster
		// Matches the rock fish except that it yields lobster and is not available.
		waterContentInfos.Add(new WaterContentInfo()
		{
			typeId = WaterContentID.LOBSTER,
			baseOffsets = new List<WaterContentBaseOffset>()
			{
				new WaterContentBaseOffset()
				{
					coord = new FloorIntVector2(0, 0),
				},
			},
			componentInfos = new List<EntityDataComponentInfo>()
			{
				new WaterContentFishProviderDataInfo()
				{
					locationType = WaterContentFishProviderDataInfo.LocationType.Shallow,
					resourcesGenerated = new List<ItemStack>()
					{
						new ItemStack()
						{
							itemTypeId = ItemID.LOBSTER,
							quantity = 1,
						},
					},
					processTime = 30f,
					processOffset = new FloorIntVector2(0, 0),
				}
			},
			isAvailable = false,
		});
		#endregion
		#region Deep Sea Rock Fish
		waterContentInfos.Add(new WaterContentInfo()
		{
			typeId = WaterContentID.DEEP_SEA_ROCK_FISH,
			baseOffsets = new List<WaterContentBaseOffset>()
			{
				new WaterContentBaseOffset()
				{
					// Nine offsets running from -1 to 1 on both axes form a 3 by 3 block centred
					// on the origin tile.
					coord = new FloorIntVector2(-1, -1),
				},
				new WaterContentBaseOffset()
				{
					coord = new FloorIntVector2(-1, 0),
				},
				new WaterContentBaseOffset()
				{
					coord = new FloorIntVector2(-1, 1),
				},
				new WaterContentBaseOffset()
				{
					coord = new FloorIntVector2(0, -1),
				},
				new WaterContentBaseOffset()
				{
					coord = new FloorIntVector2(0, 0),
				},
				new WaterContentBaseOffset()
				{
					coord = new FloorIntVector2(0, 1),
				},
				new WaterContentBaseOffset()
				{
					coord = new FloorIntVector2(1, -1),
				},
				new WaterContentBaseOffset()
				{
					coord = new FloorIntVector2(1, 0),
				},
				new WaterContentBaseOffset()
				{
					coord = new FloorIntVector2(1, 1),
				},
			},
			componentInfos = new List<EntityDataComponentInfo>()
			{
				new WaterContentFishProviderDataInfo()
				{
					// Deep location, with four fish per cycle from the larger footprint.
					locationType = WaterContentFishProviderDataInfo.LocationType.Deep,
					resourcesGenerated = new List<ItemStack>()
					{
						new ItemStack()
						{
							itemTypeId = ItemID.FISH,
							quantity = 4,
						},
					},
					processTime = 30f,
					processOffset = new FloorIntVector2(0, 0),
				}
			},
			isAvailable = true,
		});
		#endregion
		#region Deep Sea Lobster
		waterContentInfos.Add(new WaterContentInfo()
		{
			typeId = WaterContentID.DEEP_SEA_LOBSTER,
			baseOffsets = new List<WaterContentBaseOffset>()
			{
				new WaterContentBaseOffset()
				{
					// The same 3 by 3 footprint as the deep-sea rock fish.
					coord = new FloorIntVector2(-1, -1),
				},
				new WaterContentBaseOffset()
				{
					coord = new FloorIntVector2(-1, 0),
				},
				new WaterContentBaseOffset()
				{
					coord = new FloorIntVector2(-1, 1),
				},
				new WaterContentBaseOffset()
				{
					coord = new FloorIntVector2(0, -1),
				},
				new WaterContentBaseOffset()
				{
					coord = new FloorIntVector2(0, 0),
				},
				new WaterContentBaseOffset()
				{
					coord = new FloorIntVector2(0, 1),
				},
				new WaterContentBaseOffset()
				{
					coord = new FloorIntVector2(1, -1),
				},
				new WaterContentBaseOffset()
				{
					coord = new FloorIntVector2(1, 0),
				},
				new WaterContentBaseOffset()
				{
					coord = new FloorIntVector2(1, 1),
				},
			},
			componentInfos = new List<EntityDataComponentInfo>()
			{
				new WaterContentFishProviderDataInfo()
				{
					locationType = WaterContentFishProviderDataInfo.LocationType.Deep,
					resourcesGenerated = new List<ItemStack>()
					{
						new ItemStack()
						{
							// processOffset is not set on this entry, so it keeps whatever value
							// the class gives it.
							itemTypeId = ItemID.LOBSTER,
							quantity = 4,
						},
					},
					processTime = 30f,
				}
			},
			isAvailable = true,
		});
		#endregion

		// Order: shallow fish, shallow lobster, deep fish, deep lobster.
		return waterContentInfos;
	}
}
