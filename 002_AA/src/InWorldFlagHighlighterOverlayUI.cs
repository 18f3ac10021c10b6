using UnityEngine;

/// <summary>
/// Marker over a flag that belongs to the building being looked at. Init must run before Activate,
/// because CustomUpdate follows the flag render.
/// </summary>
public class InWorldFlagHighlighterOverlayUI : InWorldOverlayUI
{
    FlagRender flagRender;
    public Building building { get; private set; }

    public void Init(FlagRender flagRender, Building building)
    {
        this.flagRender = flagRender;
        this.building = building;
    }

    public override void Activate()
    {
        GameUI.instance.AddActiveInWorldOverlay(this);
        base.Activate();
    }

    public override void Deactivate()
    {
        flagRender = null;
        building = null;
        GameUI.instance.RemoveActiveInWorldOverlay(this);
        base.Deactivate();
    }

    public override void CustomUpdate()
    {
        if (flagRender != null)
            SetPosition(flagRender.GetInWorldOverlayPosition());
        base.CustomUpdate();
    }
}
