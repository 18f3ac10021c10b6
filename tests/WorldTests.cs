/*
 * Runs whole Tiny-map games through TestProgram and checks generation and play: seed determinism,
 * refusal of too many players, layer lookup, route placement, flora growth, resource harvesting
 * and fog of war. PlayRandom boots the program and starts a random game as the play window does.
 * Settings, Snapshot and FreeRun give the tests their settings, a comparable text image of a map,
 * and free tiles near the start. Each test restarts the program, and the class is in the "program"
 * collection, so it does not run in parallel with other tests in that collection that share this
 * static state.
 */
using System.Collections.Generic;
using System.Linq;
using MiroRix.UI;
using StandIn;
using UnityEngine;
using Xunit;

[Collection("program")]
public class WorldTests
{
    /// <summary>
    /// Builds Tiny settings with one default PlayerSpec per player; the refusal test shows three
    /// players are too many for Tiny, while two fit.
    /// </summary>
    static MapGenerationSettings Settings(int seed, int players = 1)
    {
        var settings = new MapGenerationSettings { seed = seed, sizeType = MapGenerationSettings.SizeType.Tiny };
        for (int i = 0; i < players; i++)
            settings.playerSpecs.Add(new MapGenerationSettings.PlayerSpec());
        return settings;
    }

    /// <summary>Boots and starts a random game as the play window does; runs until it plays or fails.</summary>
    static Game PlayRandom(MapGenerationSettings settings)
    {
        TestProgram.Start();
        CoreManager.instance.PlayRandomGame(settings, null, false, null);
        // Stops at the first frame where the game runs or an AlertWindow is on top, which is how a
        // refused map shows. After 100 frames the game is returned either way, so callers check
        // isRunning themselves.
        for (int i = 0; i < 100 && !Game.instance.isRunning && !(WindowManager.instance.GetCurrentWindow() is AlertWindow); i++)
            Host.Frame();
        return Game.instance;
    }

    /// <summary>Heights and terrain of every ground tile, and the map's entities by kind and place.</summary>
    static string Snapshot(Game game)
    {
        var text = new System.Text.StringBuilder();
        // Heights and terrain are appended in the tiles' enumeration order, so snapshots are only
        // comparable for maps of the same size.
        foreach (FloorTile tile in game.floorData.tiles)
        {
            FloorTileLayer land = tile.GetLandLayer();
            text.Append(land.avgUpperHeight).Append(land.terrainCategory1).Append(',');
        }
        // Sorting by uid gives a stable order; an entity without an occupier or base layer adds
        // only its type name.
        foreach (Entity entity in game.GetEntities<Entity>().OrderBy(e => e.uid))
            text.Append(entity.GetType().Name).Append(entity.occupierData?.mainBaseLayer?.coord).Append(';');
        return text.ToString();
    }

    [Fact]
    public void RandomMapFollowsItsSeed()
    {
        var game = PlayRandom(Settings(7, 2));
        Assert.True(game.isRunning);
        FloorData floor = game.floorData;
        // Tiny maps are 120 tiles wide.
        Assert.Equal(120, floor.width);
        var lands = floor.tiles.Cast<FloorTile>().Select(t => t.GetLandLayer()).ToList();
        // The map must have both sea and land lying wholly above sea level.
        Assert.Contains(lands, l => l.IsFullyBelowWater());
        Assert.Contains(lands, l => l.lowHeight > FloorData.seaLevel);
        Assert.NotEmpty(game.GetEntities<NaturalResource>());
        Assert.NotEmpty(game.GetEntities<Flora>());
        Assert.NotEmpty(game.GetEntities<WaterContent>());
        Assert.Equal(2, game.mapGenerationSettings.players.Count);
        foreach (Player player in game.playerManager.players)
            Assert.NotNull(player.headquarters);
        string first = Snapshot(game);

        // Generating again with seed 7 must give the same tiles and entities, and seed 8 must
        // differ somewhere.
        Assert.Equal(first, Snapshot(PlayRandom(Settings(7, 2))));
        Assert.NotEqual(first, Snapshot(PlayRandom(Settings(8, 2))));
    }

    [Fact]
    public void TooManyPlayersForTheSizeAreRefused()
    {
        var game = PlayRandom(Settings(7, 3));
        Assert.False(game.isRunning);
        Assert.Contains("Map generation refused: 3 players don't fit on a Tiny map", TestProgram.log);
        Assert.Equal(GameSettings.ErrorType.MAP_GENERATION_FAILED, GameSettings.errorType);
        Assert.IsType<AlertWindow>(WindowManager.instance.GetCurrentWindow());
    }

    /// <summary>Three tiles in a row from the player's start where the route may go, or null.</summary>
    static List<FloorTileLayer> FreeRun(Game game, Player player, int skip = 0)
    {
        // The search is centred on the first player spec's start whatever player is passed, and it
        // scans a 17 by 17 window of run starts.
        FloorIntVector2 start = game.mapGenerationSettings.players[0].startCoord;
        for (int x = start.x - 8; x <= start.x + 8; x++)
        {
            for (int y = start.y - 8; y <= start.y + 8; y++)
            {
                // A run is three horizontal neighbours, x to x+2 on one row; a tile off the map
                // gives null and fails the check.
                var run = Enumerable.Range(0, 3).Select(k => game.floorData.GetLandLayer(new FloorIntVector2(x + k, y))).ToList();
                // Because && short-circuits, skip only counts down on a run that qualifies, so
                // skip = 40 returns the 41st qualifying run, scanning column by column. The true
                // argument also turns on the territory check.
                if (run.All(l => l != null && l.GetLandRoutePlacementError(player, LandRouteID.DIRT_PATH, true) == null && l.environmentOccupiers.Count == 0) && skip-- == 0)
                    return run;
            }
        }
        return null;
    }

    [Fact]
    public void LayersFoundByCoordAndRef()
    {
        var game = PlayRandom(Settings(7));
        FloorData floor = game.floorData;
        FloorIntVector2 coord = game.mapGenerationSettings.players[0].startCoord;
        FloorTileLayer land = floor.GetLandLayer(coord);
        Assert.Equal(coord, land.coord);
        // A layer's ref resolves back to the same layer object.
        Assert.Same(land, floor.GetFloorTileLayerByRef(land.GetRef()));

        // On a fully submerged tile, the top water layer is a different object from the land
        // layer, and it still resolves through its own ref.
        FloorTileLayer water = floor.tiles.Cast<FloorTile>().First(t => t.GetLandLayer().IsFullyBelowWater()).GetTopWaterLayer();
        Assert.NotSame(water.parentTile.GetLandLayer(), water);
        Assert.Same(water, floor.GetFloorTileLayerByRef(water.GetRef()));
        // A coordinate off the map resolves to null.
        Assert.Null(floor.GetFloorTileLayerByRef(new FloorTileLayerRef(new FloorIntVector2(-1, 3), land.layerId)));
    }

    [Fact]
    public void RoutesPlacedWhereAllowedAndRefusedWithTheReason()
    {
        var game = PlayRandom(Settings(7));
        Player me = Player.me;
        var path = FreeRun(game, me);
        Assert.NotNull(path);
        // Commands are recorded and take effect on later frames, so the test waits five frames
        // before reading the result.
        game.RecordUserCommand(new CreatePathUserCommand(LandRouteID.DIRT_PATH, path), me);
        Host.RunFrames(5);
        // The middle tile links to both of its neighbours, west and east; both sides are sorted by
        // x before comparing.
        Assert.Equal(new[] { new FloorIntVector2(-1, 0), new FloorIntVector2(1, 0) }.OrderBy(d => d.x), path[1].pathDirectionHash.OrderBy(d => d.x));
        Assert.Equal(LandRouteID.DIRT_PATH, path[0].landRouteTypeId);

        // Skipping 40 qualifying runs moves the road's search further along the scan order.
        var road = FreeRun(game, me, 40);
        Assert.NotNull(road);
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, road), me);
        Host.RunFrames(5);
        // A road gets flags at both ends and a single LandRoute through its middle tile, and a
        // path is then refused there as AlreadyRoad.
        Assert.NotNull(road[0].flag);
        Assert.NotNull(road[2].flag);
        LandRoute route = Assert.Single(road[1].roads);
        Assert.Equal(FloorTileLayerLandRoutePlacementError.Type.AlreadyRoad, road[1].GetLandRoutePlacementError(me, LandRouteID.DIRT_PATH, true).type);

        // Refusals: a resource in the way, the sea, land outside the territory.
        FloorTileLayer occupied = game.GetEntities<NaturalResource>().First().occupierData.mainBaseLayer;
        // With false the territory check is off, so the resource is the only reason given, and the
        // error names it.
        var error = occupied.GetLandRoutePlacementError(me, LandRouteID.DIRT_PATH, false);
        Assert.Equal(FloorTileLayerLandRoutePlacementError.Type.Occupied, error.type);
        Assert.IsAssignableFrom<NaturalResource>(error.entity);
        FloorTileLayer sea = game.floorData.tiles.Cast<FloorTile>().First(t => t.GetLandLayer().IsFullyBelowWater()).GetLandLayer();
        Assert.Equal(FloorTileLayerLandRoutePlacementError.Type.BelowWater, sea.GetLandRoutePlacementError(me, LandRouteID.DIRT_PATH, false).type);
        // This tile passes with the territory check off but is owned by someone else, so with the
        // check on the only error left is OutsideTerritory.
        FloorTileLayer outside = game.floorData.tiles.Cast<FloorTile>().Select(t => t.GetLandLayer()).First(l => l.parentTile.owner != me && l.GetLandRoutePlacementError(me, LandRouteID.DIRT_PATH, false) == null);
        Assert.Equal(FloorTileLayerLandRoutePlacementError.Type.OutsideTerritory, outside.GetLandRoutePlacementError(me, LandRouteID.DIRT_PATH, true).type);

        // A two-tile path that ends on the occupied tile; the whole command is refused, so even
        // the free neighbour gets no path.
        var refused = new List<FloorTileLayer> { occupied.GetNeighbour(new FloorIntVector2(1, 0)), occupied };
        game.RecordUserCommand(new CreatePathUserCommand(LandRouteID.DIRT_PATH, refused), me);
        Host.RunFrames(5);
        Assert.Null(refused[0].pathDirectionHash);
        Assert.Null(occupied.pathDirectionHash);
    }

    [Fact]
    public void FloraGrowsAndResourceDepletes()
    {
        var game = PlayRandom(Settings(7));
        FloorTileLayer layer = FreeRun(game, Player.me)[0];
        Flora tree = game.CreateFlora(FloraID.CYPRESS_TREE, layer, FloorIntVector2.DEFAULT_ROTATION);
        tree.Plant(null);
        Assert.Equal(Flora.State.GROWING, tree.state);
        // The growth time (240 s) runs from planting; the start is back-dated by 30% of it.
        int left = 240 * CoreManager.ticksPerSecond;
        Assert.InRange(tree.GetGrowthProgress(), 0.22f, 0.24f);
        // Stopping 10 ticks short leaves the tree growing with progress of 0.99 or more; the next
        // 20 ticks must finish it.
        for (int i = 0; i < left - 10; i++)
            game.Tick();
        Assert.Equal(Flora.State.GROWING, tree.state);
        Assert.InRange(tree.GetGrowthProgress(), 0.99f, 1f);
        for (int i = 0; i < 20; i++)
            game.Tick();
        Assert.Equal(Flora.State.GROWN, tree.state);

        NaturalResource resource = game.GetEntities<NaturalResource>().First(r => game.naturalResourceGroupDict.ContainsKey(r.groupId));
        NaturalResourceGroup group = game.naturalResourceGroupDict[resource.groupId];
        FloorTileLayer resourceLayer = resource.occupierData.mainBaseLayer;
        // Adding 100 leaves the amount at 10, so the test expects the amount capped there.
        resource.AdjustAmount(100);
        Assert.Equal(10, resource.amount);
        int total = group.GetTotalAmount();
        // Harvesting 4 returns 4 and lowers the group's total by the same 4.
        Assert.Equal(4, resource.Harvest(4));
        Assert.Equal(total - 4, group.GetTotalAmount());
        // Taking the remaining 6 empties the resource, which destroys it, removes it from its
        // group and clears its tile's occupier.
        Assert.Equal(6, resource.Harvest(6));
        Assert.True(resource.isDestroyed);
        Assert.DoesNotContain(resource, group.naturalResources);
        Assert.Null(resourceLayer.occupier);
    }

    /// <summary>
    /// Fog of war (on for a random game from the main menu) lifts over the player's land and the
    /// tiles within the terrain's fog distance of it, at the start and where a watchtower claims.
    /// </summary>
    [Fact]
    public void PlayersLandLiftsTheFogOfWar()
    {
        // Unlike PlayRandom, this starts from the main menu, where fog of war is on.
        Game game = GameTests.StartRandomGame();
        Player me = Player.me;
        Assert.True(game.settings.isFogOfWar);
        FloorTile[] tiles = game.floorData.tiles.Cast<FloorTile>().ToArray();
        int distance = game.codex.terrainInfo.defaultFogOfWarDistance;
        // Every tile within the fog distance of any tile in the given land must be VISIBLE to the
        // player.
        void AssertSeenRound(IEnumerable<FloorTile> land) => Assert.All(land, t => Assert.All(tiles.Where(n => FloorIntVector2.CheapDistanceCheck(t.coord, n.coord, distance)), n => Assert.Equal(FloorTile.FogOfWar.VISIBLE, n.GetFogOfWar(me))));
        var home = tiles.Where(t => t.owner == me).ToList();
        AssertSeenRound(home);
        FloorTile hq = me.headquarters.occupierData.mainBaseLayer.parentTile;
        // The tile farthest from the headquarters stays unexplored, so the fog has not lifted over
        // the whole map.
        Assert.Equal(FloorTile.FogOfWar.UNEXPLORED, tiles.MaxBy(t => FloorIntVector2.Distance(t.coord, hq.coord)).GetFogOfWar(me));
        // Waits one frame past the visibility refresh interval, so the discovered land masses are
        // current before the map overview shows their count.
        Host.RunFrames(Game.VISIBILITY_REFRESH_INTERVAL + 1);
        GameUI.instance.ClickTopLeftButton(GameUI.instance.topLeftButtons.First(b => b.panelType == GameUI.TopLeftPanelType.MAP_OVERVIEW));
        Assert.Contains(me.discoveredLandMasses, m => m.id == hq.landMassId);
        Assert.Equal(me.discoveredLandMasses.Count.ToString(), GameUI.instance.mapOverviewPanelUI.currentDiscoveredIslandsLbl.text);

        // Maximum speed and a debug-researched tech let the tower be built and manned within the
        // frame limit below.
        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        game.RecordUserCommand(new DebugResearchTechUserCommand(TechID.CONSTRUCTION_MEDIEVAL), me);
        FloorTileLayer hqFlag = me.headquarters.flag.layer;
        // The tower site must fail CheapDistanceCheck at 5 from the headquarters flag and must be
        // reachable by road from that flag.
        Building tower = MilitaryTests.PlaceTower(game, me, hqFlag.coord, l => !FloorIntVector2.CheapDistanceCheck(l.coord, hqFlag.coord, 5) && GameTests.FindRoadPath(me, hqFlag, l) != null);
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(me, hqFlag, tower.flag.layer)), me);
        // Runs up to 20000 frames until a soldier occupies the tower, after which its claimed land
        // is checked.
        for (int i = 0; i < 20000 && !tower.militaryData.hasSoldierOccupied; i++)
            Host.Frame();
        // Tiles owned now but not at the start are the tower's claim, and the fog must lift around
        // them as well.
        var claimed = tiles.Where(t => t.owner == me && !home.Contains(t)).ToList();
        Assert.NotEmpty(claimed);
        AssertSeenRound(claimed);
    }
}
