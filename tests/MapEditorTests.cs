using I2.Loc;
using System.IO;
using System.Linq;
using MiroRix.UI;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// The shared "program" collection keeps xUnit from running these tests in parallel with other
/// tests in that collection, since they all drive the one running program and its instances.
/// </summary>
[Collection("program")]
public class MapEditorTests
{
    /// <summary>Main menu, map editor hub, new scenario (size 240, seed 12345, flat, highland), its create button.</summary>
    static Game CreateFlatMap()
    {
        // The callback marks the editor intro as seen. The intro test deletes this key instead and
        // then has to click through MapEditorIntroWindow before the editor appears.
        TestProgram.Start(() => PlayerPrefs.SetInt("PP_SEEN_MAP_EDITOR_INTRO", 1));
        SharedGroundTests.WaitForWindow<MainMenuWindow>().ClickMapEditor();
        SharedGroundTests.WaitForWindow<MapEditorMenuWindow>().ClickNewScenario();
        var window = SharedGroundTests.WaitForWindow<NewScenarioWindow>();
        window.ClickToggleFlat(true);
        while (CoreManager.instance.scenarioCreationSettings.terrainSize < 240) window.ClickIncSize();
        while (CoreManager.instance.scenarioCreationSettings.terrainSize > 240) window.ClickDecSize();
        // One step up in height; the main test then expects unsculpted ground at 140 on every
        // corner.
        window.ClickIncHeight();
        // The seed goes in as typed text, and the test reads it back later as game.settings.seed.
        window.OnEndEdit("12345");
        window.ClickCreateScenario();
        return WaitForEditor();
    }

    /// <summary>
    /// Polls for at most 600 frames, stopping once a game is in MAP_EDITOR mode with its floor data
    /// present and no window open; it then asserts the mode and the absence of a window.
    /// </summary>
    static Game WaitForEditor()
    {
        // Having no current window means the creation or loading screens and any dialogs are gone.
        // The floorData check keeps callers from reading tiles before the map exists.
        for (int i = 0; i < 600 && !(Game.instance != null && Game.instance.mode == Game.Mode.MAP_EDITOR && Game.instance.floorData != null && WindowManager.instance.GetCurrentWindow() == null); i++)
            Host.Frame();
        // On a timeout the message carries the last 30 log lines, so the reason a load stalled
        // shows up in the test output.
        Assert.True(Game.instance != null && Game.instance.mode == Game.Mode.MAP_EDITOR && WindowManager.instance.GetCurrentWindow() == null, string.Join("\n", TestProgram.log.TakeLast(30)));
        return Game.instance;
    }

    /// <summary>Points at the tile's ground through the input stand-in and clicks it (holding Shift when asked).</summary>
    internal static void ClickTile(FloorIntVector2 coord, bool isShift = false)
    {
        // The layer is fetched only for its height, so the pointer aims at the ground surface
        // rather than at height zero.
        var layer = Game.instance.floorData.GetLandLayer(coord);
        CameraManager.instance.CentreOnFloorPosition(coord);
        // The frame lets the camera move take effect before WorldToScreenPoint uses it.
        Host.Frame();
        // The +0.5 offsets aim at the tile's centre. Height times 0.1 gives world y, the same
        // factor that puts ground of height 140 at y 14 in the idle-brush check.
        Host.MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(coord.x + 0.5f, layer.avgLayerHeight * 0.1f, coord.y + 0.5f)));
        // Shift goes down before the frame in which the pointer settles and comes up only after
        // the click's frames, so the tool sees it held throughout the click.
        if (isShift) Host.PressKey(KeyCode.LeftShift);
        Host.Frame();
        Host.Click(0);
        // Two frames give the tool time to apply the click before the caller reads the floor data.
        Host.RunFrames(2);
        if (isShift) Host.ReleaseKey(KeyCode.LeftShift);
        Host.Frame();
    }

    /// <summary>Presses on the tile, moves the pointer up by dy pixels over a few frames and lets go.</summary>
    static void DragTile(FloorIntVector2 coord, float dy)
    {
        // The layer's height fixes the screen point where the press starts.
        var layer = Game.instance.floorData.GetLandLayer(coord);
        CameraManager.instance.CentreOnFloorPosition(coord);
        Host.Frame();
        var at = Camera.main.WorldToScreenPoint(new Vector3(coord.x + 0.5f, layer.avgLayerHeight * 0.1f, coord.y + 0.5f));
        Host.MoveMouse(at);
        Host.Frame();
        // The press is sent in its own frame, after the pointer has settled, so the tool starts
        // the drag on the right tile.
        Host.PressMouse(0);
        Host.Frame();
        // The drag moves in five even steps, one per frame. For example, dy 80 puts the pointer
        // 16, 32, 48, 64 and then 80 pixels above the start point; positive dy raises the block
        // and negative dy lowers it.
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
        // No layer lookup here, because the aim point is sea level rather than the ground under
        // the water.
        CameraManager.instance.CentreOnFloorPosition(coord);
        Host.Frame();
        // Sea level times 0.1 puts the point on the water surface above a sunken tile; aiming at
        // the ground would point below the water.
        Host.MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(coord.x + 0.5f, FloorData.seaLevel * 0.1f, coord.y + 0.5f)));
        Host.Frame();
        Host.Click(0);
        // Three frames, one more than a ground click gets, before the caller checks for
        // WaterContent.
        Host.RunFrames(3);
    }

    /// <summary>
    /// Copies the tile's upper heights into an array so Assert.Equal compares them element by
    /// element; the paint check shows four entries per tile.
    /// </summary>
    static int[] Heights(Game game, FloorIntVector2 coord) => game.floorData.GetLandLayer(coord).upperHeightData.ToArray();

    [Fact]
    public void MapEditorMakesSavesLoadsAndTestPlaysAMap()
    {
        // Deleting any earlier file means that the later wait for File.Exists proves this run
        // wrote it.
        var mapPath = Path.Combine(Application.persistentDataPath, "Scenarios", "editor test map" + ScenarioManager.EXTENSION);
        if (File.Exists(mapPath)) File.Delete(mapPath);
        var game = CreateFlatMap();
        Assert.Equal(240, game.floorData.width);
        Assert.Equal(12345, game.settings.seed);
        // Every corner of an untouched tile sits at 140, the baseline the sculpt, block and paint
        // checks compare against.
        Assert.True(game.floorData.GetLandLayer(new FloorIntVector2(10, 10)).upperHeightData.All(h => h == 140));
        // A new editor starts in select mode, which OpenMenu and the Escape checks rely on.
        Assert.IsType<InputGodSelectState>(InputManager.instance.currentInputState);
        var ui = MapEditorUI.instance;

        // Sculpt raises the brushed ground; block sculpt lifts the dragged tile; paint raises the tile by 1.
        ui.ClickSculpt();
        var sculptAt = new FloorIntVector2(50, 50);
        ClickTile(sculptAt);
        Assert.True(Heights(game, sculptAt).All(h => h > 140));
        // Escape with the brush held leaves the tool; back in it, the brush waits for a new press.
        Host.PressMouse(0);
        Host.Frame();
        Host.TapKey(KeyCode.Escape);
        Host.RunFrames(2);
        Host.ReleaseMouse(0);
        Host.Frame();
        ui.ClickSculpt();
        var idleAt = new FloorIntVector2(30, 30);
        CameraManager.instance.CentreOnFloorPosition(idleAt);
        // The pointer only hovers over a fresh tile at world y 14 (ground height 140) for five
        // frames; unchanged heights show that the held press from before did not carry over.
        Host.MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(idleAt.x + 0.5f, 14f, idleAt.y + 0.5f)));
        Host.RunFrames(5);
        Assert.True(Heights(game, idleAt).All(h => h == 140));
        ui.ClickBlockSculpt();
        var blockAt = new FloorIntVector2(60, 60);
        // An 80-pixel upward drag must lift every corner above 150, more than the plain sculpt
        // check asks for.
        DragTile(blockAt, 80);
        Assert.True(Heights(game, blockAt).All(h => h > 150));
        ui.ClickPaint();
        var paintAt = new FloorIntVector2(70, 70);
        ClickTile(paintAt);
        // Painting adds exactly 1 to each corner: 140 becomes 141 on all four.
        Assert.Equal(new[] { 141, 141, 141, 141 }, Heights(game, paintAt));

        // Terrain: the one picked in the tool's row.
        ui.ClickPaintTerrain();
        // The Rock toggle is switched on directly rather than clicked; the terrain tool then
        // paints that type.
        ui.terrainIconHolderTfm.GetComponentsInChildren<GameSubMenuGodPaintTerrainIcon>().First(icon => icon.TerrainId == TerrainId.Rock).mainTgl.isOn = true;
        var terrainAt = new FloorIntVector2(80, 80);
        ClickTile(terrainAt);
        Assert.Equal(TerrainId.Rock, game.floorData.GetLandLayer(terrainAt).terrainType1);

        // Water on a slope the sculpt brush left.
        ui.ClickPaintWater();
        // Searches the 11 by 11 block from 45 to 55 on each axis around the sculpted tile at (50,
        // 50) for the first tile the brush left sloped.
        var waterAt = Enumerable.Range(45, 11).SelectMany(x => Enumerable.Range(45, 11).Select(y => new FloorIntVector2(x, y))).First(c => !game.floorData.GetLandLayer(c).IsFlat());
        ClickTile(waterAt);
        // Exactly one non-sea water layer on the tile; the repeat check after the second click
        // shows that a second click adds no new layer.
        Assert.Single(game.floorData.GetFloorTile(waterAt).layers, layer => layer.type == FloorTileLayer.Type.WATER && !layer.isSea);
        // A second click on the watered tile leaves it alone.
        ClickTile(waterAt);
        Assert.Single(game.floorData.GetFloorTile(waterAt).layers, layer => layer.type == FloorTileLayer.Type.WATER && !layer.isSea);

        // Fish in sea water: a tile block-sculpted below the sea first.
        ui.ClickBlockSculpt();
        var fishAt = new FloorIntVector2(140, 140);
        // A 150-pixel downward drag must sink the tile fully below the water, so that the fish
        // tool has sea to fill.
        DragTile(fishAt, -150);
        Assert.True(game.floorData.GetLandLayer(fishAt).IsFullyBelowWater());
        ui.ClickPaintFish();
        ClickWater(fishAt);
        // Fish are stored as a WaterContent in the tile's top water layer, not as the land layer's
        // occupier.
        Assert.Contains(game.floorData.GetFloorTile(fishAt).GetTopWaterLayer().environmentOccupiers, e => e is WaterContent);

        ui.ClickPaintFlora();
        ui.floraIconHolderTfm.GetComponentsInChildren<GameSubMenuGodPaintFloraIcon>().First(icon => icon.floraType == FloraID.FIR_TREE).mainTgl.isOn = true;
        var floraAt = new FloorIntVector2(100, 100);
        ClickTile(floraAt);
        Assert.Equal(FloraID.FIR_TREE, Assert.IsAssignableFrom<Flora>(game.floorData.GetLandLayer(floraAt).occupier).typeId);
        ui.ClickPaintNaturalResources();
        ui.naturalResourcesIconHolderTfm.GetComponentsInChildren<GameSubMenuGodPaintNaturalResourcesIcon>().First(icon => icon.naturalResourceType == NaturalResourceID.IRON_ORE).mainTgl.isOn = true;
        // Two tiles from the tree, so the resource lands on its own tile.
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
        // One click of the clear brush on (130, 100) must empty its neighbour at (131, 100) as
        // well, so the brush reaches at least one tile beyond the clicked one.
        ui.ClickClearEntities();
        ClickTile(new FloorIntVector2(130, 100));
        Assert.Null(game.floorData.GetLandLayer(new FloorIntVector2(130, 100)).occupier);
        Assert.Null(game.floorData.GetLandLayer(new FloorIntVector2(131, 100)).occupier);

        // Two players, each start placed by a click.
        var scenarioData = game.editorCurrentScenarioGame.scenarioData;
        // Each Add Player puts the editor into placing that player's start marker, and the next
        // tile click sets it.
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
        // The type is chosen by matching the row's label against the localized name of
        // Construct_Building.
        select.rowHolderTfm.GetComponentsInChildren<SelectVictoryConditionTypeRowUI>().First(row => row.nameLbl.text == Lexicon.GetName(ScenarioVictoryID.Construct_Building)).Click();
        var create = SharedGroundTests.WaitForWindow<CreateVictoryConditionWindow>();
        create.rowHolderTfm.GetComponentInChildren<CreateVictoryConstructBuildingConditionRowUI>().ClickAdd();
        manage = SharedGroundTests.WaitForWindow<ManageVictoryConditionsWindow>();
        // After Add the window flow returns to the manage window with exactly one condition for
        // the current difficulty.
        var condition = Assert.IsType<ScenarioVictoryConstructBuildingsInfo>(Assert.Single(scenarioData.GetVictoryConditions(scenarioData.difficulty)));
        manage.victoryConditionRowHolderTfm.GetComponentInChildren<HostMultiplayerVictoryConditionGroupRowEntryRowUI>().ClickEdit();
        var edit = SharedGroundTests.WaitForWindow<EditVictoryConditionWindow>();
        var editRow = edit.rowHolderTfm.GetComponentInChildren<EditVictoryConstructBuildingConditionRowUI>();
        // One step up has to leave the amount at 2, and it counts only after Confirm.
        editRow.ClickChangeAmountUp();
        editRow.ClickConfirm();
        manage = SharedGroundTests.WaitForWindow<ManageVictoryConditionsWindow>();
        Assert.Equal(2, condition.amount);
        manage.victoryConditionRowHolderTfm.GetComponentInChildren<HostMultiplayerVictoryConditionGroupRowEntryRowUI>().ClickRemove();
        Assert.Empty(scenarioData.GetVictoryConditions(scenarioData.difficulty));
        // Closing the conditions window leads back to the ScenarioMenuWindow that the save step
        // waits for.
        manage.ClickClose();

        // Saved under a name (an empty one is refused) from the menu the conditions window goes back to.
        var menu = SharedGroundTests.WaitForWindow<ScenarioMenuWindow>();
        // The title is set here and shown later as the My maps row title, apart from the file
        // name.
        ui.OnEndEditTitle("Editor test map");
        menu.ClickSave();
        var save = SharedGroundTests.WaitForWindow<SaveScenarioWindow>();
        // A blank name must be refused: after 30 frames the save window is still the current one.
        save.nameIpt.text = " ";
        save.ClickSave();
        Host.RunFrames(30);
        Assert.Same(save, WindowManager.instance.GetCurrentWindow());
        save.nameIpt.text = "editor test map";
        save.ClickSave();
        // Saving completes over frames, so the test polls for up to 300 frames for the file to
        // appear.
        for (int i = 0; i < 300 && !File.Exists(mapPath); i++) Host.Frame();
        Assert.True(File.Exists(mapPath), string.Join("\n", TestProgram.log.TakeLast(20)));
        Assert.True(game.editorCurrentScenarioGame.isVerifiedPlayable, string.Join(",", game.editorCurrentScenarioGame.tempVerificationErrors));

        // Listed under My maps, and opened from there in the editor again: same heights and entities.
        for (int i = 0; i < 120 && WindowManager.instance.GetCurrentWindow() != null; i++) Host.Frame();
        // Waits first for every window to close, since OpenMenu sends Escape and expects select
        // mode with nothing open.
        OpenMenu().ClickMyMaps();
        var myMaps = SharedGroundTests.WaitForWindow<ScenarioManagerWindow>();
        // The 30 frames let the list fill before its rows are searched.
        Host.RunFrames(30);
        // The row is found by file name and must be unique; its label shows the title, "Editor
        // test map", instead.
        var row = myMaps.contents.GetComponentsInChildren<ScenarioManagerRowUI>().Single(r => r.scenarioGame.filename == "editor test map" + ScenarioManager.EXTENSION);
        Assert.Equal("Editor test map", row.titleLbl.text);
        row.Select(true);
        myMaps.scenarioPanel.ClickEdit();
        // Waits for Game.instance to change first; otherwise WaitForEditor could return the old
        // editor game, which still meets all its conditions.
        for (int i = 0; i < 60 && Game.instance == game; i++) Host.Frame();
        var loaded = WaitForEditor();
        Assert.NotSame(game, loaded);
        // Compares every tile touched above: heights, occupier types and water contents must
        // survive a save and load.
        AssertSameMap(game, loaded, sculptAt, blockAt, paintAt, floraAt, resourceAt, runestoneAt, shipAt, fishAt);
        Assert.Equal(2, loaded.editorCurrentScenarioGame.scenarioData.players.Count);
        Assert.Equal(new FloorIntVector2(200, 200), loaded.editorCurrentScenarioGame.scenarioData.players[1].GetStartMarker().occupierData.mainBaseLayer.coord);

        // Test-played in sandbox on that map, then back to the editor. Stored from testing a map for
        // one (no AI row, territory free): AI at Hard, territory off. On this map for two the AI
        // takes territory back and locks it, on opening and when the AI is switched off and on again.
        var sandboxSettings = ProjectRomeUser.me.testScenarioSandboxGameSettings;
        // The stored settings are set to values the window has to override, so the checks below
        // show it resetting them.
        sandboxSettings.aiSetting = GameSettingAI.HARD;
        sandboxSettings.territorySetting = GameSettingTerritory.OFF;
        OpenMenu().ClickTestScenario();
        var sandbox = SharedGroundTests.WaitForWindow<TestScenarioSandboxWindow>();
        // On opening, the window sets territory back to DEFAULT and shows it on with both toggles
        // locked.
        Assert.Equal(GameSettingTerritory.DEFAULT, sandboxSettings.territorySetting);
        Assert.True(sandbox.territoryOnTgl.isOn);
        Assert.False(sandbox.territoryOnTgl.interactable || sandbox.territoryOffTgl.interactable);
        // Switching AI off unlocks the territory toggles. Switching AI back on then restores
        // DEFAULT and locks them again, even after Off was chosen.
        sandbox.ClickAIOff(true);
        Assert.True(sandbox.territoryOffTgl.interactable);
        sandbox.ClickTerritoryOff(true);
        sandbox.ClickAIHard(true);
        Assert.Equal(GameSettingTerritory.DEFAULT, sandboxSettings.territorySetting);
        Assert.False(sandbox.territoryOnTgl.interactable || sandbox.territoryOffTgl.interactable);
        sandbox.ClickPlay();
        // Polls for up to 900 frames for a running USER-mode game with no window open.
        for (int i = 0; i < 900 && !(Game.instance != null && Game.instance.mode == Game.Mode.USER && Game.instance.isRunning && WindowManager.instance.GetCurrentWindow() == null); i++) Host.Frame();
        var test = Game.instance;
        Assert.True(test.mode == Game.Mode.USER && test.isRunning, string.Join("\n", TestProgram.log.TakeLast(20)));
        Assert.True(test.isSandbox && test.isScenarioTest);
        Assert.Equal(240, test.floorData.width);
        // The block tile's raised heights carry over from the editor into the played map.
        Assert.Equal(Heights(loaded, blockAt), Heights(test, blockAt));
        // Player 0's headquarters stands where its start marker was clicked.
        Assert.Equal(new FloorIntVector2(30, 30), test.playerManager.players[0].headquarters.occupierData.mainBaseLayer.coord);
        // Escape backs out of the editor's select mode to the game's, then opens the game menu.
        for (int i = 0; i < 3 && !(WindowManager.instance.GetCurrentWindow() is GameMenuWindow); i++)
        {
            // Escape is sent up to three times, with frames between, until the game menu is the
            // current window.
            Host.TapKey(KeyCode.Escape);
            Host.RunFrames(3);
        }
        SharedGroundTests.WaitForWindow<GameMenuWindow>().ClickBackToMapEditor();
        // As after Edit, waits for the test game to be replaced before waiting for the editor.
        for (int i = 0; i < 60 && Game.instance == test; i++) Host.Frame();
        var back = WaitForEditor();
        // The editor comes back on the "_last_tested" file rather than on the saved map, yet with
        // the same tiles.
        Assert.Equal("_last_tested" + ScenarioManager.EXTENSION, back.editorCurrentScenarioGame.filename);
        AssertSameMap(loaded, back, sculptAt, blockAt, paintAt, floraAt, resourceAt, runestoneAt, shipAt, fishAt);
    }

    [Fact]
    public void FirstEntryShowsTheIntroAndEachToolOpensItsPanel()
    {
        // Deleting the key makes this the first entry, so the intro window appears.
        TestProgram.Start(() => PlayerPrefs.DeleteKey("PP_SEEN_MAP_EDITOR_INTRO"));
        SharedGroundTests.WaitForWindow<MainMenuWindow>().ClickMapEditor();
        SharedGroundTests.WaitForWindow<MapEditorMenuWindow>().ClickNewScenario();
        var window = SharedGroundTests.WaitForWindow<NewScenarioWindow>();
        window.ClickToggleFlat(true);
        window.ClickCreateScenario();
        SharedGroundTests.WaitForWindow<MapEditorIntroWindow>().ClickOk();
        var game = WaitForEditor();
        // Dismissing the intro stores 1 under the key, so later entries skip it.
        Assert.Equal(1, PlayerPrefs.GetInt("PP_SEEN_MAP_EDITOR_INTRO", 0));

        var ui = MapEditorUI.instance;
        ui.ClickBlockSculpt();
        Assert.True(ui.blockSculptPanel.gameObject.activeSelf);
        ui.blockSculptPanel.ClickModeCorner(true);
        Assert.Equal(InputGodBlockSculptState.SculptMode.CORNER, Assert.IsType<InputGodBlockSculptState>(InputManager.instance.currentInputState).sculptMode);
        // Picking another tool hides the previous tool's panel.
        ui.ClickClearEntities();
        Assert.False(ui.blockSculptPanel.gameObject.activeSelf);
        Assert.True(ui.clearEntitiesPanel.gameObject.activeSelf);
        ui.ClickPaintFish();
        Assert.True(ui.fishPanel.gameObject.activeSelf);
        ui.ClickPaintDetail();
        Assert.True(ui.detailPanel.gameObject.activeSelf);
        Assert.IsType<InputGodPaintDetailState>(InputManager.instance.currentInputState);
        ui.ClickSculptModes();
        // Switching the corner icon's toggle on makes sculpt the active input state.
        ui.sculptIconHolderTfm.GetComponentsInChildren<GameSubMenuSculptIcon>().First(icon => icon.sculptMode == InputSculptState.SculptMode.CORNER).mainTgl.isOn = true;
        Assert.IsType<InputSculptState>(InputManager.instance.currentInputState);
        ui.ClickMapOverview();
        // The overview panel becomes active only after two frames.
        Host.RunFrames(2);
        Assert.True(ui.mapOverviewPanelUI.gameObject.activeSelf);
        ui.ClickSelect();
        Assert.False(ui.mapOverviewPanelUI.gameObject.activeSelf);

        // Control + click on a tree in select mode picks its type up in the flora tool.
        ui.ClickPaintFlora();
        // A palm tree is planted, then fir is chosen, so a pick-up of the palm is distinguishable
        // from the tool's own setting.
        ui.floraIconHolderTfm.GetComponentsInChildren<GameSubMenuGodPaintFloraIcon>().First(icon => icon.floraType == FloraID.PALM_TREE).mainTgl.isOn = true;
        var floraAt = new FloorIntVector2(40, 40);
        ClickTile(floraAt);
        ui.floraIconHolderTfm.GetComponentsInChildren<GameSubMenuGodPaintFloraIcon>().First(icon => icon.floraType == FloraID.FIR_TREE).mainTgl.isOn = true;
        ui.ClickSelect();
        Host.PressKey(KeyCode.LeftControl);
        // Control is held around the whole ClickTile, which presses no keys itself here.
        ClickTile(floraAt);
        Host.ReleaseKey(KeyCode.LeftControl);
        // Control-click in select mode moved the tool back to flora with the clicked tree's type,
        // palm.
        Assert.Equal(FloraID.PALM_TREE, Assert.IsType<InputGodPaintFloraState>(InputManager.instance.currentInputState).currentFloraID);

        // Shift + click removes it; Escape goes back to select mode, a second one opens the menu.
        ClickTile(floraAt, true);
        Assert.Null(game.floorData.GetLandLayer(floraAt).occupier);
        Assert.True(ui.floraIconHolderTfm.gameObject.activeSelf);
        Host.TapKey(KeyCode.Escape);
        Host.RunFrames(2);
        // Escape from the tool returns to select mode, hides its icons and opens no window;
        // OpenMenu then checks that a second Escape opens the menu.
        Assert.IsType<InputGodSelectState>(InputManager.instance.currentInputState);
        Assert.False(ui.floraIconHolderTfm.gameObject.activeSelf);
        Assert.Null(WindowManager.instance.GetCurrentWindow());
        OpenMenu();
    }

    [Fact]
    public void SavingAnUnplayableMapNamesWhatIsMissing()
    {
        var game = CreateFlatMap();
        var ui = MapEditorUI.instance;
        var scenarioData = game.editorCurrentScenarioGame.scenarioData;
        var mapPath = Path.Combine(Application.persistentDataPath, "Scenarios", "unplayable map" + ScenarioManager.EXTENSION);
        // Deleting first keeps an earlier file from mattering, since this map is saved again
        // below.
        if (File.Exists(mapPath)) File.Delete(mapPath);

        OpenMenu().ClickSave();
        var save = SharedGroundTests.WaitForWindow<SaveScenarioWindow>();
        save.nameIpt.text = "unplayable map";
        save.ClickSave();
        // The alert shows the localized text for the "MapSavedFailVer" key.
        Assert.Equal(LocalizationManager.GetTranslation("MapSavedFailVer"), SharedGroundTests.WaitForWindow<AlertWindow>().messageLbl.text);
        var errors = game.editorCurrentScenarioGame.tempVerificationErrors.Select(error => error.type).ToList();
        Assert.False(game.editorCurrentScenarioGame.isVerifiedPlayable);
        Assert.Contains(ScenarioGameVerificationError.Type.No_Playable_Players, errors);
        Assert.Contains(ScenarioGameVerificationError.Type.No_Title, errors);
        Assert.Contains(ScenarioGameVerificationError.Type.No_Victory_Conditions, errors);

        // A player without a start, one whose start faces the sea, and a Domination goal with no one to dominate.
        ui.OnEndEditTitle("Unplayable");
        // This player gets no start marker, and Domination is added while no other player exists.
        scenarioData.AddPlayer();
        scenarioData.AddVictoryCondition(scenarioData.difficulty, new ScenarioVictoryDominationInfo());
        // Saved directly through ScenarioManager, skipping the windows, which still refills
        // tempVerificationErrors.
        ResourceSingleton<ScenarioManager>.Instance.SaveScenarioGame(ScenarioGame.Type.User, game, "unplayable map", false);
        errors = game.editorCurrentScenarioGame.tempVerificationErrors.Select(error => error.type).ToList();
        // Assert.Equal compares the order as well: after No_Thumbnail is filtered out, exactly
        // these two errors must remain, in this order.
        Assert.Equal(new[] { ScenarioGameVerificationError.Type.Unset_Starting_Player_Position, ScenarioGameVerificationError.Type.Domination_No_Enemies },
            errors.Where(type => type != ScenarioGameVerificationError.Type.No_Thumbnail));
        Assert.False(game.editorCurrentScenarioGame.isVerifiedPlayable);

        // On a map 240 wide, x 239 is the last column; the marker faces east, outward.
        scenarioData.players[0].CreateStartMarker(game.floorData.GetLandLayer(new FloorIntVector2(239, 10)), FloorIntVector2.EAST);
        scenarioData.AddPlayer();
        scenarioData.players[1].CreateStartMarker(game.floorData.GetLandLayer(new FloorIntVector2(100, 100)), FloorIntVector2.NORTH);
        ResourceSingleton<ScenarioManager>.Instance.SaveScenarioGame(ScenarioGame.Type.User, game, "unplayable map", false);
        // Only one error may be a BLOCKER; errors of other levels can remain alongside it.
        var error = Assert.Single(game.editorCurrentScenarioGame.tempVerificationErrors, e => e.level == ScenarioGameVerificationError.Level.BLOCKER);
        Assert.Equal(ScenarioGameVerificationError.Type.Invalid_Starting_Player_Position, error.type);
        // The error names the exact player whose start position is invalid.
        Assert.Same(scenarioData.players[0], error.scenarioPlayer);
    }

    [Fact]
    public void ARandomNewMapIsMadeAtTheChosenSizeFromTheChosenSeed()
    {
        // Restarts the program on each call, so two maps are generated independently from the same
        // choices.
        Game Create()
        {
            TestProgram.Start(() => PlayerPrefs.SetInt("PP_SEEN_MAP_EDITOR_INTRO", 1));
            SharedGroundTests.WaitForWindow<MainMenuWindow>().ClickMapEditor();
            SharedGroundTests.WaitForWindow<MapEditorMenuWindow>().ClickNewScenario();
            var window = SharedGroundTests.WaitForWindow<NewScenarioWindow>();
            window.ClickToggleRandom(true);
            while (CoreManager.instance.scenarioCreationSettings.terrainSize > 120) window.ClickDecSize();
            // Seed 777 is typed into the window.
            window.OnEndEdit("777");
            // One step down in fish is checked below as FishAmountType.Few.
            window.ClickDecFish();
            window.ClickCreateScenario();
            return WaitForEditor();
        }
        var first = Create();
        Assert.Equal(120, first.floorData.width);
        Assert.Equal(777, first.settings.seed);
        Assert.Equal(MapGenerationSettings.FishAmountType.Few, first.mapGenerationSettings.fishAmountType);
        // Samples the first height entry along the diagonal from (0, 0) to (119, 119).
        var heights = Enumerable.Range(0, 120).Select(i => first.floorData.GetLandLayer(new FloorIntVector2(i, i)).upperHeightData[0]).ToList();
        // More than one distinct height proves the random map is not flat.
        Assert.True(heights.Distinct().Count() > 1);
        var second = Create();
        // A second generation from the same size and seed must give the same diagonal heights,
        // element by element.
        Assert.Equal(heights, Enumerable.Range(0, 120).Select(i => second.floorData.GetLandLayer(new FloorIntVector2(i, i)).upperHeightData[0]));
    }

    /// <summary>Escape: a tool goes back to select mode first, and in select mode it opens the menu.</summary>
    static ScenarioMenuWindow OpenMenu()
    {
        // From any tool, one Escape must return to select mode before the menu can open.
        if (!(InputManager.instance.currentInputState is InputGodSelectState))
        {
            Host.TapKey(KeyCode.Escape);
            Host.RunFrames(2);
            Assert.IsType<InputGodSelectState>(InputManager.instance.currentInputState);
        }
        // The menu is still open once the key is up.
        Host.TapKey(KeyCode.Escape);
        // Two frames after the key is released, the menu must still be open and is returned to the
        // caller.
        Host.RunFrames(2);
        return SharedGroundTests.WaitForWindow<ScenarioMenuWindow>();
    }

    static void AssertSameMap(Game expected, Game actual, params FloorIntVector2[] coords)
    {
        foreach (var coord in coords)
        {
            // Compares the tile's heights, its occupier's type (null on both sides when the tile
            // is empty) and the number of contents in its top water layer.
            Assert.Equal(Heights(expected, coord), Heights(actual, coord));
            Assert.Equal(expected.floorData.GetLandLayer(coord).occupier?.GetType(), actual.floorData.GetLandLayer(coord).occupier?.GetType());
            Assert.Equal(expected.floorData.GetFloorTile(coord).GetTopWaterLayer().environmentOccupiers.Count, actual.floorData.GetFloorTile(coord).GetTopWaterLayer().environmentOccupiers.Count);
        }
    }
}
