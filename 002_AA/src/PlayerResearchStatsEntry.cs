/*
 * Records when a player began and finished researching one technology, as game ticks.
 */
using UnityEngine;

public class PlayerResearchStatsEntry : ISerialisable 
{
	public TechID techId;
	public int startResearchTick;
	public int completeResearchTick;
	public override string ToString()
	{
		return "PlayerResearchStat ["+techId+"], started:"+startResearchTick+", completeResearchTick:"+completeResearchTick;
	}
	/// <summary>
	/// Each encode returns the offset just past its value, and the next call starts from there;
	/// Deserialise reads the tech id, start tick and complete tick in this same order.
	/// </summary>
	public virtual int Serialise(byte[] buffer, int offset)
	{
		offset=DataEncoder.Encode(this.techId,buffer,offset);
		offset=DataEncoder.Encode(this.startResearchTick,buffer,offset);
		offset=DataEncoder.Encode(this.completeResearchTick,buffer,offset);
		return offset;
	}
	
	public virtual int Deserialise(byte[] buffer, int offset)
	{
		offset=DataEncoder.Decode(out this.techId,buffer,offset);
		offset=DataEncoder.Decode(out this.startResearchTick,buffer,offset);
		offset=DataEncoder.Decode(out this.completeResearchTick,buffer,offset);
		return offset;
	}
}
