/// <summary>
/// Resets the heights of one side of a floor tile layer, chosen by side index, after the game
/// confirms that the issuing player may sculpt that side. Process then rechecks the layer for
/// secondary building entrances.
/// </summary>
public class DoSculptSideResetUserCommand : UserCommand {
    private FloorTileLayerRef layerRef;
    /// <summary>
    /// Index of the side to reset. It is passed unchanged to the validity check and to the reset,
    /// so its range is whatever those calls accept.
    /// </summary>
    private int sideIndex;

    public override byte byteTypeId { get { return 101; } set { } }

    public DoSculptSideResetUserCommand() { }
    public DoSculptSideResetUserCommand(FloorTileLayer layer, int sideIndex) {
        this.layerRef = layer.GetRef();
        this.sideIndex = sideIndex;
    }

    public override bool Process() {
        FloorTileLayer layer = Game.instance.floorData.GetFloorTileLayerByRef(layerRef);
        if (layer == null) {
            return false;
        }

        if (Game.instance.IsValidSideSculpt(GetPlayer(), layer, sideIndex) == false) {
            return false;
        }

        layer.TryResetSideAndConfirm(sideIndex);

        // Runs after the side reset so the recheck sees the changed heights.
        layer.RecheckForSecondaryBuildingEntrances();
        return true;
    }

    public override FloorTileLayer GetFocusLayer() {
        return layerRef.GetLayer();
    }

    public override string ToString() {
        return $"{base.ToString()} - layerRef: {layerRef}, sideIndex: {sideIndex}";
    }

    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.EncodeObj(layerRef, buffer, offset);
        offset = DataEncoder.Encode(sideIndex, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.DecodeObj(out layerRef, buffer, offset);
        offset = DataEncoder.Decode(out sideIndex, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
