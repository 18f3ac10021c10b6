/*
 * Applies a batch of height changes, each naming a layer by reference, by sending every entry in
 * list order to the game's sculpt call.
 */
using System.Collections.Generic;

public class DoSculptUserCommand : UserCommand {
    public override byte byteTypeId { get { return 5; } set { } }

    /// <summary>
    /// Starts empty, so a command rebuilt through the parameterless constructor is valid. The other
    /// constructor copies the caller's list, so later edits to that list do not alter the command.
    /// </summary>
    private List<FloorTileLayerHeightRef> layerHeightRefs = new List<FloorTileLayerHeightRef>();

    public DoSculptUserCommand() { }
    public DoSculptUserCommand(List<FloorTileLayerHeightRef> layerHeightRefs) {
        this.layerHeightRefs = new List<FloorTileLayerHeightRef>(layerHeightRefs);
    }

    public override bool Process() {
        for (int i = 0, iLen = layerHeightRefs.Count; i < iLen; i++) {
            FloorTileLayerHeightRef layerHeightRef = layerHeightRefs[i];
            Game.instance.SculptFloorTileLayer(layerHeightRef);
        }

        return true;
    }

    public override FloorTileLayer GetFocusLayer() {
        // Requires at least one entry; the first entry's layer is the focus.
        return layerHeightRefs[0].layerRef.GetLayer();
    }

    public override string ToString() {
        return $"{base.ToString()} - layerHeightRefs: {layerHeightRefs.PrintInlineList()}";
    }

    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.EncodeList(layerHeightRefs, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.DecodeList(out layerHeightRefs, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
