/*
 * Shared static boat list; Get returns that same list, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boats
{
    public static List<AA.BoatInfo> boats = new List<AA.BoatInfo>();

    public static List<AA.BoatInfo> Get()
    {
        return boats;
    }

}
