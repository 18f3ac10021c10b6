/*
 * Init places the marker once from the bridge's render and hides the name. The rollover calls set
 * isEntityRollOver and redraw. Redraw shows the name only during rollover. While the bridge is
 * incomplete, Redraw keeps one construction icon taken from the pool, and it releases that icon
 * once the bridge is complete or the marker deactivates.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Marker over a road bridge: its construction progress icon while it is being built, and its
/// name while the bridge is rolled over.
/// </summary>
public class InWorldRoadBridgeOverlayHolderUI : InWorldOverlayUI
{
    public Transform iconHolderTfm;
    public GameObject nameGrp;
    public TextMeshProUGUI nameLbl;

    RoadBridge roadBridge;
    InWorldRoadBridgeSegmentOverlayConstructionUI constructionIcon;
    bool isEntityRollOver;

    public void Init(RoadBridge roadBridge, EntityRender entityRender)
    {
        this.roadBridge = roadBridge;
        isEntityRollOver = false;
        SetPosition(entityRender.GetInWorldOverlayPosition());
        nameLbl.text = roadBridge.GetName();
        nameGrp.SetActive(false);
    }

    public override void Activate()
    {
        GameUI.instance.AddActiveInWorldOverlay(this);
        base.Activate();
    }

    public override void Deactivate()
    {
        // Init never resets constructionIcon, so the icon must go back here, or a reused marker
        // would start with a stale icon.
        ReleaseIcon();
        roadBridge = null;
        GameUI.instance.RemoveActiveInWorldOverlay(this);
        base.Deactivate();
    }

    public void AddEntityRenderRollover()
    {
        isEntityRollOver = true;
        Redraw();
    }

    public void RemoveEntityRenderRollover()
    {
        isEntityRollOver = false;
        Redraw();
    }

    public void Redraw()
    {
        nameGrp.SetActive(isEntityRollOver);
        if (!roadBridge.IsComplete())
        {
            // The null check stops repeated Redraw calls from taking a second icon while one is
            // already shown.
            if (constructionIcon == null)
            {
                constructionIcon = ResourceSingleton<AssetPoolManager>.Instance.Get<InWorldRoadBridgeSegmentOverlayConstructionUI>();
                constructionIcon.Init(roadBridge, 100);
                constructionIcon.SetMode(InWorldEntityOverlayBaseUI.Mode.WORLD);
                constructionIcon.Activate(iconHolderTfm, true);
            }
        }
        else
        {
            ReleaseIcon();
        }
    }

    void ReleaseIcon()
    {
        // With no icon held this does nothing, so both Deactivate and Redraw can call it on a
        // complete bridge.
        if (constructionIcon == null)
            return;
        ResourceSingleton<AssetPoolManager>.Instance.ResetItem(constructionIcon);
        constructionIcon = null;
    }
}
