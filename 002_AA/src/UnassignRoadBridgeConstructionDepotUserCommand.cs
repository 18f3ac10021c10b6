/*
 * Breaks the link between a road bridge and the construction depot building assigned to it.
 * Process resolves both from their uids and returns false when either is missing. Otherwise it
 * clears the link on both sides: first on the bridge, then on the depot's production data viewed
 * as road bridge construction depot data. The two uids are serialised in order before the base
 * fields.
 */
using UnityEngine;

public class UnassignRoadBridgeConstructionDepotUserCommand : UserCommand {
    #region Overriden from UserCommand <UnassignRoadBridgeConstructionDepotUserCommand>
    public override byte byteTypeId { get => 132; set { } }

    #endregion
    int roadBridgeUId;
    int constructionDepotUId;

    public UnassignRoadBridgeConstructionDepotUserCommand() { }
    /// <summary>
    /// Both arguments are dereferenced for their uids, so neither may be null.
    /// </summary>
    public UnassignRoadBridgeConstructionDepotUserCommand(RoadBridge roadBridge, Building constructionDepot) {
        roadBridgeUId = roadBridge.uid;
        constructionDepotUId = constructionDepot.uid;
    }

    public override bool Process() {
        RoadBridge roadBridge = Game.instance.GetEntityByUId<RoadBridge>(roadBridgeUId);
        Building constructionDepot = Game.instance.GetEntityByUId<Building>(constructionDepotUId);

        if (roadBridge == null || constructionDepot == null) {
            return false;
        }

        // The bridge side is cleared first, and then the depot side through its production data.
        roadBridge.UnsetConstructionDepot();
        (constructionDepot.productionData as BuildingProductionRoadBridgeConstructionDepotData).UnsetRoadBridge();
        return true;
    }

    public override string ToString() {
        return ReusableData.FormatString("{0} - roadBridgeUId: {1}, constructionDepotUId: {2}", base.ToString(), roadBridgeUId, constructionDepotUId);
    }

    /// <summary>
    /// Order must match Deserialise, since each call returns the offset past its own bytes.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(roadBridgeUId, buffer, offset);
        offset = DataEncoder.Encode(constructionDepotUId, buffer, offset);

        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out roadBridgeUId, buffer, offset);
        offset = DataEncoder.Decode(out constructionDepotUId, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
