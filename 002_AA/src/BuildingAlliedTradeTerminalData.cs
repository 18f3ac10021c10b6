/*
 * Runs an allied space port's ship cycle and its item transfers. CustomUpdate acts only while the
 * building is ACTIVE and shipState is not NONE. When completionShipProcessTick is reached,
 * AdvanceShip moves the cycle through WAITING, SHIP_LANDING, SHIP_LANDED and SHIP_DEPARTING, then
 * back to WAITING. While SHIP_LANDED, TransferNextItem runs once per transfer interval, up to
 * maxSalesPerVisit times per docking. contributedStock is shared by the team: TakeFromTeamStock
 * decrements the dictionaries of other players' terminals directly. The cycle starts in
 * OnConstructionComplete and stops when destruction sets NONE.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An allied space port: its ship calls like a trader's (wait, land, dock, depart). While docked
/// it takes the items its contribution rules ask for from the terminal's incoming storage into
/// this terminal's contributed stock, and hands over what its withdrawal orders ask for from the
/// stock of any terminal of the owner's team into the outgoing storage. Items for the rules are
/// kept demanded.
/// </summary>
public class BuildingAlliedTradeTerminalData : EntityDataComponent, IBuildingEntityDataComponent
{
    public enum ShipState
    {
        NONE = 0,
        WAITING,
        SHIP_LANDING,
        SHIP_LANDED,
        SHIP_DEPARTING,
    }

    /// <summary>
    /// NONE means the cycle has not started or was stopped by destruction, and CustomUpdate then
    /// does nothing.
    /// </summary>
    public ShipState shipState;
    public int startShipProcessTick;
    public int completionShipProcessTick;
    /// <summary>
    /// Counts contributions and withdrawals together against maxSalesPerVisit. It is reset when the
    /// ship finishes landing.
    /// </summary>
    public int itemsLoadedThisVisit;
    public List<BuildingAlliedTradeTerminalContributionRule> contributionRules = new List<BuildingAlliedTradeTerminalContributionRule>();
    public List<BuildingAlliedTradeTerminalWithdrawalOrder> withdrawalOrders = new List<BuildingAlliedTradeTerminalWithdrawalOrder>();
    /// <summary>
    /// Items contributed here and not yet withdrawn by the team.
    /// </summary>
    public Dictionary<ItemID, int> contributedStock = new Dictionary<ItemID, int>();

    public event Action<BuildingAlliedTradeTerminalContributionRule> onContributionRulesChanged;
    public event Action<BuildingAlliedTradeTerminalWithdrawalOrder> onWithdrawalOrdersChanged;

    /// <summary>
    /// Earliest tick for the next transfer while landed. It is saved so a loaded game keeps the
    /// same spacing.
    /// </summary>
    int nextTransferTick;

    Building building { get { return entity as Building; } }

    public BuildingAlliedTradeTerminalData()
    {
        typeId = TypeID.Building_Allied_Trade_Terminal;
    }

    BuildingAlliedTradeTerminalDataInfo Info { get { return building.GetCompInfo<BuildingAlliedTradeTerminalDataInfo>(typeId); } }

    static int ToTicks(float seconds)
    {
        // The result is at least one tick, so completion always lies after start. Example: with 10
        // ticks per second, 0.04 s rounds to 0 and becomes 1.
        return Mathf.Max(1, Mathf.RoundToInt(seconds * CoreManager.ticksPerSecond));
    }

    public float GetProgress()
    {
        // Also covers the untouched state where both ticks are 0, avoiding a division by zero.
        if (completionShipProcessTick <= startShipProcessTick)
            return 0f;
        // Example: start 100, completion 200, current tick 150 gives 0.5. Later ticks clamp to 1.
        return Mathf.Clamp01((float)(Game.instance.gameTick - startShipProcessTick) / (completionShipProcessTick - startShipProcessTick));
    }

    #region SHIP

    void SetShipState(ShipState newState, float seconds, BuildingTradeTerminalData.SubAction subAction)
    {
        shipState = newState;
        startShipProcessTick = Game.instance.gameTick;
        completionShipProcessTick = startShipProcessTick + ToTicks(seconds);
        // OnConstructionComplete passes _NONE for the first WAITING, so no ship event is raised
        // for it.
        if (subAction != BuildingTradeTerminalData.SubAction._NONE)
            building.AddEvent(EntityEvent.Type.SpacePortShipAction, (int)subAction);
    }

    void AdvanceShip()
    {
        BuildingAlliedTradeTerminalDataInfo info = Info;
        switch (shipState)
        {
            case ShipState.WAITING:
                SetShipState(ShipState.SHIP_LANDING, info.shipLandingDuration, BuildingTradeTerminalData.SubAction.ShipLandingStarted);
                break;
            case ShipState.SHIP_LANDING:
                itemsLoadedThisVisit = 0;
                // The first transfer may happen on the next update after docking.
                nextTransferTick = Game.instance.gameTick;
                // The ship stays only minShipDockDuration and leaves then, even if transfers are
                // still possible.
                SetShipState(ShipState.SHIP_LANDED, info.minShipDockDuration, BuildingTradeTerminalData.SubAction.ShipLandingCompleted);
                break;
            case ShipState.SHIP_LANDED:
                // Rules and orders are told that the visit ended before departure, then demands
                // are topped up for the next visit.
                foreach (BuildingAlliedTradeTerminalContributionRule rule in contributionRules)
                    rule.OnShipVisitComplete();
                foreach (BuildingAlliedTradeTerminalWithdrawalOrder order in withdrawalOrders)
                    order.OnShipVisitComplete();
                SetShipState(ShipState.SHIP_DEPARTING, info.shipDepartDuration, BuildingTradeTerminalData.SubAction.ShipDepartureStarted);
                DemandItems();
                break;
            case ShipState.SHIP_DEPARTING:
                SetShipState(ShipState.WAITING, info.shipInterval, BuildingTradeTerminalData.SubAction.ShipDepartureCompleted);
                break;
        }
    }

    /// <summary>
    /// One transfer while docked: a contribution if one is possible, else a withdrawal.
    /// </summary>
    void TransferNextItem()
    {
        // Contributions and withdrawals share this one per-visit cap.
        if (itemsLoadedThisVisit >= Info.maxSalesPerVisit)
            return;
        BuildingStorageData incoming = building.incomingStorageData;
        // Iterates over a copy because a finished rule is removed inside the loop.
        foreach (BuildingAlliedTradeTerminalContributionRule rule in contributionRules.ToArray())
        {
            // At most one item moves per call. The first rule that can contribute wins, and
            // withdrawals run only if no rule could.
            if (incoming == null || rule.IsComplete() || !rule.IsActivelyRequestingItem() || !incoming.TryFindStoredItem(rule.itemTypeId, out Item item))
                continue;
            building.ConsumeItem(item);
            // A missing key reads as 0, so the first contribution stores 1.
            contributedStock.TryGetValue(rule.itemTypeId, out int stock);
            contributedStock[rule.itemTypeId] = stock + 1;
            rule.OnItemContributed();
            itemsLoadedThisVisit++;
            building.AddEvent(EntityEvent.Type.BuildingItemContributed, (int)rule.itemTypeId, new BuildingItemTradedEvent { itemTypeId = rule.itemTypeId });
            // The owner's teammates are told of the contribution.
            Player owner = building.ownerData.owner;
            // Without a team, no notifications are sent.
            if (owner.team != null)
            {
                foreach (Player teammate in owner.team.players)
                {
                    if (teammate != owner)
                        teammate.AddNotification(new Notification2TeamStorageContribution { playerId = owner.gameId, itemTypeId = rule.itemTypeId }, building.uid, building.occupierData.mainBaseLayer.coord);
                }
            }
            // A finished rule is dropped and listeners get that rule.
            if (rule.IsComplete())
            {
                contributionRules.Remove(rule);
                onContributionRulesChanged?.Invoke(rule);
            }
            return;
        }
        BuildingStorageData outgoing = building.outgoingStorageData;
        foreach (BuildingAlliedTradeTerminalWithdrawalOrder order in withdrawalOrders.ToArray())
        {
            // TakeFromTeamStock is the last test, so team stock is only decremented once room and
            // an active order are confirmed.
            if (outgoing == null || !outgoing.HasRoom() || order.IsComplete() || !order.IsActivelyRequestingItem() || !TakeFromTeamStock(order.itemTypeId))
                continue;
            // Contributed stock is only a count, so a new item is created for the owner rather
            // than moving a stored one.
            Item item = Game.instance.CreateItem(order.itemTypeId, building.ownerData.owner, building, null);
            outgoing.AllocateItem(item, true);
            outgoing.AddItem(item, true);
            order.OnItemPurchased();
            itemsLoadedThisVisit++;
            building.AddEvent(EntityEvent.Type.BuildingItemWithdrawn, (int)order.itemTypeId, new BuildingItemTradedEvent { itemTypeId = order.itemTypeId });
            // When the item finds a destination, an idle utility check is forced so a unit can
            // pick it up.
            if (item.CalculateDestination(building.flag, building))
                building.ForceUtilityIdleCheck();
            if (order.IsComplete())
            {
                withdrawalOrders.Remove(order);
                onWithdrawalOrdersChanged?.Invoke(order);
            }
            return;
        }
    }

    /// <summary>
    /// Takes one contributed item from a terminal of the owner or a teammate; false when none has it.
    /// </summary>
    bool TakeFromTeamStock(ItemID itemTypeId)
    {
        Player owner = building.ownerData.owner;
        foreach (Player player in Game.instance.playerManager.players)
        {
            // Only the owner and, if the owner has a team, its teammates are searched, in player
            // list order, then building order.
            if (player != owner && (owner.team == null || player.team != owner.team))
                continue;
            foreach (Building terminal in player.buildings)
            {
                BuildingAlliedTradeTerminalData data = terminal.alliedTradeTerminalData;
                // Buildings without this component have null here and are skipped.
                if (data != null && data.contributedStock.TryGetValue(itemTypeId, out int stock) && stock > 0)
                {
                    data.contributedStock[itemTypeId] = stock - 1;
                    return true;
                }
            }
        }
        return false;
    }

    void DemandItems()
    {
        Player owner = building.ownerData.owner;
        BuildingStorageData storage = building.incomingStorageData;
        if (storage == null || owner == null || owner == Player.noone || building.IsUnderConstruction())
            return;
        foreach (BuildingAlliedTradeTerminalContributionRule rule in contributionRules)
        {
            // ONE_OFF rules ask for their current amount, other rules for their recurring target.
            int wanted = rule.type == BuildingAlliedTradeTerminalContributionRule.Type.ONE_OFF ? rule.currentAmount : rule.recurringTargetAmount;
            ItemDemand demand = building.FindItemDemand(rule.itemTypeId, ItemDemandBase.SourceType.Trade);
            int demanded = demand != null ? demand.GetRemainingAmount() : 0;
            // Example: wanted 10, maxSalesPerVisit 5, 2 stored and 1 still demanded gives 5 - 2 -
            // 1 = 2 more. A zero or negative result demands nothing.
            int missing = Mathf.Min(wanted, Info.maxSalesPerVisit) - storage.GetAmountOfItem(rule.itemTypeId) - demanded;
            if (missing > 0)
                owner.DemandItem(building, rule.itemTypeId, missing, ItemDemandBase.SourceType.Trade, -1);
        }
    }

    #endregion

    #region RULES / ORDERS

    public bool AddContributionRule(BuildingAlliedTradeTerminalContributionRule.Type type, ItemID itemTypeId, int amount)
    {
        // Allows one rule per item type and rejects non-positive amounts.
        if (amount <= 0 || contributionRules.Exists(r => r.itemTypeId == itemTypeId))
            return false;
        BuildingAlliedTradeTerminalContributionRule rule = new BuildingAlliedTradeTerminalContributionRule();
        rule.OnCreation(type, itemTypeId, amount);
        contributionRules.Add(rule);
        onContributionRulesChanged?.Invoke(rule);
        // Demands go out at once instead of waiting for the next departure.
        DemandItems();
        return true;
    }

    public bool UpdateContributionRule(ItemID itemTypeId, int changeAmount)
    {
        BuildingAlliedTradeTerminalContributionRule rule = contributionRules.Find(r => r.itemTypeId == itemTypeId);
        if (rule == null)
            return false;
        rule.ChangeTargetAmount(changeAmount);
        onContributionRulesChanged?.Invoke(rule);
        DemandItems();
        return true;
    }

    public bool RemoveContributionRule(ItemID itemTypeId)
    {
        BuildingAlliedTradeTerminalContributionRule rule = contributionRules.Find(r => r.itemTypeId == itemTypeId);
        if (rule == null)
            return false;
        contributionRules.Remove(rule);
        onContributionRulesChanged?.Invoke(rule);
        return true;
    }

    public bool AddWithdrawalOrder(BuildingAlliedTradeTerminalWithdrawalOrder.Type type, ItemID itemTypeId, int amount)
    {
        if (amount <= 0 || withdrawalOrders.Exists(o => o.itemTypeId == itemTypeId))
            return false;
        BuildingAlliedTradeTerminalWithdrawalOrder order = new BuildingAlliedTradeTerminalWithdrawalOrder();
        order.OnCreation(type, itemTypeId, amount);
        withdrawalOrders.Add(order);
        onWithdrawalOrdersChanged?.Invoke(order);
        // Withdrawal orders place no demands and draw only on team stock while docked.
        return true;
    }

    public bool UpdateWithdrawalOrder(ItemID itemTypeId, int changeAmount)
    {
        BuildingAlliedTradeTerminalWithdrawalOrder order = withdrawalOrders.Find(o => o.itemTypeId == itemTypeId);
        if (order == null)
            return false;
        order.ChangeTargetAmount(changeAmount);
        onWithdrawalOrdersChanged?.Invoke(order);
        return true;
    }

    public bool RemoveWithdrawalOrder(ItemID itemTypeId)
    {
        BuildingAlliedTradeTerminalWithdrawalOrder order = withdrawalOrders.Find(o => o.itemTypeId == itemTypeId);
        if (order == null)
            return false;
        withdrawalOrders.Remove(order);
        onWithdrawalOrdersChanged?.Invoke(order);
        return true;
    }

    #endregion

    #region IBuildingEntityDataComponent

    public override void OnPostCreation()
    {
        base.OnPostCreation();
        // A terminal created already built starts its cycle here. A decoded state other than NONE
        // keeps running as it was.
        if (!building.IsUnderConstruction() && shipState == ShipState.NONE)
            OnConstructionComplete();
    }

    public void OnConstructionComplete()
    {
        SetShipState(ShipState.WAITING, Info.shipInterval, BuildingTradeTerminalData.SubAction._NONE);
        DemandItems();
    }

    public void CustomUpdate()
    {
        if (shipState == ShipState.NONE || building.state != Building.State.ACTIVE)
            return;
        if (shipState == ShipState.SHIP_LANDED && Game.instance.gameTick >= nextTransferTick)
        {
            TransferNextItem();
            // Spreads transfers over the dock time. Example: 30 dock ticks and maxSalesPerVisit 5
            // give one every 6 ticks. A cap of 0 is treated as 1 here.
            nextTransferTick = Game.instance.gameTick + Mathf.Max(1, ToTicks(Info.minShipDockDuration) / Mathf.Max(1, Info.maxSalesPerVisit));
        }
        // Runs after the transfer, so a transfer due on the departure tick still happens first.
        if (Game.instance.gameTick >= completionShipProcessTick)
            AdvanceShip();
    }

    public bool OnIdleUtilityUnit(Unit unit)
    {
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
        shipState = ShipState.NONE;
    }

    public void OnDestructionComplete()
    {
    }

    public void OnCaptured()
    {
        // Rules and orders are cleared, but the contributed stock stays with this terminal.
        contributionRules.Clear();
        withdrawalOrders.Clear();
    }

    public void OnCancelConstruction()
    {
    }

    #endregion

    public override int Serialise(byte[] buffer, int offset)
    {
        // The field order must match Deserialise exactly.
        offset = DataEncoder.Encode((int)shipState, buffer, offset);
        offset = DataEncoder.Encode(startShipProcessTick, buffer, offset);
        offset = DataEncoder.Encode(completionShipProcessTick, buffer, offset);
        offset = DataEncoder.Encode(itemsLoadedThisVisit, buffer, offset);
        offset = DataEncoder.Encode(nextTransferTick, buffer, offset);
        offset = DataEncoder.EncodeList(contributionRules, buffer, offset);
        offset = DataEncoder.EncodeList(withdrawalOrders, buffer, offset);
        offset = DataEncoder.Encode(contributedStock, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        int stateInt;
        offset = DataEncoder.Decode(out stateInt, buffer, offset);
        shipState = (ShipState)stateInt;
        offset = DataEncoder.Decode(out startShipProcessTick, buffer, offset);
        offset = DataEncoder.Decode(out completionShipProcessTick, buffer, offset);
        offset = DataEncoder.Decode(out itemsLoadedThisVisit, buffer, offset);
        offset = DataEncoder.Decode(out nextTransferTick, buffer, offset);
        offset = DataEncoder.DecodeList(out contributionRules, buffer, offset);
        offset = DataEncoder.DecodeList(out withdrawalOrders, buffer, offset);
        offset = DataEncoder.Decode(out contributedStock, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
