using System.Collections.Generic;
using MiroRix.Network;
using MiroRix.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's boot class: the first scene's object. It creates the managers the program runs on
/// and starts the platform's store check; the program starts in MAIN_MENU mode.
/// </summary>
public class CoreManager : MonoBehaviour
{
    public enum Mode
    {
        MAIN_MENU,
        GAMEPLAY,
        SCENARIO_EDITOR
    }

    /// <summary>Game ticks in one second of game time at normal speed.</summary>
    public const int ticksPerSecond = 60;

    /// <summary>A time-limited map that every player plays, as the frontier server lists it.</summary>
    public class ServerFrontier
    {
        public enum Status
        {
            ACTIVE,
            ENDED
        }

        public string id;
        public Status status;
        public MapGenerationSettings settings;
        public string[] modIds;
        public int tickLimit;
        public int minBundle;
        public PlayerOverrideInfo playerSettings;
        public TechsOverrideInfo techSettings;
        public BuildingOverrideInfo buildingSettings;
        public bool isTerritoryDisabled;
        public float monumentBoostMultiplier = 1f;
    }

    const string discordUrl = "https://discord.gg/example";
    const string wikiUrl = "https://studio.example/wiki/index.php";

    public static CoreManager instance;

    /// <summary>The frontiers fetched from the server, active ones first.</summary>
    public List<ServerFrontier> serverFrontiers = new List<ServerFrontier>();
    public static event System.Action onServerFrontiersChanged;

    public Mode mode = Mode.MAIN_MENU;

    /// <summary>Numbers written into logs and saved text use one culture on every machine.</summary>
    public System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.InvariantCulture;

    /// <summary>The bundle version of the data being read; a save's own version while it loads.</summary>
    public int currentDeserialiseBundleVersion = Game.LATEST_BUNDLE_VERSION;

    /// <summary>Game speeds by index: index 0 pauses, index 1 is normal speed.</summary>
    static readonly int[] gameSpeeds = { 0, 1, 2, 3, 5 };

    // The start waiting for the unloading window to finish tearing down the current game.
    SaveGameFile queuedSaveGameFile;
    bool queuedIsForceSandbox;
    ScenarioFile queuedScenarioFile;
    LoadingGameWindowParams queuedGameParams;

    /// <summary>The map generation spec new random maps are made from, and the one they reset to.</summary>
    public MapGenerationSpec activeMapGenerationSpec = new MapGenerationSpec();
    public MapGenerationSpec defaultMapGenerationSpec = new MapGenerationSpec();

    /// <summary>Set by a caller just before a start, to turn on what that start should have.</summary>
    public bool injectIsChallengeEnabled;
    public bool injectIsBypassingModVerification;

    /// <summary>Choices made in the scenario start window, read when that game starts.</summary>
    public int tempMinFixedPathLength;
    public int tempMaxFixedPathLength;
    public int tempFogOfWar;
    public DesignMode tempDesignMode;

    int gameSpeedIndex = 1;
    int unpausedGameSpeedIndex = 1;
    public ScenarioCreationSettings scenarioCreationSettings = new ScenarioCreationSettings();

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        // The GameRender scene holds the game's render root and its UI.
        SceneManager.sceneLoaded += (scene, loadMode) =>
        {
            if (scene.name == "GameRender")
            {
                Instantiate(Resources.Load<GameRender>("GameRender"));
                Instantiate(Resources.Load<GameUI>("GameUI"));
            }
        };
    }

    public int GetGameSpeed()
    {
        return gameSpeeds[gameSpeedIndex];
    }

    public int GetGameSpeedIndex()
    {
        return gameSpeedIndex;
    }

    public int GetMaxGameSpeedIndex()
    {
        return gameSpeeds.Length - 1;
    }

    /// <summary>Sound pitch that keeps pace with the game: the speed, held between 1 and 3.</summary>
    public float GetAudioGameSpeed()
    {
        return Mathf.Clamp(GetGameSpeed(), 1, 3);
    }

    public int GetGameSpeedFromIndex(int speedIndex)
    {
        return gameSpeeds[Mathf.Clamp(speedIndex, 0, GetMaxGameSpeedIndex())];
    }

    public float GetDisplayGameSpeed()
    {
        return GetGameSpeed();
    }

    public bool IsMaxGameSpeed()
    {
        return gameSpeedIndex == GetMaxGameSpeedIndex();
    }

    /// <summary>Frames per second over the last frame.</summary>
    public int GetFPS()
    {
        return Time.unscaledDeltaTime > 0 ? Mathf.RoundToInt(1f / Time.unscaledDeltaTime) : 0;
    }

    public bool IsPaused()
    {
        return gameSpeedIndex == 0;
    }

    /// <summary>
    /// In a networked game the speed changes only through the network manager, which forces it.
    /// </summary>
    public void SetGameSpeed(int speedIndex, bool isForce = false)
    {
        if (!isForce && Game.instance != null && Game.instance.networkMode == Game.NetworkMode.NETWORKED)
        {
            return;
        }

        speedIndex = Mathf.Clamp(speedIndex, 0, GetMaxGameSpeedIndex());
        if (speedIndex == gameSpeedIndex)
        {
            return;
        }

        var wasPaused = IsPaused();
        gameSpeedIndex = speedIndex;
        if (!IsPaused())
        {
            unpausedGameSpeedIndex = speedIndex;
        }

        GameEventAggregator.Emit("gameSpeedChanged");
        if (wasPaused && !IsPaused())
        {
            GameEventAggregator.Emit("gameResumed");
        }
    }

    public void ChangeGameSpeed(int change, bool isForce = false)
    {
        SetGameSpeed(gameSpeedIndex + change, isForce);
    }

    public void PauseGame()
    {
        SetGameSpeed(0);
    }

    public void TogglePauseGame()
    {
        SetGameSpeed(IsPaused() ? unpausedGameSpeedIndex : 0);
    }

    public bool IsInGame()
    {
        return mode == Mode.GAMEPLAY;
    }

    public bool IsInScenarioEditor()
    {
        return mode == Mode.SCENARIO_EDITOR;
    }

    /// <summary>Makes the game object the loading window plays into; Game.instance is set in its Awake.</summary>
    public Game CreateGame(Game.Mode gameMode = Game.Mode.USER, string name = null)
    {
        var game = new GameObject(name ?? "Game").AddComponent<Game>();
        game.mode = gameMode;
        return game;
    }

    /// <summary>
    /// Makes the game to play into (USER or MAP_EDITOR, with the matching CoreManager mode) and
    /// opens the loading window that starts it; a new map hands the window the game to create.
    /// </summary>
    Game OpenLoadingGameWindow(LoadingGameWindowParams loadParams, Game.Mode gameMode = Game.Mode.USER, bool isNewMap = false)
    {
        mode = gameMode == Game.Mode.MAP_EDITOR ? Mode.SCENARIO_EDITOR : Mode.GAMEPLAY;
        // A game still running stops and ends, as QuitGame ends it, before the next is made.
        if (Game.instance != null)
        {
            Game.instance.isRunning = false;
            Destroy(Game.instance.gameObject);
        }
        var game = CreateGame(gameMode);
        game.isChallengeEnabled = injectIsChallengeEnabled;
        injectIsChallengeEnabled = false;
        if (isNewMap)
        {
            loadParams.createGame = game;
        }
        WindowManager.instance.OpenWindow<LoadingGameWindow>(loadParams);
        return game;
    }

    public void PlayRandomGame(MapGenerationSettings mapGenerationSettings, string frontierId, bool isFogOfWar, List<string> activeModIds, bool isDLC1Enabled = false)
    {
        OpenLoadingGameWindow(new LoadingGameWindowParams()
        {
            mapGenerationSettings = mapGenerationSettings,
            frontierId = frontierId,
            isFogOfWar = isFogOfWar,
            activeModIds = activeModIds ?? ProjectRomeUser.me.GetLastSelectedModIds(),
            isDLC1Enabled = isDLC1Enabled
        }, isNewMap: true);
    }

    public void PlayScenario(ScenarioGame scenarioGame, ScenarioDifficulty difficulty, bool isScenarioTest = false, string rootDirectory = "", ulong publishedFileId = 0)
    {
        OpenLoadingGameWindow(new LoadingGameWindowParams()
        {
            scenarioGameType = scenarioGame.type,
            scenarioGameFilename = scenarioGame.filename,
            scenarioGameRootDirectory = rootDirectory,
            publishedFileId = publishedFileId,
            difficulty = difficulty,
            isScenarioTest = isScenarioTest
        });
    }

    /// <summary>Plays the map being edited as a sandbox game; the editor comes back after it.</summary>
    public void PlayTestSandbox(string scenarioFilename, ScenarioGame.Type scenarioGameType, ScenarioDifficulty difficulty, SandboxGameSettings sandboxGameSettings)
    {
        queuedGameParams = new LoadingGameWindowParams()
        {
            scenarioGameFilename = scenarioFilename,
            scenarioGameType = scenarioGameType,
            difficulty = difficulty,
            sandboxGameSettings = sandboxGameSettings,
            isScenarioTest = true
        };
        QuitGame(UnloadingGameWindow.Mode.PlayScenario);
    }

    public void PlayQueuedGame()
    {
        OpenLoadingGameWindow(queuedGameParams, isNewMap: queuedGameParams.mapGenerationSettings != null);
    }

    /// <summary>Ends a test play of a map and opens that map in the editor again.</summary>
    public void ReturnFromTestScenario()
    {
        queuedScenarioFile = new ScenarioFile() { type = ScenarioGame.Type.User, filename = queuedGameParams.scenarioGameFilename };
        QuitGame(UnloadingGameWindow.Mode.LoadScenario);
    }

    /// <summary>Opens a map in the map editor.</summary>
    public void LoadScenario(ScenarioFile scenarioFile)
    {
        OpenLoadingGameWindow(new LoadingGameWindowParams()
        {
            scenarioGameType = scenarioFile.type,
            scenarioGameFilename = scenarioFile.filename,
            scenarioGameRootDirectory = scenarioFile.rootDirectory,
            publishedFileId = scenarioFile.publishedFileId
        }, Game.Mode.MAP_EDITOR);
    }

    public void LoadQueuedScenario()
    {
        LoadScenario(queuedScenarioFile);
    }

    /// <summary>Opens the map editor on a new random map made with the given settings.</summary>
    public void CreateNewScenario(GameSettings gameSettings)
    {
        OpenLoadingGameWindow(new LoadingGameWindowParams(), Game.Mode.MAP_EDITOR, true).gameSettings = gameSettings;
    }

    public void LoadGame(SaveGameFile saveGameFile, bool isForceSandbox = false)
    {
        OpenLoadingGameWindow(new LoadingGameWindowParams()
        {
            saveGame = ResourceSingleton<SaveGameManager>.Instance.GetSaveGame(saveGameFile),
            isForceSandbox = isForceSandbox
        });
    }

    /// <summary>Plays the saved game again from its start, through the commands it recorded.</summary>
    public void ReplayGame(SaveGameFile saveGameFile)
    {
        OpenLoadingGameWindow(new LoadingGameWindowParams()
        {
            replayGame = ResourceSingleton<SaveGameManager>.Instance.GetSaveGame(saveGameFile)
        });
    }

    /// <summary>Loads a save and plays on through the given commands, as a bug report recorded them.</summary>
    public void LoadAndReplayGame(SaveGameFile saveGameFile, List<UserCommand> userCommands)
    {
        OpenLoadingGameWindow(new LoadingGameWindowParams()
        {
            loadAndReplayGame = ResourceSingleton<SaveGameManager>.Instance.GetSaveGame(saveGameFile),
            loadReplayUserCommands = userCommands
        });
    }

    /// <summary>The multiplayer settings the host put on the room, read back on this side.</summary>
    MultiplayerGameSettings GetRoomMultiplayerGameSettings()
    {
        var settings = new MultiplayerGameSettings();
        settings.Deserialise(System.Convert.FromBase64String(GameNetworkManager.instance.GetRoomProperties()["Settings"]), 0);
        return settings;
    }

    /// <summary>A client joins the host's new game: it plays the room's settings as a networked game.</summary>
    public void PlayMultiplayerScenarioClient()
    {
        OpenLoadingGameWindow(new LoadingGameWindowParams() { multiplayerGameSettings = GetRoomMultiplayerGameSettings() }).networkMode = Game.NetworkMode.NETWORKED;
    }

    /// <summary>Joins a saved networked game: both sides load the save the host uploaded, with the room's settings.</summary>
    public void LoadMultiplayerSaveGameClient()
    {
        OpenLoadingGameWindow(new LoadingGameWindowParams()
        {
            multiplayerGameSettings = GetRoomMultiplayerGameSettings(),
            saveGame = ResourceSingleton<MultiplayerManager>.Instance.activeSaveGame
        }).networkMode = Game.NetworkMode.NETWORKED;
    }

    public void LoadMultiplayerSaveGameHost()
    {
        LoadMultiplayerSaveGameClient();
    }

    /// <summary>Stops the running game so a resync window can load the shared save in its place.</summary>
    public void StopGameForMultiplayerResync()
    {
        SetGameSpeed(0, true);
        if (Game.instance != null)
        {
            Destroy(Game.instance.gameObject);
        }
    }

    /// <summary>The resync download is done: quit to the unloading window, which loads it again.</summary>
    public void QuitGameMultiplayerClientResync()
    {
        QuitGame(UnloadingGameWindow.Mode.MultiplayerResync_Client);
    }

    /// <summary>Ends the current game and, once it is unloaded, goes where unloadMode says.</summary>
    public void QuitGame(UnloadingGameWindow.Mode unloadMode)
    {
        if (Game.instance != null)
        {
            Destroy(Game.instance.gameObject);
        }

        mode = Mode.MAIN_MENU;
        WindowManager.instance.OpenWindow<UnloadingGameWindow>(new UnloadingGameWindowParams() { mode = unloadMode });
    }

    public void QuitGame(SaveGameFile saveGameFile, bool isForceSandbox = false)
    {
        queuedSaveGameFile = saveGameFile;
        queuedIsForceSandbox = isForceSandbox;
        QuitGame(UnloadingGameWindow.Mode.LoadGame);
    }

    /// <summary>Ends the game and opens the given map in the editor once it is unloaded.</summary>
    public void QuitGame(ScenarioFile scenarioFile)
    {
        queuedScenarioFile = scenarioFile;
        QuitGame(UnloadingGameWindow.Mode.LoadScenario);
    }

    /// <summary>Ends the game and plays the built-in scenario again at the given difficulty.</summary>
    public void QuitGame(ScenarioID scenarioId, ScenarioDifficulty difficulty)
    {
        // A random map is played again from its own settings.
        if (scenarioId == ScenarioID._RANDOM)
        {
            queuedGameParams = new LoadingGameWindowParams() { mapGenerationSettings = Game.instance.mapGenerationSettings, isFogOfWar = Game.instance.settings.isFogOfWar, activeModIds = new List<string>(Game.instance.activeModIds), isDLC1Enabled = Game.instance.mapGenerationSettings.isDLC1Enabled };
            QuitGame(UnloadingGameWindow.Mode.PlayScenario);
            return;
        }
        var scenarioGame = ResourceSingleton<ScenarioManager>.Instance.GetCoreScenario(scenarioId);
        queuedGameParams = new LoadingGameWindowParams()
        {
            scenarioGameType = scenarioGame.type,
            scenarioGameFilename = scenarioGame.filename,
            difficulty = difficulty
        };
        QuitGame(UnloadingGameWindow.Mode.PlayScenario);
    }

    /// <summary>Ends the game and starts a new sandbox game with the same settings.</summary>
    public void QuitGame(SandboxGameSettings sandboxGameSettings)
    {
        queuedGameParams = new LoadingGameWindowParams() { sandboxGameSettings = sandboxGameSettings };
        QuitGame(UnloadingGameWindow.Mode.PlayScenario);
    }

    public void QuitGameAndReplay(SaveGameFile saveGameFile)
    {
        queuedSaveGameFile = saveGameFile;
        QuitGame(UnloadingGameWindow.Mode.ReplayGame);
    }

    public void PlayQueuedLoadGame()
    {
        LoadGame(queuedSaveGameFile, queuedIsForceSandbox);
    }

    public void PlayQueuedReplayGame()
    {
        ReplayGame(queuedSaveGameFile);
    }

    /// <summary>Marks the loaded game as ready to play, for starts that load it themselves.</summary>
    public void ForceGameReady(Mode readyMode)
    {
        mode = readyMode;
    }

    /// <summary>The local headquarters has landed: play begins at normal speed.</summary>
    public void StartGame()
    {
        mode = Mode.GAMEPLAY;
        if (IsPaused())
        {
            SetGameSpeed(1, true);
        }
    }

    /// <summary>
    /// The main menu, unless this build's version is new to the profile (the new version notice
    /// first) or, off Steam, the player has no name yet (the name prompt first).
    /// </summary>
    void OpenStartWindow()
    {
        var user = ProjectRomeUser.me;
        var settings = ResourceSingleton<ProjectRomeSettings>.Instance;
        string previousVersion = user.lastRunVersion;
        user.lastRunVersion = settings.version;
        user.Save();
        if (!string.IsNullOrEmpty(previousVersion) && previousVersion != settings.version)
        {
            WindowManager.instance.OpenWindow<NewVersionWindow>(new NewVersionWindowParams { previousVersion = previousVersion, newVersion = settings.version });
        }
        else if (settings.platformType != ProjectRomeSettings.PlatformType.Steam && !user.HasValidName())
        {
            WindowManager.instance.OpenWindow<SetUsernameWindow>(new SetUsernameWindowParams { sourceType = SetUsernameWindow.SourceType.MainMenuPrompt });
        }
        else
        {
            TryOpenMainMenuWindow();
        }
    }

    /// <summary>The first exception during a game's play is reported as a bug, automatically.</summary>
    void OnLogMessageReceived(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception && mode == Mode.GAMEPLAY && Game.instance != null && Game.instance.isRunning && autoReportedGame != Game.instance)
        {
            autoReportedGame = Game.instance;
            BugReportManager.QueueRegisterBug(null, false, condition + "\n" + stackTrace);
        }
    }

    Game autoReportedGame;

    void OnDestroy()
    {
        Application.logMessageReceived -= OnLogMessageReceived;
    }

    /// <summary>Shows the main menu, unless a game or the editor has taken over meanwhile.</summary>
    public void TryOpenMainMenuWindow()
    {
        if (mode == Mode.MAIN_MENU)
        {
            WindowManager.instance.OpenWindow<MainMenuWindow>();
        }
    }

    public void OpenHelp()
    {
        WindowManager.instance.OpenWindowOverlay<HelpWindow>();
    }

    /// <summary>
    /// Asks the frontier server (ProjectRomeSettings.frontierURL; none is set in an offline build)
    /// for its frontiers; archived ones are added after the current ones.
    /// </summary>
    void FetchFrontiers(bool isArchived)
    {
        var url = ResourceSingleton<ProjectRomeSettings>.Instance.frontierURL;
        if (string.IsNullOrEmpty(url))
        {
            return;
        }

        new BestHTTP.HTTPRequest(new System.Uri(url + (isArchived ? "frontiers/archived" : "frontiers")), BestHTTP.HTTPMethods.Get, (request, response) =>
        {
            if (response == null || !response.IsSuccess)
            {
                return;
            }

            if (!isArchived)
            {
                serverFrontiers.Clear();
            }
            serverFrontiers.AddRange(Newtonsoft.Json.JsonConvert.DeserializeObject<List<ServerFrontier>>(response.DataAsText));
            onServerFrontiersChanged?.Invoke();
        }).Send();
    }

    public void LoadArchivedFrontiers()
    {
        FetchFrontiers(true);
    }

    public ServerFrontier GetLatestActiveFrontier()
    {
        return serverFrontiers.Find(frontier => frontier.status == ServerFrontier.Status.ACTIVE);
    }

    public void OpenDiscord()
    {
        Application.OpenURL(discordUrl);
    }

    public void OpenWiki()
    {
        Application.OpenURL(wikiUrl);
    }

    void Start()
    {
        // The cursor confinement chosen in the visual settings, as stored.
        Cursor.lockState = PlayerPrefs.GetInt("ppCursorConstrained3", 0) == 1 ? CursorLockMode.Confined : CursorLockMode.None;
        // The sound and music volumes chosen in the audio settings, as stored.
        DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel = PlayerPrefs.GetFloat(AudioSettingsWindow.PP_SOUND_VOLUME, 1f);
        DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume = PlayerPrefs.GetFloat(AudioSettingsWindow.PP_MUSIC_VOLUME, 1f);
        ResourceSingleton<AssetPoolManager>.Instance.CreateCache();

        // The managers the first scene held, each made from its prefab.
        Instantiate(Resources.Load<ProjectRomeWindowManager>("ProjectRomeWindowManager"), transform);
        Instantiate(Resources.Load<UIManager>("UIManager"), transform);
        Instantiate(Resources.Load<InputManager>("InputManager"), transform);
        Instantiate(Resources.Load<CameraManager>("CameraManager"), transform);
        Instantiate(Resources.Load<AudioManager>("AudioManager"), transform);
        Instantiate(Resources.Load<IconManager>("IconManager"), transform);
        Instantiate(Resources.Load<PrefabManager>("PrefabManager"), transform);
        Instantiate(Resources.Load<MapEditorUI>("MapEditorUI"), transform);
        Instantiate(Resources.Load<GameNetworkManager>("GameNetworkManager"), transform);
        FetchFrontiers(false);
        ResourceSingleton<HighScoreManager>.Instance.Init();
        Application.logMessageReceived += OnLogMessageReceived;
        OpenStartWindow();

        if (ResourceSingleton<ProjectRomeSettings>.Instance.platformType == ProjectRomeSettings.PlatformType.Epic)
        {
            StartCoroutine(ResourceSingleton<EpicStoreManager>.Instance.InitCo());
        }
    }
}
