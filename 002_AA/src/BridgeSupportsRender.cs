/*
 * Hands a bridge's supports to each configured leg render by matching the leg's id against the
 * bridge's support dictionary. Legs whose id has no entry are left unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class BridgeSupportsRender : MonoBehaviour
{
    public List<BridgeSupportsSupportRender> supports;

    private float baseOffsetY = 0.2f;

    public void Init(Bridge bridge, FloorIntVector2 rotation)
    {
        foreach (BridgeSupportsSupportRender _support in supports)
        {
            int offsetId = _support.id;

            if (bridge.bridgeSupportDict.TryGetValue(offsetId, out BridgeSupport _bSup))
            {
                _support.Init(bridge, rotation, _bSup);
            }
        }
    }
}
