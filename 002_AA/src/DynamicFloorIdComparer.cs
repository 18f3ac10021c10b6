/// <summary>
/// Compares DynamicFloorId values with == and hashes each one by its integer value, through a
/// single shared static instance.
/// </summary>
public class DynamicFloorIdComparer : System.Collections.Generic.IEqualityComparer<DynamicFloorId>
{
	public static DynamicFloorIdComparer instance = new DynamicFloorIdComparer();

	public bool Equals(DynamicFloorId x, DynamicFloorId y)
	{
		return x == y;
	}

	public int GetHashCode(DynamicFloorId x)
	{
		return (int)x;
	}
}
