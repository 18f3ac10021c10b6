/// <summary>
/// Holds one military growth cost tier: a maximumCost and an increment, written as two ints in that
/// order. PlayerInfo's default list holds four of these tiers.
/// </summary>
public class PlayerMilitaryGrowthCostInfo : ISerialisable {
    public int maximumCost;
    public int increment;

	public int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.maximumCost, buffer, offset);
		offset = DataEncoder.Encode(this.increment, buffer, offset);
	
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.maximumCost, buffer, offset);
		offset = DataEncoder.Decode(out this.increment, buffer, offset);
	
		return offset;
	}
}
