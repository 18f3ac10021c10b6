/*
 * Tracks a player's market commission and trader reputation. GainReputation adds reputation;
 * crossing nextLevelTargetReputationAmount raises traderReputation one step, stores the crossed
 * threshold in achievedReputationAmount and moves the target to the next threshold. The progress
 * getters measure within the current band, between the last threshold reached and the next one.
 * The level enum's integer value is used directly as an index into the codex reputation level
 * list, so the two must line up.
 */
using UnityEngine;

public class PlayerTraderData : ISerialisable 
{
	public float currentMarketCommissionPercent;
	public TraderReputation traderReputation;
	public float reputationAmount;
	public float achievedReputationAmount;
	public float nextLevelTargetReputationAmount;
	Player player;
	public void OnCreation(Player player)
	{
		this.player = player;
		CreateData();
	}
	public void OnPostDeserialise(Player player)
	{
		this.player = player;
	}
	/// <summary>
	/// Picks the first codex level whose threshold exceeds the current reputation; with levels at
	/// 0, 100 and 300 and a reputation of 0, the target becomes 100.
	/// </summary>
	public void CreateData()
	{
		currentMarketCommissionPercent = Game.instance.codex.marketInfo.defaultCommissionPercent;
		foreach(var reputationLevel in Game.instance.codex.marketInfo.reputationLevels)
		{
			if (reputationAmount < reputationLevel.amount)
			{
				nextLevelTargetReputationAmount = reputationLevel.amount;
				break;
			}
		}
	}
	public void ReduceCommission(float amount)
	{
		currentMarketCommissionPercent -= amount;
	}
	public bool HasReachedReputation(TraderReputation checkTraderReputation)
	{
		return (int)this.traderReputation >= (int)checkTraderReputation;
	}
	public float GetCurrentAmount()
	{
		return reputationAmount;
	}
	public float GetCurrentTargetProgressAmount()
	{
		return reputationAmount - achievedReputationAmount;
	}
	public float GetCurrentTargetAmount()
	{
		return nextLevelTargetReputationAmount - achievedReputationAmount;
	}
	/// <summary>
	/// Example: reputation 150, achieved 100 and target 300 give 50 / 200 = 0.25.
	/// </summary>
	public float GetProgressToNextAmount()
	{
		var currentTargetAmount = GetCurrentTargetAmount();
		if (currentTargetAmount <= 0f)
		{
			return 1f;
		}
		return (reputationAmount - achievedReputationAmount)/currentTargetAmount;
	}
	public TraderReputationLevelInfo GetNextTraderReputationLevelInfo()
	{
		var curIndex = (int)traderReputation;
		// Returns null at the last level in the list.
		if (curIndex < Game.instance.codex.marketInfo.reputationLevels.Count-1)
		{
			return Game.instance.codex.marketInfo.reputationLevels[curIndex+1];
		}
		return null;
	}
	public void GainReputation(float amount)
	{
		reputationAmount += amount;
		if (player.IsMe())
		{
			GameEventAggregator.Emit("meTraderAmountChanged");
		}
		CheckNextTraderReputationLevel();
	}
	/// <summary>
	/// Advances at most one level per call, even if the gain passed several thresholds: with levels
	/// 0, 100 and 300, a jump from 0 to 350 reaches only level 1, with a target of 300, until the
	/// next GainReputation call.
	/// </summary>
	void CheckNextTraderReputationLevel()
	{
		var nextTraderReputationLevelInfo = GetNextTraderReputationLevelInfo();
		if (nextTraderReputationLevelInfo == null)
		{
			return;
		}
		if (reputationAmount >= nextLevelTargetReputationAmount)
		{
			achievedReputationAmount = nextLevelTargetReputationAmount;
			traderReputation = nextTraderReputationLevelInfo.reputation;
			// The trade terminal allowance grows only if the player already has a Space_Port limit
			// entry.
			if (player.buildingCountLimitDict.ContainsKey(BuildingID.Space_Port))
			{
				player.buildingCountLimitDict[BuildingID.Space_Port] += nextTraderReputationLevelInfo.tradeTerminalAllowanceIncrease;
			}
			// Read again after the level change to get the following level; at the top it is null
			// and the target stays put.
			var nextNextTraderReputationLevelInfo = GetNextTraderReputationLevelInfo();
			if (nextNextTraderReputationLevelInfo != null)
			{
				nextLevelTargetReputationAmount = nextNextTraderReputationLevelInfo.amount;
			}
			player.CreateTraderReputationIncreasedNotification(traderReputation);
			if (player.IsMe())
			{
				GameEventAggregator.Emit("meTraderReputationChanged");
			}

			Game.instance.victoryData.RecheckVictoryConditions(this.player, ScenarioVictoryID.Trader_Reputation);
		}
	}
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.currentMarketCommissionPercent,buffer,offset);
		offset = DataEncoder.Encode(this.traderReputation,buffer,offset);
		offset = DataEncoder.Encode(this.reputationAmount,buffer,offset);
		offset = DataEncoder.Encode(this.achievedReputationAmount,buffer,offset);
		offset = DataEncoder.Encode(this.nextLevelTargetReputationAmount,buffer,offset);
		return offset;
	}
	
	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.currentMarketCommissionPercent,buffer,offset);
		offset = DataEncoder.Decode(out this.traderReputation,buffer,offset);
		offset = DataEncoder.Decode(out this.reputationAmount,buffer,offset);
		offset = DataEncoder.Decode(out this.achievedReputationAmount,buffer,offset);
		offset = DataEncoder.Decode(out this.nextLevelTargetReputationAmount,buffer,offset);
		return offset;
	}
}
