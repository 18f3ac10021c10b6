/*
 * Base render for bridges. It sets the transform to the ground height and yaw from the bridge's
 * occupier data, using the temporary occupier data while the bridge is TEMPORARY. UpdateState
 * swaps the construction and main models. Subclasses use the protected bridge field for their own
 * parts.
 */
using System.Collections.Generic;
using UnityEngine;

public class BridgeRender : EntityRender
{
    public GameObject constructionGrp;
    public GameObject mainGrp;

    protected Bridge bridge;

    private List<BridgeSegmentRender> segments = new List<BridgeSegmentRender>();

    public override void OnCreation(Entity entity)
    {
        base.OnCreation(entity);

        bridge = entity as Bridge;
        // The state at creation decides which occupier data places the bridge first.
        if (bridge.state == Bridge.State.TEMPORARY)
        {
            OnTempPositionUpdated();
        }
        else
        {
            OnPositionUpdated();
        }
    }

    public override void Reset()
    {
        base.Reset();
    }

    protected override void OnPositionUpdated()
    {
        // set the height of the walkway
        GameRender.instance.floorRender.SetGroundLocationDirect(transform, bridge.occupierData.mainBaseLayer, bridge.occupierData.mainBaseLayer.lowHeight);
        
        transform.rotation = Quaternion.Euler(new Vector3(0, bridge.occupierData.rotation.ConvertToDegrees(), 0));
    }

    protected override void OnTempPositionUpdated()
    {
        // set the height of the walkway
        GameRender.instance.floorRender.SetGroundLocationDirect(transform, bridge.tempOccupierData.mainBaseLayer, bridge.tempOccupierData.overrideHeight);
        
        transform.rotation = Quaternion.Euler(new Vector3(0, bridge.tempOccupierData.rotation.ConvertToDegrees(), 0));
    }

    public void UpdateState()
    {
        // The construction model shows only in UNDER_CONSTRUCTION, and the main model shows in
        // every other state.
        constructionGrp.SetActive(bridge.state == Bridge.State.UNDER_CONSTRUCTION);
        mainGrp.SetActive(bridge.state != Bridge.State.UNDER_CONSTRUCTION);
    }
}
