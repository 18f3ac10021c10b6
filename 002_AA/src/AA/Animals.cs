/*
 * Builds the built-in animal list: a SheepInfo for SHEEP and a plain AnimalInfo for COW, each with
 * one locomotor component at maxSpeed 0.01.
 */
using System.Collections.Generic;

namespace AA
{
	public class Animals
	{
		public static List<AnimalInfo> Get()
		{
			// Each call creates a new list and new info objects, so a caller that edits the result
			// does not change what later calls return.
			List<AnimalInfo> animalList = new List<AnimalInfo>();

			animalList.Add(new SheepInfo
			{
				typeId = AnimalID.SHEEP,
				componentInfos = new List<EntityDataComponentInfo>()
				{
					new EntityLocomotorDataInfo()
					{
						maxSpeed = 0.01f
					}
				}
			});

			animalList.Add(new AnimalInfo
			{
				typeId = AnimalID.COW,
				componentInfos = new List<EntityDataComponentInfo>()
				{
					new EntityLocomotorDataInfo()
					{
						maxSpeed = 0.01f
					}
				}
			});

			return animalList;
		}
	}
}
