/*
 * Builds a road bridge between two tiles for the issuing player. The constructor stores the tile
 * references, direction, manual height change and auto-construction flag, and logs the height
 * change. Process runs bridge validation again on the current board. That validation also produces
 * the per-segment layer results and layer adjustments, which are passed straight to
 * CreateRoadBridge. An invalid result or a null bridge makes the command fail.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CreateRoadBridgeUserCommand : UserCommand
{
    private RoadBridgeID roadBridgeTypeId;
    private FloorIntVector2 direction;
    private FloorTileLayerRef startLayerRef;
    private FloorTileLayerRef endLayerRef;
    private int heightChange;
    private bool isAutoConstruction;

    public override byte byteTypeId
    {
        get
        {
            return (byte)FixedUserCommandTypeID.CREATE_ROAD_BRIDGE;
        }
        set
        {
        }
    }

    public CreateRoadBridgeUserCommand()
    {

    }

    public CreateRoadBridgeUserCommand(RoadBridgeID roadBridgeTypeId, FloorIntVector2 direction, FloorTileLayer startLayer,
        FloorTileLayer endLayer, int heightChange, bool isAutoConstruction)
    {
        this.roadBridgeTypeId = roadBridgeTypeId;
        this.direction = direction;
        this.startLayerRef = startLayer.GetRef();
        this.endLayerRef = endLayer.GetRef();
        this.heightChange = heightChange;
        this.isAutoConstruction = isAutoConstruction;
        Debug.LogFormat("CreateRoadBridgeUserCommand - heightChange: {0}", heightChange);
    }

    public override bool Process()
    {
        FloorTileLayer startLayer = startLayerRef.GetLayer();
        FloorTileLayer endLayer = endLayerRef.GetLayer();
        Player player = Game.instance.playerManager.GetPlayerByGameId(playerId);

        ValidityResult validityResult = new ValidityResult();
        List<RoadBridgeSegmentLayerResult> roadBridgeSegmentLayerResults = new List<RoadBridgeSegmentLayerResult>();
        // Excess cost is not calculated here; only the validity result, its layer adjustments and
        // the segment results are used afterwards.
        Game.instance.ValidateRoadBridge(player, roadBridgeTypeId, startLayer, endLayer, calculateExcessCost: false, manualHeightChange: heightChange, out int totalCost, out FloorTileLayer finalLayer, ref roadBridgeSegmentLayerResults, ref validityResult);

        if (validityResult.type != ValidityResultType.None)
        {
            return false;
        }

        // Direction takes no part in validation; it is given only to CreateRoadBridge.
        if (Game.instance.CreateRoadBridge(GetPlayer(), roadBridgeTypeId, direction, roadBridgeSegmentLayerResults, validityResult.layerAdjustments, isAutoConstruction) == null)
        {
            return false;
        }

        return true;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - roadBridgeTypeId: {1}, heightChange:{2}, startLayerRef: {3}, endLayerRef: {4}", base.ToString(), roadBridgeTypeId, heightChange, startLayerRef, endLayerRef);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // This order must match Deserialise: direction sits between the type id and the start
        // reference, and height change and auto-construction follow the end reference.
        offset = DataEncoder.Encode(roadBridgeTypeId, buffer, offset);

        offset = DataEncoder.Encode(direction, buffer, offset);

        offset = startLayerRef.Serialise(buffer, offset);
        offset = endLayerRef.Serialise(buffer, offset);

        offset = DataEncoder.Encode(heightChange, buffer, offset);
        offset = DataEncoder.Encode(isAutoConstruction, buffer, offset);

        offset = base.Serialise(buffer, offset);
        return offset;
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out roadBridgeTypeId, buffer, offset);

        // Bundles older than this contain no direction, so it keeps its default value and the
        // start reference is read next.
        if (CoreManager.instance.currentDeserialiseBundleVersion >= 1311)
        {
            offset = DataEncoder.Decode(out direction, buffer, offset);
        }

        startLayerRef = new FloorTileLayerRef();
        offset = startLayerRef.Deserialise(buffer, offset);
        endLayerRef = new FloorTileLayerRef();
        offset = endLayerRef.Deserialise(buffer, offset);

        // Height change and auto-construction are read together; older bundles leave them at their
        // defaults (0 and false).
        if (CoreManager.instance.currentDeserialiseBundleVersion >= 1312)
        {
            offset = DataEncoder.Decode(out heightChange, buffer, offset);
            offset = DataEncoder.Decode(out isAutoConstruction, buffer, offset);
        }

        offset = base.Deserialise(buffer, offset);
        return offset;
    }
}
