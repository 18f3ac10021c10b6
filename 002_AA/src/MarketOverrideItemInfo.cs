/*
 * Holds a per-item market override: the item, its starting price and its availability. The three
 * values are written in that order.
 */
using System;

[Serializable]
public class MarketOverrideItemInfo : ISerialisable {
	public ItemID itemTypeId;
	public float startingPrice;
	public MarketItemInfo.AvailabilityType availabilityType;

	public int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.itemTypeId, buffer, offset);
		offset = DataEncoder.Encode(this.startingPrice, buffer, offset);
		offset = DataEncoder.Encode(this.availabilityType, buffer, offset);

		return offset;
	}

	public int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.itemTypeId, buffer, offset);
		offset = DataEncoder.Decode(out this.startingPrice, buffer, offset);
        // Bundles below version 1396, as reported by SaveGame rather than Game, hold only two
        // values. availabilityType then keeps its current value, which is the enum default on a
        // fresh instance.
        if (SaveGame.currentDeserialiseBundleVersion >= 1396) {
		offset = DataEncoder.Decode(out this.availabilityType, buffer, offset);
        }

		return offset;
	}
}
