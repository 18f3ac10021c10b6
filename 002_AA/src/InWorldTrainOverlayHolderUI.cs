using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Marker over a train: its name shows while the marker is expanded. ToggleForceExpand keeps it
/// expanded; the render hands it back to the pool when it contracts.
/// </summary>
public class InWorldTrainOverlayHolderUI : InWorldOverlayUI
{
    [Flags]
    public enum RefreshTypes
    {
        NONE = 1 << 0,
        _ALL = 1 << 1,
    }

    public GameObject nameGrp;
    public TextMeshProUGUI nameLbl;

    Entity entity;
    EntityRender entityRender;
    bool isExpanded;
    public bool isForceExpand { get; private set; }

    public void Init(Entity entity, EntityRender entityRender)
    {
        this.entity = entity;
        this.entityRender = entityRender;
        isExpanded = false;
        isForceExpand = false;
        SetPosition(entityRender.GetInWorldOverlayPosition());
    }

    public override void Activate()
    {
        GameUI.instance.AddActiveInWorldOverlay(this);
        base.Activate();
    }

    public override void Deactivate()
    {
        entity = null;
        entityRender = null;
        isForceExpand = false;
        GameUI.instance.RemoveActiveInWorldOverlay(this);
        base.Deactivate();
    }

    public void Redraw(RefreshTypes refreshTypes)
    {
        nameLbl.text = entity.GetName();
        nameGrp.SetActive(isExpanded);
    }

    public void Expand()
    {
        isExpanded = true;
        Redraw(RefreshTypes._ALL);
    }

    public void ToggleForceExpand(bool isForceExpand)
    {
        this.isForceExpand = isForceExpand;
        if (isForceExpand)
            Expand();
    }

    /// <summary>
    /// The marker moves with the train.
    /// </summary>
    public override void CustomUpdate()
    {
        if (entityRender != null)
            SetPosition(entityRender.GetInWorldOverlayPosition());
        base.CustomUpdate();
    }
}
