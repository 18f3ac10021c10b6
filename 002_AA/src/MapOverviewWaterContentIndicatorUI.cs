/*
 * Pooled map marker for a visible water content or content group. Init stores the type, the group
 * or single content, the map coordinate and holder, sets the icon and resets the colours, then
 * Refresh picks which label shows. CustomUpdate keeps it positioned over the camera view each
 * frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapOverviewWaterContentIndicatorUI : AssetPoolItem
{
	public RectTransform mainRect;
	public Image iconImg;
	public Image circleImg;
	public TextMeshProUGUI amountLbl;
	public Image infinityImg;
	private RectTransform holderTfm;
	private WaterContent waterContent;
	private WaterContentGroup waterContentGroup;
	private WaterContentID waterContentTypeId;
	private FloorIntVector2 coord;

	public void Init(WaterContentID waterContentTypeId, WaterContentGroup waterContentGroup, WaterContent waterContent, FloorIntVector2 coord, RectTransform holderTfm)
	{
		this.waterContentTypeId = waterContentTypeId;
		this.waterContentGroup = waterContentGroup;
		this.waterContent = waterContent;
		this.holderTfm = holderTfm;
		this.coord = coord;
		iconImg.sprite = IconManager.instance.GetSpriteIcon(waterContentTypeId);
		infinityImg.color = circleImg.color = Color.white;
		Refresh();
	}

	public override void Activate()
	{
		base.Activate();
	}

	public override void Deactivate()
	{
		// Clearing the entity references stops an inactive pooled marker from holding on to map
		// objects.
		waterContent = null;
		waterContentGroup = null;
		base.Deactivate();
	}

	public void CustomUpdate()
	{
		var posPct = CameraManager.instance.GetPosForWorldObj(coord);
		
		// Positions are fractions of the holder, and the 0.02 margin keeps markers just past the
		// edge visible: x = 1.01 stays shown, while 1.03 is hidden.
		if (posPct.x < -0.02f || posPct.x > 1.02f || posPct.y < -0.02f || posPct.y > 1.02f)
		{
			this.gameObject.SetActive(false);
		}

		else
		{
			this.gameObject.SetActive(true);	
		}

		// Size 0 pins the marker to the left and bottom edges. For example, x = 0.5 in an 800-wide
		// holder gives a 400 inset.
		mainRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, posPct.x * holderTfm.rect.width, 0);
		mainRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, posPct.y * holderTfm.rect.height, 0);
	}

	public void Refresh()
	{
		// The hidden type shows "?" and returns early; groups and single contents hide both the
		// label and the infinity image.
		if (waterContentTypeId == WaterContentID._HIDDEN)
		{
			infinityImg.gameObject.SetActive(false);
			amountLbl.gameObject.SetActive(true);
			amountLbl.text = "?";
			return;
		}

		else if (waterContentGroup != null)
		{
			amountLbl.gameObject.SetActive(false);
			infinityImg.gameObject.SetActive(false);
		}

		else if (waterContent != null)
		{
			amountLbl.gameObject.SetActive(false);
			infinityImg.gameObject.SetActive(false);
		}
	}
}
