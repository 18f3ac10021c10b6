/// <summary>
/// Places a flag on one tile for the issuing player. Only the tile reference is stored, and it is
/// serialised ahead of the base command fields. Process resolves the tile, creates the flag,
/// rechecks the player's building transport connections from that tile, and succeeds only if a flag
/// was made.
/// </summary>
public class CreateFlagUserCommand : UserCommand
{
    private FloorTileLayerRef floorTileLayerRef;

    public override byte byteTypeId
    {
        get
        {
            return (byte)FixedUserCommandTypeID.CREATE_FLAG;
        }
        set
        {
        }
    }

    public CreateFlagUserCommand()
    {

    }

    public CreateFlagUserCommand(FloorTileLayer layer)
    {
        floorTileLayerRef = layer.GetRef();
    }

    public override bool Process()
    {
        FloorTileLayer layer = Game.instance.floorData.GetFloorTileLayerByRef(floorTileLayerRef);
        if (layer == null)
        {
            return false;
        }

        Player player = Game.instance.playerManager.GetPlayerByGameId(playerId);
        Flag flag = Game.instance.CreateFlag(layer, player, false);
        // Connections are rechecked even when CreateFlag returned null.
        player.RecheckBuildingTransportConnectionsFromLayer(layer);
        return flag != null;
    }

    public override FloorTileLayer GetFocusLayer()
    {
        return Game.instance.floorData.GetFloorTileLayerByRef(floorTileLayerRef);
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - floorTileLayerRef: {1}", base.ToString(), floorTileLayerRef);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = floorTileLayerRef.Serialise(buffer, offset);
        offset = base.Serialise(buffer, offset);
        return offset;
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        floorTileLayerRef = new FloorTileLayerRef();
        offset = floorTileLayerRef.Deserialise(buffer, offset);
        offset = base.Deserialise(buffer, offset);
        return offset;
    }
}
