using UnityEngine;

/// <summary>
/// Marker over an entity that can be picked in the current input mode; the alternate form marks a
/// second kind of choice, and the hover group shows while the pointer is over the entity.
/// </summary>
public class InWorldSelectableIndicatorOverlayUI : InWorldOverlayUI
{
    public GameObject defaultGrp;
    public GameObject alternateGrp;
    public GameObject hoverGrp;

    public void Init(Vector3 worldPos, bool isAlternate)
    {
        SetPosition(worldPos);
        defaultGrp.SetActive(!isAlternate);
        alternateGrp.SetActive(isAlternate);
        hoverGrp.SetActive(false);
    }

    public override void Activate()
    {
        GameUI.instance.AddActiveInWorldOverlay(this);
        base.Activate();
    }

    public override void Deactivate()
    {
        GameUI.instance.RemoveActiveInWorldOverlay(this);
        base.Deactivate();
    }

    public void ChangeHover(bool isHover)
    {
        hoverGrp.SetActive(isHover);
    }
}
