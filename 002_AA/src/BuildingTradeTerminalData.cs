/*
 * Runs a trading ship through a timed cycle of states, driven by CustomUpdate once per call. While
 * the ship is landed, CustomUpdate calls SellNextItem at spaced ticks, and AdvanceShip moves the
 * cycle one step once the phase's completion tick is reached. Landing unloads purchase orders.
 * Departure closes the visit for every rule and order, and asks the owner again for the items
 * still wanted. Adding, changing or removing selling rules and contract engagements also re-runs
 * DemandItems, and completing a contract makes every player's terminal drop its engagements in
 * that contract. The phase ticks, visit counters and nextSaleTick are shared between these steps,
 * and all of them are saved in Serialise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A trade terminal (space port): a trader's ship calls every shipInterval seconds, lands, docks
/// for minShipDockDuration and departs. While docked it buys the items that the selling rules and
/// the engaged market contracts ask for from the terminal's incoming storage (at most
/// maxSalesPerVisit, spread over the dock time), paying the market price, which also earns trader
/// reputation per dollar; on landing it unloads what the purchase orders ask for, paid for from
/// the owner's cash at the market price plus commission, into the outgoing storage. The terminal
/// keeps the items for its rules and contracts demanded.
/// </summary>
public class BuildingTradeTerminalData : EntityDataComponent, IBuildingEntityDataComponent
{
    /// <summary>
    /// The cycle runs WAITING_FOR_SHIP, SHIP_LANDING, SHIP_LANDED, SHIP_DEPARTING and back to
    /// waiting. NONE means the cycle is not running: before construction completes or once
    /// destruction starts. CustomUpdate does nothing in NONE.
    /// </summary>
    public enum ShipState
    {
        NONE = 0,
        WAITING_FOR_SHIP,
        SHIP_LANDING,
        SHIP_LANDED,
        SHIP_DEPARTING,
    }

    /// <summary>
    /// Sent as the int payload of the SpacePortShipAction event by SetShipState; _NONE sends no
    /// event at all.
    /// </summary>
    public enum SubAction
    {
        _NONE = 0,
        ShipLandingStarted,
        ShipLandingCompleted,
        ShipDepartureStarted,
        ShipDepartureCompleted,
    }

    public ShipState shipState;
    /// <summary>
    /// Absolute game ticks that bound the current phase. They keep counting while the building is
    /// inactive, so an overdue phase advances as soon as CustomUpdate runs again.
    /// </summary>
    public int startShipProcessTick;
    public int completionShipProcessTick;
    /// <summary>
    /// Items the ship took this visit, counting contract deliveries and rule sales alike; reset to
    /// 0 at landing.
    /// </summary>
    public int itemsLoadedThisVisit;
    /// <summary>
    /// Copied from info.maxSalesPerVisit at landing. Besides capping sales, it divides the dock
    /// time into sale intervals.
    /// </summary>
    public int maxItemsLoadedThisVisit;
    /// <summary>
    /// Holds at most one rule per item type, because AddSellingRule refuses duplicates;
    /// purchaseOrders keeps the same rule through AddPurchaseOrder.
    /// </summary>
    public List<BuildingTradeTerminalSellingRule> sellingRules = new List<BuildingTradeTerminalSellingRule>();
    public List<BuildingTradeTerminalPurchaseOrder> purchaseOrders = new List<BuildingTradeTerminalPurchaseOrder>();
    /// <summary>
    /// One engagement per contract and item pair; several contracts may engage the same item.
    /// </summary>
    public List<MarketContractItemEngagement> marketContractItemEngagements = new List<MarketContractItemEngagement>();

    public event Action onShipStateChanged;
    public event Action<ItemID> onSellItem;
    public event Action<BuildingTradeTerminalSellingRule> onSellingRulesChanged;
    public event Action<BuildingTradeTerminalPurchaseOrder> onPurchaseOrdersChanged;
    public event Action onEngagedMarketContractsChanged;

    /// <summary>
    /// Earliest tick for the next SellNextItem call while landed.
    /// </summary>
    int nextSaleTick;

    Building building { get { return entity as Building; } }

    public BuildingTradeTerminalData()
    {
        typeId = TypeID.Building_Trade_Terminal;
    }

    BuildingTradeTerminalDataInfo Info { get { return building.GetCompInfo<BuildingTradeTerminalDataInfo>(typeId); } }

    /// <summary>
    /// Rounds to whole ticks with a floor of 1, so a zero or negative duration still lasts one
    /// tick. For example, at a hypothetical 30 ticks per second, 2.5 s gives 75 ticks and 0 s gives
    /// 1.
    /// </summary>
    static int ToTicks(float seconds)
    {
        return Mathf.Max(1, Mathf.RoundToInt(seconds * CoreManager.ticksPerSecond));
    }

    /// <summary>
    /// Share of the current ship phase that has passed.
    /// </summary>
    public float GetProgress()
    {
        // Returns 0 for an unset or empty phase rather than dividing by a span that is not
        // positive.
        if (completionShipProcessTick <= startShipProcessTick)
            return 0f;
        // With start 100, completion 200 and gameTick 150, this returns 0.5; once the tick passes
        // completion, the clamp holds it at 1.
        return Mathf.Clamp01((float)(Game.instance.gameTick - startShipProcessTick) / (completionShipProcessTick - startShipProcessTick));
    }

    #region SHIP

    /// <summary>
    /// Restarts the phase clock at the current tick. The entity event is added before the listeners
    /// run.
    /// </summary>
    void SetShipState(ShipState newState, float seconds, SubAction subAction)
    {
        shipState = newState;
        startShipProcessTick = Game.instance.gameTick;
        completionShipProcessTick = startShipProcessTick + ToTicks(seconds);
        if (subAction != SubAction._NONE)
            building.AddEvent(EntityEvent.Type.SpacePortShipAction, (int)subAction);
        onShipStateChanged?.Invoke();
    }

    /// <summary>
    /// Each case moves exactly one step; NONE has no case. CustomUpdate calls this only when the
    /// completion tick has been reached.
    /// </summary>
    void AdvanceShip()
    {
        BuildingTradeTerminalDataInfo info = Info;
        switch (shipState)
        {
            case ShipState.WAITING_FOR_SHIP:
                SetShipState(ShipState.SHIP_LANDING, info.shipLandingDuration, SubAction.ShipLandingStarted);
                break;
            case ShipState.SHIP_LANDING:
                // The counters are reset before SetShipState, so listeners notified by it already
                // see the new visit.
                itemsLoadedThisVisit = 0;
                maxItemsLoadedThisVisit = info.maxSalesPerVisit;
                SetShipState(ShipState.SHIP_LANDED, info.minShipDockDuration, SubAction.ShipLandingCompleted);
                // Allows a sale on the next CustomUpdate call, because the sale check there runs
                // before AdvanceShip within a tick.
                nextSaleTick = Game.instance.gameTick;
                UnloadPurchases();
                break;
            case ShipState.SHIP_LANDED:
                // Past its minimum dock time the ship waits for the items still coming for it, up
                // to its visit's limit.
                if (itemsLoadedThisVisit < maxItemsLoadedThisVisit && IsSaleItemComing())
                {
                    // Re-checks right after the next sale, but never earlier than the next tick.
                    // For example, at tick 500 with nextSaleTick 510 the phase ends at 510; if
                    // nextSaleTick is already past, it ends at 501.
                    completionShipProcessTick = Mathf.Max(nextSaleTick, Game.instance.gameTick + 1);
                    break;
                }
                // Reached only when the ship actually leaves, so every rule and order is notified
                // once per visit.
                foreach (BuildingTradeTerminalSellingRule rule in sellingRules)
                    rule.OnShipVisitComplete();
                foreach (BuildingTradeTerminalPurchaseOrder order in purchaseOrders)
                    order.OnShipVisitComplete();
                SetShipState(ShipState.SHIP_DEPARTING, info.shipDepartDuration, SubAction.ShipDepartureStarted);
                // Runs after departure starts, asking for what the next visit should find stored.
                DemandItems();
                break;
            case ShipState.SHIP_DEPARTING:
                SetShipState(ShipState.WAITING_FOR_SHIP, info.shipInterval, SubAction.ShipDepartureCompleted);
                break;
        }
    }

    /// <summary>
    /// Returns null when there is no market data or the item is not listed. UnloadPurchases then
    /// skips the order's loop, and SellNextItem skips the rule.
    /// </summary>
    MarketItemData GetMarketItem(ItemID itemTypeId)
    {
        MarketData marketData = Game.instance.marketData;
        return marketData != null && marketData.itemDict.TryGetValue(itemTypeId, out MarketItemData item) ? item : null;
    }

    /// <summary>
    /// The ship hands over what the purchase orders want, as far as cash and room allow.
    /// </summary>
    void UnloadPurchases()
    {
        Player owner = building.ownerData.owner;
        BuildingStorageData storage = building.outgoingStorageData;
        // Without outgoing storage, nothing is unloaded and no order can complete here.
        if (storage == null)
            return;
        // Loops over a copy because completed orders are removed inside the loop.
        foreach (BuildingTradeTerminalPurchaseOrder order in purchaseOrders.ToArray())
        {
            MarketItemData marketItem = GetMarketItem(order.itemTypeId);
            // The commission is applied as a fraction: a market price of 10 with 0.2 gives 12. The
            // price is computed once per order, so every unit bought in this loop costs the same.
            float price = marketItem != null ? marketItem.currentPrice * (1f + owner.traderData.currentMarketCommissionPercent) : 0f;
            // Buys one unit per pass until the order stops requesting, completes, storage fills or
            // cash runs short.
            while (marketItem != null && order.IsActivelyRequestingItem() && !order.IsComplete() && storage.HasRoom() && owner.cashMoneyData.CanAfford(price))
            {
                owner.cashMoneyData.SpendCash(price, order.itemTypeId);
                marketItem.OnItemPurchased(1);
                Item item = Game.instance.CreateItem(order.itemTypeId, owner, building, null);
                // The new item is allocated in the outgoing storage and then added to it.
                storage.AllocateItem(item, true);
                storage.AddItem(item, true);
                order.OnItemPurchased();
                building.AddEvent(EntityEvent.Type.BuildingItemPurchased, (int)order.itemTypeId, new EntityItemPurchasedEvent { itemTypeId = order.itemTypeId, price = price });
                if (item.CalculateDestination(building.flag, building))
                    building.ForceUtilityIdleCheck();
            }
            // A completed order is removed and its listeners are told, while an unfinished one
            // stays for the next landing.
            if (order.IsComplete())
            {
                purchaseOrders.Remove(order);
                onPurchaseOrdersChanged?.Invoke(order);
            }
        }
    }

    /// <summary>
    /// The docked ship takes one stored item that an engaged contract or a selling rule wants.
    /// </summary>
    void SellNextItem()
    {
        BuildingStorageData storage = building.incomingStorageData;
        // Does nothing without incoming storage or once the visit's cap is reached.
        if (storage == null || itemsLoadedThisVisit >= maxItemsLoadedThisVisit)
            return;
        // Contract engagements are served before selling rules, and each call moves at most one
        // item. The copy is needed because CompleteContract removes engagements from this list
        // through OnMarketContractExpired.
        foreach (MarketContractItemEngagement engagement in marketContractItemEngagements.ToArray())
        {
            if (engagement.marketContract == null || !engagement.marketContract.IsActive() || engagement.GetAmountNeeded() <= 0 || !storage.TryFindStoredItem(engagement.itemTypeId, out Item item))
                continue;
            // A contract delivery earns no market price here and is not counted as a market sale;
            // the reward comes only when the contract completes.
            building.ConsumeItem(item);
            itemsLoadedThisVisit++;
            onSellItem?.Invoke(engagement.itemTypeId);
            building.AddEvent(EntityEvent.Type.BuildingItemSold, (int)engagement.itemTypeId, new BuildingItemTradedEvent { itemTypeId = engagement.itemTypeId });
            // DeliverItem returning true triggers CompleteContract, which pays the rewards.
            if (engagement.marketContract.DeliverItem(engagement.itemTypeId))
                CompleteContract(engagement.marketContract);
            return;
        }
        // Loops over a copy because a rule that completes is removed below.
        foreach (BuildingTradeTerminalSellingRule rule in sellingRules.ToArray())
        {
            MarketItemData marketItem = GetMarketItem(rule.itemTypeId);
            if (marketItem == null || rule.IsComplete() || !rule.IsActivelyRequestingItem() || !storage.TryFindStoredItem(rule.itemTypeId, out Item item))
                continue;
            Player owner = building.ownerData.owner;
            // Sells at the plain market price, with no commission. Reputation is price times
            // reputationPerDollar: for example, 10 times 0.5 gives 5.
            float price = marketItem.currentPrice;
            building.ConsumeItem(item);
            marketItem.OnItemSold(1);
            owner.cashMoneyData.EarnCash(price, rule.itemTypeId);
            owner.traderData.GainReputation(price * Game.instance.codex.marketInfo.reputationPerDollar);
            rule.OnItemSold();
            itemsLoadedThisVisit++;
            onSellItem?.Invoke(rule.itemTypeId);
            building.AddEvent(EntityEvent.Type.BuildingItemSold, (int)rule.itemTypeId, new BuildingItemTradedEvent { itemTypeId = rule.itemTypeId, price = price });
            // A completed rule is dropped and its listeners are told.
            if (rule.IsComplete())
            {
                sellingRules.Remove(rule);
                onSellingRulesChanged?.Invoke(rule);
            }
            return;
        }
    }

    /// <summary>
    /// An item that an engaged contract or a selling rule still wants is stored here or on its way.
    /// </summary>
    bool IsSaleItemComing()
    {
        // Collects the wanted item types the same way SellNextItem filters them. It then scans
        // every item the owner has, looking for one bound for this building or already in its
        // incoming storage.
        HashSet<ItemID> wanted = new HashSet<ItemID>();
        foreach (MarketContractItemEngagement engagement in marketContractItemEngagements)
        {
            if (engagement.marketContract != null && engagement.marketContract.IsActive() && engagement.GetAmountNeeded() > 0)
                wanted.Add(engagement.itemTypeId);
        }
        foreach (BuildingTradeTerminalSellingRule rule in sellingRules)
        {
            if (!rule.IsComplete() && rule.IsActivelyRequestingItem())
                wanted.Add(rule.itemTypeId);
        }
        foreach (Item item in building.ownerData.owner.items)
        {
            if (wanted.Contains(item.typeId) && (item.destinationBuilding == building || (item.currentStorageLocation != null && item.currentStorageLocation.storageBlock != null && item.currentStorageLocation.storageBlock.entityStorage == building.incomingStorageData)))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Every item of the contract has been delivered: the owner is rewarded with reputation and
    /// cash, and the contract leaves the market; every terminal drops its engagements in it.
    /// </summary>
    void CompleteContract(MarketContract contract)
    {
        // Pays the rewards before the market completes the contract. Then every terminal of every
        // player, this one included, drops its engagements in it.
        Player owner = building.ownerData.owner;
        owner.traderData.GainReputation(contract.reputationReward);
        owner.cashMoneyData.EarnCash(contract.cashMoneyReward, ItemID._NONE);
        Game.instance.marketData.CompleteContract(contract);
        foreach (Player player in Game.instance.playerManager.players)
        {
            foreach (Building terminal in player.buildings)
                terminal.tradeTerminalData?.OnMarketContractExpired(contract);
        }
    }

    #endregion

    #region DEMANDS

    /// <summary>
    /// Keeps demanded, for the next visit, what the selling rules and engagements still want.
    /// </summary>
    void DemandItems()
    {
        Player owner = building.ownerData.owner;
        BuildingStorageData storage = building.incomingStorageData;
        // Issues no demand without incoming storage or a real owner, or while the building is
        // under construction.
        if (storage == null || owner == null || owner == Player.noone || building.IsUnderConstruction())
            return;
        Dictionary<ItemID, int> wanted = new Dictionary<ItemID, int>();
        foreach (BuildingTradeTerminalSellingRule rule in sellingRules)
        {
            // A one-off rule counts its currentAmount, other rule types their
            // recurringTargetAmount. Amounts are summed per item with the engagements' needs,
            // since several of them can want the same item.
            int amount = rule.type == BuildingTradeTerminalSellingRule.Type.ONE_OFF ? rule.currentAmount : rule.recurringTargetAmount;
            wanted.TryGetValue(rule.itemTypeId, out int sum);
            wanted[rule.itemTypeId] = sum + amount;
        }
        foreach (MarketContractItemEngagement engagement in marketContractItemEngagements)
        {
            wanted.TryGetValue(engagement.itemTypeId, out int sum);
            wanted[engagement.itemTypeId] = sum + engagement.GetAmountNeeded();
        }
        foreach (KeyValuePair<ItemID, int> pair in wanted)
        {
            ItemDemand demand = building.FindItemDemand(pair.Key, ItemDemandBase.SourceType.Trade);
            int demanded = demand != null ? demand.GetRemainingAmount() : 0;
            // For example, 30 wanted, a cap of 10, 4 stored and 3 already demanded gives 3 more. A
            // result of zero or less demands nothing, and an existing demand is never lowered
            // here.
            int missing = Mathf.Min(pair.Value, Info.maxSalesPerVisit) - storage.GetAmountOfItem(pair.Key) - demanded;
            if (missing > 0)
                owner.DemandItem(building, pair.Key, missing, ItemDemandBase.SourceType.Trade, -1);
        }
    }

    /// <summary>
    /// A rule or engagement is gone: the item's open demand is withdrawn, and what the others still
    /// want is demanded again.
    /// </summary>
    void WithdrawDemand(ItemID itemTypeId)
    {
        // Completes the item's whole open trade demand. DemandItems then asks again for what the
        // remaining rules and engagements of that item need.
        building.FindItemDemand(itemTypeId, ItemDemandBase.SourceType.Trade)?.Complete();
        DemandItems();
    }

    #endregion

    #region RULES / ORDERS / CONTRACTS

    /// <summary>
    /// Refuses a second rule for the same item and any amount that is not positive; the return
    /// value tells whether the rule was added.
    /// </summary>
    public bool AddSellingRule(BuildingTradeTerminalSellingRule.Type type, ItemID itemTypeId, int amount)
    {
        if (sellingRules.Exists(r => r.itemTypeId == itemTypeId) || amount <= 0)
            return false;
        BuildingTradeTerminalSellingRule rule = new BuildingTradeTerminalSellingRule();
        rule.OnCreation(type, itemTypeId, amount);
        sellingRules.Add(rule);
        onSellingRulesChanged?.Invoke(rule);
        DemandItems();
        return true;
    }

    /// <summary>
    /// changeAmount is a change to the rule's target, not a new target.
    /// </summary>
    public bool UpdateSellingRule(ItemID itemTypeId, int changeAmount)
    {
        BuildingTradeTerminalSellingRule rule = sellingRules.Find(r => r.itemTypeId == itemTypeId);
        if (rule == null)
            return false;
        rule.ChangeTargetAmount(changeAmount);
        onSellingRulesChanged?.Invoke(rule);
        DemandItems();
        return true;
    }

    public bool RemoveSellingRule(ItemID itemTypeId)
    {
        BuildingTradeTerminalSellingRule rule = sellingRules.Find(r => r.itemTypeId == itemTypeId);
        if (rule == null)
            return false;
        sellingRules.Remove(rule);
        onSellingRulesChanged?.Invoke(rule);
        WithdrawDemand(itemTypeId);
        return true;
    }

    public bool HasPurchaseOrder(ItemID itemTypeId)
    {
        return purchaseOrders.Exists(o => o.itemTypeId == itemTypeId);
    }

    /// <summary>
    /// Purchase orders raise no item demand; they are filled only when the ship unloads at landing.
    /// </summary>
    public bool AddPurchaseOrder(BuildingTradeTerminalPurchaseOrder.Type type, ItemID itemTypeId, int amount)
    {
        if (HasPurchaseOrder(itemTypeId) || amount <= 0)
            return false;
        BuildingTradeTerminalPurchaseOrder order = new BuildingTradeTerminalPurchaseOrder();
        order.OnCreation(type, itemTypeId, amount);
        purchaseOrders.Add(order);
        onPurchaseOrdersChanged?.Invoke(order);
        return true;
    }

    public bool UpdatePurchaseOrder(ItemID itemTypeId, int changeAmount)
    {
        BuildingTradeTerminalPurchaseOrder order = purchaseOrders.Find(o => o.itemTypeId == itemTypeId);
        if (order == null)
            return false;
        order.ChangeTargetAmount(changeAmount);
        onPurchaseOrdersChanged?.Invoke(order);
        return true;
    }

    public bool RemovePurchaseOrder(ItemID itemTypeId)
    {
        BuildingTradeTerminalPurchaseOrder order = purchaseOrders.Find(o => o.itemTypeId == itemTypeId);
        if (order == null)
            return false;
        purchaseOrders.Remove(order);
        onPurchaseOrdersChanged?.Invoke(order);
        return true;
    }

    public bool HasEngagedMarketContract(MarketContract marketContract, ItemID itemTypeId)
    {
        return marketContractItemEngagements.Exists(e => e.marketContract == marketContract && e.itemTypeId == itemTypeId);
    }

    public bool EngageMarketContract(int marketContractUId, ItemID itemTypeId)
    {
        MarketContract contract = Game.instance.marketData.GetContract(marketContractUId);
        // The contract must exist, be active, not already be engaged for this item, and list the
        // item among its running costs.
        if (contract == null || !contract.IsActive() || HasEngagedMarketContract(contract, itemTypeId) || !contract.runningCosts.Exists(rc => rc.cost.itemTypeId == itemTypeId))
            return false;
        MarketContractItemEngagement engagement = new MarketContractItemEngagement();
        engagement.OnCreation(contract, itemTypeId);
        marketContractItemEngagements.Add(engagement);
        onEngagedMarketContractsChanged?.Invoke();
        DemandItems();
        return true;
    }

    public bool UnengageMarketContract(int marketContractUId, ItemID itemTypeId)
    {
        // Matches by uid, so engagements with a null contract are never removed here.
        int removed = marketContractItemEngagements.RemoveAll(e => e.marketContract != null && e.marketContract.uid == marketContractUId && e.itemTypeId == itemTypeId);
        if (removed == 0)
            return false;
        onEngagedMarketContractsChanged?.Invoke();
        WithdrawDemand(itemTypeId);
        return true;
    }

    /// <summary>
    /// A contract ended (expired or completed): engagements in it are dropped.
    /// </summary>
    public void OnMarketContractExpired(MarketContract marketContract)
    {
        // FindAll returns a new list, so UnengageMarketContract can remove from the original list
        // during the loop. Each removal also re-runs DemandItems.
        foreach (MarketContractItemEngagement engagement in marketContractItemEngagements.FindAll(e => e.marketContract == marketContract))
            UnengageMarketContract(marketContract.uid, engagement.itemTypeId);
    }

    #endregion

    #region IBuildingEntityDataComponent

    public void OnConstructionComplete()
    {
        // Starts the cycle in the waiting phase, without raising a ship event.
        SetShipState(ShipState.WAITING_FOR_SHIP, Info.shipInterval, SubAction._NONE);
        DemandItems();
    }

    public override void OnPostCreation()
    {
        base.OnPostCreation();
        // Starts the cycle for a building that exists already built; the NONE check leaves a
        // running cycle as it is.
        if (!building.IsUnderConstruction() && shipState == ShipState.NONE)
            OnConstructionComplete();
    }

    public void CustomUpdate()
    {
        // Pauses sales and phase changes in NONE or while the building is not ACTIVE.
        if (shipState == ShipState.NONE || building.state != Building.State.ACTIVE)
            return;
        if (shipState == ShipState.SHIP_LANDED && Game.instance.gameTick >= nextSaleTick)
        {
            SellNextItem();
            // Spreads sales over the dock time: 600 dock ticks and 10 sales give one attempt every
            // 60 ticks. A cap of 0 is divided as 1, and the interval is never under one tick.
            nextSaleTick = Game.instance.gameTick + Mathf.Max(1, ToTicks(Info.minShipDockDuration) / Mathf.Max(1, maxItemsLoadedThisVisit));
        }
        // Checked after the sale step, so a sale due on the completion tick still happens first.
        if (Game.instance.gameTick >= completionShipProcessTick)
            AdvanceShip();
    }

    public bool OnIdleUtilityUnit(Unit unit)
    {
        // This building takes no units, so it never claims an idle one.
        return false;
    }

    public bool OnIdleWorkerUnit(Unit unit)
    {
        return false;
    }

    public void OnWorkerUnitReachWork(Unit unit)
    {
    }

    public void OnCompleteWorkerProcessing(Unit unit)
    {
    }

    public void OnDestructionStart()
    {
        // NONE halts CustomUpdate, and listeners are told that the ship cycle has stopped.
        shipState = ShipState.NONE;
        onShipStateChanged?.Invoke();
    }

    public void OnDestructionComplete()
    {
    }

    public void OnCaptured()
    {
        // Clears all rules, orders and engagements, while the ship cycle keeps its current phase.
        sellingRules.Clear();
        purchaseOrders.Clear();
        marketContractItemEngagements.Clear();
    }

    public void OnCancelConstruction()
    {
    }

    #endregion

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);
        // Engagements are relinked after loading, once the entity is known.
        foreach (MarketContractItemEngagement engagement in marketContractItemEngagements)
            engagement.OnPostDeserialise();
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Deserialise reads the same fields in this exact order, and the base component's data
        // comes after them, so both methods must change together.
        offset = DataEncoder.Encode((int)shipState, buffer, offset);
        offset = DataEncoder.Encode(startShipProcessTick, buffer, offset);
        offset = DataEncoder.Encode(completionShipProcessTick, buffer, offset);
        offset = DataEncoder.Encode(itemsLoadedThisVisit, buffer, offset);
        offset = DataEncoder.Encode(maxItemsLoadedThisVisit, buffer, offset);
        offset = DataEncoder.Encode(nextSaleTick, buffer, offset);
        offset = DataEncoder.EncodeList(sellingRules, buffer, offset);
        offset = DataEncoder.EncodeList(purchaseOrders, buffer, offset);
        offset = DataEncoder.EncodeList(marketContractItemEngagements, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        int stateInt;
        offset = DataEncoder.Decode(out stateInt, buffer, offset);
        // The saved int is cast back to ShipState without any range check.
        shipState = (ShipState)stateInt;
        offset = DataEncoder.Decode(out startShipProcessTick, buffer, offset);
        offset = DataEncoder.Decode(out completionShipProcessTick, buffer, offset);
        offset = DataEncoder.Decode(out itemsLoadedThisVisit, buffer, offset);
        offset = DataEncoder.Decode(out maxItemsLoadedThisVisit, buffer, offset);
        offset = DataEncoder.Decode(out nextSaleTick, buffer, offset);
        offset = DataEncoder.DecodeList(out sellingRules, buffer, offset);
        offset = DataEncoder.DecodeList(out purchaseOrders, buffer, offset);
        offset = DataEncoder.DecodeList(out marketContractItemEngagements, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
