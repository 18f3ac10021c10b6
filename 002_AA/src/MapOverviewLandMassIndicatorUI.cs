/*
 * Places one island marker on the map overview. Init stores the island's coordinate and the holder
 * rect, and CustomUpdate converts the coordinate to a normalised camera position, hiding the
 * marker when that falls outside 0..1.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MapOverviewLandMassIndicatorUI : AssetPoolItem
{
    public RectTransform mainRect;
    public Image iconImg;
    public Image circleImg;

    private RectTransform holderTfm;
    private FloorIntVector2 coord;
    public void Init(FloorIntVector2 coord, RectTransform holderTfm)
    {
        this.holderTfm = holderTfm;
        this.coord = coord;
    }

    public void CustomUpdate()
    {

        Vector3 pos = CameraManager.instance.GetPosForWorldObj(coord);

        if (pos.x < 0 || pos.x > 1 || pos.y < 0 || pos.y > 1f)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }

        // The marker is moved even when hidden; e.g. pos (0.25, 0.5) in a 400x200 holder puts it
        // 100 from the left and 100 from the bottom.
        mainRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, pos.x * holderTfm.rect.width, 0f);
        mainRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, pos.y * holderTfm.rect.height, 0f);
    }
}
