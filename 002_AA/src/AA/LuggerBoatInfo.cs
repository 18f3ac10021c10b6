/*
 * Registers the Lugger boat type on load by appending a BoatInfo to the shared Boats.boats list.
 * Its encoding methods only pass through to BoatInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace AA
{
	public class LuggerBoatInfo : BoatInfo
	{
		public override int Serialise(byte[] buffer, int offset)
		{
			return base.Serialise(buffer, offset);
		}

		public override int Deserialise(byte[] buffer, int offset)
		{
			return base.Deserialise(buffer, offset);
		}

		[RuntimeInitializeOnLoadMethod]
		static void OnInit()
		{
			var boats = Boats.boats; // Get the currently active boats data

			// Compared with the Clipper entry, it has four base offsets instead of two, length 4
			// instead of 3, an iron cost on top of planks and a slower locomotor. Its one
			// Tech_Researched requirement, on target 66, is only read back from binary data for
			// bundle version 677 and above.
			boats.Add(new BoatInfo()
			{
				typeId = BoatID.Lugger,
                zzz_baseOffsets = new List<FloorIntVector2>()
				{
					new FloorIntVector2(0,1),
					new FloorIntVector2(0,2),
					new FloorIntVector2(0,3),
					new FloorIntVector2(0,4)
				},
				buildCosts = new List<Cost>()
				{
					new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS, quantity = 10 },
					new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.IRON, quantity = 20 }
				},
				requirements = new List<Requirement>()
				{
					new Requirement { type = Requirement.Type.Tech_Researched, targetId = 66 }
				},
				buildTime = 300f,
				breadth = 1,
				length = 4,
				height = 19,
				componentInfos = new List<EntityDataComponentInfo>
				{
					new EntityStorageDataInfo()
					{
						// Three storage cells at (0,0), (0,1) and (0,2), each with height 3. The
						// outer two have centre offsets of +0.15 and -0.15 on the second axis.
						storageOffsets = new List<StorageOffset>
						{
							new StorageOffset { coord = new FloorIntVector2(0,0), height = 3, centreOffset = new FloorVector2(0,0.15f)},
							new StorageOffset { coord = new FloorIntVector2(0,1), height = 3},
							new StorageOffset { coord = new FloorIntVector2(0,2), height = 3, centreOffset = new FloorVector2(0,-0.15f)}
						}
					},
					new BoatLocomotorDataInfo()
					{
						maxSpeed = 0.03f,
						accelerationFactor = 0.002f
					}
				},
				defaultMaximumDockedLength = 20,
				validExpeditionBuildingHash = new HashSet<BuildingID> { BuildingID.Harbour_Large }
			});
		}
	}
}
