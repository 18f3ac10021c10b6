/*
 * Defines one natural resource type and its binary form. NaturalResourceIDComparer compares ids by
 * enum value and hashes them by their integer value. NaturalResourceInfo writes maxAmount,
 * heightOccupation and outputItemTypeId in that order, then appends the base EntityInfo data.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class NaturalResourceIDComparer : IEqualityComparer<NaturalResourceID> {
    public static NaturalResourceIDComparer instance = new NaturalResourceIDComparer();
    public bool Equals(NaturalResourceID x, NaturalResourceID y) { return x == y; }
	public int GetHashCode(NaturalResourceID x) { return (int)x; }
}

public class NaturalResourceInfo : EntityInfo {
	public NaturalResourceID typeId;
	public ItemID outputItemTypeId;
    
	public int maxAmount;
	public int heightOccupation = 10;

	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(maxAmount, buffer, offset);
		offset = DataEncoder.Encode(heightOccupation, buffer, offset);
		offset = DataEncoder.Encode(outputItemTypeId, buffer, offset);
		
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out maxAmount, buffer, offset);
		// Bundles below version 524 carry no heightOccupation, so it stays at 10. Bundles below
		// version 1005 carry no outputItemTypeId, so it keeps its current value. Each skip keeps
		// the later offsets aligned.
		if (Game.instance.currentBundleVersion >= 524) {
			offset = DataEncoder.Decode(out heightOccupation, buffer, offset);
		}
		if (Game.instance.currentBundleVersion >= 1005) {
			offset = DataEncoder.Decode(out outputItemTypeId, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}

    [JsonIgnore]
    public override byte byteTypeId { get => (byte) this.typeId; set => this.typeId = (NaturalResourceID) value; }

}
