/*
 * Poolable base for tunnel segment sub-assets, adding no members to AssetPoolItem.
 */
using UnityEngine;

public class TunnelSegmentSubAssetRender : AssetPoolItem {
}
