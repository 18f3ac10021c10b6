/*
 * Lets collections keyed by VictoryMedalType compare keys by enum value and hash them by casting
 * to int.
 */
using System.Collections.Generic;

public class VictoryMedalTypeComparer : IEqualityComparer<VictoryMedalType>
{
    public static VictoryMedalTypeComparer instance = new VictoryMedalTypeComparer();

    public bool Equals(VictoryMedalType x, VictoryMedalType y)
    {
        return x == y;
    }

    public int GetHashCode(VictoryMedalType x)
    {
        return (int)x;
    }
}
