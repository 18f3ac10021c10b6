using UnityEngine;

/// <summary>
/// View of one road bridge segment on its deck layer. The middle segment of a bridge carries the
/// bridge's overlay holder (construction progress and name on rollover).
/// </summary>
public class RoadBridgeSegmentRender : EntityRender
{
    protected RoadBridgeSegment segment;

    public InWorldRoadBridgeOverlayHolderUI overlayHolder { get; private set; }

    public override void OnCreation(Entity entity)
    {
        segment = entity as RoadBridgeSegment;
        base.OnCreation(entity);
        OnPositionUpdated();
        RefreshOverlayHolder();
    }

    public override void Reset()
    {
        ReleaseOverlayHolder();
        segment = null;
        base.Reset();
    }

    protected override void OnPositionUpdated()
    {
        if (segment.occupierData == null || segment.occupierData.mainBaseLayer == null)
            return;
        GameRender.instance.floorRender.SetGroundLocationDirect(transform, segment.occupierData.mainBaseLayer);
        transform.rotation = Quaternion.Euler(0f, segment.occupierData.rotation.ConvertToDegrees(), 0f);
    }

    /// <summary>
    /// Only the middle segment of a bridge of the local player holds the overlay.
    /// </summary>
    void RefreshOverlayHolder()
    {
        RoadBridge bridge = segment.parentRoadBridge;
        bool isOwn = bridge != null && bridge.ownerData != null && bridge.ownerData.owner != null && bridge.ownerData.owner.IsMe();
        if (isOwn && bridge.GetMiddleSegment() == segment)
        {
            if (overlayHolder == null)
            {
                overlayHolder = ResourceSingleton<AssetPoolManager>.Instance.Get<InWorldRoadBridgeOverlayHolderUI>();
                overlayHolder.Init(bridge, this);
                overlayHolder.Activate(GameUI.instance.inWorldOverlayHolder, true);
            }
            overlayHolder.Redraw();
        }
        else
        {
            ReleaseOverlayHolder();
        }
    }

    void ReleaseOverlayHolder()
    {
        if (overlayHolder == null)
            return;
        ResourceSingleton<AssetPoolManager>.Instance.ResetItem(overlayHolder);
        overlayHolder = null;
    }

    public override bool ProcessEvent(EntityEvent entityEvent)
    {
        if (base.ProcessEvent(entityEvent))
            return true;

        switch (entityEvent.type)
        {
            case EntityEvent.Type.RoadBridgeSegmentCompleted:
                RefreshOverlayHolder();
                return true;
        }
        return false;
    }
}
