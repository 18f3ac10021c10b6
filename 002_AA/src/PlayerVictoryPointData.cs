/*
 * Tracks a player's victory point total and the runestones the player currently holds, with a
 * count of those runestones per type. Runestones are saved as entity uids; Deserialise only stores
 * the ids, and OnPostDeserialise turns them back into entities and rebuilds the count dictionary,
 * so it must run after all entities are loaded. EarnPoints adds points, logs the event on the
 * source runestone and triggers a victory recheck.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerVictoryPointData : ISerialisable 
{
	private int amount;
	private Player player;
	public List<Runestone> activeRunestones = new List<Runestone>();
	int[] ppActiveRunestoneUIds;
	public Dictionary<FloraID, int> activeRunestoneDict = new Dictionary<FloraID, int>(FloraIDComparer.instance);
	int lastEarnedTick;

	public void OnCreation(Player player)
	{
		this.player = player;
	}
	public void OnPostDeserialise(Player player)
	{
		this.player = player;
		if (ppActiveRunestoneUIds != null)
		{
			foreach(var uId in ppActiveRunestoneUIds)
			{
				var runestone = Game.instance.GetEntityByUId<Runestone>(uId);
				// Uids whose entity no longer resolves are skipped, so they drop out of both the
				// list and the counts.
				if (runestone != null)
				{
					activeRunestones.Add(runestone);
					int num;
					this.activeRunestoneDict.TryGetValue(runestone.typeId, out num);
					this.activeRunestoneDict[runestone.typeId] = num + 1;
				}
			}
		}
	}
	public void GainRunestone(Runestone runestone)
	{
		this.activeRunestones.Add(runestone);
		int num;
		this.activeRunestoneDict.TryGetValue(runestone.typeId, out num);
		this.activeRunestoneDict[runestone.typeId] = num + 1;
	}
	/// <summary>
	/// Removes the type's dictionary entry when its count reaches 0, so a type whose count returns
	/// to 0 leaves no entry.
	/// </summary>
	public void LoseRunestone(Runestone runestone)
	{
		this.activeRunestones.Remove(runestone);
		int num;
		this.activeRunestoneDict.TryGetValue(runestone.typeId, out num);
		this.activeRunestoneDict[runestone.typeId] = num - 1;
		if (this.activeRunestoneDict[runestone.typeId] == 0)
		{
			this.activeRunestoneDict.Remove(runestone.typeId);
		}
	}
	public void EarnPoints(int gainAmount, Runestone sourceRunestone)
	{
		this.amount += gainAmount;
		sourceRunestone.AddVictoryPointScoredEvent(EntityEvent.Type.VictoryPointScored, player, gainAmount);
		this.lastEarnedTick = Game.instance.gameTick;
		GameEventAggregator.Emit("meVictoryPointsChanged", player);

		Game.instance.victoryData.RecheckVictoryConditions(this.player, ScenarioVictoryID.Most_Cash_Money);
	}
	public float GetAmount()
	{
		return this.amount;
	}
	public virtual int Serialise(byte[] buffer, int offset)
	{
		offset=DataEncoder.Encode(this.amount,buffer,offset);
		offset=DataEncoder.Encode(lastEarnedTick,buffer,offset);
		offset=DataEncoder.EncodeEntities<Runestone>(this.activeRunestones,buffer,offset);
		return offset;
	}
	
	/// <summary>
	/// Reads in Serialise's order: the amount, the last earned tick, then the runestone uids.
	/// </summary>
	public virtual int Deserialise(byte[] buffer, int offset)
	{
		offset=DataEncoder.Decode(out this.amount,buffer,offset);
		offset=DataEncoder.Decode(out this.lastEarnedTick,buffer,offset);
		offset=DataEncoder.DecodeEntities(out this.ppActiveRunestoneUIds,buffer,offset);
		return offset;
	}
}
