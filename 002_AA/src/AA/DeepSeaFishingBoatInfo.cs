/*
 * Registers a DeepSeaFishingBoatInfo under BoatID.Fishing_Boat when Unity loads the runtime,
 * appending it to the shared Boats.boats list. Encoding passes straight through to BoatInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace AA
{
	public class DeepSeaFishingBoatInfo : BoatInfo
	{
		public int fishCapacity = 0; // number of fish that can be brought back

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

			// Unlike the Clipper and Lugger entries, this one has no storage component, no
			// requirements and no expedition buildings. Its buildTime stays at the default of 0.
			boats.Add(new DeepSeaFishingBoatInfo()
			{
				typeId = BoatID.Fishing_Boat,
                zzz_baseOffsets = new List<FloorIntVector2>()
				{
					new FloorIntVector2(0,1)
				},
				buildCosts = new List<Cost>()
				{
					new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS, quantity = 16 },
				},
				breadth = 1,
				length = 3,
				height = 19,
				fishCapacity = 16,
				componentInfos = new List<EntityDataComponentInfo>
				{
					new BoatLocomotorDataInfo()
					{
						maxSpeed = 0.04f,
						accelerationFactor = 0.005f,
					}
				}
			});
		}
	}
}
