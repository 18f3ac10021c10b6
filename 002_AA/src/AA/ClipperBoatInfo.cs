/*
 * Registers the Clipper boat type at runtime by appending a fully populated BoatInfo to the shared
 * static Boats.boats list. Its own encoding methods only pass through to BoatInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace AA
{
	public class ClipperBoatInfo : BoatInfo
	{
		public override int Serialise(byte[] buffer, int offset)
		{
			return base.Serialise(buffer, offset);
		}

		public override int Deserialise(byte[] buffer, int offset)
		{
			return base.Deserialise(buffer, offset);
		}

		/// <summary>
		/// Unity calls this static method on load. Because it only appends, the list's order
		/// depends on which registration runs first, and each extra call would add another Clipper
		/// entry.
		/// </summary>
		[RuntimeInitializeOnLoadMethod]
		static void OnInit()
		{
			var boats = Boats.boats; // Get the currently active boats data

			boats.Add(new BoatInfo()
			{
				typeId = BoatID.Clipper,
                zzz_baseOffsets = new List<FloorIntVector2>()
				{
					new FloorIntVector2(0,1),
					new FloorIntVector2(0,2)
				},
				buildCosts = new List<Cost>()
				{
					new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS, quantity = 24 },
				},
				buildTime = 240f,
				breadth = 1,
				length = 3,
				height = 19,
				componentInfos = new List< EntityDataComponentInfo>
				{
					new EntityStorageDataInfo()
					{
						// Two storage offsets, at cells (0,0) and (0,1), with heights 2 and 1.
						// Only the second one has a centreOffset.
						storageOffsets = new List<StorageOffset>
						{
							new StorageOffset { coord = new FloorIntVector2(0,0), height = 2},
							new StorageOffset { coord = new FloorIntVector2(0,1), height = 1, centreOffset = new FloorVector2(0,-0.2f)}
						}
					},
					new BoatLocomotorDataInfo()
					{
						maxSpeed = 0.04f,
						accelerationFactor = 0.005f,
					}
				},
				defaultMaximumDockedLength = 20,
				validExpeditionBuildingHash = new HashSet<BuildingID>()
				{
					BuildingID.Harbour,
					BuildingID.Floating_Watchtower
				}
			});
		}
	}
}
