/// <summary>
/// Compares BiomeId values with == and hashes each one by its integer value, through one shared
/// instance.
/// </summary>
public class BiomeIdComparer : System.Collections.Generic.IEqualityComparer<BiomeId>
{
	public static BiomeIdComparer instance = new BiomeIdComparer();

	public bool Equals(BiomeId x, BiomeId y)
	{
		return x == y;
	}

	public int GetHashCode(BiomeId x)
	{
		return (int)x;
	}
}
