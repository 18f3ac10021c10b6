/*
 * Holds animal entries and the integer IDs of disabled animals; both lists start empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AA
{
	public class AnimalsOverrideInfo
	{
		public List<AnimalInfo> animals = new List<AnimalInfo>();

		public List<int> disabledAnimalIds = new List<int>();
	}
}
