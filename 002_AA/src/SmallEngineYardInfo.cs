/*
 * Derives from BaseEngineYardInfo and runs an empty startup hook, adding nothing.
 */
using UnityEngine;

public class SmallEngineYardInfo : BaseEngineYardInfo
{
    [RuntimeInitializeOnLoadMethod]
    static void OnInit()
    {
    }
}
