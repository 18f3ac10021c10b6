/*
 * Tunnel segment sub-asset render for brick tunnels, adding nothing to its base type.
 */
using UnityEngine;

public class BrickTunnelSegmentSubAssetRender : TunnelSegmentSubAssetRender {

}
