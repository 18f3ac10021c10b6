/*
 * Pooled indicator that only exposes two inspector-assigned groups, default and error.
 */
using UnityEngine;

public class BridgeClearanceIndicatorRender : AssetPoolItem
{
	public GameObject defaultGrp;
	public GameObject errorGrp;
}
