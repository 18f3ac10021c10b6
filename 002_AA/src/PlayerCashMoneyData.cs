/*
 * Keeps one player's cash balance, rounded to cents on every change, along with rolling income
 * statistics and the item types the player has sold or bought. EarnCash and SpendCash adjust the
 * balance and add to a running net-takings figure. RecordIncomeRate folds that figure into its
 * averages and then resets it, so it must run at a steady interval for the averages to mean
 * anything. The player reference is not saved and must be restored through OnPostDeserialise after
 * loading.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class PlayerCashMoneyData : ISerialisable 
{
	public Queue<float> incomeRateDayHistories = new Queue<float>();
	/// <summary>
	/// Gets the current average on every seventh RecordIncomeRate call, keeping at most 48 entries.
	/// </summary>
	public Queue<float> incomeRateYearHistory = new Queue<float>();
	/// <summary>
	/// Net takings per RecordIncomeRate call, with the last 28 kept.
	/// </summary>
	public Queue<float> dayAmountHistories = new Queue<float>();
	private float 	amount;
	private Player 	player;
	public float currentIncomeRateOverLastMonth;
	/// <summary>
	/// Earnings minus spending since the last RecordIncomeRate call; may be negative.
	/// </summary>
	private float moneyMadeSinceLastRecord;
	private int checksSinceLastYearRecord;
	private const int checksPersYearRecord = 7;
	int lastEarnedTick;

	/// <summary>
	/// The sets record whether a type was ever sold or bought; soldItemDict counts how many times
	/// each type was sold.
	/// </summary>
	private HashSet<ItemID> soldItemHash = new HashSet<ItemID>(ItemIDComparer.instance);
	private HashSet<ItemID> purchasedItemHash = new HashSet<ItemID>(ItemIDComparer.instance);
	private Dictionary<ItemID, int> soldItemDict = new Dictionary<ItemID, int>(ItemIDComparer.instance);
	private Dictionary<ItemID, int> purchasedItemDict = new Dictionary<ItemID, int>(ItemIDComparer.instance);

	public void OnCreation(Player player, float startingAmount)
	{
		this.player = player;
		this.amount = startingAmount;
	}
	public void OnPostDeserialise(Player player)
	{
		this.player = player;
	}

	/// <summary>
	/// Compares with the rounded balance, so a balance of 5.00 cannot afford 5.001.
	/// </summary>
	public bool CanAfford(float targetAmount)
	{
		return targetAmount <= GetAmount();
	}
	public int GetSoldCount(ItemID itemTypeId)
	{
		int result;
		if (soldItemDict.TryGetValue(itemTypeId, out result))
		{
			return result;
		}
		return 0;
	}
	public void EarnCash(float amount, ItemID itemTypeId)
	{
		// Example: 12.50 + 3.456 = 15.956, times 100 is 1595.6, which rounds to 1596, giving
		// 15.96.
		this.amount = Mathf.Round((this.amount+amount)*100)*0.01f;

		if (itemTypeId != ItemID._NONE)
		{
			soldItemHash.Add(itemTypeId);
			// num stays 0 for an item type with no count yet, so a first sale stores 1 and a third
			// sale turns 2 into 3.
			int num;
			if (soldItemDict.TryGetValue(itemTypeId, out num))
			{
				soldItemDict[itemTypeId] = 0;
			}
			soldItemDict[itemTypeId] = num + 1;
		}
		// Runs only when nothing was ever bought and every market item type has been sold; each
		// achievement tier registers only while the current tick is under its own limit.
		if (this.purchasedItemHash.Count == 0 && this.soldItemHash.Count == Game.instance.marketData.itemDict.Count && Game.instance.isChallengeEnabled && Game.instance.scenarioData.scenarioId == ScenarioID.SCENARIO_K)
		{
			if (Game.instance.gameTick < AchievementTimeLimits.timeLimitDict[AchievementID.CHALLENGE_M8_SELL_1])
			{
				ProjectRomeUser.me.RegisterAchievement(AchievementID.CHALLENGE_M8_SELL_1, Game.instance.gameTick);
			}
			if (Game.instance.gameTick < AchievementTimeLimits.timeLimitDict[AchievementID.CHALLENGE_M8_SELL_2])
			{
				ProjectRomeUser.me.RegisterAchievement(AchievementID.CHALLENGE_M8_SELL_2, Game.instance.gameTick);
			}
			if (Game.instance.gameTick < AchievementTimeLimits.timeLimitDict[AchievementID.CHALLENGE_M8_SELL_3])
			{
				ProjectRomeUser.me.RegisterAchievement(AchievementID.CHALLENGE_M8_SELL_3, Game.instance.gameTick);
			}
			// Opens the completion window unless the game flag says it was already shown.
			if (!Game.instance.hasShownChallengeCompleteScreen)
			{
				MiroRix.UI.WindowManager.instance.OpenWindowOverlay<ChallengeCompleteWindow>();
			}
		}
		// Adds the unrounded amount, so the running income can differ slightly from the change in
		// the balance.
		moneyMadeSinceLastRecord += amount;
		// lastEarnedTick moves only on earnings, never on spending.
		this.lastEarnedTick = Game.instance.gameTick;
		GameEventAggregator.Emit("meCashMoneyChanged");

		Game.instance.victoryData.RecheckVictoryConditions(this.player, ScenarioVictoryID.Cash_Money_Balance);
	}
	public void SpendCash(float amount, ItemID itemTypeId)
	{
		// No balance check here, so the result can go below zero.
		this.amount = Mathf.Round((this.amount-amount)*100)*0.01f;

		if (itemTypeId != ItemID._NONE)
		{
			purchasedItemHash.Add(itemTypeId);
		}

		moneyMadeSinceLastRecord -= amount;
		GameEventAggregator.Emit("meCashMoneyChanged");
	}
	public float GetAmount()
	{
		return Mathf.Round(this.amount*100)*0.01f;
	}
	public int GetLastEarnedTick()
	{
		return lastEarnedTick;
	}
	/// <summary>
	/// Example: stored takings of 10 and 20 plus 30 pending give (10+20+30)/3 = 20. The divisor is
	/// the real count, which is at least 1 after the enqueue.
	/// </summary>
	public void RecordIncomeRate()
	{
		if (dayAmountHistories.Count >= 28)
		{
			dayAmountHistories.Dequeue();
		}
		dayAmountHistories.Enqueue(moneyMadeSinceLastRecord);
		float amount = 0;
		foreach(float val in dayAmountHistories)
		{
			amount += val;
		}
		currentIncomeRateOverLastMonth = (amount / (float)dayAmountHistories.Count);
		
		if (incomeRateDayHistories.Count >= 28)
		{
			incomeRateDayHistories.Dequeue();
		}
		incomeRateDayHistories.Enqueue(currentIncomeRateOverLastMonth);

		moneyMadeSinceLastRecord = 0;

		checksSinceLastYearRecord++;
		if (checksSinceLastYearRecord >= checksPersYearRecord)
		{
			checksSinceLastYearRecord = 0;
			if (incomeRateYearHistory.Count >= 48)
			{
				incomeRateYearHistory.Dequeue();
			}
			incomeRateYearHistory.Enqueue(currentIncomeRateOverLastMonth);
		}
	}
	public virtual int Serialise(byte[] buffer, int offset)
	{
		offset=DataEncoder.Encode(this.amount,buffer,offset);
		offset=DataEncoder.Encode(this.dayAmountHistories,buffer,offset);
		offset=DataEncoder.Encode(this.currentIncomeRateOverLastMonth,buffer,offset);
		offset=DataEncoder.Encode(this.moneyMadeSinceLastRecord,buffer,offset);
		offset=DataEncoder.Encode(this.incomeRateDayHistories,buffer,offset);
		offset=DataEncoder.Encode(this.incomeRateYearHistory,buffer,offset);
		offset=DataEncoder.Encode(this.checksSinceLastYearRecord,buffer,offset);
		offset=DataEncoder.Encode(this.soldItemHash,buffer,offset);
		offset=DataEncoder.Encode(this.purchasedItemHash,buffer,offset);
		offset=DataEncoder.Encode(this.soldItemDict,buffer,offset);
		offset=DataEncoder.Encode(this.purchasedItemDict,buffer,offset);
		offset=DataEncoder.Encode(this.lastEarnedTick,buffer,offset);
		return offset;
	}
	
	/// <summary>
	/// Reads in the order Serialise writes, but only the fields the save's bundle version already
	/// had; in older saves the skipped fields keep their initial values, such as empty queues and
	/// zero ticks.
	/// </summary>
	public virtual int Deserialise(byte[] buffer, int offset)
	{
		offset=DataEncoder.Decode(out this.amount,buffer,offset);
		if(Game.instance.currentBundleVersion >= 469)
		{
			offset=DataEncoder.Decode(out this.dayAmountHistories,buffer,offset);
			offset=DataEncoder.Decode(out this.currentIncomeRateOverLastMonth,buffer,offset);
			offset=DataEncoder.Decode(out this.moneyMadeSinceLastRecord,buffer,offset);
		}
		if(Game.instance.currentBundleVersion >= 470)
		{
			offset=DataEncoder.Decode(out this.incomeRateDayHistories,buffer,offset);
			offset=DataEncoder.Decode(out this.incomeRateYearHistory,buffer,offset);
			offset=DataEncoder.Decode(out this.checksSinceLastYearRecord,buffer,offset);
		}
		if(Game.instance.currentBundleVersion >= 782)
		{
			offset=DataEncoder.Decode(out this.soldItemHash,buffer,offset);
			offset=DataEncoder.Decode(out this.purchasedItemHash,buffer,offset);
		}
		if(Game.instance.currentBundleVersion >= 883)
		{
			offset=DataEncoder.Decode(out this.soldItemDict,buffer,offset);
			offset=DataEncoder.Decode(out this.purchasedItemDict,buffer,offset);
		}
		if(Game.instance.currentBundleVersion >= 1471)
		{
			offset=DataEncoder.Decode(out this.lastEarnedTick,buffer,offset);
		}
		return offset;
	}
}
