/*
 * Declares a startup hook for the shipyard that registers nothing.
 */
using UnityEngine;

public class ShipyardInfo : BuildingInfo
{
    [RuntimeInitializeOnLoadMethod]
    static void OnInit()
    {
    }
}
