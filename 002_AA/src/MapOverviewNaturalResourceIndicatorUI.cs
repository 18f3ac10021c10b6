/*
 * Places one natural resource marker on the map overview and shows how much is there. Init stores
 * the resource type, its deposit group or mountain mine, its coordinate and the holder rect, then
 * calls Refresh to choose between a number, an infinity icon or a question mark. CustomUpdate
 * repositions the marker from the camera's normalised position for its coordinate. Markers are
 * pooled, and Deactivate drops the group and mine references before the base deactivation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MapOverviewNaturalResourceIndicatorUI : AssetPoolItem
{
    public RectTransform mainRect;
	public Image iconImg;
    public Image circleImg;
    public TextMeshProUGUI amountLbl;
    public Image infinityImg;

    private RectTransform holderTfm;
    private MountainNaturalResourceMine mountainNaturalResourceMine;
    private NaturalResourceGroup naturalResourceGroup;
    private NaturalResourceID naturalResourceTypeId;
    private FloorIntVector2 coord;

    /// <summary>
    /// Refresh checks naturalResourceGroup before mountainNaturalResourceMine, so if both are
    /// passed the marker shows the group amount.
    /// </summary>
    public void Init(NaturalResourceID naturalResourceTypeId, NaturalResourceGroup naturalResourceGroup, MountainNaturalResourceMine mountainNaturalResourceMine, FloorIntVector2 coord, RectTransform holderTfm)
    {
        this.naturalResourceTypeId = naturalResourceTypeId;
        this.naturalResourceGroup = naturalResourceGroup;
        this.mountainNaturalResourceMine = mountainNaturalResourceMine;
        this.holderTfm = holderTfm;
        this.coord = coord;

        iconImg.sprite = IconManager.instance.GetSpriteIcon(naturalResourceTypeId);

        infinityImg.color = circleImg.color = Color.white;

        Refresh();
    }

    public override void Activate()
    {
        base.Activate();
    }

    public override void Deactivate()
    {
        naturalResourceGroup = null;
        mountainNaturalResourceMine = null;
        base.Deactivate();
    }

    public void CustomUpdate()
    {
        Vector3 pos = CameraManager.instance.GetPosForWorldObj(coord);
        // Allows a 0.02 margin beyond the 0..1 view so markers just past an edge stay visible;
        // e.g. x = -0.01 shows and x = 1.03 hides. Island markers use no margin.
        if (pos.x < -0.02f || pos.x > 1.02f || pos.y < -0.02f || pos.y > 1.02f)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }

        mainRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, pos.x * holderTfm.rect.width, 0f);
        mainRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, pos.y * holderTfm.rect.height, 0f);
    }

    public void Refresh()
    {
        // Hidden resources show "?" before any group or mine check is made.
        if (naturalResourceTypeId == NaturalResourceID._HIDDEN)
        {
            infinityImg.gameObject.SetActive(false);
            amountLbl.gameObject.SetActive(true);
            amountLbl.text = "?";
            return;
        }

        if (naturalResourceGroup != null)
        {
            amountLbl.gameObject.SetActive(true);
            infinityImg.gameObject.SetActive(false);

            // In normal play the amount is what the player can see; in the map editor it is the
            // full total. In any other mode the label keeps its previous text.
            if (Game.instance.mode == Game.Mode.DEFAULT)
            {
                amountLbl.text = naturalResourceGroup.GetVisibleAmount(Player.me).ToString();
            }
            else if (Game.instance.mode == Game.Mode.MAP_EDITOR)
            {
                amountLbl.text = naturalResourceGroup.GetTotalAmount().ToString();
            }
        }
        else if (mountainNaturalResourceMine != null)
        {
            amountLbl.gameObject.SetActive(false);
            infinityImg.gameObject.SetActive(true);
        }    
    }
}
