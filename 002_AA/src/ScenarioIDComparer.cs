/*
 * Equality comparer for ScenarioID dictionary keys, comparing with == and hashing by int value.
 */
using System.Collections.Generic;

public class ScenarioIDComparer : IEqualityComparer<ScenarioID>
{
	public bool Equals(ScenarioID x, ScenarioID y) => x == y;


	public int GetHashCode(ScenarioID x) => (int)x;


	public static ScenarioIDComparer instance = new ScenarioIDComparer();
}
