using System.Linq;
using StandIn;
using Xunit;

[Collection("program")]
public class SaveAndResearchTests
{
    /// <summary>A running random game, started as the program does; territory is off.</summary>
    static Game StartGame()
    {
        TestProgram.Start();
        Host.RunFrames(5);
        CoreManager.instance.PlayRandomGame(new MapGenerationSettings { isTerritoryDisabled = true }, null, false, null);
        WaitUntilRunning();
        return Game.instance;
    }

    static void WaitUntilRunning()
    {
        for (int i = 0; i < 600 && !(Game.instance != null && Game.instance.isRunning && !(MiroRix.UI.WindowManager.instance.GetCurrentWindow() is LoadingGameWindow)); i++)
            Host.Frame();
        Assert.True(Game.instance != null && Game.instance.isRunning, string.Join("\n", TestProgram.log.TakeLast(20)));
    }

    /// <summary>J16: a saved game, loaded through CoreManager.LoadGame, serialises to the same bytes.</summary>
    [Fact]
    public void SavedGameLoadsBackToTheSameState()
    {
        Game game = StartGame();
        Host.RunFrames(60);
        CoreManager.instance.PauseGame();
        Host.Frame();
        var saves = ResourceSingleton<SaveGameManager>.Instance;
        saves.WriteSaveGame("J16 test", false);
        byte[] saved = saves.SerialiseToBytes(buffer => game.Serialise(buffer, 0));

        CoreManager.instance.LoadGame(saves.GetSaveGameFile("J16 test" + SaveGameManager.EXTENSION));
        Host.Frame();
        WaitUntilRunning();
        Game loaded = Game.instance;
        Assert.NotSame(game, loaded);
        CoreManager.instance.PauseGame();
        Assert.Equal(game.gameTick, loaded.gameTick);
        Assert.Equal(game.playerManager.players.Count, loaded.playerManager.players.Count);
        Assert.Equal(saved, saves.SerialiseToBytes(buffer => loaded.Serialise(buffer, 0)));
    }
}
