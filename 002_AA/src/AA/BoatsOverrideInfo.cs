/*
 * Holds boat entries and the integer IDs of disabled boats; both lists start empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AA
{
	public class BoatsOverrideInfo
	{
		public List<BoatInfo> boats = new List<BoatInfo>();

		public List<int> disabledBoatIds = new List<int>();
	}
}
