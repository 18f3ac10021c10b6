/*
 * Defines one road bridge type and its binary form. RoadBridgeIDComparer compares ids by enum
 * value. RoadBridgeInfo writes requirements, minLength, maxLength, the per-segment costs and time,
 * and lowerHeightOccupation, then appends the base EntityInfo data.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadBridgeIDComparer : IEqualityComparer<RoadBridgeID> {
    public static RoadBridgeIDComparer instance = new RoadBridgeIDComparer();
	public bool Equals(RoadBridgeID x, RoadBridgeID y) { return x == y; }
	public int GetHashCode(RoadBridgeID x) { return (int) x; }
}

public class RoadBridgeInfo : EntityInfo {
	public List<Requirement> requirements = new List<Requirement>();

	public int minLength;
	public int maxLength;
	public List<Cost> costsPerSegment = new List<Cost>();
	public float timePerSegment;
	public int lowerHeightOccupation;

	public RoadBridgeID typeId;
	public override byte byteTypeId { get => (byte) this.typeId; set => this.typeId = (RoadBridgeID) value; }

	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.EncodeList(requirements, buffer, offset);
		
		offset = DataEncoder.Encode(minLength, buffer, offset);
		offset = DataEncoder.Encode(maxLength, buffer, offset);
		offset = DataEncoder.EncodeList(costsPerSegment, buffer, offset);
		offset = DataEncoder.Encode(timePerSegment, buffer, offset);
		offset = DataEncoder.Encode(lowerHeightOccupation, buffer, offset);
		
		return base.Serialise(buffer, offset);
	}

	/// <summary>
	/// Skips each field that older bundles lack, keeping read order equal to write order. At
	/// version 1316, requirements are skipped because 1316 is below 1319, so the list stays empty.
	/// minLength is read because 1316 is at least 1315. maxLength, the costs and the time are then
	/// read. lowerHeightOccupation is skipped because 1316 is below 1459, so it stays 0.
	/// </summary>
	public override int Deserialise(byte[] buffer, int offset) {
		if (Game.instance.currentBundleVersion >= 1319) {
			offset = DataEncoder.DecodeList(out requirements, buffer, offset);
		}
		if (Game.instance.currentBundleVersion >= 1315) {
			offset = DataEncoder.Decode(out minLength, buffer, offset);
		}
		offset = DataEncoder.Decode(out maxLength, buffer, offset);
		offset = DataEncoder.DecodeList(out costsPerSegment, buffer, offset);
		offset = DataEncoder.Decode(out timePerSegment, buffer, offset);
		if (Game.instance.currentBundleVersion >= 1459) {
			offset = DataEncoder.Decode(out lowerHeightOccupation, buffer, offset);
		}

		return base.Deserialise(buffer, offset);
	}
}
