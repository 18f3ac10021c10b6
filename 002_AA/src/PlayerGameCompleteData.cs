/*
 * Records where a player finished, the entity uid registered with that result and the tick it was
 * set; a finalPosition of 0 means not finished and 1 means winner.
 */
using UnityEngine;

public class PlayerGameCompleteData : ISerialisable 
{
	public int finalPosition;
	public int finalEntityUId;
	public int gameCompleteTick;
	public bool HasFinished()
	{
		return finalPosition != 0;
	}
	public bool IsWinner()
	{
		return finalPosition == 1;
	}
	public void RegisterGameComplete(int position, int finalEntityUId)
	{
		this.finalPosition = position;
		this.finalEntityUId = finalEntityUId;
		this.gameCompleteTick = Game.instance.gameTick;
	}
	public virtual int Serialise(byte[] buffer, int offset)
	{
		offset=DataEncoder.Encode(this.finalPosition,buffer,offset);
		offset=DataEncoder.Encode(this.finalEntityUId,buffer,offset);
		offset=DataEncoder.Encode(this.gameCompleteTick,buffer,offset);
		return offset;
	}
	
	public virtual int Deserialise(byte[] buffer, int offset)
	{
		offset=DataEncoder.Decode(out this.finalPosition,buffer,offset);
		// Saves older than bundle version 314 hold only the position; the uid and tick stay 0.
		if(Game.instance.currentBundleVersion >= 314)
		{
			offset=DataEncoder.Decode(out this.finalEntityUId,buffer,offset);
			offset=DataEncoder.Decode(out this.gameCompleteTick,buffer,offset);
		}
		return offset;
	}
}
