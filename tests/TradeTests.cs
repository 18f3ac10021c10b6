using System;
using System.Linq;
using StandIn;
using Xunit;

[Collection("program")]
public class TradeTests
{
    /// <summary>A running game at full speed with a finished trade terminal near the headquarters.</summary>
    internal static Building StartWithTerminal(out Game game, MapGenerationSettings settings = null)
    {
        game = CommandTests.StartGame(settings);
        FloorTileLayer site = CommandTests.SiteNearHome(game, BuildingID.Space_Port);
        game.RecordUserCommand(new CreateBuildingUserCommand(BuildingID.Space_Port, Age.LEVEL_1, 0, false, 0, site, initialState: Building.State.ACTIVE, isCreateFlag: true), Player.me);
        Building terminal = Assert.Single(Player.me.buildings, b => b.typeId == BuildingID.Space_Port);
        Assert.Equal(BuildingTradeTerminalData.ShipState.WAITING_FOR_SHIP, terminal.tradeTerminalData.shipState);
        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        return terminal;
    }

    static void RunUntil(Func<bool> done, int maxFrames = 40000)
    {
        for (int i = 0; i < maxFrames && !done(); i++)
            Host.Frame();
        Assert.True(done(), string.Join("\n", TestProgram.log.TakeLast(10)));
    }

    /// <summary>A building site near home joined by road to the flag, passing over a place whose footprint shuts in its own flag.</summary>
    static Building SiteJoinedTo(Game game, BuildingID typeId, Flag flag)
    {
        for (int i = 0; i < 5; i++)
        {
            var create = new CreateBuildingUserCommand(typeId, Age.LEVEL_1, 0, false, 0, CommandTests.SiteNearHome(game, typeId, flag.layer), isCreateFlag: true);
            game.RecordUserCommand(create, Player.me);
            var path = GameTests.FindRoadPath(Player.me, flag.layer, create.createdBuilding.flag.layer);
            if (path != null)
            {
                game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, path), Player.me);
                return create.createdBuilding;
            }
        }
        throw new InvalidOperationException("no site a road can reach");
    }

    /// <summary>A selling rule's stored items go to the docked ship for the market price, here the map's own price for stone, earning reputation.</summary>
    [Fact]
    public void SellingRuleSellsStoredItemsForCash()
    {
        // The map sets a price for an item the market already trades, keeping the others.
        var settings = new MapGenerationSettings { isTerritoryDisabled = true, marketOverrideInfo = new MarketOverrideInfo { isClear = false } };
        settings.marketOverrideInfo.overrideItems.Add(new MarketOverrideItemInfo { itemTypeId = ItemID.STONE, startingPrice = 7f });
        Building terminal = StartWithTerminal(out Game game, settings);
        Player me = Player.me;
        Assert.Equal(7f, game.marketData.itemDict[ItemID.STONE].currentPrice);
        Assert.Equal(game.codex.marketInfo.itemInfoDict.Count, game.marketData.itemDict.Count);
        for (int i = 0; i < 3; i++)
            Assert.True(new DebugAddItemUserCommand(terminal, ItemID.STONE) { playerId = me.gameId }.Process());
        Assert.Equal(3, terminal.incomingStorageData.GetAmountOfItem(ItemID.STONE));
        float cash = me.cashMoneyData.GetAmount();
        float price = game.marketData.itemDict[ItemID.STONE].currentPrice;

        game.RecordUserCommand(new AddTradeTerminalSellingRuleUserCommand(terminal, BuildingTradeTerminalSellingRule.Type.ONE_OFF, ItemID.STONE, 3), me);
        Assert.Single(terminal.tradeTerminalData.sellingRules);
        RunUntil(() => terminal.tradeTerminalData.sellingRules.Count == 0);

        Assert.Equal(0, terminal.incomingStorageData.GetAmountOfItem(ItemID.STONE));
        Assert.Equal(cash + 3 * price, me.cashMoneyData.GetAmount(), 2);
        Assert.Equal(3, me.cashMoneyData.GetSoldCount(ItemID.STONE));
        // Each dollar earned at the market adds to the trader's reputation.
        Assert.Equal(3 * price * game.codex.marketInfo.reputationPerDollar, me.traderData.reputationAmount, 3);
    }

    /// <summary>
    /// A purchase order's items come off the ship into the terminal, paid for with commission;
    /// a landing finds the player without cash and brings nothing.
    /// </summary>
    [Fact]
    public void PurchaseOrderBuysItemsThatArrive()
    {
        Building terminal = StartWithTerminal(out Game game);
        Player me = Player.me;
        Assert.Equal(0f, me.cashMoneyData.GetAmount());
        float price = game.marketData.itemDict[ItemID.TOOLS].currentPrice * (1f + me.traderData.currentMarketCommissionPercent);

        game.RecordUserCommand(new AddTradeTerminalPurchaseOrderUserCommand(terminal, BuildingTradeTerminalPurchaseOrder.Type.ONE_OFF, ItemID.TOOLS, 2), me);
        RunUntil(() => terminal.tradeTerminalData.shipState == BuildingTradeTerminalData.ShipState.SHIP_DEPARTING);
        Assert.Single(terminal.tradeTerminalData.purchaseOrders);
        Assert.DoesNotContain(me.items, item => item.typeId == ItemID.TOOLS);

        me.cashMoneyData.EarnCash(30, ItemID._NONE);
        RunUntil(() => terminal.tradeTerminalData.purchaseOrders.Count == 0);
        Assert.Equal(2, me.items.Count(item => item.typeId == ItemID.TOOLS));
        Assert.Equal(2, terminal.outgoingStorageData.GetAmountOfItem(ItemID.TOOLS));
        Assert.Equal(30 - 2 * price, me.cashMoneyData.GetAmount(), 2);
    }

    /// <summary>
    /// A contract of the market engaged at a terminal; its items delivered to the ship complete
    /// it, and the trader's reputation and cash rise by its rewards.
    /// </summary>
    [Fact]
    public void MarketContractEngagedAndCompletedRaisesReputation()
    {
        Building terminal = StartWithTerminal(out Game game);
        Player me = Player.me;
        Assert.Equal(2, game.marketData.activeContracts.Count);
        // At the first level the two contracts ask for the two traded items the draw can give.
        Assert.Equal(new[] { ItemID.LOGS, ItemID.STONE }, game.marketData.activeContracts.Select(c => c.runningCosts[0].cost.itemTypeId).OrderBy(id => id));
        MarketContract contract = game.marketData.activeContracts[0];
        RunningCost cost = Assert.Single(contract.runningCosts);
        ItemID itemTypeId = cost.cost.itemTypeId;
        float cash = me.cashMoneyData.GetAmount();

        game.RecordUserCommand(new EngageMarketContractUserCommand(terminal, contract.uid, itemTypeId), me);
        Assert.True(terminal.tradeTerminalData.HasEngagedMarketContract(contract, itemTypeId));
        RunUntil(() =>
        {
            if (cost.amountNeeded > terminal.incomingStorageData.GetAmountOfItem(itemTypeId) && terminal.incomingStorageData.HasRoom())
                new DebugAddItemUserCommand(terminal, itemTypeId) { playerId = me.gameId }.Process();
            return contract.status == MarketContract.Status.COMPLETE;
        });

        Assert.Contains(contract, game.marketData.finishedContracts);
        Assert.Empty(terminal.tradeTerminalData.marketContractItemEngagements);
        Assert.Equal(contract.reputationReward, me.traderData.reputationAmount);
        Assert.Equal(cash + contract.cashMoneyReward, me.cashMoneyData.GetAmount(), 2);
        // A new contract takes the completed one's place.
        Assert.Equal(2, game.marketData.activeContracts.Count);

        // Crossing the next level's threshold raises the trader's standing.
        Assert.Equal(TraderReputation.LEVEL_1, me.traderData.traderReputation);
        me.traderData.GainReputation(100);
        Assert.Equal(TraderReputation.LEVEL_2, me.traderData.traderReputation);
        Assert.Equal(1100, me.traderData.nextLevelTargetReputationAmount);

        // The player clears the finished contract from the list; an active one stays.
        var remove = new RemoveFinishedMarketContractUserCommand(contract.uid);
        game.RecordUserCommand(remove, me);
        Assert.DoesNotContain(contract, game.marketData.finishedContracts);
        Assert.False(remove.Process());
        Assert.False(new RemoveFinishedMarketContractUserCommand(game.marketData.activeContracts[0].uid).Process());
    }

    /// <summary>
    /// The player's trade commands add, change and remove selling rules, purchase orders and
    /// contract engagements; a removed rule no longer pulls its item, which goes to a site instead;
    /// aimed at a terminal that is gone, the commands return false.
    /// </summary>
    [Fact]
    public void TradeCommandsChangeRulesOrdersAndEngagements()
    {
        Building terminal = StartWithTerminal(out Game game);
        Player me = Player.me;
        BuildingTradeTerminalData data = terminal.tradeTerminalData;
        // A contract for an item no rule sells.
        MarketContract contract = game.marketData.activeContracts.Find(c => c.runningCosts[0].cost.itemTypeId != ItemID.LOGS);
        ItemID contractItem = contract.runningCosts[0].cost.itemTypeId;

        game.RecordUserCommand(new AddTradeTerminalSellingRuleUserCommand(terminal, BuildingTradeTerminalSellingRule.Type.RECURRING, ItemID.LOGS, 14), me);
        game.RecordUserCommand(new ChangeTradeTerminalSellingRuleAmountUserCommand(terminal, ItemID.LOGS, 2), me);
        Assert.Equal(16, Assert.Single(data.sellingRules).recurringTargetAmount);
        // One rule per item.
        Assert.False(new AddTradeTerminalSellingRuleUserCommand(terminal, BuildingTradeTerminalSellingRule.Type.ONE_OFF, ItemID.LOGS, 1).Process());

        game.RecordUserCommand(new AddTradeTerminalPurchaseOrderUserCommand(terminal, BuildingTradeTerminalPurchaseOrder.Type.ONE_OFF, ItemID.TOOLS, 3), me);
        game.RecordUserCommand(new ChangeTradeTerminalPurchaseOrderAmountUserCommand(terminal, ItemID.TOOLS, -5), me);
        Assert.Equal(1, Assert.Single(data.purchaseOrders).currentAmount);

        game.RecordUserCommand(new EngageMarketContractUserCommand(terminal, contract.uid, contractItem), me);
        Assert.True(data.HasEngagedMarketContract(contract, contractItem));
        Assert.NotNull(terminal.FindItemDemand(contractItem, ItemDemandBase.SourceType.Trade));
        // Only the contract's own items can be engaged.
        Assert.False(new EngageMarketContractUserCommand(terminal, contract.uid, ItemID.GOLD).Process());
        game.RecordUserCommand(new UnengageMarketContractUserCommand(terminal, contract.uid, contractItem), me);
        Assert.Empty(data.marketContractItemEngagements);
        // The engagement's demand goes with it.
        Assert.Null(terminal.FindItemDemand(contractItem, ItemDemandBase.SourceType.Trade));

        game.RecordUserCommand(new RemoveTradeTerminalRuleUserCommand(terminal, ItemID.LOGS), me);
        game.RecordUserCommand(new RemoveTradeTerminalPurchaseOrderUserCommand(terminal, ItemID.TOOLS), me);
        Assert.Empty(data.sellingRules);
        Assert.Empty(data.purchaseOrders);
        // The rule's demand for all the player's logs goes with it: joined by road, the terminal
        // takes none of them and a site gets one.
        Assert.Null(terminal.FindItemDemand(ItemID.LOGS, ItemDemandBase.SourceType.Trade));
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(me, me.headquarters.flag.layer, terminal.flag.layer)), me);
        Building well = SiteJoinedTo(game, BuildingID.Well, terminal.flag);
        RunUntil(() => !well.IsUnderConstruction());
        Assert.Equal(0, terminal.incomingStorageData.GetAmountOfItem(ItemID.LOGS));

        game.RecordUserCommand(new DestroyBuildingUserCommand(terminal), me);
        Assert.True(terminal.isDestroyed);
        Assert.False(new AddTradeTerminalSellingRuleUserCommand(terminal, BuildingTradeTerminalSellingRule.Type.ONE_OFF, ItemID.STONE, 1).Process());
        Assert.False(new ChangeTradeTerminalSellingRuleAmountUserCommand(terminal, ItemID.LOGS, 1).Process());
        Assert.False(new RemoveTradeTerminalRuleUserCommand(terminal, ItemID.LOGS).Process());
        Assert.False(new AddTradeTerminalPurchaseOrderUserCommand(terminal, BuildingTradeTerminalPurchaseOrder.Type.ONE_OFF, ItemID.TOOLS, 1).Process());
        Assert.False(new ChangeTradeTerminalPurchaseOrderAmountUserCommand(terminal, ItemID.TOOLS, 1).Process());
        Assert.False(new RemoveTradeTerminalPurchaseOrderUserCommand(terminal, ItemID.TOOLS).Process());
        Assert.False(new EngageMarketContractUserCommand(terminal, contract.uid, contractItem).Process());
        Assert.False(new UnengageMarketContractUserCommand(terminal, contract.uid, contractItem).Process());
    }
}
