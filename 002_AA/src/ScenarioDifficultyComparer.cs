/*
 * Equality comparer for ScenarioDifficulty keys: values compare with == and hash as the value cast
 * to a byte.
 */
using System.Collections.Generic;

public class ScenarioDifficultyComparer : IEqualityComparer<ScenarioDifficulty>
{
	public bool Equals(ScenarioDifficulty x, ScenarioDifficulty y)
	{
		return x == y;
	}

	public int GetHashCode(ScenarioDifficulty x)
	{
		return (byte)x;
	}

	public static ScenarioDifficultyComparer instance = new ScenarioDifficultyComparer();
}
