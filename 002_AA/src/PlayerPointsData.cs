/*
 * Accumulates a float point total of one kind, religion or technology, set by OnCreation;
 * Increment adds with no bounds, so a negative increment lowers the total.
 */
using UnityEngine;
using System;

public class PlayerPointsData : ISerialisable 
{
	public enum Type
	{
		RELIGION,
		TECHNOLOGY
	}
	public Type type;
	public float amount;
	public void OnCreation(Type type)
	{
		this.type = type;
	}
	public void Increment(float inc)
	{
		this.amount += inc;
	}
	public override string ToString()
	{
		return "PlayerPoints ["+type+"]: "+amount;
	}
	/// <summary>
	/// The type is written before the amount and read back in the same order.
	/// </summary>
	public virtual int Serialise(byte[] buffer, int offset)
	{
		offset=DataEncoder.Encode(this.type,buffer,offset);
		offset=DataEncoder.Encode(this.amount,buffer,offset);
		return offset;
	}
	
	public virtual int Deserialise(byte[] buffer, int offset)
	{
		offset=DataEncoder.Decode(out this.type,buffer,offset);
		offset=DataEncoder.Decode(out this.amount,buffer,offset);
		return offset;
	}
}
