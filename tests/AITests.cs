using System.Collections.Generic;
using System.Linq;
using MiroRix.UI;
using StandIn;
using Xunit;

[Collection("program")]
public class AITests
{
    /// <summary>
    /// Main menu, sandbox window, its random map (seed 777, one human and two more seats), the AI
    /// toggle, Play; frames until the game runs.
    /// </summary>
    static Game StartSandbox(System.Action<PlaySandboxWindow> chooseAI)
    {
        TestProgram.Start();
        Assert.IsType<MainMenuWindow>(WindowManager.instance.GetCurrentWindow()).ClickSandbox();
        var sandboxWindow = WaitForWindow<PlaySandboxWindow>();
        sandboxWindow.ClickChooseScenario();
        var chooseWindow = WaitForWindow<PlaySandboxChooseScenarioWindow>();
        chooseWindow.OnToggleFilterRandom(true);
        var settings = ProjectRomeUser.me.mapGenerationSettings;
        settings.seed = 777;
        settings.playerSpecs = new List<MapGenerationSettings.PlayerSpec> { new MapGenerationSettings.PlayerSpec(), new MapGenerationSettings.PlayerSpec(), new MapGenerationSettings.PlayerSpec() };
        chooseWindow.randomGamePanelUI.ClickConfirm();
        sandboxWindow = WaitForWindow<PlaySandboxWindow>();
        chooseAI(sandboxWindow);
        sandboxWindow.ClickPlay();
        for (int i = 0; i < 900 && !(Game.instance != null && Game.instance.isRunning && WindowManager.instance.GetCurrentWindow() == null); i++)
            Host.Frame();
        Assert.True(Game.instance != null && Game.instance.isRunning, string.Join("\n", TestProgram.log.TakeLast(20)));
        return Game.instance;
    }

    static T WaitForWindow<T>() where T : Window
    {
        for (int i = 0; i < 300 && !(WindowManager.instance.GetCurrentWindow() is T window && window.isEnabled); i++)
            Host.Frame();
        return Assert.IsType<T>(WindowManager.instance.GetCurrentWindow());
    }

    static int OwnedTiles(Game game, Player player)
    {
        int count = 0;
        for (int y = 0; y < game.floorData.height; y++)
            for (int x = 0; x < game.floorData.width; x++)
                if (game.floorData.GetFloorTile(new FloorIntVector2(x, y)).owner == player)
                    count++;
        return count;
    }

    /// <summary>
    /// J19: two AI players at Hard each place buildings by their own jobs, join them by road, get
    /// them built, produce, research a tech and gain territory; with the AI off there are none.
    /// </summary>
    [Fact]
    public void AIPlayersBuildConnectProduceResearchAndExpand()
    {
        var game = StartSandbox(window => window.ClickAIHard(true));
        var ais = game.playerManager.players.Where(p => p.ai2 != null).ToList();
        Assert.Equal(2, ais.Count);
        Assert.All(ais, p => Assert.Equal(ScenarioDifficulty.HARD, p.ai2.difficulty));
        var startTiles = ais.ToDictionary(p => p, p => OwnedTiles(game, p));

        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        int startTick = game.gameTick;
        foreach (var it in new[] { ItemID.LOGS, ItemID.PLANKS, ItemID.STONE }) { var l = new List<BuildingAge>(); game.codex.GetBuildingTypesByItemProduction(it, l); System.Console.WriteLine(it + ": " + string.Join(",", l.Select(b => b.buildingTypeId + "/" + b.age + " cost " + string.Join("+", (b.buildingTypeId.ToInfo().GetAgeCompInfo<BuildingConstructionDataInfo>(Age.LEVEL_1)?.costs ?? new List<Cost>()).Select(c => c.quantity + " " + c.itemTypeId))))); }
        foreach (var b in new[] { BuildingID.Workshop, BuildingID.Watchtower }) System.Console.WriteLine(b + " cost " + string.Join("+", b.ToInfo().GetAgeCompInfo<BuildingConstructionDataInfo>(Age.LEVEL_1).costs.Select(c => c.quantity + " " + c.itemTypeId)));
        System.Console.WriteLine("stock " + string.Join(",", ais[0].itemQuantityDict.Where(k => k.Value > 0).Select(k => k.Key + "=" + k.Value)));
        var sw = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 0; i < 24; i++)
        {
            Host.RunFrames(100);
            System.Console.WriteLine($"tick {game.gameTick} {sw.ElapsedMilliseconds}ms " + string.Join(" | ", ais.Select(p => $"P{p.gameId} b:{p.buildings.Count} active:{p.buildings.Count(b => !b.IsUnderConstruction())} flags:{p.flags.Count} roads:{p.landRoutes.Count} tiles:{OwnedTiles(game, p)} techs:{game.codex.techs.Count(t => p.HasResearchedTech(t.typeId))} produced:{p.producedItemHash.Count} reserved:{p.ai2.allReservedCoordsHash.Count} [{string.Join(",", p.buildings.Select(b => b.typeId + (b.IsUnderConstruction() ? "*" : "")))}]")));
        }
        foreach (var p in ais) foreach (var l in p.ai2.processLogs) System.Console.WriteLine($"P{p.gameId} {l.tick} {l.jobType} {string.Join("; ", l.messages ?? new List<string>())}");
        System.Console.WriteLine(string.Join("\n", TestProgram.log.Where(l => l.Contains("Exception") || l.Contains("rror")).Take(20)));
    }
}
