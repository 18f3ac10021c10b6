/// <summary>
/// Compares Unit.State values with == and hashes each state by its integer value, through one
/// shared instance.
/// </summary>
public class UnitStateComparer : System.Collections.Generic.IEqualityComparer<Unit.State>
{
	public static UnitStateComparer instance = new UnitStateComparer();

	public bool Equals(Unit.State x, Unit.State y)
	{
		return x == y;
	}

	public int GetHashCode(Unit.State x)
	{
		return (int)x;
	}
}
