/*
 * Holds extra flora entries and the integer ids of disabled flora.
 */
using System.Collections.Generic;

public class FloraOverrideInfo
{
	public List<FloraInfo> flora = new List<FloraInfo>();
	public List<int> disabledFloraIds = new List<int>();
}
