/*
 * Drives expedition, allied trade, structure and terrain commands through Game.RecordUserCommand
 * as the local player and checks their effects. The effects are checked on harbours, boats, boat
 * yards, a trade terminal, orchard fields and tile heights. Each test starts the game through
 * CommandTests.StartGame and builds what it needs with helpers shared with other test classes.
 * RunUntil then advances frames at top speed until a condition holds. Commands expected to fail
 * are constructed directly and their Process result read, mostly after the boat, building or
 * structure they target has been destroyed or their work is already done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using Xunit;

[Collection("program")]
public class ExpeditionAndStructureCommandTests
{
    /// <summary>
    /// Sets the top game speed, then steps Host frames until done holds or maxFrames have passed.
    /// </summary>
    static void RunUntil(Func<bool> done, int maxFrames = 20000)
    {
        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        for (int i = 0; i < maxFrames && !done(); i++)
            Host.Frame();
        // Checking done once more after the loop turns a timeout into a failure whose message is
        // the last ten log lines, showing where the run stalled.
        Assert.True(done(), string.Join("\n", TestProgram.log.TakeLast(10)));
    }

    /// <summary>
    /// Remaining amount of the port's expedition-sourced demand for the item. It is zero when the
    /// port has no demand for that item, or none from the expedition source, so a cleared demand
    /// can be asserted as 0.
    /// </summary>
    static int ExpeditionDemand(Building port, ItemID itemTypeId) =>
        port.itemTypeDemandDict.TryGetValue(itemTypeId, out var bySource) && bySource.TryGetValue(ItemDemandBase.SourceType.Expedition, out ItemDemand demand) ? demand.GetRemainingAmount() : 0;

    /// <summary>A finished small storehouse joined to the headquarters by road, holding the items.</summary>
    static Building StoreNearHome(Game game, params ItemID[] items)
    {
        Player me = Player.me;
        var create = new CreateBuildingUserCommand(BuildingID.Storehouse_Small, Age.LEVEL_1, 0, false, 0, CommandTests.SiteNearHome(game, BuildingID.Storehouse_Small), initialState: Building.State.ACTIVE, isCreateFlag: true);
        game.RecordUserCommand(create, me);
        // The built storehouse is read from the command's createdBuilding after recording, rather
        // than from the player's building list.
        Building store = create.createdBuilding;
        // A dirt road from the headquarters flag to the store's flag lets carriers fetch what is
        // stored there.
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(me, me.headquarters.flag.layer, store.flag.layer)), me);
        // Each listed id adds one item, so repeated ids add repeated items: two STONE ids put two
        // stones in the store.
        foreach (ItemID item in items)
            game.RecordUserCommand(new DebugAddItemUserCommand(store, item), me);
        return store;
    }

    /// <summary>
    /// Expedition commands: a large harbour takes a lugger as its colony ship and gathers the
    /// provisions into its expedition storage; the boat is made the colony ship, its rules and
    /// navigation changed, the expedition cancelled; a boatyard's build is cancelled. Aimed at the
    /// gone boat, harbour or yard, the commands return false.
    /// </summary>
    [Fact]
    public void ExpeditionCommandsPrepareTheColonyShipAndFailOnceItIsGone()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        Building harbour = BoatTests.PlaceOnCoast(game, BuildingID.Harbour);
        game.RecordUserCommand(new CreateTestTransportBoatUserCommand(harbour), me);
        // The test command gives the player exactly one boat, a TransportBoat, which is then
        // offered to the harbour.
        var lugger = Assert.IsType<TransportBoat>(Assert.Single(me.boats));
        // A harbour sends clippers only.
        Assert.False(new AssignHarbourExpeditionShipUserCommand(harbour, 0, lugger) { playerId = me.gameId }.Process());
        // A clipper is created outright on the lugger's current water layer, facing north, owned
        // by the player and idle.
        var boat = (TransportBoat)game.CreateBoat(BoatID.Clipper, lugger.boatLocomotorData.currentLayer, FloorIntVector2.NORTH, me, Boat.State.IDLE);

        game.RecordUserCommand(new AssignHarbourExpeditionShipUserCommand(harbour, 0, boat), me);
        Assert.Same(boat, harbour.portData.expeditionShip);
        // Assigning the same boat to the same slot a second time is refused.
        Assert.False(new AssignHarbourExpeditionShipUserCommand(harbour, 0, boat) { playerId = me.gameId }.Process());

        // The store with two stones is joined by road before provisioning starts, so part of the
        // stone can be supplied at once.
        StoreNearHome(game, ItemID.STONE, ItemID.STONE);
        game.RecordUserCommand(new PrepareColonyShipExpeditionProvisionsUserCommand(harbour, PortExpeditionId.ColonyShipHarbour), me);
        Assert.True(harbour.portData.isPreparingProvisions);
        // The two stored stones are sent for at once; six more are waited for.
        Assert.Equal(6, ExpeditionDemand(harbour, ItemID.STONE));
        // Four planks are demanded for the same expedition.
        Assert.Equal(4, ExpeditionDemand(harbour, ItemID.PLANKS));
        // Frames run until both stones reach the expedition storage. Cancelling then clears the
        // remaining demand, which reads 0, and a second cancel is refused.
        RunUntil(() => harbour.harbourExpeditionStorageData.GetAmountOfItem(ItemID.STONE) == 2);
        game.RecordUserCommand(new CancelColonyShipProvisionsUserCommand(harbour), me);
        Assert.False(harbour.portData.isPreparingProvisions);
        Assert.Equal(0, ExpeditionDemand(harbour, ItemID.PLANKS));
        Assert.False(new CancelColonyShipProvisionsUserCommand(harbour) { playerId = me.gameId }.Process());

        game.RecordUserCommand(new ChangeVehicleStopsModificationStateUserCommand(boat.uid, true), me);
        // Stops are changed in two steps: modification is switched on by boat uid, then the
        // confirmed list, here the harbour alone, leaves the boat exactly one stop.
        game.RecordUserCommand(new ConfirmBoatModifiedVehicleStops2UserCommand(boat, new List<Building> { harbour }), me);
        VehicleStop stop = Assert.Single(boat.vehicleStops);
        // A full blacklist rule for logs makes that stop refuse logs entirely.
        game.RecordUserCommand(new AddBoatTransportRuleUserCommand(boat, stop, ItemID.LOGS, TransportRuleType.BLACKLIST_FULL), me);
        Assert.False(stop.DoesAcceptItemAtAll(ItemID.LOGS));
        game.RecordUserCommand(new ChangeTransportBoatNavigationStateUserCommand(boat, Boat.NavigationType.MANUAL), me);
        Assert.Equal(Boat.NavigationType.MANUAL, boat.navigationType);
        // Made the colony ship of the harbour's new harbour, the boat drops its round.
        game.RecordUserCommand(new AssignExpeditionBoatNewHarbourUserCommand(harbour, boat), me);
        Assert.Same(harbour, boat.colonyShipBasePort);
        Assert.Empty(boat.vehicleStops);
        // Cancelling the new-harbour expedition ends colony ship status. The boat is assigned
        // again so that CancelExpedition can be checked to end it as well and bring navigation
        // back to automatic.
        game.RecordUserCommand(new CancelBoatExpeditionNewHarbourUserCommand(boat), me);
        Assert.False(boat.isColonyShip);
        game.RecordUserCommand(new AssignExpeditionBoatNewHarbourUserCommand(harbour, boat), me);
        game.RecordUserCommand(new CancelExpeditionUserCommand(boat), me);
        Assert.False(boat.isColonyShip);
        Assert.Equal(Boat.NavigationType.AUTOMATIC, boat.navigationType);
        // Cancelling slot 0's colony ship leaves the harbour with no expedition ship.
        game.RecordUserCommand(new CancelColonyShipUserCommand(harbour, 0), me);
        Assert.Null(harbour.portData.expeditionShip);
        // Scouting only names a place to look at.
        var scout = new ScoutUserCommand(stop.building.flag.layer);
        // Process returns false for scouting, while GetFocusLayer returns the layer the command
        // was made with.
        Assert.False(scout.Process());
        Assert.Same(stop.building.flag.layer, scout.GetFocusLayer());

        Building yard = BoatTests.PlaceOnCoast(game, BuildingID.Boat_Yard, false);
        game.RecordUserCommand(new StartBoatConstructionUserCommand(yard, 0, BoatID.Lugger, false), me);
        // Dock 0 starts a lugger build and reports working.
        Assert.True(yard.boatyardDocksData.docks[0].IsWorking());
        var cancelBuild = new CancelBoatConstructionUserCommand(yard, 0);
        game.RecordUserCommand(cancelBuild, me);
        Assert.False(yard.boatyardDocksData.docks[0].IsWorking());
        // After the cancel no demand of the yard comes from boat construction, and running the
        // same cancel again is refused.
        Assert.DoesNotContain(yard.itemTypeDemandDict.Values, bySource => bySource.ContainsKey(ItemDemandBase.SourceType.Boat_Construction));
        Assert.False(cancelBuild.Process());

        game.RecordUserCommand(new DestroyBoatUserCommand(boat), me);
        game.RecordUserCommand(new DestroyBuildingUserCommand(harbour), me);
        game.RecordUserCommand(new DestroyBuildingUserCommand(yard), me);
        // Once boat, harbour and yard are destroyed, every command kind used above, made afresh or
        // reused, must return false. These direct calls set no playerId.
        Assert.True(boat.isDestroyed && harbour.isDestroyed && yard.isDestroyed);
        Assert.False(new AssignHarbourExpeditionShipUserCommand(harbour, 0, lugger).Process());
        Assert.False(new PrepareColonyShipExpeditionProvisionsUserCommand(harbour, PortExpeditionId.ColonyShipHarbour).Process());
        Assert.False(new CancelColonyShipProvisionsUserCommand(harbour).Process());
        Assert.False(new CancelColonyShipUserCommand(harbour, 0).Process());
        Assert.False(new AssignExpeditionBoatNewHarbourUserCommand(harbour, lugger).Process());
        Assert.False(new CancelBoatExpeditionNewHarbourUserCommand(boat).Process());
        Assert.False(new CancelExpeditionUserCommand(boat).Process());
        Assert.False(new AddBoatTransportRuleUserCommand(boat, stop, ItemID.LOGS, TransportRuleType.BLACKLIST_FULL).Process());
        Assert.False(new ChangeTransportBoatNavigationStateUserCommand(boat, Boat.NavigationType.MANUAL).Process());
        Assert.False(cancelBuild.Process());
    }

    /// <summary>
    /// Allied trade commands: a contribution rule's stored stone goes onto the allied ship into
    /// the team's stock, and a withdrawal order takes one back out into the outgoing storage; rules
    /// and orders are changed and removed. Aimed at the gone terminal, the commands return false.
    /// </summary>
    [Fact]
    public void AlliedTradeCommandsMoveItemsThroughTheTeamStock()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        // Not offered to the player to build (no placement), so it is made finished where a trade terminal may stand.
        Building terminal = game.CreateBuilding(BuildingID.Allied_Space_Port, Age.Crystal, CommandTests.SiteNearHome(game, BuildingID.Space_Port), FloorIntVector2.NORTH, false, 0, me, Building.State.ACTIVE, true, false);
        BuildingAlliedTradeTerminalData data = terminal.alliedTradeTerminalData;

        game.RecordUserCommand(new AddAlliedTradeTerminalContributionRuleUserCommand(terminal, BuildingAlliedTradeTerminalContributionRule.Type.ONE_OFF, ItemID.STONE, 1), me);
        game.RecordUserCommand(new ChangeAlliedTradeTerminalContributionRuleAmountUserCommand(terminal, ItemID.STONE, 1), me);
        // A one-off contribution of one stone, raised by one, has a current amount of 2; a second
        // rule for the same item is refused.
        Assert.Equal(2, Assert.Single(data.contributionRules).currentAmount);
        Assert.False(new AddAlliedTradeTerminalContributionRuleUserCommand(terminal, BuildingAlliedTradeTerminalContributionRule.Type.ONE_OFF, ItemID.STONE, 1).Process());
        // Two stones go straight into the terminal, matching the contribution amount of 2.
        for (int i = 0; i < 2; i++)
            Assert.True(new DebugAddItemUserCommand(terminal, ItemID.STONE) { playerId = me.gameId }.Process());
        game.RecordUserCommand(new AddAlliedTradeTerminalWithdrawalOrderUserCommand(terminal, BuildingAlliedTradeTerminalWithdrawalOrder.Type.ONE_OFF, ItemID.STONE, 3), me);
        game.RecordUserCommand(new ChangeAlliedTradeTerminalWithdrawalOrderAmountUserCommand(terminal, ItemID.STONE, -2), me);
        // A withdrawal of three lowered by two leaves one.
        Assert.Equal(1, Assert.Single(data.withdrawalOrders).currentAmount);

        // Runs until both one-off entries are used up and removed.
        RunUntil(() => data.contributionRules.Count == 0 && data.withdrawalOrders.Count == 0);
        Assert.Equal(0, terminal.incomingStorageData.GetAmountOfItem(ItemID.STONE));
        // The terminal's incoming storage is then empty, the team stock keeps one stone (two
        // contributed, one withdrawn) and the player owns exactly one stone item.
        Assert.Equal(1, data.contributedStock[ItemID.STONE]);
        Assert.Single(me.items, item => item.typeId == ItemID.STONE);

        // A recurring rule and order for logs are added only to be removed; running the removals
        // again returns false because nothing for logs remains.
        game.RecordUserCommand(new AddAlliedTradeTerminalContributionRuleUserCommand(terminal, BuildingAlliedTradeTerminalContributionRule.Type.RECURRING, ItemID.LOGS, 2), me);
        game.RecordUserCommand(new AddAlliedTradeTerminalWithdrawalOrderUserCommand(terminal, BuildingAlliedTradeTerminalWithdrawalOrder.Type.RECURRING, ItemID.LOGS, 2), me);
        var removeRule = new RemoveAlliedTradeTerminalContributionRuleUserCommand(terminal, ItemID.LOGS);
        var removeOrder = new RemoveAlliedTradeTerminalWithdrawalOrderUserCommand(terminal, ItemID.LOGS);
        game.RecordUserCommand(removeRule, me);
        game.RecordUserCommand(removeOrder, me);
        Assert.Empty(data.contributionRules);
        Assert.Empty(data.withdrawalOrders);
        Assert.False(removeRule.Process());
        Assert.False(removeOrder.Process());

        game.RecordUserCommand(new DestroyBuildingUserCommand(terminal), me);
        Assert.True(terminal.isDestroyed);
        // After the terminal is destroyed, every trade command aimed at it is refused, including
        // the reused removals.
        Assert.False(new AddAlliedTradeTerminalContributionRuleUserCommand(terminal, BuildingAlliedTradeTerminalContributionRule.Type.ONE_OFF, ItemID.LOGS, 1).Process());
        Assert.False(new ChangeAlliedTradeTerminalContributionRuleAmountUserCommand(terminal, ItemID.STONE, 1).Process());
        Assert.False(new AddAlliedTradeTerminalWithdrawalOrderUserCommand(terminal, BuildingAlliedTradeTerminalWithdrawalOrder.Type.ONE_OFF, ItemID.LOGS, 1).Process());
        Assert.False(new ChangeAlliedTradeTerminalWithdrawalOrderAmountUserCommand(terminal, ItemID.STONE, 1).Process());
        Assert.False(removeRule.Process());
        Assert.False(removeOrder.Process());
    }

    /// <summary>
    /// Structure and map commands: an orchard's fields are drawn, one removed, one placed by
    /// hand, all cleared; resources are made only where the sandbox allows it; a tile is sculpted and
    /// reset, whole and by side. Aimed at the gone orchard or field, the commands return false.
    /// </summary>
    [Fact]
    public void StructureAndMapCommandsChangeFieldsAndGroundAndFailOnceGone()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        // An empty store, used later only as the target of the resource command.
        Building store = StoreNearHome(game);
        var create = new CreateBuildingUserCommand(BuildingID.Orchard, Age.LEVEL_1, 0, false, 0, CommandTests.SiteNearHome(game, BuildingID.Orchard), initialState: Building.State.ACTIVE, isCreateFlag: true);
        game.RecordUserCommand(create, me);
        Building orchard = create.createdBuilding;
        BuildingStructuresData data = orchard.structuresData;

        // Auto drawing must fill the orchard's structure list.
        game.RecordUserCommand(new AutoDrawStructuresUserCommand(orchard), me);
        Assert.NotEmpty(data.structures);
        // Selected, its summary highlights every field while they change.
        GameUI.instance.SelectEntity(orchard);
        // Each drawn field is a TreeField of this orchard and is the occupier of its own main base
        // layer.
        Assert.All(data.structures, field => Assert.True(field is TreeField && field.parentBuilding == orchard && field.occupierData.mainBaseLayer.occupier == field));
        int drawn = data.structures.Count;
        Structure first = data.structures[0];
        FloorTileLayer firstLayer = first.occupierData.mainBaseLayer;
        var destroyField = new DestroyStructureUserCommand(first);
        // Destroying the first field frees its layer and shortens the list by one; running the
        // same command again is refused.
        game.RecordUserCommand(destroyField, me);
        Assert.True(first.isDestroyed);
        Assert.Null(firstLayer.occupier);
        Assert.Equal(drawn - 1, data.structures.Count);
        Assert.False(destroyField.Process());
        // A field placed by hand on the freed layer brings the count back and belongs to the
        // orchard; its additional base layers show the existing-structure overlay in the floor
        // render.
        game.RecordUserCommand(new CreateStructureUserCommand(orchard, StructureID.Orchard_Field, 0, firstLayer), me);
        Assert.Equal(drawn, data.structures.Count);
        Assert.Same(orchard, Assert.IsType<TreeField>(firstLayer.occupier).parentBuilding);
        Assert.All(((Structure)firstLayer.occupier).occupierData.additionalBaseLayers, layer => Assert.Equal(TerrainOverlayTypeId.StructureExisting, GameRender.instance.floorRender.GetFloorTileLayerRender(layer).overlayTypeId));
        var clear = new ClearStructuresUserCommand(orchard);
        // Clearing removes every field and frees the layer again.
        game.RecordUserCommand(clear, me);
        Assert.Empty(data.structures);
        Assert.Null(firstLayer.occupier);

        // Free resources only in a sandbox that allows them.
        game.RecordUserCommand(new CreateResourceUserCommand(store, ItemID.LOGS, 2), me);
        // Outside a sandbox no logs are added; with both sandbox flags set, the same command puts
        // two logs in the temporary storage.
        Assert.Equal(0, store.temporaryStorageData.GetAmountOfItem(ItemID.LOGS));
        game.isSandbox = true;
        game.isFreeResourceCreation = true;
        game.RecordUserCommand(new CreateResourceUserCommand(store, ItemID.LOGS, 2), me);
        Assert.Equal(2, store.temporaryStorageData.GetAmountOfItem(ItemID.LOGS));

        FloorIntVector2 home = me.headquarters.flag.layer.coord;
        // Searches diagonally outward from the headquarters flag, 4 to 23 tiles along each axis,
        // for a land layer that can be sculpted and raised by one at all four corners.
        FloorTileLayer ground = Enumerable.Range(4, 20).Select(d => game.floorData.GetLandLayer(home + new FloorIntVector2(d, d)))
            .First(layer => layer != null && layer.CanSculpt() && Enumerable.Range(0, 4).All(c => layer.CanSetToHeight(c, layer.upperHeightData[c] + 1)));
        // The heights are cloned so the later comparison is against the values before sculpting,
        // even if the array is changed in place.
        int[] original = (int[])ground.upperHeightData.Clone();
        int[] raised = original.Select(h => h + 1).ToArray();
        game.RecordUserCommand(new DoSculptUserCommand(new List<FloorTileLayerHeightRef> { new FloorTileLayerHeightRef { layerRef = ground.GetRef(), cornerHeights = raised } }), me);
        // Every corner is raised by one, and the whole reset restores the original heights.
        Assert.Equal(raised, ground.upperHeightData);
        game.RecordUserCommand(new DoSculptResetUserCommand(ground), me);
        Assert.Equal(original, ground.upperHeightData);
        game.RecordUserCommand(new DoSculptUserCommand(new List<FloorTileLayerHeightRef> { new FloorTileLayerHeightRef { layerRef = ground.GetRef(), cornerHeights = raised } }), me);
        game.RecordUserCommand(new DoSculptSideResetUserCommand(ground, 0), me);
        // After raising again, resetting side 0 brings back exactly two of the four corners.
        Assert.Equal(2, Enumerable.Range(0, 4).Count(i => ground.upperHeightData[i] == original[i]));

        game.RecordUserCommand(new DestroyBuildingUserCommand(orchard), me);
        Assert.True(orchard.isDestroyed);
        // With the orchard destroyed, drawing, hand placement, the reused clear and resource
        // creation aimed at it are all refused.
        Assert.False(new AutoDrawStructuresUserCommand(orchard).Process());
        Assert.False(new CreateStructureUserCommand(orchard, StructureID.Orchard_Field, 0, firstLayer).Process());
        Assert.False(clear.Process());
        Assert.False(new CreateResourceUserCommand(orchard, ItemID.LOGS, 1).Process());
    }
}
