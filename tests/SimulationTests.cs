using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[Collection("program")]
public class SimulationTests
{
    static void WaitUntilRunning(Game old = null)
    {
        for (int i = 0; i < 3000 && !(Game.instance != null && Game.instance != old && Game.instance.isRunning && !(MiroRix.UI.WindowManager.instance.GetCurrentWindow() is LoadingGameWindow)); i++)
            Host.Frame();
        Assert.True(Game.instance != null && Game.instance.isRunning, string.Join("\n", TestProgram.log.TakeLast(20)));
    }

    /// <summary>
    /// A building placed by the player's command, with its flag, joined by a road to the player's
    /// newest flag (the headquarters' for the first building).
    /// </summary>
    static Building Place(Game game, BuildingID typeId)
    {
        Player me = Player.me;
        FloorTileLayer from = me.flags.Last().layer;
        var create = new CreateBuildingUserCommand(typeId, Age.LEVEL_1, 0, false, 0, CommandTests.SiteNearHome(game, typeId, from), isCreateFlag: true);
        game.RecordUserCommand(create, me);
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(me, from, create.createdBuilding.flag.layer)), me);
        return create.createdBuilding;
    }

    static void RunUntilBuilt(Building building, int frames = 5000)
    {
        for (int i = 0; i < frames && building.IsUnderConstruction(); i++)
            Host.Frame();
        Assert.Equal(Building.State.ACTIVE, building.state);
    }

    /// <summary>
    /// Wood chain: a lumberjack hut, a forestry and a sawmill (and a surface mine for the sawmill's
    /// stone) placed by the player's commands and built. The forester plants trees on the tiles the
    /// player gives the forestry; the lumberjack fells the map's trees into logs, which carriers take
    /// to the sawmill, where they are sawn into planks.
    /// </summary>
    [Fact]
    public void TreesAreFelledIntoLogsPlantedAndSawnIntoPlanks()
    {
        Game game = CommandTests.StartGame(new MapGenerationSettings { seed = 777 });
        Player me = Player.me;
        var mapTrees = game.GetAllEntities().OfType<Tree>().ToHashSet();
        Assert.NotEmpty(mapTrees);
        Building hut = Place(game, BuildingID.Lumberjack_Hut);
        Building forestry = Place(game, BuildingID.Forestry);
        Building sawmill = Place(game, BuildingID.Sawmill);
        Place(game, BuildingID.Surface_Mine);
        FloorIntVector2 centre = forestry.occupierData.mainBaseLayer.coord;
        string reason = null;
        var layers = (from dx in Enumerable.Range(-4, 9) from dy in Enumerable.Range(-4, 9) select game.floorData.GetLandLayer(centre + new FloorIntVector2(dx, dy)))
            .Where(layer => layer != null && forestry.priorityLayersData.CanAddPriorityLayer(layer, ref reason)).ToList();
        // The player marks the forestry's planting tiles: its info panel's edit button, then a click on
        // each tile; Shift+click takes one off, a tile it can't take is refused with its reason.
        MapEditorTests.ClickTile(forestry.occupierData.mainBaseLayer.coord);
        var control = GameUI.instance.entityInfoPanel2UI.buildingPriorityLayersUI;
        control.ClickEdit();
        Host.Frame();
        Assert.Equal(InputManager.InputMode.PRIORITY_LAYERS, InputManager.instance.currentInputState.inputMode);
        Assert.Equal("EntityStructuresEditingFinish", control.editButtonLbl.text);
        foreach (FloorTileLayer layer in layers)
            MapEditorTests.ClickTile(layer.coord);
        MapEditorTests.ClickTile(layers[0].coord, isShift: true);
        layers.RemoveAt(0);
        Assert.Equal(layers.ToHashSet(), forestry.priorityLayersData.GetLayers().ToHashSet());
        FloorTileLayer refused = (from r in Enumerable.Range(5, 20) from dx in Enumerable.Range(-r, 2 * r + 1) select game.floorData.GetLandLayer(centre + new FloorIntVector2(dx, r)))
            .First(layer => layer != null && !forestry.priorityLayersData.CanAddPriorityLayer(layer, ref reason));
        MapEditorTests.ClickTile(refused.coord);
        Assert.DoesNotContain(refused, forestry.priorityLayersData.GetLayers());
        Assert.Equal(reason, Tooltip2UI.instance.titleLbl.text);
        Host.TapKey(KeyCode.Escape);
        Host.RunFrames(2);
        Assert.Equal(InputManager.InputMode.SELECT, InputManager.instance.currentInputState.inputMode);
        Assert.Equal("EntityStructuresEditingChange", control.editButtonLbl.text);

        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        var logs = new HashSet<Item>();
        bool isCarried = false;
        bool IsSawn(Item item) => item.isDestroyed && item.destinationArrivalBuildingUId == sawmill.uid;
        Tree Planted() => game.GetAllEntities().OfType<Tree>().FirstOrDefault(tree => !mapTrees.Contains(tree) && layers.Contains(tree.occupierData.mainBaseLayer));
        for (int i = 0; i < 20000 && !(logs.Any(IsSawn) && Planted() != null); i++)
        {
            Host.Frame();
            foreach (Item item in me.items.Where(item => item.sourceBuilding == hut && item.typeId == ItemID.LOGS))
            {
                logs.Add(item);
                isCarried |= item.assignedUnit != null && item.assignedUnit.typeId == UnitID.CARRIER;
            }
        }
        Assert.Contains(mapTrees, tree => tree.isDestroyed);
        Assert.Contains(logs, IsSawn);
        Assert.True(isCarried);
        Assert.True(sawmill.productionData.producedItemCounts[ItemID.PLANKS] > 0);
        Assert.Equal(Flora.State.GROWING, Planted().state);
        Assert.Contains(forestry.workerUnits, unit => unit.typeId == UnitID.FORESTER);
    }

    /// <summary>A game played past a building's construction, saved, then saved again after load and a rename.</summary>
    static (Game game, SaveGameFile file) PlayAndSave(string name)
    {
        Game game = CommandTests.StartGame(new MapGenerationSettings { seed = 424242 });
        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        RunUntilBuilt(Place(game, BuildingID.Storehouse_Small));
        Host.RunFrames(200);
        CoreManager.instance.PauseGame();
        Host.Frame();
        var saves = ResourceSingleton<SaveGameManager>.Instance;
        saves.WriteSaveGame(name, false);
        return (game, saves.GetSaveGameFile(name + SaveGameManager.EXTENSION));
    }

    /// <summary>After play: the save of a game played past a building's construction loads back to the same state.</summary>
    [Fact]
    public void PlayedGameSavedLoadsBackToTheSameState()
    {
        var (game, file) = PlayAndSave("bar harbour");
        var saves = ResourceSingleton<SaveGameManager>.Instance;
        byte[] saved = saves.SerialiseToBytes(buffer => game.Serialise(buffer, 0));

        CoreManager.instance.LoadGame(file);
        Host.Frame();
        WaitUntilRunning(game);
        Game loaded = Game.instance;
        CoreManager.instance.PauseGame();
        Assert.Equal(game.gameTick, loaded.gameTick);
        byte[] read = saves.SerialiseToBytes(buffer => loaded.Serialise(buffer, 0));
        Assert.Equal(saved.Length, read.Length);
        int first = Enumerable.Range(0, saved.Length).FirstOrDefault(i => saved[i] != read[i], -1);
        Assert.True(first < 0, "first difference at byte " + first + " of " + saved.Length);
    }

    /// <summary>A forestry loaded from a save keeps the height its tree type needs (not in the save).</summary>
    [Fact]
    public void LoadedForestryKeepsItsTreesHeightClearance()
    {
        Game game = CommandTests.StartGame();
        game.RecordUserCommand(new CreateBuildingUserCommand(BuildingID.Forestry, Age.LEVEL_1, 0, false, 0, CommandTests.SiteNearHome(game, BuildingID.Forestry), initialState: Building.State.ACTIVE, isCreateFlag: true), Player.me);
        var saves = ResourceSingleton<SaveGameManager>.Instance;
        saves.WriteSaveGame("forestry", false);
        CoreManager.instance.LoadGame(saves.GetSaveGameFile("forestry" + SaveGameManager.EXTENSION));
        Host.Frame();
        WaitUntilRunning(game);
        var forestry = (BuildingProductionForestryData)Assert.Single(Player.me.buildings, b => b.typeId == BuildingID.Forestry).productionData;
        Assert.Equal(forestry.currentTreeTypeId.ToInfo().heightOccupation, forestry.currentTreeHeightLeewayNeeded);
    }

    /// <summary>
    /// After play: the save, loaded back, renamed by command and saved again, replays through its
    /// recorded commands to the live game, logging no exception.
    /// </summary>
    [Fact]
    public void PlayedGameReplaysToTheLiveGame()
    {
        var (played, file) = PlayAndSave("bar harbour replay");
        var saves = ResourceSingleton<SaveGameManager>.Instance;
        CoreManager.instance.LoadGame(file);
        Host.Frame();
        WaitUntilRunning(played);
        // The game played on is ended, not left running beside the loaded one.
        Assert.True(played == null);
        Game game = Game.instance;
        CoreManager.instance.TogglePauseGame();
        Host.RunFrames(30);
        game.RecordUserCommand(new ChangeColonyNameUserCommand("Bar Harbour"), Player.me);
        saves.WriteSaveGame("bar harbour replay 2", false);
        file = saves.GetSaveGameFile("bar harbour replay 2" + SaveGameManager.EXTENSION);
        int tick = game.gameTick;
        int logged = TestProgram.log.Count;
        byte[] live = saves.SerialiseToBytes(buffer => game.Serialise(buffer, 0));

        CoreManager.instance.QuitGameAndReplay(file);
        // At the saved tick, with the commands given after it, the replay is the game it recorded.
        for (int i = 0; i < 6000 && (Game.instance == game || Game.instance == null || !Game.instance.isRunning); i++)
            Host.Frame();
        CoreManager.instance.PauseGame();
        while (Game.instance.gameTick < tick)
            Game.instance.Tick();
        Game.instance.userCommandQueue.ProcessTick(tick + 1);
        byte[] replayed = saves.SerialiseToBytes(buffer => Game.instance.Serialise(buffer, 0));
        int diff = Enumerable.Range(0, System.Math.Min(live.Length, replayed.Length)).FirstOrDefault(i => live[i] != replayed[i], -1);
        Assert.True(diff < 0 && live.Length == replayed.Length, "the replay differs from the live game at byte " + diff);
        for (int i = 0; i < 6000 && (Game.instance == game || Game.instance == null || Game.instance.playbackMode != Game.PlaybackMode.LIVE || !Game.instance.isRunning); i++)
        {
            if (CoreManager.instance.IsPaused() && Game.instance != game && Game.instance != null && Game.instance.isRunning)
                CoreManager.instance.TogglePauseGame();
            Host.Frame();
        }
        Game replay = Game.instance;
        Assert.NotSame(game, replay);
        Assert.Equal(Game.PlaybackMode.LIVE, replay.playbackMode);
        Assert.True(replay.gameTick >= tick);
        Assert.Equal("Bar Harbour", Player.me.name);
        Assert.Single(Player.me.buildings, b => b.typeId == BuildingID.Storehouse_Small && b.state == Building.State.ACTIVE);
        Assert.DoesNotContain(TestProgram.log.Skip(logged), line => line.Contains("Exception"));
    }
}
