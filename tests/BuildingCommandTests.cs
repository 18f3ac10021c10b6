/*
 * Drives building-related user commands through a running test game and checks their effects on
 * buildings, item routing, flags, bridges and roads. Build places a building on a site chosen by
 * Site and joins it by dirt road to the first other flag that has a path to it. RunUntil advances
 * frames at maximum speed until a condition holds or a frame budget runs out. Each test records
 * commands through the game, asserts the resulting state, then removes the target and checks that
 * the same commands, processed directly with the player's id, return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using Xunit;

[Collection("program")]
public class BuildingCommandTests
{
    /// <summary>
    /// Creates the building at rotation 0 with its own flag, starting in the given state: ACTIVE
    /// skips construction, while UNDER_CONSTRUCTION leaves a site to be built. The assertion fails
    /// the test if the command refused the site.
    /// </summary>
    static Building Build(Game game, BuildingID typeId, Building.State state)
    {
        Player me = Player.me;
        var create = new CreateBuildingUserCommand(typeId, Age.LEVEL_1, 0, false, 0, Site(game, typeId), initialState: state, isCreateFlag: true);
        game.RecordUserCommand(create, me);
        Building building = create.createdBuilding;
        Assert.NotNull(building);
        // A flag already on a road needs none.
        var path = me.flags.Where(f => f != building.flag).Select(f => GameTests.FindRoadPath(me, f.layer, building.flag.layer)).FirstOrDefault(p => p != null);
        if (path != null)
            game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, path), me);
        return building;
    }

    /// <summary>A valid north-facing site near home, reachable by road from one of the player's flags.</summary>
    static FloorTileLayer Site(Game game, BuildingID typeId)
    {
        // Rings grow from radius 3 to 13 around the headquarters flag, but each ring scans its
        // whole square, so inner tiles are tried again; since the first valid tile returns, those
        // repeats only revisit earlier failures.
        FloorIntVector2 home = Player.me.headquarters.flag.layer.coord;
        // One result is shared by every validity check, so the exception reports the reason from
        // the last tile tried.
        var result = new ValidityResult();
        for (int r = 3; r < 14; r++)
            for (int dx = -r; dx <= r; dx++)
                for (int dy = -r; dy <= r; dy++)
                {
                    FloorTileLayer layer = game.floorData.GetLandLayer(home + new FloorIntVector2(dx, dy));
                    // A tile qualifies only if the building may stand there facing north on
                    // player-owned land and at least one of the player's flags has a road path to
                    // it.
                    if (layer != null && game.IsValidBuildingPosition(Player.me, layer, typeId, Age.LEVEL_1, FloorIntVector2.NORTH, false, 0, TerritoryOwnershipRequirementType.PlayerOwned, true, ref result)
                        && Player.me.flags.Any(f => GameTests.FindRoadPath(Player.me, f.layer, layer) != null))
                        return layer;
                }
        throw new InvalidOperationException("no building site near home: " + result.type);
    }

    /// <summary>
    /// Sets maximum game speed, then steps frames until done holds or the budget is spent. done is
    /// evaluated once more at the end, so the result reflects the state after the last frame.
    /// Passing a done that is always false simply runs the full count.
    /// </summary>
    static bool RunUntil(Func<bool> done, int frames = 6000)
    {
        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        for (int i = 0; i < frames && !done(); i++)
            Host.Frame();
        return done();
    }

    /// <summary>
    /// A site paused and resumed is built; a residence upgrade waits for research, pauses,
    /// and completes once its costs arrive; a building deconstructed is removed. The commands return false once the building is gone.
    /// </summary>
    [Fact]
    public void BuildingsAreBuiltUpgradedAndDeconstructed()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        Building residence = Build(game, BuildingID.Residence, Building.State.UNDER_CONSTRUCTION);
        // Paused straight after placement, the site makes no progress: after 600 frames
        // construction progress is still exactly zero.
        game.RecordUserCommand(new ChangeBuildingConstructionStatusUserCommand(residence, true), me);
        Assert.True(residence.isConstructionPaused);
        RunUntil(() => false, 600);
        Assert.Equal(0f, residence.constructionData.GetProgress());
        game.RecordUserCommand(new ChangeBuildingConstructionStatusUserCommand(residence, false), me);
        // Once resumed, the default budget of 6000 frames must be enough for construction to
        // finish.
        Assert.True(RunUntil(() => !residence.IsUnderConstruction()));

        // Not researched yet: no upgrade.
        game.RecordUserCommand(new ChangeBuildingUpgradeUserCommand(residence, true), me);
        // The upgrade command is recorded but has no effect before CONSTRUCTION_MEDIEVAL is
        // researched.
        Assert.False(residence.isUpgrading);
        game.RecordUserCommand(new DebugResearchTechUserCommand(TechID.CONSTRUCTION_MEDIEVAL), me);
        // Four planks and four stone are stored here to cover the upgrade costs delivered later.
        Building store = Build(game, BuildingID.Storehouse_Small, Building.State.ACTIVE);
        for (int i = 0; i < 4; i++)
        {
            game.RecordUserCommand(new DebugAddItemUserCommand(store, ItemID.PLANKS), me);
            game.RecordUserCommand(new DebugAddItemUserCommand(store, ItemID.STONE), me);
        }
        // Each auto-upgrade toggle starts or cancels the upgrade at once, which the alternating
        // asserts check in both directions twice.
        game.RecordUserCommand(new ChangeResidenceAutoUpgradeUserCommand(residence, false), me);
        Assert.False(residence.isUpgrading);
        game.RecordUserCommand(new ChangeResidenceAutoUpgradeUserCommand(residence, true), me);
        Assert.True(residence.isUpgrading);
        game.RecordUserCommand(new ChangeResidenceAutoUpgradeUserCommand(residence, false), me);
        Assert.False(residence.isUpgrading);
        game.RecordUserCommand(new ChangeResidenceAutoUpgradeUserCommand(residence, true), me);
        Assert.True(residence.isUpgrading);
        game.RecordUserCommand(new ChangeBuildingUpgradeUserCommand(residence, false), me);
        Assert.False(residence.isUpgrading);
        // Cancelling the upgrade also withdraws its plank demand from the residence.
        Assert.DoesNotContain(ItemID.PLANKS, residence.itemTypeDemandDict.Keys);
        game.RecordUserCommand(new ChangeBuildingUpgradeUserCommand(residence, true), me);
        game.RecordUserCommand(new ChangeBuildingUpgradeStatusUserCommand(residence, true), me);
        Assert.True(residence.isUpgradePaused);
        // With the upgrade paused, all 3000 frames pass with the age still at level 1, so RunUntil
        // returns false.
        Assert.False(RunUntil(() => residence.age != Age.LEVEL_1, 3000));
        game.RecordUserCommand(new ChangeBuildingUpgradeStatusUserCommand(residence, false), me);
        Assert.True(RunUntil(() => residence.age == Age.LEVEL_2));
        Assert.False(residence.isUpgrading);
        // Finishing at level 2 has drawn every stored plank out of the store.
        Assert.Equal(0, store.temporaryStorageData.GetStoredAmountOfItem(ItemID.PLANKS));

        // Deconstructed: removed after its build time.
        var deconstruct = new StartBuildingDeconstructionUserCommand(residence);
        game.RecordUserCommand(deconstruct, me);
        Assert.True(residence.IsDeconstructing());
        Assert.True(RunUntil(() => residence.isDestroyed));
        Assert.DoesNotContain(residence, me.buildings);
        // After destruction, the same command object and fresh commands against the residence all
        // return false when processed directly.
        Assert.False(deconstruct.Process());
        Assert.False(new ChangeBuildingConstructionStatusUserCommand(residence, true).Process());
        Assert.False(new ChangeBuildingUpgradeUserCommand(residence, true).Process());
        Assert.False(new ChangeBuildingUpgradeStatusUserCommand(residence, true).Process());
        Assert.False(new ChangeResidenceAutoUpgradeUserCommand(residence, true).Process());
    }

    /// <summary>
    /// Logs go where the player's orders say: construction priority (lower first), building
    /// types ordered per category and per item (the item's order wins), purposes ordered per
    /// category and per item, and a prioritised building before all.
    /// </summary>
    [Fact]
    public void PrioritiesDecideWhoIsServedFirst()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        // Every starting log is destroyed, so each SendLog below adds exactly one log whose
        // destination can be read unambiguously.
        Item[] logs = me.items.Where(i => i.typeId == ItemID.LOGS).ToArray();
        var destroy = new DestroyItemUserCommand(logs[0]);
        game.RecordUserCommand(destroy, me);
        foreach (Item log in logs.Skip(1))
            game.RecordUserCommand(new DestroyItemUserCommand(log), me);
        Assert.All(logs, log => Assert.True(log.isDestroyed));
        // Processing the destroy command again, on an already destroyed log, returns false.
        Assert.False(destroy.Process());

        Building store = Build(game, BuildingID.Storehouse_Small, Building.State.ACTIVE);
        Building sawmill = Build(game, BuildingID.Sawmill, Building.State.ACTIVE);
        Building residence = Build(game, BuildingID.Residence, Building.State.UNDER_CONSTRUCTION);
        Building well = Build(game, BuildingID.Well, Building.State.UNDER_CONSTRUCTION);
        Building forestry = Build(game, BuildingID.Forestry, Building.State.UNDER_CONSTRUCTION);
        Host.RunFrames(100);
        Item.Category category = Item.Category._NONE;
        // Adds one log to the store, remembers its category for the category-level commands, and
        // returns the building it was routed to. The new log is taken as the last LOGS item in the
        // player's list.
        Building SendLog()
        {
            game.RecordUserCommand(new DebugAddItemUserCommand(store, ItemID.LOGS), me);
            Item log = me.items.Last(i => i.typeId == ItemID.LOGS);
            category = log.category;
            // Stored items look for a destination when a demand is placed.
            me.RecheckAllItemExports();
            return log.destinationBuilding;
        }

        // Lower numbers are served first: well 0, residence 5, forestry 9, so the first log goes
        // to the well.
        game.RecordUserCommand(new ChangeBuildingConstructionPriorityUserCommand(BuildingID.Well, 0), me);
        game.RecordUserCommand(new ChangeBuildingConstructionPriorityUserCommand(BuildingID.Residence, 5), me);
        game.RecordUserCommand(new ChangeBuildingConstructionPriorityUserCommand(BuildingID.Forestry, 9), me);
        Assert.Same(well, SendLog());
        // Putting forestry first within construction for the log's category overrides the per-type
        // construction priorities.
        game.RecordUserCommand(new ChangeItemCategoryDemandSourceTypeBuildingTypePriorityUserCommand(category, ItemDemandBase.SourceType.Construction, (int)BuildingID.Forestry, 0), me);
        Assert.Same(forestry, SendLog());
        // An item-level building order for residence beats the category-level order for forestry.
        game.RecordUserCommand(new ChangeItemDemandSourceTypeBuildingTypePriorityUserCommand(ItemID.LOGS, ItemDemandBase.SourceType.Construction, (int)BuildingID.Residence, 0), me);
        Assert.Same(residence, SendLog());
        // Ranking production first for the category sends the log to the sawmill's production
        // demand instead of any site.
        game.RecordUserCommand(new ChangeItemCategoryDemandSourceTypePriorityUserCommand(category, ItemDemandBase.SourceType.Production, 0), me);
        Assert.Same(sawmill, SendLog());
        // The item-level purpose order, with construction first, overrides the category-level one,
        // so the residence is served again.
        game.RecordUserCommand(new ChangeItemDemandSourceTypePriorityUserCommand(ItemID.LOGS, ItemDemandBase.SourceType.Construction, 0), me);
        Assert.Same(residence, SendLog());
        game.RecordUserCommand(new ChangeBuildingPrioritisationUserCommand(sawmill.uid, true), me);
        Assert.True(sawmill.isPrioritised);
        // Prioritisation outranks every order set above.
        Assert.Same(sawmill, SendLog());
        // A building that bans logs coming in gets none until the rule is removed.
        game.RecordUserCommand(new AddBuildingTransportRuleUserCommand(sawmill, ItemID.LOGS, TransportRuleType.BLACKLIST_FULL, TransportRuleDirection.Incoming), me);
        Assert.Same(forestry, SendLog());
        game.RecordUserCommand(new RemoveBuildingTransportRuleUserCommand(sawmill, ItemID.LOGS, TransportRuleType.BLACKLIST_FULL, TransportRuleDirection.Incoming), me);
        Assert.Same(sawmill, SendLog());

        // playerId is set by hand on each command because these are processed directly, not
        // recorded for a player.
        game.RecordUserCommand(new DestroyBuildingUserCommand(sawmill), me);
        foreach (UserCommand command in new UserCommand[] { new ChangeBuildingPrioritisationUserCommand(sawmill.uid, false),
            new AddBuildingTransportRuleUserCommand(sawmill, ItemID.LOGS, TransportRuleType.BLACKLIST_FULL, TransportRuleDirection.Incoming),
            new RemoveBuildingTransportRuleUserCommand(sawmill, ItemID.LOGS, TransportRuleType.BLACKLIST_FULL, TransportRuleDirection.Incoming) })
        {
            command.playerId = me.gameId;
            // The command's type name labels whichever one did not refuse.
            Assert.False(command.Process(), command.GetType().Name);
        }
    }

    /// <summary>
    /// Names, flag rules, storage links, clearance, tree type, planting zones and a mine's
    /// target change as set, and a yard is cleared; the commands return false once the building is gone.
    /// </summary>
    [Fact]
    public void SettingsNamesAndRulesChangeBuildings()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        Building store = Build(game, BuildingID.Storehouse_Small, Building.State.ACTIVE);
        Building forestry = Build(game, BuildingID.Forestry, Building.State.ACTIVE);
        Building mine = Build(game, BuildingID.Surface_Mine, Building.State.ACTIVE);

        game.RecordUserCommand(new ChangeEntityNameUserCommand(store, "Yard"), me);
        Assert.Equal("Yard", store.GetName());
        // The four sets are passed in order: the first ends up in bannedFullItemTypeIds and the
        // third in allowedFullItemTypeIds.
        game.RecordUserCommand(new ChangeFlagSettingsUserCommand(store.flag, new HashSet<ItemID> { ItemID.PLANKS }, new HashSet<ItemID>(), new HashSet<ItemID> { ItemID.STONE }, new HashSet<ItemID>()), me);
        Assert.Contains(ItemID.PLANKS, store.flag.bannedFullItemTypeIds);
        Assert.Contains(ItemID.STONE, store.flag.allowedFullItemTypeIds);
        // The first set becomes the store's export link (forestry), the second its import link
        // (mine), and the third is left empty.
        game.RecordUserCommand(new ChangeBuildingSettingsUserCommand(store.uid, new HashSet<int> { forestry.uid }, new HashSet<int> { mine.uid }, new HashSet<int>()), me);
        Assert.Equal(new[] { forestry }, store.GetExportBuildings());
        Assert.Equal(new[] { mine }, store.GetImportBuildings(ItemDemandBase.SourceType.ALL));
        game.RecordUserCommand(new ChangeBuildingProductionClearanceModeUserCommand(mine, true), me);
        Assert.True(mine.productionData.isClearanceModeEnabled);

        // A level-1 surface mine digs stone only.
        game.RecordUserCommand(new ChangeResourceCollectorNaturalResourceTypeUserCommand(mine, NaturalResourceID.STONE), me);
        Assert.Equal(NaturalResourceID.STONE, mine.productionData.targetNaturalResourceTypeId);
        // Coal is refused for this mine when processed directly.
        Assert.False(new ChangeResourceCollectorNaturalResourceTypeUserCommand(mine, NaturalResourceID.COAL) { playerId = me.gameId }.Process());

        // Planting zones: added, one removed, cleared; a new tree type clears them too.
        var zone = new List<FloorTileLayer> { CommandTests.FreeLayerNearHome(game), game.floorData.GetLandLayer(forestry.flag.layer.coord + new FloorIntVector2(0, -2)) };
        game.RecordUserCommand(new AddBuildingPriorityLayersUserCommand(forestry, zone), me);
        Assert.Equal(2, forestry.priorityLayersData.GetLayers().Count);
        game.RecordUserCommand(new RemoveBuildingPriorityLayersUserCommand(forestry, zone.Take(1).ToList()), me);
        // Removing the first tile leaves exactly the second one.
        Assert.Equal(zone.Skip(1), forestry.priorityLayersData.GetLayers());
        game.RecordUserCommand(new ClearAllBuildingPriorityLayersUserCommand(forestry), me);
        Assert.Empty(forestry.priorityLayersData.GetLayers());
        game.RecordUserCommand(new AddBuildingPriorityLayersUserCommand(forestry, zone), me);
        var forestryData = (BuildingProductionForestryData)forestry.productionData;
        // Picks whichever of palm and fir is not current, so the change is a real one.
        FloraID other = forestryData.currentTreeTypeId == FloraID.PALM_TREE ? FloraID.FIR_TREE : FloraID.PALM_TREE;
        game.RecordUserCommand(new ChangeForestryTreeTypeUserCommand(forestry, other), me);
        Assert.Equal(other, forestryData.currentTreeTypeId);
        // The zone was added again just before, so an empty list shows that changing the tree type
        // cleared it.
        Assert.Empty(forestry.priorityLayersData.GetLayers());

        // Clearing the yard destroys what the store holds.
        game.RecordUserCommand(new DebugAddItemUserCommand(store, ItemID.PLANKS), me);
        var stored = new List<Item>();
        // GetAllStoredItems fills the list passed in; the items are captured before clearing so
        // their destruction can still be checked afterwards.
        store.temporaryStorageData.GetAllStoredItems(stored);
        Assert.NotEmpty(stored);
        game.RecordUserCommand(new ClearStorageYardsResourcesUserCommand(store.uid), me);
        Assert.All(stored, item => Assert.True(item.isDestroyed));

        // All three buildings are destroyed before the commands are retried against them.
        foreach (Building building in new[] { store, forestry, mine })
            game.RecordUserCommand(new DestroyBuildingUserCommand(building), me);
        foreach (UserCommand command in new UserCommand[] {
            new ChangeEntityNameUserCommand(store, "Gone"), new ChangeFlagSettingsUserCommand(store.flag, new HashSet<ItemID>(), new HashSet<ItemID>(), new HashSet<ItemID>(), new HashSet<ItemID>()),
            new ChangeBuildingSettingsUserCommand(store.uid, new HashSet<int>(), new HashSet<int>(), new HashSet<int>()), new ClearStorageYardsResourcesUserCommand(store.uid),
            new ChangeBuildingProductionClearanceModeUserCommand(mine, false), new ChangeResourceCollectorNaturalResourceTypeUserCommand(mine, NaturalResourceID.STONE),
            new AddBuildingPriorityLayersUserCommand(forestry, zone), new RemoveBuildingPriorityLayersUserCommand(forestry, zone),
            new ClearAllBuildingPriorityLayersUserCommand(forestry), new ChangeForestryTreeTypeUserCommand(forestry, FloraID.FIR_TREE) })
        {
            command.playerId = me.gameId;
            Assert.False(command.Process(), command.GetType().Name);
        }
    }

    /// <summary>
    /// A depot assigned to a road bridge asks for the bridge's segment costs and drops them
    /// when unassigned; a path tile is cleared of its road; no rail bridge, nothing destroyed.
    /// The commands return false once the bridge is gone.
    /// </summary>
    [Fact]
    public void BridgesDepotsAndPaths()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        game.RecordUserCommand(new DebugResearchTechUserCommand((TechID)130), me);
        // The depot is not offered for building in this version: made available for the test only.
        BuildingInfo depotInfo = game.codex.GetBuildingInfo(BuildingID.RoadBridge_ConstructionDepot);
        // The try/finally restores isAvailable even if Build throws, so the codex change cannot
        // reach later tests sharing the program.
        depotInfo.isAvailable = true;
        Building depot;
        try { depot = Build(game, BuildingID.RoadBridge_ConstructionDepot, Building.State.ACTIVE); }
        finally { depotInfo.isAvailable = false; }
        FloorIntVector2 home = me.headquarters.flag.layer.coord;
        FloorTileLayer start = null, end = null;
        var segments = new List<RoadBridgeSegmentLayerResult>();
        var result = new ValidityResult();
        // Scans rows r tiles along positive y from home for a start tile whose span four tiles
        // east validates as a wood bridge with no error in the result or any segment. Both loop
        // conditions check end before start is reassigned, so start stays paired with the end that
        // was found.
        for (int r = 3; r < 20 && end == null; r++)
            for (int dx = -r; dx <= r && end == null; dx++)
            {
                start = game.floorData.GetLandLayer(home + new FloorIntVector2(dx, r));
                FloorTileLayer to = game.floorData.GetLandLayer(home + new FloorIntVector2(dx + 4, r));
                if (start == null || to == null)
                    continue;
                game.ValidateRoadBridge(me, RoadBridgeID.Wood, start, to, false, 2, out _, out _, ref segments, ref result);
                if (result.type == ValidityResultType.None && segments.All(s => !s.isError))
                    end = to;
            }
        game.RecordUserCommand(new CreateRoadBridgeUserCommand(RoadBridgeID.Wood, FloorIntVector2.EAST, start, end, 2, false), me);
        // The deck is the ROAD_BRIDGE layer two tiles east of start, inside the span; its occupier
        // segment leads to the bridge itself.
        FloorTileLayer deck = game.floorData.GetFloorTile(start.coord + new FloorIntVector2(2, 0)).layers.Single(l => l.type == FloorTileLayer.Type.ROAD_BRIDGE);
        Assert.True(deck.HasOccupier(out RoadBridgeSegment segment));
        RoadBridge bridge = segment.parentRoadBridge;
        var depotData = (BuildingProductionRoadBridgeConstructionDepotData)depot.productionData;
        // Sums, over every demanded item, the amount under the Road_Bridge_Construction source,
        // counting 0 for items without one.
        int Wanted() => depot.itemTypeDemandDict.Values.Sum(bySource => bySource.TryGetValue(ItemDemandBase.SourceType.Road_Bridge_Construction, out ItemDemand demand) ? demand.amount : 0);

        // Assigning links depot and bridge both ways and creates construction demand; unassigning
        // clears both links and all of that demand.
        game.RecordUserCommand(new AssignRoadBridgeConstructionDepotUserCommand(bridge, depot), me);
        Assert.Same(depot, bridge.constructionDepot);
        Assert.Same(bridge, depotData.roadBridge);
        Assert.True(Wanted() > 0);
        game.RecordUserCommand(new UnassignRoadBridgeConstructionDepotUserCommand(bridge, depot), me);
        Assert.Null(bridge.constructionDepot);
        Assert.Null(depotData.roadBridge);
        Assert.Equal(0, Wanted());

        // No rail bridge on the road bridge's deck: nothing to destroy.
        var destroyBridge = new DestroyBridgeUserCommand(deck) { playerId = me.gameId };
        // Processed directly, the command returns false and the deck layer stays on its tile.
        Assert.False(destroyBridge.Process());
        Assert.Contains(deck, deck.parentTile.layers);

        // The depot's road loses the tile it runs over.
        LandRoute road = me.landRoutes.Single(r => r.flag1 == depot.flag || r.flag2 == depot.flag);
        // Takes the middle layer of the depot's road; with seven layers, for example, that is
        // index 3.
        FloorTileLayer pathTile = road.layers[road.layers.Count / 2];
        var destroyPath = new DestroyPathTileUserCommand(pathTile);
        game.RecordUserCommand(destroyPath, me);
        // Removing a single tile destroys the whole road.
        Assert.True(road.isDestroyed);

        game.RecordUserCommand(new RemoveRoadBridgeUserCommand(bridge), me);
        Assert.True(bridge.isDestroyed);
        // With the bridge removed, both depot commands return false.
        Assert.False(new AssignRoadBridgeConstructionDepotUserCommand(bridge, depot) { playerId = me.gameId }.Process());
        Assert.False(new UnassignRoadBridgeConstructionDepotUserCommand(bridge, depot) { playerId = me.gameId }.Process());
    }
}
