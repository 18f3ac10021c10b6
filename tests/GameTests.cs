using System.Linq;
using MiroRix.UI;
using StandIn;
using Xunit;

[Collection("program")]
public class GameTests
{
    /// <summary>Main menu, random game window, its confirm; frames until the loading window has closed.</summary>
    internal static Game StartRandomGame(bool isSkippingLanding = true)
    {
        TestProgram.Start();
        Assert.IsType<MainMenuWindow>(WindowManager.instance.GetCurrentWindow()).ClickRandomGame();
        var window = Assert.IsType<PlayRandomGameWindow>(WindowManager.instance.GetCurrentWindow());
        for (int i = 0; i < 300 && !window.isEnabled; i++)
            Host.Frame();
        window.randomGamePanelUI.ClickConfirm();
        for (int i = 0; i < 600 && !(Game.instance != null && Game.instance.isRunning && WindowManager.instance.GetCurrentWindow() == null); i++)
            Host.Frame();
        Assert.True(Game.instance != null && Game.instance.isRunning, string.Join("\n", TestProgram.log));
        Assert.Null(WindowManager.instance.GetCurrentWindow());
        if (isSkippingLanding)
            TestProgram.SkipLanding();
        return Game.instance;
    }

    [Fact]
    public void RandomGameStartsWithHeadquartersAndTicksAtGameSpeed()
    {
        var game = StartRandomGame();
        Assert.Equal(CoreManager.Mode.GAMEPLAY, CoreManager.instance.mode);
        Assert.True(game.floorData.width > 0 && game.floorData.height > 0);
        Assert.NotEmpty(game.floorData.landMasses);
        Assert.Same(game.playerManager.players[0], Player.me);
        foreach (var player in game.playerManager.players)
        {
            var hq = Assert.IsType<Headquarters>(player.headquarters);
            Assert.Equal(BuildingID.Colony_Ship, hq.typeId);
            Assert.Equal(Building.State.ACTIVE, hq.state);
            Assert.Same(player, hq.ownerData.owner);
            Assert.NotNull(hq.flag);
            // The headquarters' special storage starts with 16 logs and 8 energy.
            Assert.Equal(16, hq.specialStorageData.GetAmountOfItem(ItemID.LOGS));
            Assert.Equal(8, hq.specialStorageData.GetAmountOfItem(ItemID.ENERGY_L1));
            Assert.Equal(24, player.items.Count);
            // Its crew, printed by the headquarters itself.
            Assert.Equal(new[] { UnitID.COLONY_SHIP_WORKER, UnitID.UTILITY, UnitID.UTILITY }, player.units.Where(unit => unit.workerBuilding == hq).Select(unit => unit.typeId));
        }

        // One tick a frame at speed 1 (60 frames a second), twice that at speed 2, none while paused.
        CoreManager.instance.SetGameSpeed(1);
        int tick = game.gameTick;
        Host.RunFrames(30);
        Assert.InRange(game.gameTick - tick, 29, 31);
        CoreManager.instance.SetGameSpeed(2);
        tick = game.gameTick;
        Host.RunFrames(30);
        Assert.InRange(game.gameTick - tick, 59, 61);
        CoreManager.instance.PauseGame();
        tick = game.gameTick;
        Host.RunFrames(30);
        Assert.Equal(tick, game.gameTick);
        CoreManager.instance.TogglePauseGame();
        Host.RunFrames(10);
        Assert.InRange(game.gameTick - tick, 19, 21);
    }

    /// <summary>
    /// Construction: a storehouse placed by command gets a builder printed at the headquarters;
    /// once a road joins it its logs are carried to its flag, the builder takes them in and builds
    /// them up until the storehouse stands.
    /// </summary>
    [Fact]
    public void PlacedBuildingIsBuiltFromCostsCarriedToIt()
    {
        var game = StartRandomGame();
        var me = Player.me;
        FloorTileLayer hqFlag = me.headquarters.flag.layer;
        // A free place near the headquarters' flag (the map's trees and deposits vary), a road's walk away.
        var layer = CommandTests.SiteNearHome(game, BuildingID.Storehouse_Small);
        game.RecordUserCommand(new CreateBuildingUserCommand(BuildingID.Storehouse_Small, Age.LEVEL_1, 0, false, 0, layer, isCreateFlag: true), me);
        var site = me.buildings.Last();
        Assert.Equal(BuildingID.Storehouse_Small, site.typeId);
        Assert.True(site.IsUnderConstruction());
        // Its flag is its entrance, outside its footprint.
        Assert.Same(layer, site.flag.layer);
        Assert.DoesNotContain(layer, site.occupierData.additionalBaseLayers);

        var path = FindRoadPath(me, hqFlag, layer);
        Assert.NotNull(path);
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, path), me);
        Assert.Single(me.landRoutes);
        // Nothing routes before the road, and the headquarters keeps its items waiting.
        Assert.Equal(24, me.items.Count);

        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        var logs = me.items.Where(item => item.destinationBuilding == site).ToList();
        Assert.Equal(3, logs.Count);
        for (int i = 0; i < 3000 && !site.workerUnits.Any(unit => unit.typeId == UnitID.BUILDER); i++)
            Host.Frame();
        Assert.Contains(me.units, unit => unit.typeId == UnitID.BUILDER && unit.workerBuilding == site);

        // The logs reach its flag, the builder takes them in and builds them up; then the building stands and the builder leaves.
        for (int i = 0; i < 20000 && site.IsUnderConstruction(); i++)
            Host.Frame();
        Assert.Equal(Building.State.ACTIVE, site.state);
        Assert.Equal(1f, site.constructionData.GetProgress());
        Assert.All(logs, item => Assert.True(item.isDestroyed && item.destinationArrivalBuildingUId == site.uid));
        Assert.DoesNotContain(me.units, unit => unit.typeId == UnitID.BUILDER && unit.workerBuilding == site);
    }

    /// <summary>Game end: the game's one victory condition (build a storehouse) is met when the storehouse stands, and the game is complete.</summary>
    [Fact]
    public void BuildingTheGoalBuildingWinsTheGame()
    {
        var settings = new MapGenerationSettings { isTerritoryDisabled = true };
        settings.victoryConditions.Add(new ScenarioVictoryConstructBuildingsInfo { buildingTypeId = BuildingID.Storehouse_Small });
        var game = CommandTests.StartGame(settings);
        var me = Player.me;
        var layer = CommandTests.SiteNearHome(game, BuildingID.Storehouse_Small);
        game.RecordUserCommand(new CreateBuildingUserCommand(BuildingID.Storehouse_Small, Age.LEVEL_1, 0, false, 0, layer, isCreateFlag: true), me);
        var site = me.buildings.Last();
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, FindRoadPath(me, me.headquarters.flag.layer, layer)), me);
        // Placing it is not enough.
        Host.RunFrames(5);
        Assert.False(me.gameCompleteData.HasFinished());
        Assert.False(game.playerManager.isGameComplete);

        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        for (int i = 0; i < 20000 && site.IsUnderConstruction(); i++)
            Host.Frame();
        Assert.Equal(Building.State.ACTIVE, site.state);
        Assert.True(me.gameCompleteData.IsWinner());
        Assert.Equal(site.uid, me.gameCompleteData.finalEntityUId);
        Assert.Contains(me, game.victoryData.completedPlayers);
        Assert.True(game.playerManager.isGameComplete);
        // The game's UI shows the game complete window.
        Host.RunFrames(5);
        Assert.True(WindowManager.instance.GetCurrentWindow() is GameCompleteWindow, (GameUI.instance != null) + string.Join("\n", TestProgram.log.TakeLast(15)));
    }

    /// <summary>Shortest walk over tiles a road may take, between two flags.</summary>
    internal static System.Collections.Generic.List<FloorTileLayer> FindRoadPath(Player player, FloorTileLayer from, FloorTileLayer to, bool isTerritoryRequired = true)
    {
        var previous = new System.Collections.Generic.Dictionary<FloorTileLayer, FloorTileLayer> { { from, null } };
        var open = new System.Collections.Generic.Queue<FloorTileLayer>();
        open.Enqueue(from);
        while (open.Count > 0)
        {
            var layer = open.Dequeue();
            if (layer == to)
            {
                var path = new System.Collections.Generic.List<FloorTileLayer>();
                for (; layer != null; layer = previous[layer])
                    path.Insert(0, layer);
                return path;
            }
            foreach (var dir in new[] { FloorIntVector2.NORTH, FloorIntVector2.EAST, FloorIntVector2.SOUTH, FloorIntVector2.WEST })
            {
                var next = layer.GetNeighbour(dir);
                if (next != null && !previous.ContainsKey(next) && (next == to || (next.flag == null && next.GetLandRoutePlacementError(player, LandRouteID.DIRT_ROAD, isTerritoryRequired) == null)))
                {
                    previous[next] = layer;
                    open.Enqueue(next);
                }
            }
        }
        return null;
    }
}
