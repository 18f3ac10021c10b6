using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Equality and hash use the enum's integer value; share the one instance.
/// </summary>
public class KeyCodeComparer : IEqualityComparer<KeyCode>
{
	public static KeyCodeComparer instance = new KeyCodeComparer();

	public bool Equals(KeyCode x, KeyCode y)
	{
		return x == y;
	}

	public int GetHashCode(KeyCode x)
	{
		return (int)x;
	}
}
