/*
 * Holds one player's view of its relationship with another player; each pair has two such records,
 * one held by each side, and ChangeStatus keeps them in step. The status starts as UNKNOWN until
 * Reveal sets it. Player references are saved as game ids and resolved by OnPostDeserialise, which
 * must run after the player manager has loaded all players.
 */
using UnityEngine;

public class PlayerRelationship : ISerialisable 
{
	public enum Status
	{
		PEACE,
		ALLIES,
		WAR,
		UNKNOWN,
	}
	public Player mainPlayer;
	private byte ppMainPlayerGameId;
	public Player otherPlayer;
	private byte ppOtherPlayerGameId;
	public Status status = Status.UNKNOWN;

	public void OnCreate(Player mainPlayer, Player otherPlayer)
	{
		this.mainPlayer = mainPlayer;
		this.otherPlayer = otherPlayer;
	}
	public void OnPostDeserialise()
	{
		this.mainPlayer = Game.instance.playerManager.GetPlayerByGameId(this.ppMainPlayerGameId);
		this.otherPlayer = Game.instance.playerManager.GetPlayerByGameId(this.ppOtherPlayerGameId);
	}
	/// <summary>
	/// A first call with isInitial true mirrors the change to the other side's record with false,
	/// and that call does not mirror again; the equal-status check also returns early. Each side
	/// emits its own event and notifies its own main player.
	/// </summary>
	public void ChangeStatus(Status newStatus, bool isInitial = true)
	{
		Debug.Log("Relationship["+this.mainPlayer+":"+this.otherPlayer+"] - newStatus:"+newStatus+", status:"+this.status+", isInitial:"+isInitial);
		//Called by both players.
		if (this.status == newStatus)
		{
			return;
		}

		var prevStatus = this.status;
		this.status = newStatus;
		GameEventAggregator.Emit("playerRelationshipChanged", this);
		this.mainPlayer.OnRelationshipChanged(this, prevStatus);

		if (isInitial)
		{
			otherPlayer.GetRelationship(mainPlayer).ChangeStatus(newStatus, false);
		}
	}

	public bool Reveal()
	{
		// Returns false for a relationship that is already known, leaving it untouched.
		if (this.status != Status.UNKNOWN)
		{
			return false;
		}

		bool areAtWar = false;
		if (this.mainPlayer.ai != null && this.mainPlayer.ai.belligerence == 100)
		{
			areAtWar = true;
		}
		else if (this.otherPlayer.ai != null && this.otherPlayer.ai.belligerence == 100)
		{
			areAtWar = true;
		}

		// ChangeStatus runs with isInitial at its default of true, so the other player's record is
		// updated as well.
		ChangeStatus(areAtWar ? Status.WAR : Status.PEACE);

		return true;
	}

	public bool IsKnown()
	{
		return this.status != Status.UNKNOWN;
	}

	public override string ToString()
	{
		return "PlayerRelationship ["+this.status+"] - "+this.mainPlayer.name+":"+this.otherPlayer.name;
	}

	public virtual int Serialise(byte[] buffer, int offset)
	{
		offset=DataEncoder.Encode(this.mainPlayer.gameId,buffer,offset);
		offset=DataEncoder.Encode(this.otherPlayer.gameId,buffer,offset);
		offset=DataEncoder.Encode(this.status,buffer,offset);
		return offset;
	}
	
	public virtual int Deserialise(byte[] buffer, int offset)
	{
		offset=DataEncoder.Decode(out this.ppMainPlayerGameId,buffer,offset);
		offset=DataEncoder.Decode(out this.ppOtherPlayerGameId,buffer,offset);
		offset=DataEncoder.Decode(out this.status,buffer,offset);
		return offset;
	}
}
