using System;
using System.Collections.Generic;
using System.Linq;
using MiroRix.UI;
using StandIn;
using Xunit;

[Collection("program")]
public class LogisticsTests
{
    /// <summary>A random game of two players with territory on, from a seed a player typed (one with coast near home).</summary>
    static Game StartGame()
    {
        TestProgram.Start();
        Host.RunFrames(5);
        var settings = new MapGenerationSettings { seed = 5 };
        settings.playerSpecs.Add(new MapGenerationSettings.PlayerSpec());
        settings.playerSpecs.Add(new MapGenerationSettings.PlayerSpec());
        CoreManager.instance.PlayRandomGame(settings, null, false, null);
        for (int i = 0; i < 600 && !(Game.instance != null && Game.instance.isRunning && !(WindowManager.instance.GetCurrentWindow() is LoadingGameWindow)); i++)
            Host.Frame();
        Assert.True(Game.instance.isRunning && Game.instance.isTerritoryEnabled);
        TestProgram.SkipLanding();
        return Game.instance;
    }

    /// <summary>Flags no other road starts from (the second station's and harbour's, cut off later).</summary>
    static readonly HashSet<Flag> endFlags = new HashSet<Flag>();

    /// <summary>The shortest road from a flag of the player's network (one with roads, or the headquarters') to the layer.</summary>
    static List<FloorTileLayer> NetworkPath(FloorTileLayer to)
    {
        Player me = Player.me;
        List<FloorTileLayer> best = null;
        foreach (Flag flag in me.flags.OrderBy(f => Math.Abs(f.layer.coord.x - to.coord.x) + Math.Abs(f.layer.coord.y - to.coord.y)).Take(12))
        {
            if (flag.layer == to || endFlags.Contains(flag) || (flag.roads.Count == 0 && flag != me.headquarters.flag))
                continue;
            List<FloorTileLayer> path = GameTests.FindRoadPath(me, flag.layer, to);
            if (path != null && (best == null || path.Count < best.Count))
                best = path;
        }
        return best;
    }

    /// <summary>Joins the layer to the network by road, with a flag every four tiles as a player sets them.</summary>
    static void Connect(Game game, FloorTileLayer to)
    {
        List<FloorTileLayer> path = NetworkPath(to);
        Assert.NotNull(path);
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, path), Player.me);
        for (int i = 4; i < path.Count - 2; i += 4)
            game.RecordUserCommand(new CreateFlagUserCommand(path[i]), Player.me);
    }

    /// <summary>A building site (to be built from delivered costs) with its flag, joined to the network.</summary>
    static Building Site(Game game, BuildingID typeId, FloorTileLayer layer, FloorIntVector2 rotation)
    {
        var create = new CreateBuildingUserCommand(typeId, Age.LEVEL_1, rotation.ToRotationInt(), false, 0, layer, isCreateFlag: true);
        game.RecordUserCommand(create, Player.me);
        Assert.NotNull(create.createdBuilding);
        Assert.True(create.createdBuilding.IsUnderConstruction());
        Connect(game, create.createdBuilding.flag.layer);
        return create.createdBuilding;
    }

    /// <summary>The nearest place to the headquarters where the building may stand in some rotation and a road can reach it.</summary>
    static Building SiteNearHome(Game game, BuildingID typeId)
    {
        FloorIntVector2 home = Player.me.headquarters.flag.layer.coord;
        var result = new ValidityResult();
        for (int r = 3; r < 30; r++)
            for (int dx = -r; dx <= r; dx++)
                for (int dy = -r; dy <= r; dy++)
                    foreach (FloorIntVector2 rot in new[] { FloorIntVector2.NORTH, FloorIntVector2.EAST, FloorIntVector2.SOUTH, FloorIntVector2.WEST })
                    {
                        FloorTileLayer layer = Math.Max(Math.Abs(dx), Math.Abs(dy)) == r ? game.floorData.GetLandLayer(home + new FloorIntVector2(dx, dy)) : null;
                        if (layer != null && !layer.IsBelowWater()
                            && game.IsValidBuildingPosition(Player.me, layer, typeId, Age.LEVEL_1, rot, false, 0, TerritoryOwnershipRequirementType.PlayerOwned, true, ref result) && NetworkPath(layer) != null)
                            return Site(game, typeId, layer, rot);
                    }
        throw new InvalidOperationException("no site for " + typeId + ": " + result.type);
    }

    /// <summary>A watchtower site near home with the most sea around it, where the territory it wins has coast.</summary>
    static Building TowerTowardsTheSea(Game game)
    {
        FloorIntVector2 home = Player.me.headquarters.flag.layer.coord;
        var result = new ValidityResult();
        FloorTileLayer best = null;
        int bestWater = -1;
        for (int dx = -10; dx <= 10; dx++)
            for (int dy = -10; dy <= 10; dy++)
            {
                FloorTileLayer layer = game.floorData.GetLandLayer(home + new FloorIntVector2(dx, dy));
                if (layer == null || layer.IsBelowWater() || !game.IsValidBuildingPosition(Player.me, layer, BuildingID.Watchtower, Age.LEVEL_1, FloorIntVector2.NORTH, false, 0, TerritoryOwnershipRequirementType.PlayerOwned, true, ref result) || NetworkPath(layer) == null)
                    continue;
                int water = 0;
                for (int x = -12; x <= 12; x += 2)
                    for (int y = -12; y <= 12; y += 2)
                        if (game.floorData.GetLandLayer(layer.coord + new FloorIntVector2(x, y))?.IsBelowWater() == true)
                            water++;
                if (water > bestWater)
                {
                    best = layer;
                    bestWater = water;
                }
            }
        Assert.NotNull(best);
        return Site(game, BuildingID.Watchtower, best, FloorIntVector2.NORTH);
    }

    /// <summary>
    /// As a player does with the debug add-item command: what the player's buildings ask for and
    /// nothing can give them yet is put into the storehouse, one of each kind at a time.
    /// </summary>
    static void GiveWhatIsAskedFor(Game game, Building store)
    {
        foreach (ItemDemand demand in Player.me.buildings.SelectMany(b => b.itemTypeDemandDict.SelectMany(pair => pair.Value.Values)).Where(d => d.amount > 0 && d.sourceType != ItemDemandBase.SourceType.Storage).ToList())
        {
            for (int i = demand.amount; i > 0 && store.temporaryStorageData.HasRoom(); i--)
                game.RecordUserCommand(new DebugAddItemUserCommand(store, demand.itemTypeId), Player.me);
        }
    }

    static void RunUntil(Game game, Building store, Func<bool> done, int maxFrames)
    {
        for (int i = 0; i < maxFrames && !done(); i++)
        {
            if (i % 50 == 0)
                GiveWhatIsAskedFor(game, store);
            Host.Frame();
        }
    }

    /// <summary>
    /// The whole economy in one grown network, as a player gets there: in a random game of two players with
    /// territory on, a storehouse and a tower (whose territory reaches the coast) come first; then
    /// a station pair, a boatyard, two harbours and a trade terminal are placed as sites joined by
    /// roads and built from carried costs (the raw items a building asks for are given into the
    /// storehouse by the debug add-item command). The stations get track and a train, and a site
    /// beyond the second station (its road removed) gets its logs by train; a market contract is
    /// completed from carried logs; the boatyard builds a boat from carried planks and iron; the
    /// manned tower, armed from carried arrows, fires on an enemy tower; and the boat, calling at
    /// both harbours, carries the logs of a site beyond the second harbour (its road removed).
    /// </summary>
    [Fact]
    public void GrownNetworkBuildsCarriesTradesAndFights()
    {
        Game game = StartGame();
        endFlags.Clear();
        Player me = Player.me, enemy = game.playerManager.players.First(p => p != me);
        foreach (TechID tech in new[] { (TechID)20, (TechID)50, (TechID)65, (TechID)66, TechID.ENGINEERING_1, TechID.TRAIN_STATION })
            game.RecordUserCommand(new DebugResearchTechUserCommand(tech), me);
        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());

        Building store = SiteNearHome(game, BuildingID.Storehouse_Small);
        RunUntil(game, store, () => !store.IsUnderConstruction(), 5000);
        Assert.False(store.IsUnderConstruction());
        // A manned tower first widens the territory.
        Building tower = TowerTowardsTheSea(game);
        RunUntil(game, store, () => tower.militaryData.hasSoldierOccupied, 30000);
        Assert.True(tower.militaryData.hasSoldierOccupied);

        Building yard = SiteNearHome(game, BuildingID.Boat_Yard);
        Building harbourA = SiteNearHome(game, BuildingID.Harbour);
        var (siteA, siteB) = TrainTests.StationSites(game);
        Building stationA = Site(game, BuildingID.Small_Train_Station, siteA, FloorIntVector2.NORTH);
        Building stationB = Site(game, BuildingID.Small_Train_Station, siteB, FloorIntVector2.NORTH);
        endFlags.Add(stationB.flag);
        Building harbourB = SiteNearHome(game, BuildingID.Harbour);
        endFlags.Add(harbourB.flag);
        Building terminal = SiteNearHome(game, BuildingID.Space_Port);
        var sites = new List<Building> { stationA, stationB, terminal, tower, yard, harbourA, harbourB };
        RunUntil(game, store, () => sites.All(b => !b.IsUnderConstruction()), 40000);
        Assert.All(sites, b => Assert.Equal(Building.State.ACTIVE, b.state));

        // The stations joined by two pieces of track and a train; with the second station's
        // road removed, a site beside it gets its logs by train.
        Track source = null;
        var platform = new List<Track>();
        stationA.trainStationData.GetPlatform(0).GetTracks(platform);
        source = platform[0];
        for (int i = 0; i < 2; i++)
        {
            FloorTileLayer cell = game.floorData.GetLandLayer(siteA.coord + new FloorIntVector2(4 + i, -3));
            var lay = new CreateTrackUserCommand(TrackID.STANDARD, cell, 1, 1, cell.topHeight, TrackLandMode.LAND, source, BridgeID._NONE);
            game.RecordUserCommand(lay, me);
            Assert.NotNull(lay.createdTrack);
            source = lay.createdTrack;
        }
        var createTrain = new CreateTrainUserCommand(stationA, 0, TrainID.STANDARD);
        game.RecordUserCommand(createTrain, me);
        Train train = createTrain.createdTrain;
        game.RecordUserCommand(new ChangeVehicleStopsModificationStateUserCommand(train.uid, true), me);
        game.RecordUserCommand(new ConfirmTrainModifiedVehicleStops2UserCommand(train, new List<Building> { stationA, stationB }), me);
        // A site beside a stop whose road is removed is built from items the vehicle carries in.
        bool SiteBeyondIsBuiltBy(Building stop, Func<Item, bool> isAboard)
        {
            foreach (LandRoute road in stop.flag.roads.ToArray())
                game.RecordUserCommand(new DestroyLandRouteUserCommand(road), me);
            var createSite = new CreateBuildingUserCommand(BuildingID.Storehouse_Small, Age.LEVEL_1, 0, false, 0, TrainTests.SiteNear(game, stop.flag.layer, BuildingID.Storehouse_Small), isCreateFlag: true);
            game.RecordUserCommand(createSite, me);
            Building site = createSite.createdBuilding;
            game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(me, stop.flag.layer, site.flag.layer)), me);
            bool carried = false;
            for (int i = 0; i < 20000 && site.IsUnderConstruction(); i += 50)
            {
                RunUntil(game, store, () => !site.IsUnderConstruction(), 50);
                carried |= me.items.Any(item => item.destinationBuilding == site && isAboard(item));
            }
            Assert.False(site.IsUnderConstruction());
            return carried;
        }
        Assert.True(SiteBeyondIsBuiltBy(stationB, item => item.currentStorageLocation?.storageBlock?.entityStorage?.entity is TrainHopper));

        // A market contract engaged at the terminal once the network is built, with a contract fresh from the market.
        RunUntil(game, store, () => game.marketData.activeContracts.Exists(c => c.expirationTick - game.gameTick > 12000), 40000);
        MarketContract contract = game.marketData.activeContracts.OrderBy(c => c.expirationTick).Last();
        ItemID contractItem = contract.runningCosts[0].cost.itemTypeId;
        game.RecordUserCommand(new EngageMarketContractUserCommand(terminal, contract.uid, contractItem), me);
        // The boatyard lays down a lugger.
        game.RecordUserCommand(new StartBoatConstructionUserCommand(yard, 0, BoatID.Lugger, false), me);
        BoatYardDock dock = yard.boatyardDocksData.docks[0];
        Assert.True(dock.IsWorking());
        // An enemy tower in range, fired on once arrows are carried in.
        Building target = MilitaryTests.PlaceTower(game, enemy, tower.flag.layer.coord, l => ((l.coord.x - tower.flag.layer.coord.x) * (l.coord.x - tower.flag.layer.coord.x) + (l.coord.y - tower.flag.layer.coord.y) * (l.coord.y - tower.flag.layer.coord.y)) is > 200 and < 250, TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned);
        game.RecordUserCommand(new ChangeBuildingMilitaryFireUserCommand(tower, enemy, true), me);
        var arrows = new HashSet<Item>();
        bool IsDone() => contract.status != MarketContract.Status.ACTIVE && !dock.IsWorking() && tower.militaryData.interactionLog.Exists(e => e.type == BuildingMilitaryInteractionLogEntry.Type.ATTACK);
        for (int i = 0; i < 20000 && !IsDone(); i += 200)
        {
            RunUntil(game, store, IsDone, 200);
            arrows.UnionWith(me.items.Where(item => item.typeId == ItemID.ARROWS && item.destinationBuilding == tower));
        }
        Assert.Equal(MarketContract.Status.COMPLETE, contract.status);
        var boat = Assert.IsType<TransportBoat>(Assert.Single(me.boats));
        Assert.Same(yard, boat.constructionBoatYard);
        Assert.NotEmpty(arrows);
        Assert.Contains(tower.militaryData.interactionLog, e => e.type == BuildingMilitaryInteractionLogEntry.Type.ATTACK);

        // The yard's boat calls at both harbours; with the second harbour's road removed, a
        // site beside it gets its logs by boat.
        game.RecordUserCommand(new ChangeVehicleStopsModificationStateUserCommand(boat.uid, true), me);
        game.RecordUserCommand(new ConfirmBoatModifiedVehicleStops2UserCommand(boat, new List<Building> { harbourA, harbourB }), me);
        Assert.True(SiteBeyondIsBuiltBy(harbourB, item => item.currentStorageLocation?.storageBlock?.entityStorage == boat.storageData));
        // Contracts expired and were renewed on the way; nothing threw out of the game's tick.
        Assert.DoesNotContain(TestProgram.log, line => line.Contains("Exception"));
    }
}
