/// <summary>
/// Pairs a floor layer with a priority. The layer is saved as a ref and read into ppLayerRef.
/// OnPostDeserialise must turn it back into a layer before layer is used after loading.
/// </summary>
public class AITargetFloorTileLayer : ISerialisable {
    public FloorTileLayer layer;
    private FloorTileLayerRef ppLayerRef;
    public int priority;
    public void OnPostDeserialise() {
        this.layer = this.ppLayerRef.GetLayer();
    }
    public override string ToString() {
        return "AITargetFloorTileLayer - [" + this.layer.coord.ToString() + "] priority:" + this.priority.ToString();
    }
    public int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.EncodeObj(this.layer.GetRef(), buffer, offset);
        offset = DataEncoder.Encode(this.priority, buffer, offset);
        return offset;
    }
    public int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.DecodeObj(out this.ppLayerRef, buffer, offset);
        offset = DataEncoder.Decode(out this.priority, buffer, offset);
        return offset;
    }
}
