/*
 * Declares a university type whose startup hook adds no building definition.
 */
using UnityEngine;

public class UniversityInfo : BuildingInfo
{
    [RuntimeInitializeOnLoadMethod]
    private static void OnInit()
    {
    }
}
