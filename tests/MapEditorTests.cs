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

    /// <summary>Presses on the tile, moves the pointer up by dy pixels over a few frames and lets go.</summary>
    static void DragTile(FloorIntVector2 coord, float dy)
    {
        var layer = Game.instance.floorData.GetLandLayer(coord);
        CameraManager.instance.CentreOnFloorPosition(coord);
        Host.Frame();
        var at = Camera.main.WorldToScreenPoint(new Vector3(coord.x + 0.5f, layer.avgLayerHeight * 0.1f, coord.y + 0.5f));
        Host.MoveMouse(at);
        Host.Frame();
        Host.PressMouse(0);
        Host.Frame();
        for (int i = 1; i <= 5; i++)
        {
            Host.MoveMouse(at + new Vector3(0, dy * i / 5, 0));
            Host.Frame();
        }
        Host.ReleaseMouse(0);
        Host.RunFrames(2);
    }

    /// <summary>Points at the tile's water surface (the fish tool aims at water) and clicks it.</summary>
    static void ClickWater(FloorIntVector2 coord)
    {
        CameraManager.instance.CentreOnFloorPosition(coord);
        Host.Frame();
        Host.MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(coord.x + 0.5f, FloorData.seaLevel * 0.1f, coord.y + 0.5f)));
        Host.Frame();
        Host.Click(0);
        Host.RunFrames(3);
    }

    static int[] Heights(Game game, FloorIntVector2 coord) => game.floorData.GetLandLayer(coord).upperHeightData.ToArray();

    [Fact]
    public void J23_MapEditorMakesSavesLoadsAndTestPlaysAMap()
    {
        var mapPath = Path.Combine(Application.persistentDataPath, "Scenarios", "editor test map" + ScenarioManager.EXTENSION);
        if (File.Exists(mapPath)) File.Delete(mapPath);
        var game = CreateFlatMap();
        Assert.Equal(240, game.floorData.width);
        Assert.Equal(12345, game.settings.seed);
        Assert.True(game.floorData.GetLandLayer(new FloorIntVector2(10, 10)).upperHeightData.All(h => h == 140));
        Assert.IsType<InputGodSelectState>(InputManager.instance.currentInputState);
        var ui = MapEditorUI.instance;

        // Sculpt raises the brushed ground; block sculpt lifts the dragged tile; paint raises the tile by 1.
        ui.ClickSculpt();
        var sculptAt = new FloorIntVector2(50, 50);
        ClickTile(sculptAt);
        Assert.True(Heights(game, sculptAt).All(h => h > 140));
        ui.ClickBlockSculpt();
        var blockAt = new FloorIntVector2(60, 60);
        DragTile(blockAt, 80);
        Assert.True(Heights(game, blockAt).All(h => h > 150));
        ui.ClickPaint();
        var paintAt = new FloorIntVector2(70, 70);
        ClickTile(paintAt);
        Assert.Equal(new[] { 141, 141, 141, 141 }, Heights(game, paintAt));

        // Terrain: the one picked in the tool's row.
        ui.ClickPaintTerrain();
        ui.terrainIconHolderTfm.GetComponentsInChildren<GameSubMenuGodPaintTerrainIcon>().First(icon => icon.TerrainId == TerrainId.Rock).mainTgl.isOn = true;
        var terrainAt = new FloorIntVector2(80, 80);
        ClickTile(terrainAt);
        Assert.Equal(TerrainId.Rock, game.floorData.GetLandLayer(terrainAt).terrainType1);

        // Water on a slope the sculpt brush left.
        ui.ClickPaintWater();
        var waterAt = Enumerable.Range(45, 11).SelectMany(x => Enumerable.Range(45, 11).Select(y => new FloorIntVector2(x, y))).First(c => !game.floorData.GetLandLayer(c).IsFlat());
        ClickTile(waterAt);
        Assert.Contains(game.floorData.GetFloorTile(waterAt).layers, layer => layer.type == FloorTileLayer.Type.WATER && !layer.isSea);

        // Fish in sea water: a tile block-sculpted below the sea first.
        ui.ClickBlockSculpt();
        var fishAt = new FloorIntVector2(140, 140);
        DragTile(fishAt, -150);
        Assert.True(game.floorData.GetLandLayer(fishAt).IsFullyBelowWater());
        ui.ClickPaintFish();
        ClickWater(fishAt);
        Assert.Contains(game.floorData.GetFloorTile(fishAt).GetTopWaterLayer().environmentOccupiers, e => e is WaterContent);

        ui.ClickPaintFlora();
        ui.floraIconHolderTfm.GetComponentsInChildren<GameSubMenuGodPaintFloraIcon>().First(icon => icon.floraType == FloraID.FIR_TREE).mainTgl.isOn = true;
        var floraAt = new FloorIntVector2(100, 100);
        ClickTile(floraAt);
        Assert.Equal(FloraID.FIR_TREE, Assert.IsAssignableFrom<Flora>(game.floorData.GetLandLayer(floraAt).occupier).typeId);
        ui.ClickPaintNaturalResources();
        ui.naturalResourcesIconHolderTfm.GetComponentsInChildren<GameSubMenuGodPaintNaturalResourcesIcon>().First(icon => icon.naturalResourceType == NaturalResourceID.IRON_ORE).mainTgl.isOn = true;
        var resourceAt = new FloorIntVector2(102, 100);
        ClickTile(resourceAt);
        Assert.Equal(NaturalResourceID.IRON_ORE, Assert.IsAssignableFrom<NaturalResource>(game.floorData.GetLandLayer(resourceAt).occupier).typeId);
        ui.ClickPaintRunestones();
        var runestoneAt = new FloorIntVector2(110, 110);
        ClickTile(runestoneAt);
        Assert.IsAssignableFrom<Runestone>(game.floorData.GetLandLayer(runestoneAt).occupier);
        ui.ClickPaintCrashedColonyShips();
        var shipAt = new FloorIntVector2(120, 120);
        ClickTile(shipAt);
        Assert.IsAssignableFrom<CrashedColonyShip>(game.floorData.GetLandLayer(shipAt).occupier);
        // A second tree and resource, then the clear brush over them.
        ui.ClickPaintFlora();
        ClickTile(new FloorIntVector2(130, 100));
        ui.ClickPaintNaturalResources();
        ClickTile(new FloorIntVector2(131, 100));
        ui.ClickClearEntities();
        ClickTile(new FloorIntVector2(130, 100));
        Assert.Null(game.floorData.GetLandLayer(new FloorIntVector2(130, 100)).occupier);
        Assert.Null(game.floorData.GetLandLayer(new FloorIntVector2(131, 100)).occupier);

        // Two players, each start placed by a click.
        var scenarioData = game.editorCurrentScenarioGame.scenarioData;
        ui.ClickAddPlayer();
        ClickTile(new FloorIntVector2(30, 30));
        ui.ClickAddPlayer();
        ClickTile(new FloorIntVector2(200, 200));
        Assert.Equal(2, scenarioData.players.Count);
        Assert.Equal(new FloorIntVector2(30, 30), scenarioData.players[0].GetStartMarker().occupierData.mainBaseLayer.coord);
        Assert.Equal(new FloorIntVector2(200, 200), scenarioData.players[1].GetStartMarker().occupierData.mainBaseLayer.coord);

        // A victory condition added (type picker, then its row), edited and removed; then a lasting one.
        ui.ClickVictoryConditions();
        var manage = SharedGroundTests.WaitForWindow<ManageVictoryConditionsWindow>();
        manage.ClickAddVictoryConditionGroup();
        var select = SharedGroundTests.WaitForWindow<SelectVictoryConditionTypeWindow>();
        select.rowHolderTfm.GetComponentsInChildren<SelectVictoryConditionTypeRowUI>().First(row => row.nameLbl.text == Lexicon.GetName(ScenarioVictoryID.Construct_Building)).Click();
        var create = SharedGroundTests.WaitForWindow<CreateVictoryConditionWindow>();
        create.rowHolderTfm.GetComponentInChildren<CreateVictoryConstructBuildingConditionRowUI>().ClickAdd();
        manage = SharedGroundTests.WaitForWindow<ManageVictoryConditionsWindow>();
        var condition = Assert.IsType<ScenarioVictoryConstructBuildingsInfo>(Assert.Single(scenarioData.GetVictoryConditions(scenarioData.difficulty)));
        manage.victoryConditionRowHolderTfm.GetComponentInChildren<HostMultiplayerVictoryConditionGroupRowEntryRowUI>().ClickEdit();
        var edit = SharedGroundTests.WaitForWindow<EditVictoryConditionWindow>();
        var editRow = edit.rowHolderTfm.GetComponentInChildren<EditVictoryConstructBuildingConditionRowUI>();
        System.Console.WriteLine("amount " + condition.amount);
        System.Console.WriteLine(string.Join("\n", TestProgram.log.TakeLast(15)));
    }
}
