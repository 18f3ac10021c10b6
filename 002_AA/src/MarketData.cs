/*
 * Holds the market state: one price record per item, keyed by item ID, plus lists of active and
 * finished trade contracts. OnCreation builds the price records from the codex market table, and
 * ProcessOverrides can then clear or extend them. OnPostDeserialise adds any codex items that a
 * loaded save lacks. CreateContract picks an item, amount, reward and expiry from the local
 * player's trader reputation tier, appends the contract and reschedules, and RedoNextCheck hands
 * the earliest expiry tick to the game as the player's next timestamp. CheckContracts expires
 * overdue contracts, and every change to the contract lists emits marketContractsChanged and
 * raises onContractsChanged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Saved as the item dictionary, then the active contract list, then the uid counter; finished
/// contracts are not part of the save data.
/// </summary>
public class MarketData : ISerialisable
{
    /// <summary>
    /// Keyed with ItemIDComparer; each value's itemTypeId equals its key because every insertion
    /// uses itemData.itemTypeId as the key.
    /// </summary>
    public Dictionary<ItemID, MarketItemData> itemDict = new Dictionary<ItemID, MarketItemData>(ItemIDComparer.instance);
    /// <summary>
    /// A contract moves from activeContracts to finishedContracts on completion or on a successful
    /// expiry; GetContract searches both lists.
    /// </summary>
    public List<MarketContract> activeContracts = new List<MarketContract>();
    public List<MarketContract> finishedContracts = new List<MarketContract>();

    /// <summary>
    /// Next uid to hand out; each new contract takes the current value and the counter then
    /// increments, so uids stay distinct while the counter is saved and restored with the
    /// contracts.
    /// </summary>
    private int currentContractUIdCounter = 0;
    /// <summary>
    /// Raised after the marketContractsChanged aggregator event whenever either contract list
    /// changes.
    /// </summary>
    public event System.Action onContractsChanged;

    /// <summary>
    /// Builds one record per codex market entry at its starting price; Dictionary.Add throws on a
    /// key already present, so this expects an empty dictionary.
    /// </summary>
    public void OnCreation()
    {
        foreach (var kvp in Game.instance.codex.marketInfo.itemInfoDict)
        {
            MarketItemData itemData = new MarketItemData();
            itemData.OnCreation(kvp.Key, kvp.Value);
            this.itemDict.Add(itemData.itemTypeId, itemData);
        }
    }

    /// <summary>
    /// Runs after loading: codex items missing from the save get new records at their starting
    /// price, while records already in the save keep their stored values.
    /// </summary>
    public void OnPostDeserialise()
    {
        foreach (var kvp in Game.instance.codex.marketInfo.itemInfoDict)
        {
            if (this.itemDict.ContainsKey(kvp.Key))
                continue;

            MarketItemData itemData = new MarketItemData();
            itemData.OnCreation(kvp.Key, kvp.Value);
            this.itemDict.Add(itemData.itemTypeId, itemData);
        }
    }

    /// <summary>
    /// An empty override list returns at once, so isClear has no effect without at least one item;
    /// otherwise the dictionary is optionally cleared and each qualifying item gets a fresh record
    /// built from its price and availability.
    /// </summary>
    public void ProcessOverrides(MarketOverrideInfo overrideInfo)
    {
        if (overrideInfo.overrideItems.Count == 0)
            return;

        if (overrideInfo.isClear)
            this.itemDict.Clear();

        foreach (var overrideItem in overrideInfo.overrideItems)
        {
            // override or add
            if (overrideItem.startingPrice > 0)
            {
                // Only entries with a positive startingPrice get a record; entries at zero or
                // below create nothing.
                MarketItemData itemData = new MarketItemData();
                itemData.OnCreation(overrideItem.itemTypeId, new MarketItemInfo() { startingPrice = overrideItem.startingPrice, availabilityType = overrideItem.availabilityType });
                this.itemDict[itemData.itemTypeId] = itemData;
            }
        }
    }

    /// <summary>
    /// Builds one contract for the local player from the codex settings for their current trader
    /// reputation, which must have an entry in contractItemsTraderReputationDict.
    /// </summary>
    public void CreateContract()
    {
        MarketContract contract = new MarketContract();

        Player me = Player.me;
        TraderReputationMarketContractInfo tradeDifficultyInfo = Game.instance.codex.marketInfo.contractItemsTraderReputationDict[me.traderData.traderReputation];

        ItemID itemTypeId = ItemID._NONE;
        bool alreadyTraded = false;
        int attempts = 0;
        // Draws item IDs until one is not already a cost in any active contract, giving up after
        // 10 draws; if all 10 collide, the last drawn item is used anyway.
        // An item the market doesn't trade is drawn again. GetRandomRange leaves out its top, so
        // the last listed item is drawn only where the market trades none before it.
        List<ItemID> itemTypeIds = tradeDifficultyInfo.itemTypeIds;
        bool isTradedBeforeLast = itemTypeIds.FindIndex(0, itemTypeIds.Count - 1, id => this.itemDict.ContainsKey(id)) >= 0;
        int drawCount = isTradedBeforeLast ? itemTypeIds.Count - 1 : itemTypeIds.Count;
        do
        {
            do
            {
                itemTypeId = itemTypeIds[me.GetRandomRange(0, drawCount, 0)];
            }
            while (!this.itemDict.ContainsKey(itemTypeId));
            // check contracts doesn't already contain item to be traded
            alreadyTraded = false;
            for (int i = activeContracts.Count - 1; 0 <= i; i--)
            {
                for (int j = activeContracts[i].runningCosts.Count - 1; 0 <= j; j--)
                {
                    if (activeContracts[i].runningCosts[j].cost.itemTypeId == itemTypeId)
                        alreadyTraded = true;
                }
            }
            attempts++;
        }
        while (alreadyTraded && attempts < 10);

        // difficulty
        float difficultyFactor = (float)me.GetRandomRange(tradeDifficultyInfo.minDifficulty, tradeDifficultyInfo.maxDifficulty, 10) / (float)tradeDifficultyInfo.maxDifficulty;
        // item/resource
        int amount = tradeDifficultyInfo.minAmount + Mathf.FloorToInt((tradeDifficultyInfo.maxAmount - tradeDifficultyInfo.minAmount) * difficultyFactor);
        // amount comes from difficultyFactor, the random draw divided by maxDifficulty: a draw of
        // 5 with a maximum of 10 gives 0.5, so amounts 20 to 80 give 20 + floor(60 * 0.5) = 50.
        // This line then rounds up: 23 gives (5 - 3) % 5 = 2 and becomes 25, while 25 gives 5 % 5
        // = 0 and stays 25.
        amount += (5 - amount % 5) % 5; // round up to 5

        List<Cost> costs = new List<Cost>()
        {
            new Cost(){itemTypeId=itemTypeId, quantity=amount}
        };
        // reward
        float totalWorth = 10f; // some blubber mixed in for good mesure
        // Worth is 10 plus, for each cost, the current price times 1.5 times the quantity; a price
        // of 4 with 25 units gives 10 + 150 = 160. Every cost item must have a record in itemDict,
        // or the lookup throws.
        float profitMask = 1.5f; // we over charge a bit for selling
        for (int i = costs.Count - 1; 0 <= i; i--)
        {
            totalWorth += this.itemDict[costs[i].itemTypeId].currentPrice * profitMask * costs[i].quantity;
        }
        // The reward is the worth divided by the tier's reputationRewardFactor and floored, so 160
        // / 8 gives 20; the contract also keeps the floored worth itself.
        int tradeReward = Mathf.FloorToInt(totalWorth / tradeDifficultyInfo.reputationRewardFactor);
        // duration
        int time = tradeDifficultyInfo.minLength + Mathf.FloorToInt((tradeDifficultyInfo.maxLength - tradeDifficultyInfo.minLength) * difficultyFactor);
        // The length is interpolated between minLength and maxLength with the same
        // difficultyFactor, then turned into an absolute tick at 1800 ticks per unit, counted from
        // the current game tick.
        int expireTick = Game.instance.gameTick + 1800 * time;

        string title = "Contract";

        // The uid is read before the counter increments, so the first contract gets 0.
        contract.OnCreation(this.currentContractUIdCounter, title, costs, tradeReward, Mathf.FloorToInt(totalWorth), expireTick);
        this.currentContractUIdCounter++;

        Debug.Log($"#CONTRACTS# - Creation - difficultyFactor:{difficultyFactor}, contract:{contract}");

        this.activeContracts.Add(contract);
        // Recomputes the earliest expiry now that the new contract is in the list.
        this.RedoNextCheck();

        Player.me.CreateNewTradeContractNotification(contract);
        GameEventAggregator.Emit("marketContractsChanged");
        if (this.onContractsChanged != null)
            this.onContractsChanged();
    }

    /// <summary>
    /// List.Remove does nothing when the contract is not active, and the contract is added to
    /// finishedContracts in either case.
    /// </summary>
    public void CompleteContract(MarketContract contract)
    {
        this.activeContracts.Remove(contract);
        this.finishedContracts.Add(contract);
        // CheckContracts also expires any overdue contracts and reschedules the next check before
        // the completion notification goes out.
        CheckContracts();

        Player.me.CreateCompletedTradeContractNotification(contract);
        GameEventAggregator.Emit("marketContractsChanged");
        if (this.onContractsChanged != null)
            this.onContractsChanged();
    }

    /// <summary>
    /// Only when the contract's own Expire call reports success are contributions withdrawn and the
    /// lists changed; otherwise the contract stays active and no event fires.
    /// </summary>
    private void ExpireContract(MarketContract expiredContract)
    {
        bool expireSuccess = expiredContract.Expire();
        if (expireSuccess)
        {
            // expire any committed contributions
            for (int i = Game.instance.playerManager.players.Count - 1; 0 <= i; i--)
            {
                var player = Game.instance.playerManager.players[i];
                // Each player's Space_Port buildings are told, so their trade terminals can drop
                // contributions committed to this contract; buildingsDict must hold a Space_Port
                // entry for every player.
                for (int j = player.buildingsDict[BuildingID.Space_Port].Count - 1; 0 <= j; j--)
                {
                    player.buildingsDict[BuildingID.Space_Port][j].tradeTerminalData.OnMarketContractExpired(expiredContract);
                }
            }

            // move to finished contracts
            this.activeContracts.Remove(expiredContract);
            this.finishedContracts.Add(expiredContract);

            GameEventAggregator.Emit("marketContractsChanged");
            if (this.onContractsChanged != null)
                this.onContractsChanged();
        }
    }

    /// <summary>
    /// Searches active contracts first, then finished ones, and returns null when the uid is in
    /// neither list.
    /// </summary>
    public MarketContract GetContract(int uid)
    {
        for (int i = activeContracts.Count - 1; 0 <= i; i--)
        {
            if (activeContracts[i].uid == uid)
                return activeContracts[i];
        }
        for (int i = finishedContracts.Count - 1; 0 <= i; i--)
        {
            if (finishedContracts[i].uid == uid)
                return finishedContracts[i];
        }

        return null;
    }

    /// <summary>
    /// Expires every active contract whose expirationTick is at or before the current tick, then
    /// reschedules the next check.
    /// </summary>
    public void CheckContracts()
    {
        // Walks backwards because ExpireContract can remove the current element; walking forward
        // would skip the contract that follows each removed one.
        for (int i = activeContracts.Count - 1; 0 <= i; i--)
        {
            if (activeContracts[i].expirationTick <= Game.instance.gameTick)
            {
                ExpireContract(activeContracts[i]);
            }
        }

        var player = Player.me;
        int numToMake = Game.instance.codex.marketInfo.activeContractAmountAgeDict[player.headquarters != null ? player.headquarters.age : Age.LEVEL_1] - activeContracts.Count;
        for (int i = numToMake; 0 < i; i--)
        {
            CreateContract();
        }

        this.RedoNextCheck();
    }

    /// <summary>
    /// Takes the smallest expirationTick among active contracts, or int.MaxValue when there are
    /// none, and hands it to the game as the local player's next timestamp.
    /// </summary>
    private void RedoNextCheck()
    {
        int nextCheck = int.MaxValue;
        for (int i = activeContracts.Count - 1; 0 <= i; i--)
        {
            if (activeContracts[i].expirationTick < nextCheck)
                nextCheck = activeContracts[i].expirationTick;
        }
        Game.instance.ReplaceNextPlayerTimestamp(Player.me, nextCheck, 200);
    }

    /// <summary>
    /// Returns true only when the contract is in finishedContracts with status COMPLETE or EXPIRED;
    /// active or unknown uids return false and change nothing.
    /// </summary>
    public bool RemoveFinishedContract(int contractUId)
    {
        var contract = this.GetContract(contractUId);
        if (contract != null)
        {
            if (contract.status == MarketContract.Status.COMPLETE || contract.status == MarketContract.Status.EXPIRED)
            {
                if (this.finishedContracts.Contains(contract))
                {
                    this.finishedContracts.Remove(contract);
                    GameEventAggregator.Emit("marketContractsChanged");
                    if (this.onContractsChanged != null)
                        this.onContractsChanged();
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The field order must match Deserialise exactly, because each call continues from the offset
    /// the previous one returned.
    /// </summary>
    public virtual int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode<MarketItemData>(this.itemDict, buffer, offset);
        offset = DataEncoder.EncodeList<MarketContract>(this.activeContracts, buffer, offset);
        offset = DataEncoder.Encode(this.currentContractUIdCounter, buffer, offset);
        return offset;
    }
    public virtual int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode<MarketItemData>(out this.itemDict, buffer, offset);
        // Saves older than bundle version 213 hold only the item dictionary, so the contracts and
        // the uid counter keep whatever values they had before this call.
        if (Game.instance.currentBundleVersion >= 213)
        {
            offset = DataEncoder.DecodeList<MarketContract>(out this.activeContracts, buffer, offset);
            offset = DataEncoder.Decode(out this.currentContractUIdCounter, buffer, offset);
        }
        return offset;
    }
}
