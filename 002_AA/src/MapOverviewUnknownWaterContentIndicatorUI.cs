/// <summary>
/// Pooled marker that the water contents sub-panel places on each unrevealed spot or group.
/// CustomUpdate hides it just outside the camera view and pins it to the matching fraction of the
/// holder's width and height.
/// </summary>
public class MapOverviewUnknownWaterContentIndicatorUI : AssetPoolItem
{
	public UnityEngine.RectTransform mainRect;
	private UnityEngine.RectTransform holderTfm;
	private FloorIntVector2 coord;

	public void Init(FloorIntVector2 coord, UnityEngine.RectTransform holderTfm)
	{
		this.holderTfm = holderTfm;
		this.coord = coord;
	}

	public void CustomUpdate()
	{
		var posPct = CameraManager.instance.GetPosForWorldObj(coord);
		
		if (posPct.x < -0.02f || posPct.x > 1.02f || posPct.y < -0.02f || posPct.y > 1.02f)
		{
			this.gameObject.SetActive(false);
		}

		else
		{
			this.gameObject.SetActive(true);	
		}

		mainRect.SetInsetAndSizeFromParentEdge(UnityEngine.RectTransform.Edge.Left, posPct.x * holderTfm.rect.width, 0);
		mainRect.SetInsetAndSizeFromParentEdge(UnityEngine.RectTransform.Edge.Bottom, posPct.y * holderTfm.rect.height, 0);
	}
}
