using System.Collections.Generic;
using System.Linq;
using MiroRix.UI;
using StandIn;
using Xunit;

[Collection("program")]
public class AITests
{
    /// <summary>
    /// Main menu, sandbox window, its random map (seed 10, plenty of natural resources, one human
    /// and two more seats), the AI toggle, Play; frames until the game runs.
    /// </summary>
    static Game StartSandbox(System.Action<PlaySandboxWindow> chooseAI)
    {
        TestProgram.Start();
        Assert.IsType<MainMenuWindow>(WindowManager.instance.GetCurrentWindow()).ClickSandbox();
        // The intro shows until it has been seen once.
        for (int i = 0; i < 300 && !(WindowManager.instance.GetCurrentWindow() is Window opened && opened.isEnabled); i++)
            Host.Frame();
        (WindowManager.instance.GetCurrentWindow() as SandboxIntroWindow)?.ClickOk();
        var sandboxWindow = WaitForWindow<PlaySandboxWindow>();
        sandboxWindow.ClickChooseScenario();
        var chooseWindow = WaitForWindow<PlaySandboxChooseScenarioWindow>();
        chooseWindow.OnToggleFilterRandom(true);
        var settings = ProjectRomeUser.me.mapGenerationSettings;
        settings.seed = 10;
        chooseWindow.randomGamePanelUI.ClickIncNaturalResources();
        chooseWindow.randomGamePanelUI.ClickIncNaturalResources();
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

    /// <summary>
    /// Two AI players at Hard each place buildings by their own jobs (producers of what
    /// they lack, planned sites) where a road can reach them, join them by road, get them built,
    /// their lumberjack huts fell trees into logs, their residences make energy from the food and
    /// water of their own farm and wells, they research a tech in their workshop from the stone their
    /// mines bring, and a watchtower built from their planks and stone takes land; with the AI off
    /// there are none and nothing is placed.
    /// </summary>
    [Fact]
    public void AIPlayersPlaceJoinBuildAndProduce()
    {
        var game = StartSandbox(window => window.ClickAIHard(true));
        var ais = game.playerManager.players.Where(p => p.ai2 != null).ToList();
        Assert.Equal(2, ais.Count);
        Assert.All(ais, p => Assert.Equal(ScenarioDifficulty.HARD, p.ai2.difficulty));
        Assert.All(ais, p => Assert.Single(p.buildings));

        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        System.Func<Player, bool> isBuilt = p => p.buildings.Count(b => b != p.headquarters && !b.IsUnderConstruction()) >= 2;
        System.Func<Player, int> loggedCount = p => p.buildings.Where(b => b.typeId == BuildingID.Lumberjack_Hut)
            .Sum(b => b.productionData.producedItemCounts.GetValueOrDefault(ItemID.LOGS));
        System.Func<Player, int> energyCount = p => p.buildings.Where(b => b.typeId == BuildingID.Residence)
            .Sum(b => b.productionData.producedItemCounts.GetValueOrDefault(ItemID.ENERGY_L1));
        System.Func<Player, bool> hasResearched = p => game.codex.techs.Exists(t => !t.isPreResearched && p.HasResearchedTech(t.typeId));
        System.Func<Player, int> ownedTiles = p =>
        {
            int count = 0;
            for (int x = 0; x < game.floorData.width; x++)
                for (int y = 0; y < game.floorData.height; y++)
                    if (game.floorData.GetFloorTile(new FloorIntVector2(x, y)).owner == p)
                        count++;
            return count;
        };
        var startTiles = ais.ToDictionary(ai => ai, ownedTiles);
        bool hasExpanded = false;
        // Up to three game months, until each AI's watchtower has taken land.
        for (int i = 0; i < 36000 && !(hasExpanded && ais.All(ai => isBuilt(ai) && loggedCount(ai) >= 2 && energyCount(ai) >= 1 && hasResearched(ai))); i++)
        {
            Host.Frame();
            if (i % 1000 == 0)
                hasExpanded = ais.All(ai => ownedTiles(ai) > startTiles[ai]);
        }
        // A producer placement that used up its ten flag checks goes on from the next flag in its
        // following batch (its player's from the flag's land).
        var batches = new List<(int start, List<string> checks)>();
        foreach (string line in TestProgram.log.Where(l => l.StartsWith("#AI2 BUILDING# - ")))
        {
            if (line.Contains("flagCheckCount:"))
                batches.Add((int.Parse(line.Substring(line.LastIndexOf(':') + 1)), new List<string>()));
            else
                batches[^1].checks.Add(line);
        }
        var lastBatches = new Dictionary<string, (int start, int checks)>();
        int carriedOverCount = 0;
        foreach (var batch in batches.Where(b => b.checks.Count > 0))
        {
            var match = System.Text.RegularExpressions.Regex.Match(batch.checks[0], @"\((\d+),(\d+)\).*buildingTypeId:(\w+)");
            var flagCoord = new FloorIntVector2(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value));
            string key = game.floorData.GetFloorTile(flagCoord).owner.gameId + match.Groups[3].Value;
            if (lastBatches.TryGetValue(key, out var last) && last.checks == 10 && last.start > 10)
            {
                Assert.Equal(last.start - 10, batch.start);
                carriedOverCount++;
            }
            lastBatches[key] = (batch.start, batch.checks.Count);
        }
        Assert.True(carriedOverCount > 0);
        // A placement that stopped partway down its flags starts again from the end of the list
        // once its player has lost flags below its count (its road flags and sites destroyed).
        Assert.Contains(lastBatches.Values, b => b.start - b.checks > 1);
        foreach (var ai in ais)
        {
            foreach (var flag in ai.flags.Where(f => f.building == null).ToList())
                game.RecordUserCommand(new DestroyFlagUserCommand(flag), ai);
            foreach (var site in ai.buildingsConstructionDict.Values.SelectMany(b => b).ToList())
                game.RecordUserCommand(new DestroyBuildingUserCommand(site), ai);
        }
        int lossLogCount = TestProgram.log.Count;
        Host.RunFrames(3000);
        Assert.Contains(TestProgram.log.Skip(lossLogCount), l => l.StartsWith("#AI2 BUILDING# - checkFlag"));
        Assert.DoesNotContain(TestProgram.log.Skip(lossLogCount), l => l.Contains("ArgumentOutOfRangeException"));
        foreach (var ai in ais)
        {
            // Its own jobs placed producers of what its stock lacks, its lumberjack among them, and they stand.
            Assert.True(isBuilt(ai), string.Join(",", ai.buildings.Select(b => b.typeId + (b.IsUnderConstruction() ? "*" : ""))));
            Assert.Contains(ai.buildings, b => b.typeId == BuildingID.Lumberjack_Hut && !b.IsUnderConstruction());
            Assert.NotEmpty(ai.ai2.processLogs);
            // No site is left where no road can reach it: every flag stands on the road network.
            Assert.All(ai.buildings, b => Assert.True(b.flag == ai.headquarters.flag || b.flag.roads.Count > 0, b.typeId + " at " + b.occupierData.GetMainEntranceLayer().coord));
            // Its lumberjacks found trees and brought logs home.
            Assert.True(loggedCount(ai) >= 2, "logs felled: " + loggedCount(ai));
            // Its farm's food and its wells' water keep its residences making energy.
            Assert.True(energyCount(ai) >= 1, string.Join(",", ai.buildings.Select(b => b.typeId + (b.IsUnderConstruction() ? "*" : ""))));
            // The energy made is stored or carried, none made nowhere.
            Assert.All(ai.items.Where(item => item.typeId == ItemID.ENERGY_L1), item => Assert.True(item.currentStorageLocation != null || item.assignedUnit != null));
            // Its workshop researched a tech.
            Assert.True(hasResearched(ai), string.Join(",", ai.buildings.Select(b => b.typeId + (b.IsUnderConstruction() ? "*" : ""))));
        }
        // Each AI placed a watchtower on its land from its own planks and stone, and its land grew.
        Assert.True(hasExpanded, string.Join(" | ", ais.Select(ai => string.Join(",", ai.buildings.Select(b => b.typeId + (b.IsUnderConstruction() ? "*" : ""))))));
        Assert.All(ais, ai => Assert.Contains(ai.buildings, b => b.typeId == BuildingID.Watchtower && !b.IsUnderConstruction()));
        // A building away from the headquarters' flag is joined by a road the AI laid.
        Assert.Contains(ais, ai => ai.landRoutes.Count > 0);

        game = StartSandbox(window => window.ClickAIOff(true));
        Assert.Equal(3, game.playerManager.players.Count);
        Assert.All(game.playerManager.players, p => Assert.Null(p.ai2));
        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        Host.RunFrames(300);
        Assert.All(game.playerManager.players, p => Assert.Single(p.buildings));
    }
}
