/*
 * Renders an iron bridge on top of BridgeRender, adding support legs, end joins and material swaps
 * for validity. On creation it builds the supports, shows or hides the join pieces and applies the
 * normal material. Events then update each part: support changes rebuild the legs, neighbour
 * changes recheck the joins, and validity changes switch between the normal material and the valid
 * or invalid placement materials. Reset puts the normal material back.
 */
using UnityEngine;

public class BridgeIronRender : BridgeRender
{
    public MeshRenderer mainMeshRenderer;

    public GameObject startJoinGrp;
    public GameObject endJoinGrp;

    [Header("Support")]
    public BridgeSupportsRender supportsRender;

    public override void OnCreation(Entity entity)
    {
        base.OnCreation(entity);
        UpdateSupports(bridge.isSupported);
        UpdateEnds();

        // Creation always starts from the normal material, whatever the bridge state is.
        UpdateValidity(false, true);
    }

    public override void Reset()
    {
        // The normal material is restored before base reset, so a reused render does not keep a
        // valid or invalid look.
        UpdateValidity(false, true);
        base.Reset();
    }

    private void UpdateEnds()
    {
        // Join pieces show only for an ACTIVE bridge whose main base layer holds a Track.
        // Otherwise both are hidden.
        if (bridge.state == Bridge.State.ACTIVE)
        {
            Track track;
            if (bridge.occupierData.mainBaseLayer.HasOccupier(out track))
            {
                Track northTrack = track.GetTrackNeighbourByLocalConnection(FloorIntVector2.NORTH);
                Track southTrack = track.GetTrackNeighbourByLocalConnection(FloorIntVector2.SOUTH);

                // The start join matches the south neighbour and the end join the north neighbour.
                // Each shows only when that neighbour's main base layer is of type BRIDGE.
                startJoinGrp.SetActive(southTrack != null && southTrack.occupierData.mainBaseLayer.type == FloorTileLayer.Type.BRIDGE);
                endJoinGrp.SetActive(northTrack != null && northTrack.occupierData.mainBaseLayer.type == FloorTileLayer.Type.BRIDGE);
            }
            else
            {
                startJoinGrp.gameObject.SetActive(false);
                endJoinGrp.gameObject.SetActive(false);
            }
        }
        else
        {
            startJoinGrp.gameObject.SetActive(false);
            endJoinGrp.gameObject.SetActive(false);
        }
    }

    private void UpdateSupports(bool isOn)
    {
        // Bridges without a supports render skip support handling.
        if (supportsRender == null)
        {
            return;
        }

        supportsRender.gameObject.SetActive(isOn);

        if (isOn)
        {
            // A temporary bridge is oriented by its temporary occupier rotation, and a placed one
            // by its occupier rotation.
            if (bridge.state == Bridge.State.TEMPORARY)
            {
                supportsRender.Init(bridge, bridge.tempOccupierData.rotation);
            }
            else
            {
                supportsRender.Init(bridge, bridge.occupierData.rotation);
            }
        }
    }

    private void UpdateValidity(bool isTemp, bool isValid)
    {
        if (!isTemp)
        { // set normal material
            // Passing true also finds inactive renderers, so children that are hidden now get the
            // normal material too. Assigning .material gives each renderer its own material
            // instance.
            MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>(true);
            foreach (MeshRenderer _rend in meshRenderers)
            {
                _rend.material = ResourceSingleton<GlobalAssetManager>.Instance.ironBridgeMat;
            }
        }
        else
        { // set valid/invalid material
            MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer _rend in meshRenderers)
            {
                _rend.material = isValid ? ResourceSingleton<GlobalAssetManager>.Instance.ironBridgeValidMat : ResourceSingleton<GlobalAssetManager>.Instance.ironBridgeInvalidMat;
            }
        }
    }

    public override bool ProcessEvent(EntityEvent entityEvent)
    {
        if (base.ProcessEvent(entityEvent))
        {
            return true;
        }

        switch (entityEvent.type)
        {
            case EntityEvent.Type.BridgeSupportUpdated:
                // A targetInt of 1 means true for both the support and the validity events.
                UpdateSupports(entityEvent.targetInt == 1);
                return true;
            case EntityEvent.Type.BridgeNeighbourUpdated:
                UpdateEnds();
                return true;
            case EntityEvent.Type.BridgeValidityUpdated:
                // Only a TEMPORARY bridge gets the valid or invalid material. Any other state goes
                // back to the normal one.
                UpdateValidity(bridge.state == Bridge.State.TEMPORARY, entityEvent.targetInt == 1);
                return true;
        }

        return false;
    }
}
