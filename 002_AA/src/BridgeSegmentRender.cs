/*
 * Pooled bridge segment type that adds nothing to AssetPoolItem.
 */
using UnityEngine;

public class BridgeSegmentRender : AssetPoolItem
{

}
