/// <summary>
/// One tile of a tunnel, on the layer it runs through. Saved with its tunnel's uid.
/// </summary>
public class TunnelSegment : Entity
{
    public TunnelSegmentID typeId;
    public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (TunnelSegmentID)value; } }

    /// <summary>
    /// Set at creation; after a load it comes from the saved uid and is null if that uid was -1 or
    /// is not found.
    /// </summary>
    public Tunnel parentTunnel { get; private set; }

    int ppParentTunnelUId = -1;

    public void OnCreation(Tunnel parentTunnel, FloorTileLayer layer, FloorIntVector2 rotation)
    {
        this.parentTunnel = parentTunnel;
        // Takes the tunnel's owner, so the tunnel must have its owner before its segments are
        // made, as Tunnel.OnCreation ensures.
        SetOwner(parentTunnel.ownerData.owner);
        // Occupies the layer as an environment occupier at the layer's own coord.
        SetOccupier(FloorTileLayer.OccupierType.ENVIRONMENT, layer, layer.coord, rotation, null);
        base.OnCreation();
    }

    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();
        parentTunnel = Game.instance.GetEntityByUId<Tunnel>(ppParentTunnelUId);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Writes -1 when there is no parent tunnel.
        offset = DataEncoder.Encode(parentTunnel != null ? parentTunnel.uid : -1, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppParentTunnelUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
