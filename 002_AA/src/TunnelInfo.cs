/*
 * Describes tunnel types, which add no data of their own. Both serialisation methods just delegate
 * to the base entity, and the byte type ID maps straight to TunnelID. Tunnels.Get returns a single
 * brick tunnel.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Compares by value, and the hash is the enum's integer value.
/// </summary>
public class TunnelIDComparer : IEqualityComparer<TunnelID> {
	public static TunnelIDComparer instance = new TunnelIDComparer();
	public bool Equals(TunnelID x, TunnelID y) => x == y;
	public int GetHashCode(TunnelID x) => (int)x;
}
public class TunnelInfo : EntityInfo
{
	public override byte byteTypeId { get => (byte)typeId; set => typeId = (TunnelID)value; }
	public TunnelID typeId;

	public override int Serialise(byte[] buffer, int offset) 
	{
		return base.Serialise(buffer, offset);
	}
	public override int Deserialise(byte[] buffer, int offset)
	{
		return base.Deserialise(buffer, offset);
	}
}

public class Tunnels
{
	public static List<TunnelInfo> Get(  )
	{
		List<TunnelInfo> tunnelInfos = new List<TunnelInfo>();

		tunnelInfos.Add(new TunnelInfo
		{
			typeId = TunnelID.Brick
		});

		return tunnelInfos;
	}
}
