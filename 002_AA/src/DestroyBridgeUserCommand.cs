/*
 * Removes a bridge, given one of its floor tile layers, by gathering every layer that belongs to
 * the same bridge and removing each one from its parent tile.
 */
using System.Collections.Generic;

public class DestroyBridgeUserCommand : UserCommand {
    private FloorTileLayerRef layerRef;

    public override byte byteTypeId { get { return 55; } set { } }

    public DestroyBridgeUserCommand() { }
    public DestroyBridgeUserCommand(FloorTileLayer layer) {
        this.layerRef = layer.GetRef();
    }

    public override bool Process() {
        FloorTileLayer layer = Game.instance.floorData.GetFloorTileLayerByRef(layerRef);

        // A set collects the bridge's layers so each is removed once even if the search reaches it
        // more than once. The command succeeds only when at least one layer was found.
        HashSet<FloorTileLayer> mainBridgeTarget = new HashSet<FloorTileLayer>();
        Game.instance.floorData.FindAllBridgeLayers(mainBridgeTarget, layer);

        foreach (FloorTileLayer targetLayer in mainBridgeTarget) {
            targetLayer.parentTile.RemoveLayer(targetLayer, targetLayer);
        }

        return mainBridgeTarget.Count > 0;
    }

    public override FloorTileLayer GetFocusLayer() {
        return layerRef.GetLayer();
    }

    public override string ToString() {
        return $"{base.ToString()} - layerRef: {layerRef}";
    }

    public override int Serialise(byte[] buffer, int offset) {
        offset = layerRef.Serialise(buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        // A fresh reference is created before reading because a command built with the
        // parameterless constructor has no reference yet.
        layerRef = new FloorTileLayerRef();
        offset = layerRef.Deserialise(buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
