using System.Linq;
using StandIn;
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

    /// <summary>A building placed by the player's command, with its flag, joined to the headquarters by a road.</summary>
    static Building Place(Game game, BuildingID typeId)
    {
        Player me = Player.me;
        var create = new CreateBuildingUserCommand(typeId, Age.LEVEL_1, 0, false, 0, CommandTests.SiteNearHome(game, typeId), isCreateFlag: true);
        game.RecordUserCommand(create, me);
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(me, me.headquarters.flag.layer, create.createdBuilding.flag.layer)), me);
        return create.createdBuilding;
    }

    static void RunUntilBuilt(Building building, int frames = 5000)
    {
        for (int i = 0; i < frames && building.IsUnderConstruction(); i++)
            Host.Frame();
        Assert.Equal(Building.State.ACTIVE, building.state);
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

    /// <summary>J16 after play: the save of a game played past a building's construction loads back to the same state.</summary>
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

    /// <summary>
    /// J18 after play: the save, loaded back, renamed by command and saved again, replays through its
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

        CoreManager.instance.QuitGameAndReplay(file);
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
