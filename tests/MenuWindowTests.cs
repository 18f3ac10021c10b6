using System.Linq;
using MiroRix.UI;
using StandIn;
using UnityEngine;
using Xunit;

[Collection("program")]
public class MenuWindowTests
{
    static T WaitForWindow<T>() where T : Window => SharedGroundTests.WaitForWindow<T>();

    /// <summary>A user folder of this test run's own, so saves and settings of other runs don't mix in.</summary>
    static readonly string userFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "menu-window-tests-" + System.Environment.ProcessId);

    /// <summary>Boots the program on this class's user folder; the folder stays set until the test ends.</summary>
    static void Start()
    {
        TestProgram.Start(() => System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", userFolder));
    }

    static void EndOnOwnFolder()
    {
        System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        Host.Shutdown();
        System.IO.Directory.Delete(userFolder, true);
    }

    /// <summary>Frames until a game runs with no window over it (the headquarters has landed, or a load has closed).</summary>
    static Game WaitUntilPlaying()
    {
        for (int i = 0; i < 1200 && !(Game.instance != null && Game.instance.isRunning && WindowManager.instance.GetCurrentWindow() == null && !CoreManager.instance.IsPaused() && InputManager.instance.currentInputState != null); i++)
            Host.Frame();
        Assert.True(Game.instance != null && Game.instance.isRunning && !CoreManager.instance.IsPaused(), string.Join("\n", TestProgram.log.TakeLast(20)));
        Assert.Null(WindowManager.instance.GetCurrentWindow());
        // The headquarters' landing holds input back until it ends.
        var intro = typeof(InputManager).GetField("isIntroSequence", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        for (int i = 0; i < 1200 && (bool)intro.GetValue(InputManager.instance); i++)
            Host.Frame();
        int tick = Game.instance.gameTick;
        Host.RunFrames(10);
        Assert.True(Game.instance.gameTick > tick);
        return Game.instance;
    }

    static GameMenuWindow OpenGameMenuWithEscape()
    {
        Host.TapKey(KeyCode.Escape);
        var menu = WaitForWindow<GameMenuWindow>();
        Host.RunFrames(5);
        Assert.Same(menu, WindowManager.instance.GetCurrentWindow());
        Assert.True(CoreManager.instance.IsPaused());
        return menu;
    }

    static SaveGameRowUI Row(Transform holder, string name)
    {
        return holder.GetComponentsInChildren<SaveGameRowUI>().First(row => row.saveGameFile.filename == name + SaveGameManager.EXTENSION);
    }

    static void SaveAs(string name)
    {
        OpenGameMenuWithEscape().ClickSaveGame();
        var window = WaitForWindow<SaveGameWindow>();
        window.nameIpt.text = name;
        window.ClickSave();
        WaitUntilPlaying();
    }

    /// <summary>
    /// A random map with a chosen size and seed from the main menu; Escape opens the game menu;
    /// two saves (an empty name refused, an existing name asks first); quit; continue, load and
    /// replay each end running; conceding opens the game-failed window; delete all empties the load window.
    /// </summary>
    [Fact]
    public void MenuWindowsStartSaveLoadReplayAndEndAGame()
    {
        Start();
        try
        {
            PlayAndSaveAndLoad();
        }
        finally
        {
            EndOnOwnFolder();
        }
    }

    static void PlayAndSaveAndLoad()
    {
        var saves = ResourceSingleton<SaveGameManager>.Instance;
        foreach (var file in saves.GetSaveGameFiles())
            saves.DeleteSaveGame(file);

        // The new-game window's random map, with the size and seed typed in.
        WaitForWindow<MainMenuWindow>();
        WindowManager.instance.OpenWindow<NewGameWindow>();
        WaitForWindow<NewGameWindow>().ClickRandom();
        var random = WaitForWindow<NewRandomGameWindow>();
        random.sizeIpt.text = "160";
        random.seedLbl.text = "4242";
        random.rndSeedBtn.onClick.Invoke();
        Game game = WaitUntilPlaying();
        Assert.Equal(4242, game.settings.seed);
        Assert.Equal(160, game.floorData.width);
        Assert.Equal(ScenarioID._RANDOM, game.scenarioData.scenarioId);

        // Save: an empty name is refused, two names are written, an existing name asks first.
        OpenGameMenuWithEscape().ClickSaveGame();
        var saveWindow = WaitForWindow<SaveGameWindow>();
        saveWindow.nameIpt.text = "";
        saveWindow.ClickSave();
        Host.RunFrames(5);
        Assert.Same(saveWindow, WindowManager.instance.GetCurrentWindow());
        saveWindow.nameIpt.text = "j22 one";
        saveWindow.ClickSave();
        WaitUntilPlaying();
        // A command the replay plays again.
        FloorIntVector2 flagCoord = CommandTests.FreeLayerNearHome(game).coord;
        game.RecordUserCommand(new CreateFlagUserCommand(game.floorData.GetLandLayer(flagCoord)), Player.me);
        Host.RunFrames(30);
        SaveAs("j22 two");
        Host.RunFrames(30);
        OpenGameMenuWithEscape().ClickSaveGame();
        saveWindow = WaitForWindow<SaveGameWindow>();
        Assert.NotNull(Row(saveWindow.contents, "j22 one"));
        Assert.NotNull(Row(saveWindow.contents, "j22 two"));
        saveWindow.nameIpt.text = "j22 one";
        saveWindow.ClickSave();
        WaitForWindow<AlertWindow>().yesBtn.onClick.Invoke();
        int savedTick = Game.instance.gameTick;
        WaitUntilPlaying();
        Assert.Equal("j22 one" + SaveGameManager.EXTENSION, saves.GetMostRecentSaveGameFile().filename);

        // Quit, then continue: the newest save loads and runs.
        OpenGameMenuWithEscape().ClickQuit();
        if (WindowManager.instance.GetCurrentWindow() is AlertWindow unsaved)
            unsaved.yesBtn.onClick.Invoke();
        WaitForWindow<MainMenuWindow>().ClickContinueGame();
        game = WaitUntilPlaying();
        Assert.Equal("j22 one" + SaveGameManager.EXTENSION, game.lastLoadFileName);
        Assert.InRange(game.gameTick, savedTick, savedTick + 20);

        // The other save from the load window.
        OpenGameMenuWithEscape().ClickLoadGame();
        if (WindowManager.instance.GetCurrentWindow() is AlertWindow unsavedLoad)
            unsavedLoad.yesBtn.onClick.Invoke();
        Row(WaitForWindow<LoadGameWindow>().contents, "j22 two").ClickLoad();
        game = WaitUntilPlaying();
        Assert.Equal("j22 two" + SaveGameManager.EXTENSION, game.lastLoadFileName);

        // A replay of a save plays its recorded commands, then goes on live.
        OpenGameMenuWithEscape().ClickReplayGame();
        Row(WaitForWindow<ReplayGameWindow>().rowHolderTfm, "j22 two").ClickReplay();
        game = WaitUntilPlaying();
        for (int i = 0; i < 4000 && game.playbackMode != Game.PlaybackMode.LIVE; i++)
            Host.Frame();
        Assert.Equal(Game.PlaybackMode.LIVE, game.playbackMode);
        Assert.Contains(Player.me.flags, flag => flag.layer.coord == flagCoord);
        Assert.True(CoreManager.instance.GetGameSpeed() > 0);

        // The game menu opened and closed again, a later autosave leaves the game running.
        OpenGameMenuWithEscape().ClickClose();
        game = WaitUntilPlaying();
        ProjectRomeUser.me.autoSaveInterval = 1;
        for (int i = 0; i < 4000 && !(WindowManager.instance.GetCurrentWindow() is SavingGameWindow); i++)
            Host.Frame();
        Assert.IsType<SavingGameWindow>(WindowManager.instance.GetCurrentWindow());
        game = WaitUntilPlaying();

        // Conceding ends the game for this player: the game-failed window.
        game.RecordUserCommand(new ConcedeGameUserCommand(), Player.me);
        var failed = WaitForWindow<GameFailedWindow>();
        Assert.Equal(Player.GameplayState.Defeated, Player.me.gameplayState);
        failed.ClickMainMenu();
        WaitForWindow<MainMenuWindow>().ClickLoadGame();

        // Delete all (a dev tool) in the load window: no row is left and the empty notice shows.
        ResourceSingleton<DevTools>.Instance.isOn = true;
        try
        {
            var load = WaitForWindow<LoadGameWindow>();
            Assert.NotEmpty(load.contents.GetComponentsInChildren<SaveGameRowUI>());
            Assert.True(load.deleteAllBtn.gameObject.activeSelf);
            load.ClickDeleteAll();
            Assert.Empty(saves.GetSaveGameFiles());
            Assert.Empty(load.contents.GetComponentsInChildren<SaveGameRowUI>());
            Assert.True(load.emptyGrp.activeSelf);
        }
        finally
        {
            ResourceSingleton<DevTools>.Instance.isOn = false;
        }
    }

    /// <summary>
    /// Options: a language, sound and music volumes, a resolution and full-screen mode with the cursor confined,
    /// and a key binding (a key another action has is refused) are kept after the program restarts.
    /// </summary>
    [Fact]
    public void OptionsChosenInTheMenusAreKeptAfterARestart()
    {
        Start();
        try
        {
            ChooseOptionsAndRestart();
        }
        finally
        {
            HotKeys.hotkeyDict[HotKeyID.SelectionTrack] = HotKeys.defaultHotkeys[HotKeyID.SelectionTrack];
            HotKeys.OnHotkeysChanged();
            I2.Loc.LocalizationManager.CurrentLanguage = "English";
            EndOnOwnFolder();
        }
    }

    static void ChooseOptionsAndRestart()
    {
        WaitForWindow<MainMenuWindow>().ClickOptions();
        WaitForWindow<OptionsWindow>().ClickChooseLanguage();
        WaitForWindow<ChooseLanguageWindow>().rowsTfm.GetComponentsInChildren<ChooseLanguageRowUI>().First(row => row.language == "German").Click();
        var options = WaitForWindow<OptionsWindow>();
        Assert.Equal("German", I2.Loc.LocalizationManager.CurrentLanguage);

        // Sound and music volumes, from the audio settings' sliders.
        options.ClickAudioSettings();
        var audio = WaitForWindow<AudioSettingsWindow>();
        audio.soundVolumeSld.value = 0.3f;
        audio.musicVolumeSld.value = 0.6f;
        audio.ClickBack();
        options = WaitForWindow<OptionsWindow>();

        // Full screen mode and cursor confinement, kept once the verify window's keep is pressed.
        var mode = Screen.fullScreenMode == FullScreenMode.Windowed ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
        bool isConfined = Cursor.lockState != CursorLockMode.Confined;
        options.ClickVisualSettings();
        WaitForWindow<VisualSettingsWindow>().ClickResolution();
        var resolution = WaitForWindow<ChooseResolutionWindow>().resolutionRowHolder.GetComponentsInChildren<ResolutionRowUI>().Skip(1).First(row => row.resolution.width != Screen.width);
        resolution.Click();
        WaitForWindow<VisualSettingsWindow>().ClickFullScreen();
        WaitForWindow<ChooseFullScreenModeWindow>().resolutionRowHolder.GetComponentsInChildren<FullScreenModeRowUI>().First(row => row.fullScreenMode == mode).Click();
        var visual = WaitForWindow<VisualSettingsWindow>();
        visual.ClickCursorConstrained();
        visual.ClickApply();
        WaitForWindow<ResolutionVerifyWindow>().ClickKeep();
        options = WaitForWindow<OptionsWindow>();

        // Key bindings: a key another action has is flagged and can't be confirmed; a free one can.
        options.ClickKeyBindingsSettings();
        var bindings = WaitForWindow<KeyBindingsWindow>();
        var confirmBtn = (UnityEngine.UI.Button)typeof(KeyBindingsWindow).GetField("confirmBtn", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(bindings);
        Assert.False(confirmBtn.interactable);
        var row = bindings.rowHolderTfm.GetComponentsInChildren<KeyBindingsWindowBindingRowUI>().First(r => r.hotKeyId == HotKeyID.SelectionTrack);
        row.ClickEdit();
        Host.TapKey(HotKeys.hotkeyDict[HotKeyID.SelectionUpgrade]);
        Host.RunFrames(3);
        Assert.True(row.duplicateBackgroundGrp.activeSelf);
        Assert.False(confirmBtn.interactable);
        row.ClickEdit();
        Host.TapKey(KeyCode.K);
        Host.RunFrames(3);
        Assert.False(row.duplicateBackgroundGrp.activeSelf);
        Assert.True(confirmBtn.interactable);
        bindings.ClickConfirm();
        WaitForWindow<OptionsWindow>();

        Host.Shutdown();
        Start();
        WaitForWindow<MainMenuWindow>();
        Assert.Equal("German", PlayerPrefs.GetString("I2 Language"));
        Assert.Equal(mode, Screen.fullScreenMode);
        Assert.Equal(resolution.resolution.width, Screen.width);
        Assert.Equal(isConfined, Cursor.lockState == CursorLockMode.Confined);
        Assert.Equal(0.3f, DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel);
        Assert.Equal(0.6f, DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume);
        var stored = (ProjectRomeUser)typeof(ProjectRomeUser).GetMethod("Load", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
        Assert.Equal(KeyCode.K, stored.customHotKeys[HotKeyID.SelectionTrack]);
    }

    /// <summary>Help opened from the game menu shows its first topic; every topic shows its own.</summary>
    [Fact]
    public void HelpShowsItsTopics()
    {
        CommandTests.StartGame();
        Host.RunFrames(5);
        WindowManager.instance.OpenWindow<GameMenuWindow>(new GameMenuWindowParams { isFromGame = true });
        WaitForWindow<GameMenuWindow>().ClickHelp();
        var help = WaitForWindow<HelpWindow>();
        Assert.Equal("Help_0_Title", help.titleLbl.text);
        Assert.Equal(3, help.contentHolderTfm.GetComponentsInChildren<HelpWindowContentsTextRowUI>().Length);
        var roads = help.categoryHolderTfm.GetComponentsInChildren<HelpWindowCategoryRowUI>()[1];
        roads.mainTgl.isOn = true;
        Assert.Equal("Help_1_Title", help.titleLbl.text);
        Assert.Equal(9, help.contentHolderTfm.GetComponentsInChildren<HelpWindowContentsTextRowUI>().Length);
        Assert.Single(help.contentHolderTfm.GetComponentsInChildren<HelpWindowContentsImageRowUI>());
        help.ClickClose();
        WaitForWindow<GameMenuWindow>();
    }

    /// <summary>Escape first cancels the tool in hand; only with nothing left to cancel does it open the game menu. Dev tools' Ctrl+F locates an entity.</summary>
    [Fact]
    public void EscapeCancelsTheToolBeforeOpeningTheGameMenu()
    {
        CommandTests.StartGame();
        WaitUntilPlaying();
        InputManager.instance.SwitchInputMode(InputManager.InputMode.ROAD);
        Host.TapKey(KeyCode.Escape);
        Host.RunFrames(5);
        Assert.Equal(InputManager.InputMode.SELECT, InputManager.instance.currentInputState.inputMode);
        Assert.Null(WindowManager.instance.GetCurrentWindow());
        Assert.False(CoreManager.instance.IsPaused());

        // Escape in the open menu closes it again, and play resumes.
        OpenGameMenuWithEscape();
        Host.TapKey(KeyCode.Escape);
        WaitUntilPlaying();

        // With dev tools on, Ctrl+F asks for an entity uid: a wrong one is refused, a found one is selected.
        ResourceSingleton<DevTools>.Instance.isOn = true;
        try
        {
            Host.PressKey(KeyCode.LeftControl);
            Host.Frame();
            Host.TapKey(KeyCode.F);
            Host.RunFrames(2);
            Host.ReleaseKey(KeyCode.LeftControl);
            var locate = WaitForWindow<LocateEntityWindow>();
            locate.nameIpt.text = "abc";
            locate.ClickOK();
            Assert.Equal("Invalid input", locate.errorLbl.text);
            var hq = Player.me.headquarters;
            locate.nameIpt.text = " " + hq.uid + " ";
            locate.ClickOK();
            WaitUntilPlaying();
            Assert.Same(hq, GameUI.instance.entityInfoPanel2UI.entity);
        }
        finally
        {
            ResourceSingleton<DevTools>.Instance.isOn = false;
        }
    }

    /// <summary>Retry after a defeat in a random game plays the same map again from its start.</summary>
    [Fact]
    public void RetryAfterDefeatPlaysTheSameRandomMapAgain()
    {
        var game = CommandTests.StartGame(new MapGenerationSettings { seed = 777, isTerritoryDisabled = true });
        WaitUntilPlaying();
        var hqCoord = Player.me.headquarters.flag.layer.coord;
        Host.RunFrames(60);
        game.RecordUserCommand(new ConcedeGameUserCommand(), Player.me);
        WaitForWindow<GameFailedWindow>().ClickRetry();
        for (int i = 0; i < 600 && (Game.instance == game || Game.instance == null || !Game.instance.isRunning || WindowManager.instance.GetCurrentWindow() != null); i++)
            Host.Frame();
        var retried = Game.instance;
        Assert.NotSame(game, retried);
        Assert.True(retried.isRunning, string.Join("\n", TestProgram.log.TakeLast(20)));
        Assert.Equal(ScenarioID._RANDOM, retried.scenarioData.scenarioId);
        Assert.Equal(777, retried.settings.seed);
        Assert.Equal(hqCoord, Player.me.headquarters.flag.layer.coord);
        Assert.Equal(Player.GameplayState.Active, Player.me.gameplayState);
    }

    /// <summary>The campaign has no scenario maps shipped: play says so and the window stays; its rankings still list the service's scores, and stop loading when the service can't be reached.</summary>
    [Fact]
    public void CampaignWithoutScenarioMapsSaysThereIsNone()
    {
        TestProgram.Start();
        WaitForWindow<MainMenuWindow>().ClickNewGame();
        var campaign = WaitForWindow<PlayScenario3Window>();
        campaign.ClickPlayScenario();
        var alert = WaitForWindow<AlertWindow>();
        Assert.StartsWith("Scenario not found", alert.messageLbl.text);
        alert.okBtn.onClick.Invoke();
        Host.RunFrames(30);
        Assert.Same(campaign, WindowManager.instance.GetCurrentWindow());
        Assert.Equal(CoreManager.Mode.MAIN_MENU, CoreManager.instance.mode);

        // With the service unreachable the rankings ask once, then stop loading.
        OnlineServicesTests.AssertRankingsAskOnceWhileServiceIsDown(campaign.ClickRankings, campaign.rankingsLoadingGrp);
        campaign.ClickBackToScenario();

        // The mission's rankings come from the service, a row per score, and the player's own line.
        bool submitted = false;
        ResourceSingleton<HighScoreManager>.Instance.SubmitHighScore(ScenarioID.SCENARIO_A, 5000, "", "", null, response => submitted = true).Send();
        for (int i = 0; i < 600 && !submitted; i++)
            Host.Frame();
        campaign.ClickRankings();
        for (int i = 0; i < 600 && campaign.rankingsLoadingGrp.activeSelf; i++)
            Host.Frame();
        Assert.True(campaign.rankingsGrp.activeSelf);
        Assert.Contains(campaign.rankingsHolderTfm.GetComponentsInChildren<PlayScenario3WindowRankingEntryUI>(), row => row.score == 5000 && row.nameLbl.text == ProjectRomeUser.me.name);
        Assert.Equal(ProjectRomeUser.me.name, campaign.rankingsMyRankingNameLbl.text);
        campaign.ClickBackToScenario();
        Assert.False(campaign.rankingsGrp.activeSelf);
    }
}
