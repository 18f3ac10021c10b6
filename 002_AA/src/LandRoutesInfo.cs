/*
 * Defines the data for one land route type and its binary form. LandRouteIDComparer treats two ids
 * as equal when their enum values match and hashes each id by its integer value. LandRouteInfo
 * writes its own fields in a fixed order and then appends the base EntityInfo data. Deserialise
 * must read them back in that same order.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class LandRouteIDComparer : IEqualityComparer<LandRouteID> {
    public static LandRouteIDComparer instance = new LandRouteIDComparer();
    public bool Equals(LandRouteID x, LandRouteID y) { return x == y; }
	public int GetHashCode(LandRouteID x) { return (int)x; }
}

public class LandRouteInfo : EntityInfo {
	public LandRouteID typeId;
    public LandRoute.RouteType routeType;
    
	/// <summary>
	/// JsonIgnore keeps this field out of JSON only; Serialise and Deserialise still carry it in
	/// the binary form, as they do the other zzz_ fields.
	/// </summary>
	[JsonIgnore]
	public int zzz_energyCost;
	public float speedMultiplier;

	[JsonIgnore]
	public List<Requirement> zzz_requirements = new List<Requirement>();

	[JsonIgnore]
	public Age zzz_age;

	public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(routeType, buffer, offset);
        offset = DataEncoder.Encode(zzz_energyCost, buffer, offset);
		offset = DataEncoder.Encode(speedMultiplier, buffer, offset);

		offset = DataEncoder.EncodeList(zzz_requirements, buffer, offset);
		offset = DataEncoder.Encode(zzz_age, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
        // Bundles below version 1074 have no routeType bytes. Reading this field there would shift
        // every later field, so routeType keeps its current value instead.
        if (Game.instance.currentBundleVersion >= 1074) {
		    offset = DataEncoder.Decode(out routeType, buffer, offset);
        }
        offset = DataEncoder.Decode(out zzz_energyCost, buffer, offset);
		offset = DataEncoder.Decode(out speedMultiplier, buffer, offset);
		offset = DataEncoder.DecodeList(out zzz_requirements, buffer, offset);
		offset = DataEncoder.Decode(out zzz_age, buffer, offset);

		return base.Deserialise(buffer, offset);
	}

    [JsonIgnore]
    public override byte byteTypeId { get => (byte) this.typeId; set => this.typeId = (LandRouteID) value; }
}
