/// <summary>
/// One tile of a road bridge: it stands on its deck layer. Saved with its bridge's uid.
/// </summary>
public class RoadBridgeSegment : Entity
{
    public RoadBridgeSegmentID typeId;
    public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (RoadBridgeSegmentID)value; } }

    public RoadBridge parentRoadBridge { get; private set; }

    int ppParentRoadBridgeUId = -1;

    public void OnCreation(RoadBridge parentRoadBridge, FloorTileLayer deckLayer, FloorIntVector2 rotation)
    {
        this.parentRoadBridge = parentRoadBridge;
        SetOwner(parentRoadBridge.ownerData.owner);
        SetOccupier(FloorTileLayer.OccupierType.ENVIRONMENT, deckLayer, deckLayer.coord, rotation, null);
        base.OnCreation();
    }

    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();
        parentRoadBridge = Game.instance.GetEntityByUId<RoadBridge>(ppParentRoadBridgeUId);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(parentRoadBridge != null ? parentRoadBridge.uid : -1, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppParentRoadBridgeUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
