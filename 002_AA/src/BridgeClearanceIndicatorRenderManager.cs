/*
 * Draws pooled bridge clearance indicators on floor tiles in a default or error look; Clear resets
 * the pooled indicators of this type in one call.
 */
using UnityEngine;

public class BridgeClearanceIndicatorRenderManager : BaseMonoBehaviour
{
	public void Draw(FloorTileLayer floorTileLayer, int height, bool isError)
	{
		BridgeClearanceIndicatorRender indicator = ResourceSingleton<AssetPoolManager>.Instance.Get<BridgeClearanceIndicatorRender>();
		indicator.defaultGrp.SetActive(!isError);
		indicator.errorGrp.SetActive(isError);
		
		indicator.Activate(transform, true);
		Transform indicatorTfm = indicator.transform;
		// The 0.5 offsets centre the indicator on the tile, and height 20 gives a Y scale of 2.
		indicatorTfm.position = new Vector3(floorTileLayer.coord.x + 0.5f, floorTileLayer.avgUpperHeight * 0.1f, floorTileLayer.coord.y + 0.5f);
		indicatorTfm.localScale = new Vector3(1f, 1f * height * 0.1f, 1f);
	}
	
	public void Clear()
	{
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<BridgeClearanceIndicatorRender>();
	}
}
