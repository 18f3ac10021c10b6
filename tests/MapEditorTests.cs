using System.IO;
using System.Linq;
using MiroRix.UI;
using StandIn;
using UnityEngine;
using Xunit;

[Collection("program")]
public class MapEditorTests
{
    /// <summary>Main menu, map editor hub, new scenario (size 240, seed 12345, flat, highland), its create button.</summary>
    static Game CreateFlatMap()
    {
        TestProgram.Start(() => PlayerPrefs.SetInt("PP_SEEN_MAP_EDITOR_INTRO", 1));
        SharedGroundTests.WaitForWindow<MainMenuWindow>().ClickMapEditor();
        SharedGroundTests.WaitForWindow<MapEditorMenuWindow>().ClickNewScenario();
        var window = SharedGroundTests.WaitForWindow<NewScenarioWindow>();
        window.ClickToggleFlat(true);
        while (CoreManager.instance.scenarioCreationSettings.terrainSize < 240) window.ClickIncSize();
        while (CoreManager.instance.scenarioCreationSettings.terrainSize > 240) window.ClickDecSize();
        window.ClickIncHeight();
        window.OnEndEdit("12345");
        window.ClickCreateScenario();
        return WaitForEditor();
    }

    static Game WaitForEditor()
    {
        for (int i = 0; i < 600 && !(Game.instance != null && Game.instance.mode == Game.Mode.MAP_EDITOR && Game.instance.floorData != null && WindowManager.instance.GetCurrentWindow() == null); i++)
            Host.Frame();
        Assert.True(Game.instance != null && Game.instance.mode == Game.Mode.MAP_EDITOR && WindowManager.instance.GetCurrentWindow() == null, string.Join("\n", TestProgram.log.TakeLast(30)));
        return Game.instance;
    }

    /// <summary>Points at the tile's ground through the input stand-in and clicks it (holding Shift when asked).</summary>
    static void ClickTile(FloorIntVector2 coord, bool isShift = false)
    {
        var layer = Game.instance.floorData.GetLandLayer(coord);
        CameraManager.instance.CentreOnFloorPosition(coord);
        Host.Frame();
        Host.MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(coord.x + 0.5f, layer.avgLayerHeight * 0.1f, coord.y + 0.5f)));
        if (isShift) Host.PressKey(KeyCode.LeftShift);
        Host.Frame();
        Host.Click(0);
        Host.RunFrames(2);
        if (isShift) Host.ReleaseKey(KeyCode.LeftShift);
        Host.Frame();
    }

    [Fact]
    public void J23_MapEditorMakesSavesLoadsAndTestPlaysAMap()
    {
        var game = CreateFlatMap();
        Assert.Equal(240, game.floorData.width);
        Assert.Equal(12345, game.settings.seed);
        Assert.True(game.floorData.GetLandLayer(new FloorIntVector2(10, 10)).upperHeightData.All(h => h == 140));
        Assert.IsType<InputGodSelectState>(InputManager.instance.currentInputState);
        var ui = MapEditorUI.instance;

        // Sculpt: the brush raises the ground under the pointer while held.
        ui.ClickSculpt();
        var sculptAt = new FloorIntVector2(50, 50);
        ClickTile(sculptAt);
        System.Console.WriteLine(string.Join(",", game.floorData.GetLandLayer(sculptAt).upperHeightData));
    }
}
