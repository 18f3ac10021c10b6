/// <summary>
/// Holds a floor coordinate with a weight and a running total. Each ProcessWeight call adds weight
/// to totalWeight until ClearTotalWeight sets it back to 0.
/// </summary>
public class AI2BuildLocationWeighting : ISerialisable {
    public FloorIntVector2 coord;
    public int weight;
    public int totalWeight;

    public void ProcessWeight() {
        this.totalWeight += this.weight;
    }

    public void ClearTotalWeight() {
        this.totalWeight = 0;
    }
    public override string ToString() {
        return string.Format("AI2BuildLocationWeighting {0} - {1}({2})", this.coord.ToString(), this.totalWeight, this.weight);
    }

    /// <summary>
    /// Writes coord, weight and totalWeight, in that order, and returns the offset just past them.
    /// Deserialise must read the fields in the same order.
    /// </summary>
    public int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(this.coord, buffer, offset);
        offset = DataEncoder.Encode(this.weight, buffer, offset);
        offset = DataEncoder.Encode(this.totalWeight, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out this.coord, buffer, offset);
        offset = DataEncoder.Decode(out this.weight, buffer, offset);
        offset = DataEncoder.Decode(out this.totalWeight, buffer, offset);
        return offset;
    }
}
