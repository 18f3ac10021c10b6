/*
 * Destroys a road bridge identified by uid through the game and reports a focus layer taken from
 * the bridge's first segment. The uid is the only field written to and read from the byte buffer,
 * so Process and GetFocusLayer each look the bridge up afresh.
 */
using UnityEngine;
using System.CodeDom.Compiler;

public class RemoveRoadBridgeUserCommand : UserCommand
{
    #region Overriden from UserCommand <RemoveRoadBridgeUserCommand>
    public override byte byteTypeId { get => 133; set { } }

    #endregion
    public int roadBridgeUId;

    public RemoveRoadBridgeUserCommand() { }
    public RemoveRoadBridgeUserCommand(RoadBridge roadBridge)
    {
        roadBridgeUId = roadBridge.uid;
    }

    /// <summary>
    /// Returns false without any change when the uid no longer matches a bridge.
    /// </summary>
    public override bool Process()
    {
        RoadBridge roadBridge = Game.instance.GetEntityByUId<RoadBridge>(roadBridgeUId);
        if (roadBridge == null)
        {
            return false;
        }
        Game.instance.DestroyRoadBridge(roadBridge);
        return true;
    }

    public override FloorTileLayer GetFocusLayer()
    {
        RoadBridge roadBridge = Game.instance.GetEntityByUId<RoadBridge>(roadBridgeUId);
        // A bridge with no segments has no first segment to read, so null is returned instead of
        // indexing an empty list.
        if (roadBridge == null || roadBridge.segments.Count == 0)
        {
            return null;
        }
        return roadBridge.segments[0].occupierData.mainBaseLayer;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - roadBridgeUId: {1}", base.ToString(), roadBridgeUId);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(roadBridgeUId, buffer, offset);

        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out roadBridgeUId, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
