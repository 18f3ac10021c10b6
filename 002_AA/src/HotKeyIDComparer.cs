using System.Collections.Generic;

/// <summary>
/// Equality and hash use the enum's integer value; share the one instance.
/// </summary>
public class HotKeyIDComparer : IEqualityComparer<HotKeyID>
{
	public static HotKeyIDComparer instance = new HotKeyIDComparer();

	public bool Equals(HotKeyID x, HotKeyID y)
	{
		return x == y;
	}

	public int GetHashCode(HotKeyID x)
	{
		return (int)x;
	}
}
