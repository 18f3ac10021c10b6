/*
 * Hosts an empty startup hook; no building is registered here.
 */
using UnityEngine;

public class LargeTrainStationInfo : BuildingInfo
{
    [RuntimeInitializeOnLoadMethod]
    static void OnInit()
    {
    }
}
