/// <summary>
/// Resets one floor tile layer to its original heights, provided the layer still resolves from its
/// reference and reports that it can be sculpted.
/// </summary>
public class DoSculptResetUserCommand : UserCommand {
    private FloorTileLayerRef layerRef;

    public override byte byteTypeId { get { return 79; } set { } }

    public DoSculptResetUserCommand() { }
    public DoSculptResetUserCommand(FloorTileLayer layer) {
        this.layerRef = layer.GetRef();
    }

    public override bool Process() {
        FloorTileLayer layer = Game.instance.floorData.GetFloorTileLayerByRef(layerRef);
        if (layer == null || layer.CanSculpt() == false) {
            return false;
        }

        // The outcome of the reset attempt is not checked; passing the guard is enough for Process
        // to return true.
        layer.TryResetToOriginalHeights();
        return true;
    }

    public override FloorTileLayer GetFocusLayer() {
        // Focus resolves the reference directly instead of going through floor data.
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
