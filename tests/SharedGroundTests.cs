/*
 * Drives the program through its menus as a player would, in two tests. One writes two saves
 * during a game, restarts the program and checks that the load window lists both files. The other
 * picks a resolution through the options windows, keeps it, and checks that it holds after another
 * restart. WaitForWindow steps frames until the current window is an enabled window of the asked
 * type.
 */
using System.Linq;
using MiroRix.UI;
using StandIn;
using UnityEngine;
using Xunit;

[Collection("program")]
public class SharedGroundTests
{
    /// <summary>Frames until the window manager shows an open window of type T.</summary>
    internal static T WaitForWindow<T>() where T : Window
    {
        // The loop gives up after 600 frames, so a window that never opens fails the assert below
        // instead of hanging the test.
        for (int i = 0; i < 600 && !(WindowManager.instance.GetCurrentWindow() is T { isEnabled: true }); i++)
            Host.Frame();
        return Assert.IsType<T>(WindowManager.instance.GetCurrentWindow());
    }

    [Fact]
    public void LoadWindowListsTheSavedGames()
    {
        CommandTests.StartGame();
        var saves = ResourceSingleton<SaveGameManager>.Instance;
        saves.WriteSaveGame("shared ground one", false);
        saves.WriteSaveGame("shared ground two", false);

        // The load window is reached from a fresh start, so the rows can only come from the saves
        // written before it.
        TestProgram.Start();
        WaitForWindow<MainMenuWindow>().ClickLoadGame();
        var window = WaitForWindow<LoadGameWindow>();
        var listed = window.contents.GetComponentsInChildren<SaveGameRowUI>().Select(row => row.saveGameFile.filename).ToList();
        Assert.Contains("shared ground one" + SaveGameManager.EXTENSION, listed);
        Assert.Contains("shared ground two" + SaveGameManager.EXTENSION, listed);
    }

    [Fact]
    public void ScreenSettingsChosenInOptionsAreKeptAfterARestart()
    {
        TestProgram.Start();
        // Picks a size unlike the current one so the change can be seen: at width 1280 it asks for
        // 1600x900, otherwise 1280x720.
        int width = Screen.width == 1280 ? 1600 : 1280, height = width == 1280 ? 720 : 900;
        WaitForWindow<MainMenuWindow>().ClickOptions();
        WaitForWindow<OptionsWindow>().ClickVisualSettings();
        WaitForWindow<VisualSettingsWindow>().ClickResolution();
        var rows = WaitForWindow<ChooseResolutionWindow>().resolutionRowHolder.GetComponentsInChildren<ResolutionRowUI>();
        // The first row is the current resolution, shown only.
        rows.Skip(1).First(row => row.resolution.width == width && row.resolution.height == height).Click();
        WaitForWindow<VisualSettingsWindow>().ClickApply();
        WaitForWindow<ResolutionVerifyWindow>().ClickKeep();
        WaitForWindow<OptionsWindow>();
        Assert.Equal(width, Screen.width);

        // A second start must read the kept choice back, both width and height.
        TestProgram.Start();
        Assert.Equal(width, Screen.width);
        Assert.Equal(height, Screen.currentResolution.height);
    }
}
