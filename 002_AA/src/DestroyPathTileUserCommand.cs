/// <summary>
/// Removes the path from one floor tile layer owned by the issuing player. Prepare marks the layer
/// as pending path removal under this command's prepared uid, and Unprepare clears that mark; both
/// skip a layer that no longer resolves. Process refuses a missing layer, or one whose tile owner
/// is not the same player object. Otherwise it clears the layer's land routes and has the player
/// recheck building transport connections from it.
/// </summary>
public class DestroyPathTileUserCommand : UserCommand {
    private FloorTileLayerRef layerRef;

    public override byte byteTypeId { get { return 83; } set { } }

    public DestroyPathTileUserCommand() { }
    public DestroyPathTileUserCommand(FloorTileLayer layer) {
        this.layerRef = layer.GetRef();
    }

    public override void Prepare() {
        base.Prepare();

        FloorTileLayer layer = layerRef.GetLayer();
        if (layer == null) {
            return;
        }

        layer.AddRemovalPreparedPath(FloorIntVector2.ZERO, preparedCommandUId, true);
    }

    public override void Unprepare() {
        base.Unprepare();

        FloorTileLayer layer = layerRef.GetLayer();
        if (layer == null) {
            return;
        }

        layer.RemoveRemovalPreparedPath(preparedCommandUId, true);
    }

    public override bool Process() {
        FloorTileLayer layer = layerRef.GetLayer();
        if (layer == null) {
            return false;
        }

        Player player = Game.instance.playerManager.GetPlayerByGameId(playerId);
        // Ownership is checked by reference, so the tile's owner must be the very player object
        // returned for playerId.
        if (!ReferenceEquals(layer.parentTile.owner, player)) {
            return false;
        }

        // Always recheck after path change
        layer.ClearAllLandRoutes(true);
    
        // The recheck follows the route clearing so it sees the layer without its routes.
        player.RecheckBuildingTransportConnectionsFromLayer(layer);

        return true;
    }

    public override FloorTileLayer GetFocusLayer() {
        return layerRef.GetLayer();
    }

    public override string ToString() {
        return $"{base.ToString()} - layerRef: {layerRef}";
    }

    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.EncodeObj(layerRef, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.DecodeObj(out layerRef, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
