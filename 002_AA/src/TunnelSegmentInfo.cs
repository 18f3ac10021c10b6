/*
 * Describes tunnel segment types the same way as tunnels. There are no fields beyond the type ID,
 * serialisation passes straight through to the base entity, and TunnelSegments.Get lists one
 * default segment.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class TunnelSegmentIDComparer : IEqualityComparer<TunnelSegmentID> {
	public static TunnelSegmentIDComparer instance = new TunnelSegmentIDComparer();
	public bool Equals(TunnelSegmentID x, TunnelSegmentID y) => x == y;
	public int GetHashCode(TunnelSegmentID x) => (int)x;
}
public class TunnelSegmentInfo : EntityInfo
{
	/// <summary>
	/// Because of the byte cast, a segment ID must lie in 0–255 to round-trip through this
	/// property.
	/// </summary>
	public override byte byteTypeId { get => (byte)typeId; set => typeId = (TunnelSegmentID)value; }
	public TunnelSegmentID typeId;

	public override int Serialise(byte[] buffer, int offset) 
	{
		return base.Serialise(buffer, offset);
	}
	public override int Deserialise(byte[] buffer, int offset)
	{
		return base.Deserialise(buffer, offset);
	}
}

public class TunnelSegments
{
	public static List<TunnelSegmentInfo> Get(  )
	{
		List<TunnelSegmentInfo> tunnelSegmentInfos = new List<TunnelSegmentInfo>();

		tunnelSegmentInfos.Add(new TunnelSegmentInfo
		{
			typeId = TunnelSegmentID.Default
		});

		return tunnelSegmentInfos;
	}
}
