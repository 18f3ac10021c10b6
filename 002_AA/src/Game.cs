/*
 * The running game: its codex (the definitions it plays with), the bundle version its data was
 * written with, the game tick, the players and every entity by uid. CoreManager creates one per
 * game; Awake makes it Game.instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiroRix.Network;
using UnityEngine;

public class Game : MonoBehaviour
{
    /// <summary>
    /// USER is a game being played, MAP_EDITOR a scenario being edited. The other names are the
    /// played game as some callers name it.
    /// </summary>
    public enum Mode
    {
        USER,
        MAP_EDITOR,
        GAME = USER,
        SINGLEPLAYER = USER,
        MAIN = USER,
        DEFAULT = USER,
        NATIVE = USER,
        PRIVATE = USER,
        VERSUS = USER,
    }

    /// <summary>
    /// A game on this machine only, or one kept in step with other players over the network.
    /// </summary>
    public enum NetworkMode
    {
        SINGLE_PLAYER,
        NETWORKED,
        LOCAL = SINGLE_PLAYER,
    }

    /// <summary>
    /// LIVE plays the players' commands as they are given; REPLAY plays recorded ones back.
    /// </summary>
    public enum PlaybackMode
    {
        LIVE,
        REPLAY,
        Play = LIVE,
    }

    /// <summary>
    /// What a production or research makes or needs when it is not an item: a field's crop, a
    /// water source, mined deposits, research, road works. Saved as its value.
    /// </summary>
    public enum MiscellaneousCategory
    {
        _NONE,
        TREES,
        SEEDS,
        WHEAT_FIELD,
        VEGETABLE_FIELD,
        ORCHARD_FIELD,
        COCOA_FARM_FIELD,
        WATER_SOURCE,
        DESERT_WATER_SOURCE,
        FISH,
        DEEP_SEA_FISH,
        MINING_L1,
        MINING_L2,
        MINING_L3,
        VARIOUS_ITEMS,
        CHURCH_BLESSING,
        TECH_RESEARCH,
        ROAD_IMPROVEMENT_STONE,
        ROAD_IMPROVEMENT_BRICK,
        ROAD_BRIDGES,
    }

    /// <summary>
    /// The newest bundle version; data written by this build carries it.
    /// </summary>
    public const int LATEST_BUNDLE_VERSION = 1481;

    public static Game instance;

    public Mode mode = Mode.USER;
    public NetworkMode networkMode = NetworkMode.SINGLE_PLAYER;
    public PlaybackMode playbackMode = PlaybackMode.LIVE;

    /// <summary>
    /// The version the data being read was written with: the latest for a new game, the save's
    /// own while a save loads.
    /// </summary>
    public int currentBundleVersion = LATEST_BUNDLE_VERSION;

    public Codex codex;
    public int gameTick;
    public PlayerManager playerManager = new PlayerManager();
    public GameSettings settings = new GameSettings();
    public FloorData floorData;
    public MapGenerationSettings mapGenerationSettings;

    readonly Dictionary<int, Entity> entityDict = new Dictionary<int, Entity>();
    int nextEntityUId;

    /// <summary>
    /// Entities whose CustomUpdate runs every tick, in the order they joined: everything that moves
    /// or works over time, and whatever asked through CustomAddDirtyEntity.
    /// </summary>
    readonly List<Entity> updateEntities = new List<Entity>();
    readonly HashSet<Entity> dirtyEntities = new HashSet<Entity>();

    public ScenarioData scenarioData = new ScenarioData();
    public VictoryData victoryData = new VictoryData();
    public MarketData marketData = new MarketData();
    public UserCommandQueue userCommandQueue = new UserCommandQueue();
    /// <summary>
    /// The running tutorial, when the scenario played is one (TutorialManager2.tutorials); else null.
    /// </summary>
    public TutorialManager2 tutorialManager2;
    public List<string> activeModIds = new List<string>();
    public string activeFrontierId;

    /// <summary>
    /// The tick the game ends at; int.MaxValue when it has no time limit.
    /// </summary>
    public int gameTickLimit = int.MaxValue;

    /// <summary>
    /// Ticks advance (with CoreManager's game speed) only once a game has fully started.
    /// </summary>
    public bool isRunning;
    float tickAccumulator;

    /// <summary>
    /// Player actions waiting for their tick, by tick then order of marking.
    /// </summary>
    readonly SortedDictionary<(int tick, int order), PlayerActionTimestamp> playerTimestamps = new SortedDictionary<(int, int), PlayerActionTimestamp>();
    int playerTimestampOrder;

    public bool isTerritoryEnabled { get { return settings.isTerritoryEnabled; } }

    public bool isSandbox;
    public bool isScenarioTest;
    public bool isChallengeEnabled;
    public bool hasShownChallengeCompleteScreen;
    public bool isElevatedRailUnrestricted;
    public bool isFreeResourceCreation;
    /// <summary>
    /// The workshop item the game's scenario came from; 0 for none.
    /// </summary>
    public ulong publishedFileId;
    /// <summary>
    /// How a frontier game is ranked: 0 by time, 1 by score.
    /// </summary>
    public int frontierScoreMode;
    public bool isFrontierValid { get { return !string.IsNullOrEmpty(activeFrontierId); } }

    /// <summary>
    /// Preview entities of prepared commands, by the command's prepared uid.
    /// </summary>
    public Dictionary<int, List<Entity>> preparedCommandUIdPreparedEntityDict = new Dictionary<int, List<Entity>>();

    /// <summary>
    /// Neighbouring deposits of one kind form a group, and so do neighbouring water contents of one
    /// kind (see ProcessNaturalGroups).
    /// </summary>
    public Dictionary<int, NaturalResourceGroup> naturalResourceGroupDict = new Dictionary<int, NaturalResourceGroup>();
    public List<NaturalResourceGroup> naturalResourceGroups = new List<NaturalResourceGroup>();
    public Dictionary<int, WaterContentGroup> waterContentGroupDict = new Dictionary<int, WaterContentGroup>();
    public List<MountainNaturalResourceMine> mountainNaturalResourceMines = new List<MountainNaturalResourceMine>();

    public List<Unit> allLoadedUnits { get { return GetEntities<Unit>(); } }
    public MultiplayerGameSettings multiplayerGameSettings;

    /// <summary>
    /// The file the game was last loaded from, and its game state then (or at the new game's
    /// start): a replay starts from these bytes.
    /// </summary>
    public string lastLoadFileName;
    public byte[] lastLoadGameData = new byte[0];

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    #region TICK

    /// <summary>
    /// Runs as many ticks as the frame's time allows at the current game speed (none while
    /// paused): ticksPerSecond ticks per second at speed 1.
    /// </summary>
    void Update()
    {
        if (!isRunning)
            return;
        tickAccumulator += Time.deltaTime * CoreManager.ticksPerSecond * CoreManager.instance.GetGameSpeed();
        // A long frame does not run more than a second of game time at once.
        tickAccumulator = Mathf.Min(tickAccumulator, CoreManager.ticksPerSecond * 5f);
        while (tickAccumulator >= 1f && isRunning && CanRunNextTick())
        {
            tickAccumulator -= 1f;
            Tick();
        }
        if (!CanRunNextTick())
            tickAccumulator = Mathf.Min(tickAccumulator, 1f);
        if (isRunning && networkMode == NetworkMode.NETWORKED && IsHost() && !GameNetworkManager.instance.isResyncInProgress)
            SendMultiplayerTicks();
        if (playbackMode == PlaybackMode.REPLAY && !userCommandQueue.HasPendingCommands())
        {
            playbackMode = PlaybackMode.LIVE;
            Debug.LogFormat("<{0}> Replay complete", gameTick);
        }
    }

    /// <summary>
    /// One step of the simulation: commands due now, timestamps due now, every working entity,
    /// units asked for, then the AI players.
    /// </summary>
    public void Tick()
    {
        gameTick++;
        userCommandQueue.ProcessTick(gameTick);
        if (playbackMode == PlaybackMode.REPLAY)
            customLogs.Clear();
        EntityTimestampData.ProcessDueTimestamps(gameTick);
        ProcessPlayerTimestamps();
        foreach (Entity entity in updateEntities.ToArray())
        {
            if (!entity.isDestroyed)
                entity.CustomUpdate();
        }
        foreach (Player player in playerManager.players)
        {
            player.ProcessUnitDemands();
            player.ProcessStatistics(gameTick);
        }
        tutorialManager2?.CheckObjectives();
        if (gameTick % VISIBILITY_REFRESH_INTERVAL == 0)
            RefreshPlayerVisibility();
        if (networkMode == NetworkMode.NETWORKED && gameTick % MULTIPLAYER_SYNC_CHECK_INTERVAL == 0)
            TakeMultiplayerSyncSample();
        FlushCustomLogs();
        if (networkMode != NetworkMode.NETWORKED || IsHost())
        {
            foreach (Player player in playerManager.players)
            {
                if (player.ai2 != null)
                    player.ai2.Process();
            }
        }
        if (gameTick >= gameTickLimit)
        {
            isRunning = false;
            foreach (Player player in playerManager.players)
                victoryData.RegisterTimeUp(player);
        }
    }

    bool IsHost()
    {
        return GameNetworkManager.instance != null && GameNetworkManager.instance.IsHost();
    }

    /// <summary>
    /// Ticks between refreshes of what each player has seen (Player.RefreshVisibility).
    /// </summary>
    public const int VISIBILITY_REFRESH_INTERVAL = 60;

    void RefreshPlayerVisibility()
    {
        foreach (Player player in playerManager.players)
            player.RefreshVisibility();
    }

    #endregion

    #region COMMANDS

    /// <summary>
    /// A player's command. Outside networked games it is processed at once and recorded for the
    /// start of the next tick; in a networked game it is prepared (shown at once) and sent, and
    /// played at the tick the host sets; in a replay the recording supplies the commands, so it
    /// is dropped.
    /// </summary>
    public void RecordUserCommand(UserCommand command, Player player)
    {
        if (playbackMode == PlaybackMode.REPLAY)
            return;
        if (networkMode == NetworkMode.NETWORKED)
        {
            command.playerId = player.gameId;
            command.Prepare();
            localPreparedCommands[command.preparedCommandUId] = command;
            GameNetworkManager.instance.RecordUserCommand(command);
            return;
        }
        userCommandQueue.RecordAndProcess(command, player, gameTick + 1);
    }

    /// <summary>
    /// Commands this machine sent in a networked game, by prepared uid, until they come back.
    /// </summary>
    readonly Dictionary<int, UserCommand> localPreparedCommands = new Dictionary<int, UserCommand>();

    public void RegisterUserCommand(UserCommand command)
    {
        userCommandQueue.Register(command);
    }

    /// <summary>
    /// A command from the network, to be processed at its own tick.
    /// </summary>
    public void QueueMultiplayerUserCommand(UserCommand command)
    {
        futureMultiplayerCommandTickDict.Remove(command.uid);
        // A command this machine prepared comes back to be played: its preview goes. Each seat's
        // commands are prepared on one machine (the AI seats' on the host), so uid and seat name it.
        if (localPreparedCommands.TryGetValue(command.preparedCommandUId, out UserCommand prepared) && prepared.playerId == command.playerId)
        {
            localPreparedCommands.Remove(command.preparedCommandUId);
            prepared.Unprepare();
        }
        userCommandQueue.Queue(command);
    }

    /// <summary>
    /// The player handles the action (see Player.ProcessAction) at the given tick.
    /// </summary>
    public void MarkNextPlayerTimestamp(Player player, int tick, int action)
    {
        playerTimestamps[(tick, playerTimestampOrder++)] = new PlayerActionTimestamp { player = player, action = action };
    }

    public void MarkNextPlayerTimestamp(Player player, int tick, TimestampAction action)
    {
        MarkNextPlayerTimestamp(player, tick, (int)action);
    }

    /// <summary>
    /// Like MarkNextPlayerTimestamp, dropping the player's pending timestamp for the same action.
    /// </summary>
    public void ReplaceNextPlayerTimestamp(Player player, int tick, int action)
    {
        foreach (KeyValuePair<(int tick, int order), PlayerActionTimestamp> pair in new List<KeyValuePair<(int tick, int order), PlayerActionTimestamp>>(playerTimestamps))
        {
            if (pair.Value.player == player && pair.Value.action == action)
                playerTimestamps.Remove(pair.Key);
        }
        if (tick != int.MaxValue)
            MarkNextPlayerTimestamp(player, tick, action);
    }

    void ProcessPlayerTimestamps()
    {
        while (playerTimestamps.Count > 0)
        {
            KeyValuePair<(int tick, int order), PlayerActionTimestamp> first = default;
            foreach (KeyValuePair<(int tick, int order), PlayerActionTimestamp> pair in playerTimestamps)
            {
                first = pair;
                break;
            }
            if (first.Key.tick > gameTick)
                return;
            playerTimestamps.Remove(first.Key);
            first.Value.player.ProcessAction(first.Value.action);
        }
    }

    #endregion

    #region START

    /// <summary>
    /// Empties the game for a new start: no entities, players or pending actions, tick 0, the
    /// latest codex.
    /// </summary>
    void ResetGame(int seed)
    {
        EntityTimestampData.ClearSchedule();
        UserCommand.ResetPreparedCount();
        entityDict.Clear();
        updateEntities.Clear();
        dirtyEntities.Clear();
        playerTimestamps.Clear();
        futureMultiplayerCommandTickDict.Clear();
        targetMultiplayerTick = int.MaxValue;
        multiplayerSyncCheckDataDict.Clear();
        localPreparedCommands.Clear();
        customLogs.Clear();
        nextEntityUId = 0;
        gameTick = 0;
        tickAccumulator = 0f;
        isRunning = false;
        currentBundleVersion = LATEST_BUNDLE_VERSION;
        playerManager = new PlayerManager();
        Player.me = null;
        userCommandQueue = new UserCommandQueue();
        scenarioData = new ScenarioData();
        victoryData = new VictoryData();
        marketData = new MarketData();
        settings = new GameSettings { seed = seed };
        GameSettings.errorType = GameSettings.ErrorType._NONE;
        GenerateLatestCodex(true);
    }

    /// <summary>
    /// A new game on a generated map: the first player is this machine's, the others are AI.
    /// Yields 1 once the game runs; throws (with GameSettings.errorType set) when the map cannot
    /// be made. The AI players play at aiDifficulty.
    /// </summary>
    public IEnumerator PlayRandomGameCo(MapGenerationSettings mapSettings, string frontierId, bool isFogOfWar, List<string> modIds, bool isDLC1Enabled, ScenarioDifficulty aiDifficulty = ScenarioDifficulty.NORMAL)
    {
        ResetGame(mapSettings.seed);
        scenarioData.scenarioId = ScenarioID._RANDOM;
        mapGenerationSettings = mapSettings;
        settings.isFogOfWar = isFogOfWar;
        settings.isTerritoryEnabled = !mapSettings.isTerritoryDisabled;
        activeFrontierId = frontierId;
        SetActiveMods(modIds);
        mapSettings.isDLC1Enabled = isDLC1Enabled;
        yield return null;

        float startingMoney = mapSettings.playerOverrideInfo != null ? mapSettings.playerOverrideInfo.startingMoney : 0f;
        int playerCount = Mathf.Max(1, mapSettings.playerSpecs.Count);
        for (int i = 0; i < playerCount; i++)
        {
            bool isAI = networkMode == NetworkMode.NETWORKED ? !IsMultiplayerHuman(multiplayerGameSettings, i) : i > 0;
            Player player = playerManager.AddPlayer(i == 0 ? "Player" : ReusableData.FormatString("AI {0}", i), isAI, mapSettings.seed);
            player.OnCreation(startingMoney);
        }
        Player.me = playerManager.players[0];

        if (!TerrainGen.GenerateMap(this, mapSettings))
        {
            GameSettings.errorType = GameSettings.ErrorType.MAP_GENERATION_FAILED;
            throw new InvalidOperationException("Map generation failed");
        }
        yield return null;

        ProcessNaturalGroups();
        foreach (TerrainGenPlayerData start in mapSettings.players)
        {
            if (start.playerIndex < playerManager.players.Count)
                PlaceHeadquarters(playerManager.players[start.playerIndex], start.startCoord);
        }
        foreach (Player player in playerManager.players)
        {
            if (player.IsAI())
            {
                player.ai2 = new AI2LogicData();
                player.ai2.OnCreation(player, aiDifficulty, null);
            }
        }

        victoryData.OnCreation(ScenarioDifficulty.NORMAL, mapSettings.victoryConditions, GetMultiplayerVictoryConditionGroups(), mapSettings.victoryMeasurements, null);
        marketData.OnCreation();
        if (mapSettings.marketOverrideInfo != null)
            marketData.ProcessOverrides(mapSettings.marketOverrideInfo);
        marketData.CheckContracts();
        gameTickLimit = mapSettings.tickLimit > 0 ? mapSettings.tickLimit : int.MaxValue;
        RefreshPlayerVisibility();
        lastLoadGameData = GetSerialisation();
        isRunning = true;
        yield return 1;
    }

    /// <summary>
    /// Continues a saved game. Yields 1 once it runs; throws (with GameSettings.errorType set)
    /// when the save is newer than this build or cannot be read.
    /// </summary>
    public IEnumerator LoadSaveGameCo(SaveGame saveGame, bool isForceSandbox, MultiplayerGameSettings loadMultiplayerGameSettings = null)
    {
        if (saveGame.bundleVersion > LATEST_BUNDLE_VERSION)
        {
            GameSettings.errorType = GameSettings.ErrorType.SAVE_GAME_NEWER_THAN_GAME;
            throw new InvalidOperationException("Save game is newer than the game: " + saveGame.bundleVersion);
        }
        ResetGame(0);
        yield return null;
        SaveGame.currentDeserialiseBundleVersion = saveGame.bundleVersion;
        CoreManager.instance.currentDeserialiseBundleVersion = saveGame.bundleVersion;
        currentBundleVersion = saveGame.bundleVersion;
        try
        {
            Deserialise(saveGame.gameData, 0);
        }
        catch (Exception)
        {
            GameSettings.errorType = GameSettings.ErrorType.SAVE_GAME_UNREADABLE;
            throw;
        }
        finally
        {
            currentBundleVersion = LATEST_BUNDLE_VERSION;
            SaveGame.currentDeserialiseBundleVersion = LATEST_BUNDLE_VERSION;
            CoreManager.instance.currentDeserialiseBundleVersion = LATEST_BUNDLE_VERSION;
        }
        isSandbox |= isForceSandbox;
        ApplyActiveMods();
        RefreshPlayerVisibility();
        if (loadMultiplayerGameSettings != null)
        {
            multiplayerGameSettings = loadMultiplayerGameSettings;
            networkMode = NetworkMode.NETWORKED;
            int meIndex = GetMultiplayerMeIndex(loadMultiplayerGameSettings);
            if (meIndex > -1 && meIndex < playerManager.players.Count)
                Player.me = playerManager.players[meIndex];
        }
        lastLoadFileName = saveGame.filename;
        lastLoadGameData = saveGame.gameData;
        ResourceSingleton<SaveGameManager>.Instance.MarkUnchanged(this);
        isRunning = true;
        // A networked load (a joined save or a resync's reload) tells the network it has loaded.
        if (loadMultiplayerGameSettings != null)
            GameNetworkManager.instance.OnStartGame();
        yield return 1;
    }

    /// <summary>
    /// The player's headquarters, finished, with its main tile on the start coord (facing the
    /// default way unless a rotation is given); whatever stands on its ground is cleared first.
    /// </summary>
    public Building PlaceHeadquarters(Player player, FloorIntVector2 coord)
    {
        return PlaceHeadquarters(player, coord, FloorIntVector2.DEFAULT_ROTATION);
    }

    public Building PlaceHeadquarters(Player player, FloorIntVector2 coord, FloorIntVector2 rotation)
    {
        BuildingInfo info = codex.GetBuildingInfo(BuildingID.Colony_Ship);
        List<FloorTileLayer> baseLayers = new List<FloorTileLayer>();
        List<FloorTileLayer> entranceLayers = new List<FloorTileLayer>();
        GetBuildingLayers(info, coord, rotation, false, baseLayers, entranceLayers);
        baseLayers.AddRange(entranceLayers);
        foreach (FloorTileLayer baseLayer in baseLayers)
        {
            foreach (Entity environmentOccupier in baseLayer.environmentOccupiers.ToArray())
                DestroyEntity(environmentOccupier);
            if (baseLayer.occupier != null)
                DestroyEntity(baseLayer.occupier);
        }
        FloorTileLayer entranceLayer = floorData.IsInBounds(coord + rotation) ? floorData.GetLandLayer(coord + rotation) : null;
        return CreateBuilding(BuildingID.Colony_Ship, Age.LEVEL_1, entranceLayer, rotation, false, 0, player, Building.State.ACTIVE, true, false);
    }

    #endregion

    /// <summary>
    /// The map being edited (map editor) and the scenario being played (null for a random map).
    /// </summary>
    public ScenarioGame editorCurrentScenarioGame;
    public ScenarioGame currentGameplayScenarioGame;
    public SandboxGameSettings sandboxGameSettings;
    /// <summary>
    /// Normal play, or a design mode in which buildings need no energy.
    /// </summary>
    public DesignMode designMode = DesignMode.NONE;
    /// <summary>
    /// The mods the game plays with, as recorded when it started (see activeModIds).
    /// </summary>
    public List<ModInstance> activeModInstances = new List<ModInstance>();

    /// <summary>
    /// The settings a new map is made with; the same object as settings.
    /// </summary>
    public GameSettings gameSettings { get { return settings; } set { settings = value; } }

    #region GAME STARTS

    void SetActiveMods(List<string> modIds)
    {
        activeModIds = modIds != null ? new List<string>(modIds) : new List<string>();
        RefreshActiveModInstances();
        ApplyActiveMods();
    }

    /// <summary>
    /// Applies each installed active mod's data over the codex.
    /// </summary>
    void ApplyActiveMods()
    {
        foreach (string modId in activeModIds)
        {
            ModEntry mod = ResourceSingleton<ModManager>.Instance.GetMod(modId, publishedFileId);
            if (mod != null)
                codex.ApplyMod(mod.rootDirectory);
        }
    }

    /// <summary>
    /// Records each active mod with the name and version it has now.
    /// </summary>
    void RefreshActiveModInstances()
    {
        activeModInstances.Clear();
        foreach (string modId in activeModIds)
        {
            ModEntry mod = ResourceSingleton<ModManager>.Instance.GetMod(modId, publishedFileId);
            activeModInstances.Add(new ModInstance
            {
                id = modId,
                name = mod != null && mod.metaData != null ? mod.metaData.title : modId,
                version = mod != null && mod.metaData != null ? mod.metaData.version : "",
                versionBundle = mod != null && mod.metaData != null ? mod.metaData.versionBundle : 0,
            });
        }
    }

    /// <summary>
    /// Reads the map a scenario file carries (left in SaveGameManager.tempGameBuffer by
    /// ScenarioManager) into this game, with the scenario's own data.
    /// </summary>
    void ReadScenarioMap(ScenarioGame scenarioGame)
    {
        byte[] mapData = ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer;
        if (scenarioGame == null || mapData == null || mapData.Length == 0)
            throw new InvalidOperationException("Scenario has no map");
        Mode startMode = mode;
        SaveGame.currentDeserialiseBundleVersion = scenarioGame.bundleVersion;
        currentBundleVersion = scenarioGame.bundleVersion;
        try
        {
            Deserialise(mapData, 0);
        }
        catch (Exception)
        {
            GameSettings.errorType = GameSettings.ErrorType.SAVE_GAME_UNREADABLE;
            throw;
        }
        finally
        {
            currentBundleVersion = LATEST_BUNDLE_VERSION;
            SaveGame.currentDeserialiseBundleVersion = LATEST_BUNDLE_VERSION;
        }
        mode = startMode;
        if (scenarioGame.scenarioData != null)
            scenarioData = scenarioGame.scenarioData;
    }

    /// <summary>
    /// The scenario's players replace the editor's: each gets its colour, money and headquarters
    /// on its start tile; AI slots (and, with isAIEnabled false, none) get an AI. The first human
    /// slot is this machine's unless meIndex names another.
    /// </summary>
    void CreateScenarioPlayers(ScenarioDifficulty difficulty, bool isAIEnabled, int meIndex = -1)
    {
        foreach (Player oldPlayer in playerManager.players)
        {
            foreach (Entity entity in GetAllEntitiesOf(oldPlayer))
                DestroyEntity(entity);
        }
        playerManager = new PlayerManager();
        List<ScenarioPlayer> slots = scenarioData.players;
        for (int i = 0; i < slots.Count; i++)
        {
            ScenarioPlayer slot = slots[i];
            Player player = playerManager.AddPlayer(string.IsNullOrEmpty(slot.name) ? ReusableData.FormatString("Player {0}", i + 1) : slot.name, !slot.isPlayer, settings.seed);
            player.colourId = slot.colourId;
            player.OnCreation(slot.startingCashMoney);
            if (Player.me == null && (meIndex < 0 ? slot.isPlayer : meIndex == i))
                Player.me = player;
        }
        if (Player.me == null && playerManager.players.Count > 0)
            Player.me = playerManager.players[0];
        foreach (ScenarioTeam scenarioTeam in scenarioData.teams)
        {
            Team team = playerManager.AddTeam(ReusableData.FormatString("Team {0}", playerManager.teams.Count + 1), scenarioTeam.players.Count > 0 ? scenarioTeam.players[0].colourId : (PlayerColourId)playerManager.teams.Count);
            foreach (ScenarioPlayer slot in scenarioTeam.players)
            {
                int index = slots.IndexOf(slot);
                if (index > -1)
                    team.AddPlayer(playerManager.players[index]);
            }
        }
        for (int i = 0; i < slots.Count; i++)
        {
            Player player = playerManager.players[i];
            FloorTileLayer hqLayer = slots[i].hqStartingLayerRef != null ? slots[i].hqStartingLayerRef.GetLayer() : null;
            if (hqLayer != null)
                PlaceHeadquarters(player, hqLayer.coord, slots[i].hqRotation == FloorIntVector2.ZERO ? FloorIntVector2.DEFAULT_ROTATION : slots[i].hqRotation);
            if (player.IsAI() && isAIEnabled)
            {
                player.ai2 = new AI2LogicData();
                player.ai2.OnCreation(player, difficulty, slots[i].aiConfig);
            }
        }
    }

    List<Entity> GetAllEntitiesOf(Player player)
    {
        List<Entity> owned = new List<Entity>();
        foreach (Entity entity in entityDict.Values)
        {
            if (entity.ownerData != null && entity.ownerData.owner == player)
                owned.Add(entity);
        }
        return owned;
    }

    /// <summary>
    /// Victory, market and timing for a scenario start, then the game runs (unless it waits for the
    /// network).
    /// </summary>
    void FinishScenarioStart(ScenarioDifficulty difficulty, bool isRun)
    {
        scenarioData.difficulty = difficulty;
        settings.isFogOfWar = scenarioData.isTerritoryFogOfWarEnabled;
        victoryData = new VictoryData();
        victoryData.OnCreation(difficulty, scenarioData.GetVictoryConditions(difficulty), GetMultiplayerVictoryConditionGroups(), null, scenarioData.GetVictoryMedalBoundaries(difficulty));
        marketData = new MarketData();
        marketData.OnCreation();
        if (scenarioData.marketOverrideInfo != null)
            marketData.ProcessOverrides(scenarioData.marketOverrideInfo);
        marketData.CheckContracts();
        tutorialManager2 = null;
        if (TutorialManager2.tutorials.TryGetValue(scenarioData.scenarioId, out TutorialCreator tutorialCreator))
        {
            tutorialManager2 = new TutorialManager2(tutorialCreator.Create());
            tutorialManager2.Advance();
        }
        ProcessNaturalGroups();
        RefreshPlayerVisibility();
        lastLoadGameData = GetSerialisation();
        isRunning = isRun;
    }

    public IEnumerator PlayScenarioCo(ScenarioGame scenarioGame, ScenarioDifficulty difficulty, bool isScenarioTest, ulong publishedFileId, List<string> modIds)
    {
        ResetGame(0);
        this.isScenarioTest = isScenarioTest;
        this.publishedFileId = publishedFileId;
        currentGameplayScenarioGame = scenarioGame;
        SetActiveMods(modIds);
        designMode = CoreManager.instance.tempDesignMode;
        yield return null;
        ReadScenarioMap(scenarioGame);
        yield return null;
        CreateScenarioPlayers(difficulty, true);
        FinishScenarioStart(difficulty, true);
        // The scenario start window's fog choice: -1 turns fog off, a distance replaces the codex's.
        int fogOfWarDistance = CoreManager.instance.tempFogOfWar;
        if (fogOfWarDistance < 0)
            settings.isFogOfWar = false;
        else if (fogOfWarDistance > 0)
            codex.terrainInfo.defaultFogOfWarDistance = fogOfWarDistance;
        yield return 1;
    }

    /// <summary>
    /// A sandbox game: the scenario (or, without one, a random map) played with the sandbox rules.
    /// </summary>
    public IEnumerator PlaySandbox(ScenarioGame scenarioGame, SandboxGameSettings sandboxSettings, ulong publishedFileId, List<string> modIds, bool isScenarioTest)
    {
        ScenarioDifficulty difficulty = sandboxSettings.aiSetting == GameSettingAI.CASUAL ? ScenarioDifficulty.CASUAL : sandboxSettings.aiSetting == GameSettingAI.HARD ? ScenarioDifficulty.HARD : ScenarioDifficulty.NORMAL;
        IEnumerator start = scenarioGame != null
            ? PlayScenarioCo(scenarioGame, difficulty, isScenarioTest, publishedFileId, modIds)
            : PlayRandomGameCo(sandboxSettings.mapGenerationSettings ?? new MapGenerationSettings(), null, sandboxSettings.fogOfWarSetting == GameSettingFogOfWar.ON, modIds, false, difficulty);
        object result = null;
        while (start.MoveNext())
        {
            result = start.Current;
            if (result is int)
                break;
            yield return result;
        }
        isSandbox = true;
        sandboxGameSettings = sandboxSettings;
        settings.isFogOfWar = sandboxSettings.fogOfWarSetting == GameSettingFogOfWar.ON && sandboxSettings.territorySetting == GameSettingTerritory.DEFAULT;
        settings.isTerritoryEnabled = sandboxSettings.territorySetting == GameSettingTerritory.DEFAULT;
        isFreeResourceCreation = sandboxSettings.freeResourceCreation == GameSettingFreeResourceCreation.ON;
        isElevatedRailUnrestricted = sandboxSettings.unrestrictedElevatedRail == GameSettingUnrestrictedElevatedRail.ON;
        if (sandboxSettings.marketSetting == GameSettingMarket.OFF)
            marketData = new MarketData();
        foreach (Player player in playerManager.players)
        {
            if (sandboxSettings.aiSetting == GameSettingAI.OFF)
                player.ai2 = null;
            if (sandboxSettings.techResearchSetting == GameSettingTechResearch.ALL)
            {
                foreach (TechInfo techInfo in codex.techs)
                    player.AddResearchedTech(techInfo.typeId, null, true);
            }
        }
        lastLoadGameData = GetSerialisation();
        yield return 1;
    }

    /// <summary>
    /// The map editor on a scenario file: its map and data, no players playing.
    /// </summary>
    public IEnumerator LoadScenarioCo(ScenarioGame scenarioGame)
    {
        ResetGame(0);
        mode = Mode.MAP_EDITOR;
        yield return null;
        ReadScenarioMap(scenarioGame);
        // The start markers saved with the map are made again for the scenario's own players.
        foreach (Entity entity in new List<Entity>(entityDict.Values))
        {
            if (entity is ScenarioPlayerStartMarker)
                DestroyEntity(entity);
        }
        scenarioData.OnPostDeserialise();
        editorCurrentScenarioGame = scenarioGame;
        SetActiveMods(scenarioGame.scenarioData != null ? scenarioGame.scenarioData.requiredModIds : null);
        ProcessNaturalGroups();
        scenarioData.LoadCoordOverlays();
        yield return 1;
    }

    /// <summary>
    /// The map editor on a new map made as the new-scenario window chose (CoreManager's scenario
    /// creation settings, with its seed) at the size and start height of the given game settings:
    /// a flat map is bare ground at that height, a random one is generated.
    /// </summary>
    public IEnumerator CreateRandomScenarioCo(List<string> modIds)
    {
        GameSettings createSettings = settings;
        ScenarioCreationSettings creation = CoreManager.instance.scenarioCreationSettings;
        int seed = creation.seed;
        ResetGame(seed);
        settings = createSettings;
        settings.seed = seed;
        mode = Mode.MAP_EDITOR;
        SetActiveMods(modIds);
        MapGenerationSettings mapSettings = new MapGenerationSettings
        {
            seed = seed,
            biomeType = creation.biomeId,
            waterAmountType = creation.waterAmountType,
            naturalResourceAmountType = creation.naturalResourceAmountType,
            treeAmountType = creation.treeAmountType,
            fishAmountType = creation.fishType,
        };
        yield return null;
        if (creation.terrainType == ScenarioCreationSettings.TerrainType.Flat)
        {
            floorData = new FloorData(settings.terrainSize, settings.terrainSize, settings.terrainStartHeight);
            floorData.biomeId = creation.biomeId;
            mapGenerationSettings = mapSettings;
            TerrainGen.PaintTerrain(floorData);
            floorData.CalculateLandMasses();
            foreach (FloorTile tile in floorData.tiles)
                tile.OnGeneration();
        }
        else if (!TerrainGen.GenerateMap(this, mapSettings, settings.terrainSize))
        {
            GameSettings.errorType = GameSettings.ErrorType.MAP_GENERATION_FAILED;
            throw new InvalidOperationException("Map generation failed");
        }
        ProcessNaturalGroups();
        scenarioData = new ScenarioData();
        scenarioData.OnCreation();
        editorCurrentScenarioGame = new ScenarioGame { type = ScenarioGame.Type.User, scenarioData = scenarioData, bundleVersion = LATEST_BUNDLE_VERSION, title = "" };
        yield return 1;
    }

    /// <summary>
    /// Plays the commands a save recorded since its last load again, from that load's state; the
    /// game goes on live once they are all played.
    /// </summary>
    public IEnumerator ReplaySaveGameCo(SaveGame saveGame)
    {
        return LoadSaveGameAndReplayCo2(saveGame, null);
    }

    /// <summary>
    /// Starts from the state the save was last loaded (or started) with and plays the given
    /// commands (the save's own when null) at their ticks.
    /// </summary>
    public IEnumerator LoadSaveGameAndReplayCo2(SaveGame saveGame, List<UserCommand> commands)
    {
        byte[] startData = saveGame.previousGameData != null ? saveGame.previousGameData.lastLoadGameData : null;
        if (startData == null || startData.Length == 0)
        {
            GameSettings.errorType = GameSettings.ErrorType.SAVE_GAME_UNREADABLE;
            throw new InvalidOperationException("Save game has no replay data");
        }
        SaveGame start = new SaveGame { filename = saveGame.filename, bundleVersion = saveGame.bundleVersion, gameData = startData };
        IEnumerator load = LoadSaveGameCo(start, false);
        while (load.MoveNext())
        {
            if (load.Current is int)
                break;
            yield return load.Current;
        }
        playbackMode = PlaybackMode.REPLAY;
        userCommandQueue.QueueReplay(commands ?? saveGame.previousGameData.userCommandSet.commands);
        yield return 1;
    }

    /// <summary>
    /// A networked game on the host's chosen scenario (or generated map); it waits for every
    /// player to load (StartMultiplayerGame).
    /// </summary>
    public IEnumerator PlayMultiplayerScenarioCo(MultiplayerGameSettings multiplayerSettings)
    {
        ResetGame(multiplayerSettings.mapGenerationSettings != null ? multiplayerSettings.mapGenerationSettings.seed : 0);
        networkMode = NetworkMode.NETWORKED;
        multiplayerGameSettings = multiplayerSettings;
        SetActiveMods(multiplayerSettings.modIds);
        yield return null;
        ScenarioGame scenarioGame = null;
        if (!string.IsNullOrEmpty(multiplayerSettings.scenarioFilename))
            scenarioGame = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(multiplayerSettings.scenarioGameType, multiplayerSettings.scenarioFilename, "");
        else if (multiplayerSettings.mapGenerationSettings == null)
            scenarioGame = ResourceSingleton<ScenarioManager>.Instance.LoadCoreScenarioGame(multiplayerSettings.scenarioId);
        int meIndex = GetMultiplayerMeIndex(multiplayerSettings);
        if (scenarioGame != null)
        {
            currentGameplayScenarioGame = scenarioGame;
            ReadScenarioMap(scenarioGame);
            for (int i = 0; i < scenarioData.players.Count; i++)
                scenarioData.players[i].isPlayer = IsMultiplayerHuman(multiplayerSettings, i);
            CreateScenarioPlayers(multiplayerSettings.difficulty, true, meIndex);
            settings.isFogOfWar = multiplayerSettings.fogOfWar == GameSettingFogOfWar.ON;
            FinishScenarioStart(multiplayerSettings.difficulty, false);
        }
        else
        {
            IEnumerator random = PlayRandomGameCo(multiplayerSettings.mapGenerationSettings, null, multiplayerSettings.fogOfWar == GameSettingFogOfWar.ON, multiplayerSettings.modIds, multiplayerSettings.isDLC1Enabled, multiplayerSettings.difficulty);
            while (random.MoveNext())
            {
                if (random.Current is int)
                    break;
                yield return random.Current;
            }
            networkMode = NetworkMode.NETWORKED;
            multiplayerGameSettings = multiplayerSettings;
            isRunning = false;
            if (meIndex > -1 && meIndex < playerManager.players.Count)
                Player.me = playerManager.players[meIndex];
        }
        if (multiplayerSettings.timeLimitInMonths > 0)
            gameTickLimit = multiplayerSettings.timeLimitInMonths * 30 * NumberExtensions.ticksPerGameDay;
        GameNetworkManager.instance.OnStartGame();
        yield return 1;
    }

    /// <summary>
    /// Continues a networked game from a save; it waits for every player to load.
    /// </summary>
    public IEnumerator LoadMultiplayerSaveGameCo(MultiplayerGameSettings multiplayerSettings, SaveGame saveGame)
    {
        IEnumerator load = LoadSaveGameCo(saveGame, false, multiplayerSettings);
        while (load.MoveNext())
        {
            if (load.Current is int)
                break;
            yield return load.Current;
        }
        isRunning = false;
        yield return 1;
    }

    /// <summary>
    /// A networked game is won by the groups its host chose; null (the map's own conditions) otherwise.
    /// </summary>
    List<ScenarioVictoryConditionGroup> GetMultiplayerVictoryConditionGroups()
    {
        return networkMode == NetworkMode.NETWORKED ? multiplayerGameSettings.GetVictoryConditionGroups() : null;
    }

    static List<MultiplayerPlayerSpec> GetPlayerSpecs(MultiplayerGameSettings multiplayerSettings)
    {
        List<MultiplayerPlayerSpec> specs = new List<MultiplayerPlayerSpec>(multiplayerSettings.playerSpecs);
        foreach (MultiplayerTeamSpec teamSpec in multiplayerSettings.teamSpecs)
            specs.AddRange(teamSpec.playerSpecs);
        return specs;
    }

    /// <summary>
    /// The player slot of this machine's network player; -1 when it has none. Slots are the seats
    /// in their order across players and teams (a seat's playerIndex restarts in each team).
    /// </summary>
    static int GetMultiplayerMeIndex(MultiplayerGameSettings multiplayerSettings)
    {
        int localId = GameNetworkManager.instance.LocalClientID;
        return GetPlayerSpecs(multiplayerSettings).FindIndex(_s => _s.actorNumber == localId && !_s.isAI);
    }

    public int GetMultiplayerClientId(Player player)
    {
        if (networkMode != NetworkMode.NETWORKED)
            return player.gameId;
        List<MultiplayerPlayerSpec> specs = GetPlayerSpecs(multiplayerGameSettings);
        return player.gameId < specs.Count ? specs[player.gameId].actorNumber : -1;
    }

    static bool IsMultiplayerHuman(MultiplayerGameSettings multiplayerSettings, int playerIndex)
    {
        List<MultiplayerPlayerSpec> specs = GetPlayerSpecs(multiplayerSettings);
        return playerIndex < specs.Count && !specs[playerIndex].isAI && specs[playerIndex].actorNumber > -1;
    }

    #endregion

    #region MULTIPLAYER

    /// <summary>
    /// Commands announced by the host and not yet arrived, by uid, with the tick each is played
    /// at: the game does not pass that tick without them. Nor does it pass the target tick (CanRunNextTick).
    /// </summary>
    readonly Dictionary<int, int> futureMultiplayerCommandTickDict = new Dictionary<int, int>();
    int targetMultiplayerTick = int.MaxValue;

    /// <summary>
    /// Unit positions and item ticks sampled at sync-check ticks, compared with the host's.
    /// </summary>
    public Dictionary<int, MultiplayerSyncCheckData> multiplayerSyncCheckDataDict = new Dictionary<int, MultiplayerSyncCheckData>();
    public const int MULTIPLAYER_SYNC_CHECK_INTERVAL = 600;

    public void RegisterFutureMultiplayerUserCommand(int userCommandUId, int gameTick)
    {
        futureMultiplayerCommandTickDict[userCommandUId] = gameTick;
    }

    public void CancelMultiplayerUserCommand(int userCommandUId)
    {
        futureMultiplayerCommandTickDict.Remove(userCommandUId);
    }

    public void RegisterTargetMultiplayerTick(int gameTick)
    {
        targetMultiplayerTick = gameTick;
    }

    /// <summary>
    /// Every player has loaded: the networked game starts running.
    /// </summary>
    public void StartMultiplayerGame()
    {
        isRunning = true;
        if (GameNetworkManager.instance.IsHost())
            targetMultiplayerTick = int.MaxValue;
        GameNetworkManager.instance.TryApplyGameSpeedDict();
    }

    /// <summary>
    /// Ticks a client may run ahead of the host's tick.
    /// </summary>
    public const int MULTIPLAYER_TARGET_TICK_INTERVAL = CoreManager.ticksPerSecond / 4;
    float lastHostGameTickSendTime;

    /// <summary>
    /// Host: tells the clients the tick they may run to (and so measures their ping), and runs no
    /// further itself; while paused, its own tick, once a second.
    /// </summary>
    void SendMultiplayerTicks()
    {
        if (!CoreManager.instance.IsPaused())
            targetMultiplayerTick = GameNetworkManager.instance.SendGameTargetTick(gameTick, MULTIPLAYER_TARGET_TICK_INTERVAL);
        else if (Time.unscaledTime - lastHostGameTickSendTime > 1f)
        {
            lastHostGameTickSendTime = Time.unscaledTime;
            GameNetworkManager.instance.SendHostGameTick(gameTick);
        }
    }

    /// <summary>
    /// Whether the next tick may run: outside networked games always; else only when no awaited
    /// command is due by it and it is not past the target tick (a client's from the host; the
    /// host's from its slowest client).
    /// </summary>
    bool CanRunNextTick()
    {
        if (networkMode != NetworkMode.NETWORKED)
            return true;
        int next = gameTick + 1;
        if (next > targetMultiplayerTick)
            return false;
        foreach (int tick in futureMultiplayerCommandTickDict.Values)
        {
            if (tick <= next)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Samples the units and items; the host also sends its sample for clients to compare.
    /// </summary>
    void TakeMultiplayerSyncSample()
    {
        List<Unit> units = GetEntities<Unit>();
        List<Item> items = GetEntities<Item>();
        MultiplayerSyncCheckData data = new MultiplayerSyncCheckData
        {
            unitUIds = new int[units.Count],
            unitPosXs = new int[units.Count],
            unitPosYs = new int[units.Count],
            itemUIds = new int[items.Count],
            itemLastCurrentStorageAddTicks = new int[items.Count],
        };
        for (int i = 0; i < units.Count; i++)
        {
            FloorTileLayer layer = units[i].locomotorData != null ? units[i].locomotorData.currentLayer : null;
            data.unitUIds[i] = units[i].uid;
            data.unitPosXs[i] = layer != null ? layer.coord.x : -1;
            data.unitPosYs[i] = layer != null ? layer.coord.y : -1;
        }
        for (int i = 0; i < items.Count; i++)
        {
            data.itemUIds[i] = items[i].uid;
            data.itemLastCurrentStorageAddTicks[i] = items[i].lastCurrentStorageSetTick;
        }
        multiplayerSyncCheckDataDict[gameTick] = data;
        multiplayerSyncCheckDataDict.Remove(gameTick - MULTIPLAYER_SYNC_CHECK_INTERVAL * 10);
        if (GameNetworkManager.instance.IsHost() && Player.me != null)
            RecordUserCommand(new MultiplayerSyncCheckUserCommand(gameTick, data.unitUIds, data.unitPosXs, data.unitPosYs, data.itemUIds, data.itemLastCurrentStorageAddTicks, false), Player.me);
    }

    #endregion

    #region CUSTOM LOGS

    /// <summary>
    /// Debug entries made during the tick; a live game records them as a command at the tick's end,
    /// a replay compares them with the recorded ones.
    /// </summary>
    readonly List<DebugGameCustomLogCommand.Entry> customLogs = new List<DebugGameCustomLogCommand.Entry>();

    public void AddCustomLog(DebugGameCustomLogCommand.Entry entry)
    {
        customLogs.Add(entry);
    }

    /// <summary>
    /// A replay reached the recorded entries of the previous tick: they must match this run's.
    /// </summary>
    public void SetReplayCustomLogs(List<DebugGameCustomLogCommand.Entry> entries)
    {
        List<DebugGameCustomLogCommand.Entry> recorded = entries ?? new List<DebugGameCustomLogCommand.Entry>();
        bool isMatch = recorded.Count == customLogs.Count;
        for (int i = 0; isMatch && i < recorded.Count; i++)
            isMatch = recorded[i].Equals(customLogs[i]);
        if (!isMatch)
            Debug.LogErrorFormat("<{0}> Replay custom logs differ - recorded: {1}, replayed: {2}", gameTick, recorded.PrintInlineList(), customLogs.PrintInlineList());
        customLogs.Clear();
    }

    void FlushCustomLogs()
    {
        if (customLogs.Count == 0 || playbackMode == PlaybackMode.REPLAY)
            return;
        userCommandQueue.RecordAndProcess(new DebugGameCustomLogCommand(new List<DebugGameCustomLogCommand.Entry>(customLogs)), Player.noone, gameTick);
        customLogs.Clear();
    }

    #endregion

    #region PLACEMENT

    /// <summary>
    /// The outcome of a flora placement check.
    /// </summary>
    public struct PlacementResult
    {
        public ValidityResultType type;
        public FloorIntVector2 coord;
        public bool isSuccess { get { return type == ValidityResultType.None; } }
    }

    static void SetResult(ref ValidityResult result, ValidityResultType type, FloorIntVector2 coord, Entity entity = null)
    {
        if (result == null)
            result = new ValidityResult();
        result.type = type;
        result.coord = coord;
        result.entityUId = entity != null ? entity.uid : -1;
    }

    /// <summary>
    /// Whether a player (any owner when null, as during map generation and in the editor) may
    /// use the tile: inside its territory, or also unowned land when that is allowed.
    /// </summary>
    bool IsTerritoryAllowed(Player player, FloorTileLayer layer, TerritoryOwnershipRequirementType requirement)
    {
        if (player == null || !isTerritoryEnabled || mode == Mode.MAP_EDITOR)
            return true;
        Player owner = layer.parentTile.owner;
        if (owner == player)
            return true;
        return requirement == TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned && (owner == null || owner == Player.noone);
    }

    /// <summary>
    /// Whether the flora may stand with its main tile on the layer, turned by the rotation: every
    /// tile of it on free dry land meeting its requirements (in the player's territory when a
    /// player places it in a played game).
    /// </summary>
    public PlacementResult IsValidFloraPosition(Player player, FloraID floraTypeId, FloorTileLayer layer, FloorIntVector2 rotation)
    {
        PlacementResult result = new PlacementResult();
        FloraInfo info = codex.GetFloraInfo(floraTypeId);
        if (info == null || layer == null)
        {
            result.type = ValidityResultType.NotAvailable;
            return result;
        }
        List<BuildingBaseOffset> offsets = info.baseOffsets.Count > 0 ? info.baseOffsets : new List<BuildingBaseOffset> { new BuildingBaseOffset() };
        foreach (BuildingBaseOffset offset in offsets)
        {
            FloorIntVector2 coord = layer.coord + FloorIntVector2.Rotate(offset.coord, rotation);
            result.coord = coord;
            FloorTileLayer tileLayer = floorData.IsInBounds(coord) ? floorData.GetLandLayer(coord) : null;
            if (tileLayer == null)
                result.type = ValidityResultType.OutOfBounds;
            else if (offset.isOccupy && (tileLayer.occupier != null || tileLayer.preparedOccupier != null || (tileLayer != layer && tileLayer.environmentOccupiers.Count > 0)))
                result.type = ValidityResultType.Occupied;
            else if (tileLayer.IsBelowWater())
                result.type = ValidityResultType.Water;
            else if (!IsTerritoryAllowed(player, tileLayer, TerritoryOwnershipRequirementType.PlayerOwned))
                result.type = ValidityResultType.OutsideTerritory;
            else if (!Requirement.CheckRequirements(player, offset.requirements, tileLayer))
                result.type = ValidityResultType.InvalidTerrain;
            if (result.type != ValidityResultType.None)
                return result;
        }
        return result;
    }

    /// <summary>
    /// Every flora of the type, in uid order; false when there is none.
    /// </summary>
    public bool TryGetFlorasById(FloraID floraTypeId, out List<Flora> floras)
    {
        floras = GetEntities<Flora>().FindAll(_f => _f.typeId == floraTypeId && !_f.isDestroyed);
        return floras.Count > 0;
    }

    /// <summary>
    /// Whether the player may place a building of the type and age with its entrance on the layer
    /// (its main tile one step back from the entrance against the rotation). Checks availability,
    /// research, the building limit, and for each tile of the footprint: on the map, free (and not
    /// in reservedCoords), dry, in territory, its requirements, not too steep. With
    /// isEntranceFlagRequired the entrance must hold, or be able to hold, the player's flag.
    /// requiredTrackLayers (train stations) must be on the map and free or carry a track.
    /// ignoredBuilding's tiles count as free (a building being replaced). The reason for a refusal
    /// is written into result.
    /// </summary>
    public bool IsValidBuildingPosition(Player player, FloorTileLayer layer, BuildingID buildingTypeId, Age age, FloorIntVector2 rotation, bool isFlipped, int manualHeightChange,
        TerritoryOwnershipRequirementType territoryOwnershipRequirementType, bool isEntranceFlagRequired, ref ValidityResult result,
        HashSet<FloorIntVector2> reservedCoords = null, Building ignoredBuilding = null, bool isIgnoreResearch = false, List<FloorTileLayerDirections> requiredTrackLayers = null)
    {
        SetResult(ref result, ValidityResultType.None, layer != null ? layer.coord : FloorIntVector2.ZERO);
        BuildingInfo info = codex.GetBuildingInfo(buildingTypeId);
        if (info == null || !info.isAvailable || layer == null)
        {
            result.type = ValidityResultType.NotAvailable;
            return false;
        }
        if (player != null && !isIgnoreResearch && !Requirement.CheckRequirements(player, info.requirements))
        {
            result.type = ValidityResultType.NotResearched;
            return false;
        }
        if (player != null && ((info.maxAmount > -1 && player.buildingCountDict[buildingTypeId] >= info.maxAmount)
            || (player.buildingCountLimitDict.TryGetValue(buildingTypeId, out int limit) && player.buildingCountDict[buildingTypeId] >= limit)))
        {
            result.type = ValidityResultType.BuildingLimitReached;
            result.pluralBuildingId = buildingTypeId;
            return false;
        }
        FloorIntVector2 mainCoord = layer.coord - rotation;
        foreach (BuildingBaseOffset offset in info.baseOffsets)
        {
            FloorIntVector2 coord = mainCoord + FloorIntVector2.Rotate(isFlipped ? FloorIntVector2.Flip(offset.coord) : offset.coord, rotation);
            FloorTileLayer tileLayer = floorData.IsInBounds(coord) ? floorData.GetLandLayer(coord) : null;
            if (tileLayer == null)
            {
                SetResult(ref result, ValidityResultType.OutOfBounds, coord);
                return false;
            }
            if (offset.isOccupy && offset.doesNeedUnoccupied)
            {
                Entity blocker = tileLayer.occupier ?? tileLayer.preparedOccupier ?? (tileLayer.environmentOccupiers.Count > 0 ? tileLayer.environmentOccupiers[0] : null);
                if ((blocker != null && blocker != ignoredBuilding) || (reservedCoords != null && reservedCoords.Contains(coord)) || tileLayer.GetRoadCount() > 0)
                {
                    SetResult(ref result, ValidityResultType.Occupied, coord, blocker);
                    return false;
                }
            }
            // A berth tile (heightOccupation 0, where boats dock) stands nothing and must be sea; a tile asking for fish
            // may be; any other tile creating no layer must be dry.
            bool isBerth = offset.layerTypeToCreate == FloorTileLayer.Type._NONE && offset.heightOccupation == 0;
            if (isBerth && !tileLayer.IsBelowWater())
            {
                SetResult(ref result, ValidityResultType.InvalidTerrain, coord);
                return false;
            }
            if (tileLayer.IsBelowWater() && offset.layerTypeToCreate == FloorTileLayer.Type._NONE && !isBerth
                && !offset.requirements.Exists(_req => _req.type == Requirement.Type.Fish))
            {
                SetResult(ref result, ValidityResultType.Water, coord);
                return false;
            }
            if (offset.isOwnedTerritoryRequired && !IsTerritoryAllowed(player, tileLayer, territoryOwnershipRequirementType))
            {
                SetResult(ref result, ValidityResultType.OutsideTerritory, coord);
                return false;
            }
            // A tile with isBypassVerify skips its terrain type (a coast building's rows out over the sea); its other requirements hold.
            if (!Requirement.CheckRequirements(player, offset.isBypassVerify ? offset.requirements.FindAll(_req => _req.type != Requirement.Type.Terrain_Type) : offset.requirements, tileLayer))
            {
                SetResult(ref result, ValidityResultType.InvalidTerrain, coord);
                return false;
            }
            if (!offset.isBypassSteepnessCheck && offset.autoAdjustType == BuildingBaseOffset.AutoAdjustType.NONE && tileLayer.topHeight - tileLayer.lowHeight > FloorData.maxLandRouteSteepness)
            {
                SetResult(ref result, ValidityResultType.TooSteep, coord);
                return false;
            }
        }
        if (isEntranceFlagRequired && !(layer.flag != null ? layer.flag.ownerData.owner == player : CanPlaceFlag(player, layer)))
        {
            SetResult(ref result, ValidityResultType.Occupied, layer.coord, layer.occupier);
            return false;
        }
        if (requiredTrackLayers != null)
        {
            foreach (FloorTileLayerDirections trackLayer in requiredTrackLayers)
            {
                if (trackLayer.layer == null)
                {
                    SetResult(ref result, ValidityResultType.OutOfBounds, mainCoord);
                    return false;
                }
                if (trackLayer.layer.occupier != null && !(trackLayer.layer.occupier is Track))
                {
                    SetResult(ref result, ValidityResultType.Occupied, trackLayer.layer.coord, trackLayer.layer.occupier);
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// A prepared (not yet played) building command holds its footprint: each tile's prepared
    /// occupier is the preview building, so other placements avoid it.
    /// </summary>
    public void PrepareBuildingSite(Player player, BuildingID buildingTypeId, FloorTileLayer layer, FloorIntVector2 rotation, bool isFlipped, int manualHeightChange, int preparedCommandUId, Building previewBuilding)
    {
        foreach (FloorTileLayer siteLayer in GetBuildingSiteLayers(buildingTypeId, layer, rotation, isFlipped))
        {
            if (siteLayer.preparedOccupier == null)
                siteLayer.SetPreparedOccupier(previewBuilding);
        }
    }

    public void UnprepareBuildingSite(Player player, BuildingID buildingTypeId, FloorTileLayer layer, FloorIntVector2 rotation, bool isFlipped, int manualHeightChange, int preparedCommandUId)
    {
        Entity preview = preparedCommandUIdPreparedEntityDict.TryGetValue(preparedCommandUId, out List<Entity> entities) && entities.Count > 0 ? entities[0] : null;
        foreach (FloorTileLayer siteLayer in GetBuildingSiteLayers(buildingTypeId, layer, rotation, isFlipped))
        {
            if (siteLayer.preparedOccupier != null && siteLayer.preparedOccupier == preview)
                siteLayer.UnsetPreparedOccupier();
        }
    }

    List<FloorTileLayer> GetBuildingSiteLayers(BuildingID buildingTypeId, FloorTileLayer entranceLayer, FloorIntVector2 rotation, bool isFlipped)
    {
        List<FloorTileLayer> baseLayers = new List<FloorTileLayer>();
        BuildingInfo info = codex.GetBuildingInfo(buildingTypeId);
        if (info != null && entranceLayer != null)
            GetBuildingLayers(info, entranceLayer.coord - rotation, rotation, isFlipped, baseLayers, new List<FloorTileLayer>());
        return baseLayers;
    }

    /// <summary>
    /// Sets the layer's corners to the heights a sculpt asked for (each only if it can be set) and
    /// makes them real.
    /// </summary>
    public void SculptFloorTileLayer(FloorTileLayerHeightRef layerHeightRef)
    {
        FloorTileLayer layer = layerHeightRef.layerRef != null ? layerHeightRef.layerRef.GetLayer() : null;
        if (layer == null || layerHeightRef.cornerHeights == null || !layer.CanSculpt())
            return;
        for (int corner = 0; corner < 4 && corner < layerHeightRef.cornerHeights.Length; corner++)
        {
            if (layer.CanSetToHeight(corner, layerHeightRef.cornerHeights[corner]))
                layer.renderUpperHeightData[corner] = layerHeightRef.cornerHeights[corner];
        }
        layer.ConfirmUpperHeights(true);
        layer.RecheckForSecondaryBuildingEntrances();
    }

    /// <summary>
    /// A side of the layer may be reset by the player when the layer may be sculpted and lies in
    /// its territory.
    /// </summary>
    public bool IsValidSideSculpt(Player player, FloorTileLayer layer, int sideIndex)
    {
        return layer != null && sideIndex >= 0 && sideIndex < 4 && layer.CanSculpt() && IsTerritoryAllowed(player, layer, TerritoryOwnershipRequirementType.PlayerOwned);
    }

    /// <summary>
    /// Whether the track piece may be laid at the height on the layer, continuing sourceTrack: every
    /// cell on the map, free (or the source track), dry, in the player's territory.
    /// </summary>
    public bool IsValidTrackPosition(Player player, TrackID trackTypeId, FloorIntVector2 rotation, Track sourceTrack, int height, FloorTileLayer layer, bool isPreview, ref ValidityResult result)
    {
        SetResult(ref result, ValidityResultType.None, layer != null ? layer.coord : FloorIntVector2.ZERO);
        TrackInfo info = TrackInfo.Get(trackTypeId);
        if (info == null || layer == null)
        {
            result.type = ValidityResultType.NotAvailable;
            return false;
        }
        foreach (TrackBaseOffset offset in info.baseOffsets)
        {
            FloorIntVector2 coord = layer.coord + FloorIntVector2.Rotate(offset.coord, rotation);
            FloorTileLayer cell = floorData.IsInBounds(coord) ? floorData.GetLandLayer(coord) : null;
            ValidityResultType type = ValidityResultType.None;
            Entity blocker = null;
            if (cell == null)
                type = ValidityResultType.OutOfBounds;
            else if ((blocker = cell.occupier ?? cell.preparedOccupier) != null && blocker != sourceTrack)
                type = ValidityResultType.Occupied;
            else if (cell.environmentOccupiers.Count > 0)
            {
                blocker = cell.environmentOccupiers[0];
                type = ValidityResultType.Occupied;
            }
            else if (cell.IsBelowWater())
                type = ValidityResultType.Water;
            else if (!IsTerritoryAllowed(player, cell, TerritoryOwnershipRequirementType.PlayerOwned))
                type = ValidityResultType.OutsideTerritory;
            else if (cell.GetRoadCount() > 0)
                type = ValidityResultType.Occupied;
            if (type != ValidityResultType.None)
            {
                SetResult(ref result, type, coord, blocker);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A tunnel may start on the layer going the rotation's way when its mouth and the tile ahead
    /// are on the map, free and in the player's territory. additionalBaseOffsets gets the cells the
    /// mouth covers besides the start, in the tunnel's own frame (forward is rotation 0; the world
    /// frame is that turned by localToWorldRotation).
    /// </summary>
    public bool IsValidTunnel(Player player, TunnelID tunnelTypeId, FloorTileLayer startLayer, int rotationIndex, ref List<FloorIntVector2> additionalBaseOffsets, out int localToWorldRotation, out int localDirectionForward)
    {
        FloorIntVector2 forward = FloorIntVector2.CreateFromRotationInt(rotationIndex);
        localToWorldRotation = rotationIndex;
        localDirectionForward = 0;
        if (startLayer == null || codex.GetEntityInfo(EntityInfo.Type.TUNNEL, (byte)tunnelTypeId) == null)
            return false;
        FloorTileLayer ahead = floorData.GetLandLayer(startLayer.coord + forward);
        foreach (FloorTileLayer layer in new[] { startLayer, ahead })
        {
            if (layer == null || layer.occupier != null || layer.preparedOccupier != null || layer.HasOccupier<TunnelSegment>(out _) || layer.IsBelowWater() || !IsTerritoryAllowed(player, layer, TerritoryOwnershipRequirementType.PlayerOwned))
                return false;
        }
        if (additionalBaseOffsets == null)
            additionalBaseOffsets = new List<FloorIntVector2>();
        additionalBaseOffsets.Add(FloorIntVector2.CreateFromRotationInt(0));
        return true;
    }

    /// <summary>
    /// A road bridge from startLayer to endLayer (in one row or column, at least one tile apart):
    /// its deck runs at the ends' higher ground plus manualHeightChange over the tiles between,
    /// each of which must be on the map, not built on and below the deck; the length within the
    /// type's limits and its research done. Fills a result per deck tile, the cost (items per
    /// segment times segments), and the last layer reached.
    /// </summary>
    public void ValidateRoadBridge(Player player, RoadBridgeID roadBridgeTypeId, FloorTileLayer startLayer, FloorTileLayer endLayer, bool calculateExcessCost, int manualHeightChange, out int totalCost, out FloorTileLayer finalLayer, ref List<RoadBridgeSegmentLayerResult> segmentLayerResults, ref ValidityResult result)
    {
        totalCost = 0;
        finalLayer = startLayer;
        if (segmentLayerResults == null)
            segmentLayerResults = new List<RoadBridgeSegmentLayerResult>();
        segmentLayerResults.Clear();
        SetResult(ref result, ValidityResultType.None, startLayer != null ? startLayer.coord : FloorIntVector2.ZERO);
        if (startLayer == null || endLayer == null)
        {
            result.type = ValidityResultType.OutOfBounds;
            return;
        }
        FloorIntVector2 delta = endLayer.coord - startLayer.coord;
        if ((delta.x != 0 && delta.y != 0) || Mathf.Abs(delta.x + delta.y) < 2)
        {
            result.type = ValidityResultType.InvalidTerrain;
            return;
        }
        foreach (FloorTileLayer end in new[] { startLayer, endLayer })
        {
            if (!IsTerritoryAllowed(player, end, TerritoryOwnershipRequirementType.PlayerOwned))
            {
                SetResult(ref result, ValidityResultType.OutsideTerritory, end.coord);
                return;
            }
        }
        FloorIntVector2 step = FloorIntVector2.Normalise(delta);
        int deckHeight = Mathf.Max(startLayer.topHeight, endLayer.topHeight) + manualHeightChange;
        RoadBridgeInfo info = codex.GetEntityInfo(EntityInfo.Type.ROAD_BRIDGE, (byte)roadBridgeTypeId) as RoadBridgeInfo;
        for (FloorIntVector2 coord = startLayer.coord + step; coord != endLayer.coord; coord = coord + step)
        {
            FloorTile tile = floorData.GetFloorTile(coord);
            FloorTileLayer ground = tile != null ? tile.GetLandLayer() : null;
            bool isError = ground == null || ground.occupier != null || ground.topHeight >= deckHeight || tile.layers.Exists(l => l.type == FloorTileLayer.Type.ROAD_BRIDGE);
            segmentLayerResults.Add(new RoadBridgeSegmentLayerResult { coord = coord, height = deckHeight, isError = isError });
            if (isError && result.type == ValidityResultType.None)
                SetResult(ref result, ground == null ? ValidityResultType.OutOfBounds : ground.occupier != null ? ValidityResultType.Occupied : ValidityResultType.InvalidTerrain, coord, ground != null ? ground.occupier : null);
            if (ground != null)
                finalLayer = ground;
        }
        if (info != null && (segmentLayerResults.Count < info.minLength || (info.maxLength > 0 && segmentLayerResults.Count > info.maxLength)) && result.type == ValidityResultType.None)
            result.type = ValidityResultType.InvalidTerrain;
        if (info != null && player != null && !Requirement.CheckRequirements(player, info.requirements))
            result.type = ValidityResultType.NotResearched;
        int costPerSegment = 0;
        if (info != null)
        {
            foreach (Cost cost in info.costsPerSegment)
                costPerSegment += cost.quantity;
        }
        totalCost = segmentLayerResults.Count * costPerSegment;
        if (result.type == ValidityResultType.None)
            finalLayer = endLayer;
    }

    /// <summary>
    /// A station can make a train when it is finished, has a track at its platform and no train
    /// waits there.
    /// </summary>
    public bool CanCreateTrain(Building station, ref ValidityResult result)
    {
        SetResult(ref result, ValidityResultType.None, station != null && station.occupierData != null ? station.occupierData.mainBaseCoord : FloorIntVector2.ZERO);
        if (station == null || station.trainStationData == null || station.IsUnderConstruction())
            result.type = ValidityResultType.NotAvailable;
        else if (station.trainStationData.GetPlatformDockingLayerTrack() == null)
            result.type = ValidityResultType.NotAvailable;
        else if (station.trainStationData.dockedTrains.Count > 0)
            result.type = ValidityResultType.Occupied;
        return result.type == ValidityResultType.None;
    }

    /// <summary>
    /// (Debug) A transport boat at the port's first free dock.
    /// </summary>
    public TransportBoat CreateTestTransportBoat(Building port)
    {
        BuildingPierData pierData = port.GetDataComponent<BuildingPierData>(EntityDataComponent.TypeID.Building_Pier);
        if (pierData == null || pierData.dockingLocations.Count == 0)
            return null;
        List<FloorTileLayer> dockingLayers = ReusableData.GetLayerList();
        pierData.FindDockingLayersForBoat(out FloorTileLayer dockingLayer, out FloorIntVector2 extraOffset, out BuildingPierDataDockingLocation location, dockingLayers);
        ReusableData.Release(dockingLayers);
        if (dockingLayer == null)
            return null;
        return CreateBoat(BoatID.Lugger, dockingLayer, location != null ? location.direction : pierData.dockingLocations[0].direction, port.ownerData.owner, Boat.State.IDLE) as TransportBoat;
    }

    #endregion

    #region LAND ROUTES

    float GetLandRouteSpeed(LandRouteID routeTypeId)
    {
        LandRouteInfo info = codex.GetEntityInfo(EntityInfo.Type.LAND_ROUTE, (byte)routeTypeId) as LandRouteInfo;
        return info != null && info.speedMultiplier > 0f ? info.speedMultiplier : 1f;
    }

    /// <summary>
    /// A road along the layers, from a flag on the first to a flag on the last (placed when
    /// missing). The tiles between must allow a road. A carrier is asked for to work it. isTempDraw
    /// marks a road drawn only to show a plan. False (and nothing built) when it cannot be laid.
    /// </summary>
    public bool CreateRoad(LandRouteID routeTypeId, List<FloorTileLayer> layers, Player player, bool isTempDraw)
    {
        if (layers == null || layers.Count < 2 || layers.Contains(null))
            return false;
        FloorTileLayer first = layers[0];
        FloorTileLayer last = layers[layers.Count - 1];
        if (first == last || !CanEndRoad(player, first) || !CanEndRoad(player, last))
            return false;
        for (int i = 1; i < layers.Count - 1; i++)
        {
            if (layers[i].GetLandRoutePlacementError(player, routeTypeId, false) != null)
                return false;
        }
        Flag flag1 = first.flag ?? CreateFlag(first, player, false);
        Flag flag2 = last.flag ?? CreateFlag(last, player, false);
        if (flag1 == null || flag2 == null)
            return false;

        LandRoute road = CreateEntity<LandRoute>((byte)routeTypeId);
        road.routeType = LandRoute.RouteType.Road;
        road.isTempDraw = isTempDraw;
        float speed = GetLandRouteSpeed(routeTypeId);
        foreach (FloorTileLayer layer in layers)
        {
            road.AddLayer(layer);
        }
        // Each tile's road shape is worked out from its neighbours on the whole road.
        foreach (FloorTileLayer layer in layers)
        {
            layer.AddRoad(road, speed);
        }
        road.OnCreation(player);
        road.SetFlags(flag1, flag2);
        if (!isTempDraw)
        {
            player.DemandUnit(UnitID.CARRIER, road, -1);
            // Items waiting for a way to their demand may now have one.
            player.RecheckAllItemExports();
        }
        return true;
    }

    bool CanEndRoad(Player player, FloorTileLayer layer)
    {
        Flag flag = layer.flag;
        return flag != null ? flag.ownerData.owner == player : CanPlaceFlag(player, layer);
    }

    /// <summary>
    /// A path along the layers: each tile gets the direction to its neighbours on the path. Every
    /// tile must allow the path (inside the player's territory when so required).
    /// </summary>
    public bool CreatePath(LandRouteID routeTypeId, List<FloorTileLayer> layers, Player player, TerritoryOwnershipRequirementType territoryOwnershipRequirementType, bool isRecheckConnections)
    {
        if (layers == null || layers.Count < 2 || layers.Contains(null))
            return false;
        bool isTerritoryRequired = isTerritoryEnabled && territoryOwnershipRequirementType == TerritoryOwnershipRequirementType.PlayerOwned;
        foreach (FloorTileLayer layer in layers)
        {
            if (layer.flag == null && layer.GetLandRoutePlacementError(player, routeTypeId, isTerritoryRequired) != null)
                return false;
        }
        float speed = GetLandRouteSpeed(routeTypeId);
        for (int i = 0; i < layers.Count - 1; i++)
        {
            FloorIntVector2 dir = layers[i + 1].coord - layers[i].coord;
            layers[i].AddPathDirection(routeTypeId, dir, speed);
            layers[i + 1].AddPathDirection(routeTypeId, -dir, speed);
        }
        if (isRecheckConnections)
        {
            foreach (FloorTileLayer layer in layers)
                player.RecheckBuildingTransportConnectionsFromLayer(layer);
        }
        return true;
    }

    /// <summary>
    /// Removes a road: with isDestroyUnit its carrier goes too; with isRecheckExports the owner's
    /// waiting items look for other routes. False when there was no road to remove.
    /// </summary>
    public bool DestroyLandRoute(LandRoute route, bool isDestroyUnit = true, bool isRecheckExports = true)
    {
        if (route == null || route.isDestroyed)
            return false;
        Player owner = route.ownerData != null ? route.ownerData.owner : null;
        Unit unit = route.unit;
        DestroyEntity(route);
        if (isDestroyUnit && unit != null && !unit.isDestroyed)
            DestroyUnit(unit);
        if (isRecheckExports && owner != null)
            owner.RecheckAllItemExports();
        return true;
    }

    #endregion

    #region RAIL AND BRIDGES

    /// <summary>
    /// A track piece on the layer at the height; with no additional layers it covers the land
    /// layers under its cells.
    /// </summary>
    public Track CreateTrack(TrackID trackTypeId, Player owner, FloorTileLayer baseLayer, FloorIntVector2 rotation, int height, TrackLandMode landMode, Track sourceTrack, List<FloorTileLayer> additionalBaseLayers)
    {
        Track track = CreateEntity<Track>((byte)trackTypeId);
        track.OnCreation(owner, baseLayer, rotation, height, landMode, sourceTrack, additionalBaseLayers);
        return track;
    }

    public void DestroyTrack(Track track) { DestroyEntity(track); }

    /// <summary>
    /// A train of the type made at the station's platform; it runs every tick.
    /// </summary>
    public Train CreateTrain(Building station, int platformIndex, TrainID trainTypeId)
    {
        Train train = CreateEntity<Train>((byte)trainTypeId);
        train.OnCreation(station.ownerData.owner, station, platformIndex);
        AddUpdateEntity(train);
        return train;
    }

    /// <summary>
    /// The train goes; it takes its cars with it.
    /// </summary>
    public void DestroyTrain(Train train) { DestroyEntity(train); }

    /// <summary>
    /// A bridge deck at the height over the ground layer; a track is then laid on its deck layer.
    /// </summary>
    public Bridge CreateBridge(Player owner, BridgeID bridgeTypeId, FloorTileLayer groundLayer, int height, FloorIntVector2 rotation, bool isSupported)
    {
        Bridge bridge = CreateEntity<Bridge>((byte)bridgeTypeId);
        bridge.OnCreation(owner, groundLayer, height, rotation, isSupported);
        return bridge;
    }

    public Tunnel CreateTunnel(Player owner, TunnelID tunnelTypeId, List<FloorIntVector2> coords, int baseHeight, int ceilingHeight)
    {
        Tunnel tunnel = CreateEntity<Tunnel>((byte)tunnelTypeId);
        tunnel.OnCreation(owner, coords, baseHeight, ceilingHeight);
        return tunnel;
    }

    public void DestroyTunnel(Tunnel tunnel) { DestroyEntity(tunnel); }

    /// <summary>
    /// A road bridge over the validated segment layers; the ground changes the validation asked
    /// for are made first.
    /// </summary>
    public RoadBridge CreateRoadBridge(Player owner, RoadBridgeID roadBridgeTypeId, FloorIntVector2 direction, List<RoadBridgeSegmentLayerResult> segmentLayerResults, List<FloorTileLayerAdjustment> layerAdjustments, bool isAutoConstruction)
    {
        if (segmentLayerResults == null || segmentLayerResults.Count == 0)
            return null;
        if (layerAdjustments != null)
        {
            foreach (FloorTileLayerAdjustment adjustment in layerAdjustments)
            {
                if (adjustment.layer == null || adjustment.height < 0)
                    continue;
                for (int corner = 0; corner < 4; corner++)
                    adjustment.layer.SetCornerHeight(adjustment.player, corner, adjustment.height + adjustment.heightOffset, false, adjustment.isBypassVerify, adjustment.isDoNeighbours);
                adjustment.layer.ConfirmUpperHeights();
            }
        }
        RoadBridge roadBridge = CreateEntity<RoadBridge>((byte)roadBridgeTypeId);
        roadBridge.OnCreation(owner, direction, segmentLayerResults, isAutoConstruction);
        return roadBridge;
    }

    public void DestroyRoadBridge(RoadBridge roadBridge) { DestroyEntity(roadBridge); }

    #endregion

    #region BUILDINGS

    /// <summary>
    /// The land layers a building of that kind covers (its occupied offsets, mirrored when
    /// flipped and turned with the rotation) and the layers in front of its entrances (the
    /// info's, else the tile one step from the main tile along the rotation). False when any of
    /// them is off the map.
    /// </summary>
    public bool GetBuildingLayers(BuildingInfo info, FloorIntVector2 mainCoord, FloorIntVector2 rotation, bool isFlipped, List<FloorTileLayer> baseLayers, List<FloorTileLayer> entranceLayers)
    {
        bool isInBounds = true;
        foreach (BuildingBaseOffset baseOffset in info.baseOffsets)
        {
            if (!baseOffset.isOccupy)
                continue;
            FloorTileLayer layer = GetOffsetLayer(mainCoord, baseOffset.coord, rotation, isFlipped);
            if (layer == null)
                isInBounds = false;
            else if (!baseLayers.Contains(layer))
                baseLayers.Add(layer);
        }
        if (info.customEntranceDirections != null && info.customEntranceDirections.Count > 0)
        {
            foreach (FloorIntVector2Direction entrance in info.customEntranceDirections)
            {
                FloorTileLayer layer = GetOffsetLayer(mainCoord, entrance.coord, rotation, isFlipped);
                if (layer == null)
                    isInBounds = false;
                else
                    entranceLayers.Add(layer);
            }
        }
        else
        {
            FloorTileLayer layer = floorData.IsInBounds(mainCoord + rotation) ? floorData.GetLandLayer(mainCoord + rotation) : null;
            if (layer == null)
                isInBounds = false;
            else
                entranceLayers.Add(layer);
        }
        return isInBounds;
    }

    FloorTileLayer GetOffsetLayer(FloorIntVector2 mainCoord, FloorIntVector2 offset, FloorIntVector2 rotation, bool isFlipped)
    {
        FloorIntVector2 coord = mainCoord + FloorIntVector2.Rotate(isFlipped ? FloorIntVector2.Flip(offset) : offset, rotation);
        return floorData.IsInBounds(coord) ? floorData.GetLandLayer(coord) : null;
    }

    /// <summary>
    /// Places a building of the type and age with its entrance on the layer (its main tile one step
    /// back against the rotation). With isCreateFlag a flag is put on its (first) entrance unless
    /// one is there. manualHeightChange raises (or
    /// lowers) the ground under it by that much first.
    /// </summary>
    public Building CreateBuilding(BuildingID buildingTypeId, Age age, FloorTileLayer layer, FloorIntVector2 rotation, bool isFlipped, int manualHeightChange, Player owner, Building.State initialState, bool isCreateFlag, bool isConstructionPaused)
    {
        BuildingInfo info = codex.GetBuildingInfo(buildingTypeId);
        if (info == null || layer == null)
            return null;
        List<FloorTileLayer> baseLayers = new List<FloorTileLayer>();
        List<FloorTileLayer> entranceLayers = new List<FloorTileLayer>();
        FloorIntVector2 mainCoord = layer.coord - rotation;
        if (!GetBuildingLayers(info, mainCoord, rotation, isFlipped, baseLayers, entranceLayers))
            return null;
        FloorTileLayer mainLayer = floorData.GetLandLayer(mainCoord);
        if (manualHeightChange != 0)
        {
            foreach (FloorTileLayer baseLayer in baseLayers)
            {
                for (int corner = 0; corner < 4; corner++)
                    baseLayer.AdjustCornerHeight(corner, manualHeightChange, false, true, false);
            }
        }
        List<Flag> presetFlags = new List<Flag>();
        if (isCreateFlag && entranceLayers.Count > 0)
        {
            Flag flag = entranceLayers[0].flag ?? CreateFlag(entranceLayers[0], owner, true);
            if (flag != null)
                presetFlags.Add(flag);
        }
        Building building = CreateEntity<Building>((byte)buildingTypeId);
        baseLayers.Remove(mainLayer);
        building.OnCustomCreation(owner, age, initialState, rotation, mainLayer, mainCoord, baseLayers, entranceLayers, isFlipped, presetFlags, isConstructionPaused);
        owner.OnAddBuilding(building);
        AddUpdateEntity(building);
        if (owner.IsMe())
            GameEventAggregator.Emit("meBuildingCreated", building);
        return building;
    }

    /// <summary>
    /// Takes a building down: its flag stays, its owner loses it.
    /// </summary>
    public bool DestroyBuilding(Building building)
    {
        Player owner = building != null && building.ownerData != null ? building.ownerData.owner : null;
        if (!DestroyAndReport(building))
            return false;
        if (owner != null && owner.IsMe())
            GameEventAggregator.Emit("meBuildingDestroyed", building);
        return true;
    }

    #endregion

    #region SERIALISE

    /// <summary>
    /// The whole game state, written into a buffer that grows until it fits.
    /// </summary>
    public byte[] GetSerialisation()
    {
        byte[] buffer = new byte[1 << 20];
        while (true)
        {
            try
            {
                int length = Serialise(buffer, 0);
                byte[] result = new byte[length];
                Array.Copy(buffer, result, length);
                return result;
            }
            catch (Exception exception) when (exception is IndexOutOfRangeException || exception is ArgumentException)
            {
                buffer = new byte[buffer.Length * 4];
            }
        }
    }

    /// <summary>
    /// The game's state: its version, tick and settings, the players, the floor, every entity (its
    /// kind and type id, then its own data, in uid order), the scenario, victory and market data,
    /// and the pending player actions.
    /// </summary>
    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(LATEST_BUNDLE_VERSION, buffer, offset);
        offset = DataEncoder.Encode(gameTick, buffer, offset);
        offset = DataEncoder.Encode(nextEntityUId, buffer, offset);
        offset = DataEncoder.Encode(mode, buffer, offset);
        offset = DataEncoder.Encode(isSandbox, buffer, offset);
        offset = DataEncoder.Encode(gameTickLimit, buffer, offset);
        offset = DataEncoder.Encode(activeFrontierId ?? "", buffer, offset);
        offset = DataEncoder.EncodeList(activeModIds, buffer, offset);
        offset = DataEncoder.EncodeList(activeModInstances, buffer, offset);
        offset = DataEncoder.EncodeObj(settings, buffer, offset);
        offset = DataEncoder.EncodeObj(mapGenerationSettings, buffer, offset);
        offset = playerManager.Serialise(buffer, offset);
        offset = DataEncoder.Encode(Player.me != null ? Player.me.gameId : Player.NO_PLAYER_ID, buffer, offset);
        offset = DataEncoder.EncodeObj(floorData, buffer, offset);

        List<int> uids = new List<int>(entityDict.Keys);
        uids.Sort();
        offset = DataEncoder.Encode(uids.Count, buffer, offset);
        foreach (int uid in uids)
        {
            Entity entity = entityDict[uid];
            offset = DataEncoder.Encode((byte)entity.type, buffer, offset);
            offset = DataEncoder.Encode(entity.byteTypeId, buffer, offset);
            offset = entity.Serialise(buffer, offset);
        }
        List<int> dirtyUIds = new List<int>();
        foreach (Entity entity in dirtyEntities)
            dirtyUIds.Add(entity.uid);
        dirtyUIds.Sort();
        offset = DataEncoder.EncodeList(dirtyUIds, buffer, offset);

        offset = DataEncoder.EncodeObj(scenarioData, buffer, offset);
        offset = DataEncoder.EncodeObj(victoryData, buffer, offset);
        offset = DataEncoder.EncodeObj(marketData, buffer, offset);
        offset = DataEncoder.Encode(playerTimestamps.Count, buffer, offset);
        foreach (KeyValuePair<(int tick, int order), PlayerActionTimestamp> pair in playerTimestamps)
        {
            offset = DataEncoder.Encode(pair.Key.tick, buffer, offset);
            offset = pair.Value.Serialise(buffer, offset);
        }
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out int writtenBundleVersion, buffer, offset);
        offset = DataEncoder.Decode(out gameTick, buffer, offset);
        offset = DataEncoder.Decode(out nextEntityUId, buffer, offset);
        offset = DataEncoder.Decode(out mode, buffer, offset);
        offset = DataEncoder.Decode(out isSandbox, buffer, offset);
        offset = DataEncoder.Decode(out gameTickLimit, buffer, offset);
        offset = DataEncoder.Decode(out activeFrontierId, buffer, offset);
        offset = DataEncoder.DecodeList(out activeModIds, buffer, offset);
        offset = DataEncoder.DecodeList(out activeModInstances, buffer, offset);
        offset = DataEncoder.DecodeObj(out settings, buffer, offset);
        offset = DataEncoder.DecodeObj(out mapGenerationSettings, buffer, offset);
        playerManager = new PlayerManager();
        offset = playerManager.Deserialise(buffer, offset);
        offset = DataEncoder.Decode(out byte meGameId, buffer, offset);
        Player.me = playerManager.GetPlayerByGameId(meGameId);
        offset = DataEncoder.DecodeObj(out floorData, buffer, offset);

        offset = DataEncoder.Decode(out int entityCount, buffer, offset);
        List<Entity> loaded = new List<Entity>(entityCount);
        for (int i = 0; i < entityCount; i++)
        {
            offset = DataEncoder.Decode(out byte entityType, buffer, offset);
            offset = DataEncoder.Decode(out byte byteTypeId, buffer, offset);
            Entity entity = (Entity)Activator.CreateInstance(EntityClassResolver.Resolve(GetEntityBaseClass((EntityInfo.Type)entityType), byteTypeId));
            entity.type = (EntityInfo.Type)entityType;
            entity.byteTypeId = byteTypeId;
            offset = entity.Deserialise(buffer, offset);
            entityDict[entity.uid] = entity;
            loaded.Add(entity);
        }
        offset = DataEncoder.DecodeList(out List<int> dirtyUIds, buffer, offset);

        offset = DataEncoder.DecodeObj(out scenarioData, buffer, offset);
        offset = DataEncoder.DecodeObj(out victoryData, buffer, offset);
        offset = DataEncoder.DecodeObj(out marketData, buffer, offset);
        offset = DataEncoder.Decode(out int timestampCount, buffer, offset);
        List<PlayerActionTimestamp> timestamps = new List<PlayerActionTimestamp>();
        for (int i = 0; i < timestampCount; i++)
        {
            offset = DataEncoder.Decode(out int tick, buffer, offset);
            PlayerActionTimestamp timestamp = new PlayerActionTimestamp();
            offset = timestamp.Deserialise(buffer, offset);
            playerTimestamps[(tick, playerTimestampOrder++)] = timestamp;
            timestamps.Add(timestamp);
        }

        // Links are made once everything is read: players, then entities, then the floor.
        playerManager.OnPostDeserialise();
        foreach (Entity entity in loaded)
            entity.OnPostDeserialise();
        foreach (Entity entity in loaded)
        {
            AddUpdateEntity(entity);
            AddToOwnerLists(entity);
            if (GameRender.instance != null)
                GameRender.instance.QueueEntityRenderCreation(entity);
        }
        foreach (int uid in dirtyUIds)
        {
            if (entityDict.TryGetValue(uid, out Entity entity))
                CustomAddDirtyEntity(entity);
        }
        if (floorData != null)
            floorData.OnPostDeserialise();
        foreach (Player player in playerManager.players)
            player.OnPostDeserialiseEntities();
        foreach (PlayerActionTimestamp timestamp in timestamps)
            timestamp.OnPostDeserialise();
        if (scenarioData != null)
            scenarioData.OnPostDeserialise();
        victoryData.OnPostDeserialise();
        marketData.OnPostDeserialise();
        ProcessNaturalGroups();
        return offset;
    }

    /// <summary>
    /// The owner's lists of its buildings, units and flags are not saved: a loaded one is put back
    /// as CreateBuilding/CreateUnit/CreateFlag put it (items, boats, trains and routes do it
    /// themselves).
    /// </summary>
    static void AddToOwnerLists(Entity entity)
    {
        Player owner = entity.ownerData != null ? entity.ownerData.owner : null;
        if (owner == null || owner == Player.noone)
            return;
        if (entity is Building building)
            owner.OnAddBuilding(building);
        else if (entity is Unit unit)
            owner.OnAddUnit(unit);
        else if (entity is Flag flag)
            owner.OnAddFlag(flag);
    }

    static Dictionary<EntityInfo.Type, Type> entityBaseClassDict;

    /// <summary>
    /// The class an entity kind is saved as (Building for BUILDING, ...): the one class whose
    /// kind it is exactly.
    /// </summary>
    static Type GetEntityBaseClass(EntityInfo.Type entityType)
    {
        if (entityBaseClassDict == null)
        {
            entityBaseClassDict = new Dictionary<EntityInfo.Type, Type>();
            foreach (Type type in typeof(Entity).Assembly.GetTypes())
            {
                if (typeof(Entity).IsAssignableFrom(type))
                {
                    EntityInfo.Type kind = EntityInfo.GetEntityType(type);
                    if (kind != EntityInfo.Type._NONE)
                        entityBaseClassDict[kind] = type;
                }
            }
        }
        return entityBaseClassDict[entityType];
    }

    #endregion

    #region CODEX

    /// <summary>
    /// Builds the codex from the registered definitions, unless one is already there and no
    /// reload is asked for.
    /// </summary>
    public void GenerateLatestCodex(bool forceReloaded = false)
    {
        if (codex != null && !forceReloaded)
            return;
        Codex newCodex = new Codex();
        newCodex.Init();
        codex = newCodex;
    }

    /// <summary>
    /// Plays with the given codex (one read from an old save) instead of the latest one.
    /// </summary>
    public void ImportCodex(Codex importedCodex)
    {
        codex = importedCodex;
        codex.BuildLookups();
    }

    #endregion

    #region ENTITIES

    /// <summary>
    /// Gives the entity the next free uid (unless it has one) and adds it to the registry.
    /// </summary>
    public void RegisterEntity(Entity entity)
    {
        if (entity.uid < 0)
            entity.uid = nextEntityUId;
        if (entity.uid >= nextEntityUId && entity.uid < Entity.UID_TEMP_FLORA - 1000000)
            nextEntityUId = entity.uid + 1;
        entityDict[entity.uid] = entity;
    }

    public void UnregisterEntity(Entity entity)
    {
        if (entityDict.TryGetValue(entity.uid, out Entity registered) && registered == entity)
            entityDict.Remove(entity.uid);
    }

    /// <summary>
    /// The entity with that uid if it is a T, else null.
    /// </summary>
    public T GetEntityByUId<T>(int uid) where T : Entity
    {
        return entityDict.TryGetValue(uid, out Entity entity) ? entity as T : null;
    }

    public IEnumerable<Entity> GetAllEntities()
    {
        return entityDict.Values;
    }

    /// <summary>
    /// Every entity that is a T, in uid order.
    /// </summary>
    public List<T> GetEntities<T>() where T : Entity
    {
        List<int> uids = new List<int>(entityDict.Keys);
        uids.Sort();
        List<T> result = new List<T>();
        foreach (int uid in uids)
        {
            if (entityDict[uid] is T entity)
                result.Add(entity);
        }
        return result;
    }

    public List<WaterContent> GetAllWaterContents()
    {
        return GetEntities<WaterContent>();
    }

    public void ForceProcessNaturalGroups()
    {
        ProcessNaturalGroups();
    }

    /// <summary>
    /// Groups the deposits, and the water contents, that touch (also diagonally) and are of one
    /// kind; each entity learns its group id. Mountain mines are listed apart.
    /// </summary>
    public void ProcessNaturalGroups()
    {
        naturalResourceGroupDict.Clear();
        naturalResourceGroups.Clear();
        waterContentGroupDict.Clear();
        mountainNaturalResourceMines = GetEntities<MountainNaturalResourceMine>();

        Dictionary<FloorIntVector2, NaturalResource> resourceByCoord = new Dictionary<FloorIntVector2, NaturalResource>();
        foreach (NaturalResource naturalResource in GetEntities<NaturalResource>())
        {
            if (naturalResource.occupierData != null && naturalResource.occupierData.mainBaseLayer != null)
                resourceByCoord[naturalResource.occupierData.mainBaseCoord] = naturalResource;
        }
        foreach (List<NaturalResource> members in FloodGroups(resourceByCoord, (_a, _b) => _a.typeId == _b.typeId))
        {
            NaturalResourceGroup group = new NaturalResourceGroup();
            group.OnCreation(naturalResourceGroups.Count, members[0].typeId);
            foreach (NaturalResource member in members)
                group.Add(member);
            naturalResourceGroups.Add(group);
            naturalResourceGroupDict[group.id] = group;
        }

        Dictionary<FloorIntVector2, WaterContent> waterByCoord = new Dictionary<FloorIntVector2, WaterContent>();
        foreach (WaterContent waterContent in GetAllWaterContents())
        {
            if (waterContent.occupierData != null && waterContent.occupierData.mainBaseLayer != null)
                waterByCoord[waterContent.occupierData.mainBaseCoord] = waterContent;
        }
        foreach (List<WaterContent> members in FloodGroups(waterByCoord, (_a, _b) => _a.typeId == _b.typeId))
        {
            WaterContentGroup group = new WaterContentGroup();
            group.OnCreation(waterContentGroupDict.Count, members[0].typeId);
            foreach (WaterContent member in members)
                group.Add(member);
            waterContentGroupDict[group.id] = group;
        }
    }

    static List<List<T>> FloodGroups<T>(Dictionary<FloorIntVector2, T> byCoord, Func<T, T, bool> isSameKind) where T : Entity
    {
        List<List<T>> groups = new List<List<T>>();
        HashSet<T> done = new HashSet<T>();
        List<FloorIntVector2> coords = new List<FloorIntVector2>(byCoord.Keys);
        coords.Sort((_a, _b) => byCoord[_a].uid.CompareTo(byCoord[_b].uid));
        foreach (FloorIntVector2 start in coords)
        {
            if (done.Contains(byCoord[start]))
                continue;
            List<T> members = new List<T>();
            Queue<FloorIntVector2> open = new Queue<FloorIntVector2>();
            open.Enqueue(start);
            done.Add(byCoord[start]);
            while (open.Count > 0)
            {
                FloorIntVector2 coord = open.Dequeue();
                members.Add(byCoord[coord]);
                for (int dx = -1; dx <= 1; dx++)
                {
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        FloorIntVector2 next = new FloorIntVector2(coord.x + dx, coord.y + dy);
                        if (byCoord.TryGetValue(next, out T other) && !done.Contains(other) && isSameKind(byCoord[start], other))
                        {
                            done.Add(other);
                            open.Enqueue(next);
                        }
                    }
                }
            }
            groups.Add(members);
        }
        return groups;
    }

    /// <summary>
    /// Makes the entity of the class that fits T and the type id and gives it a uid; the caller
    /// then runs its creation. Its render is made at the end of the frame.
    /// </summary>
    public T CreateEntity<T>(byte byteTypeId) where T : Entity
    {
        T entity = Entity.GenerateObject<T>(byteTypeId);
        RegisterEntity(entity);
        if (GameRender.instance != null)
            GameRender.instance.QueueEntityRenderCreation(entity);
        return entity;
    }

    /// <summary>
    /// The entity's CustomUpdate runs every tick until CustomRemoveDirtyEntity.
    /// </summary>
    public void CustomAddDirtyEntity(Entity entity)
    {
        if (dirtyEntities.Add(entity) && !updateEntities.Contains(entity))
            updateEntities.Add(entity);
    }

    public void CustomRemoveDirtyEntity(Entity entity)
    {
        if (dirtyEntities.Remove(entity) && !IsAlwaysUpdated(entity))
            updateEntities.Remove(entity);
    }

    static bool IsAlwaysUpdated(Entity entity)
    {
        return entity is Unit || entity is Animal || entity is Projectile || entity is Boat || entity is Building || entity is Train;
    }

    /// <summary>
    /// Registers a newly made or loaded entity for per-tick updates when its kind needs them.
    /// </summary>
    void AddUpdateEntity(Entity entity)
    {
        if (IsAlwaysUpdated(entity) && !updateEntities.Contains(entity))
            updateEntities.Add(entity);
    }

    public Item CreateItem(ItemID itemTypeId, Player owner, Building sourceBuilding, Unit creatorUnit = null)
    {
        Item item = CreateEntity<Item>((byte)itemTypeId);
        item.OnCreation(owner, sourceBuilding, creatorUnit);
        // An item a building makes counts as produced by its owner; the first a unit makes of its
        // type is announced.
        if (sourceBuilding != null && owner != null)
        {
            if (creatorUnit != null && !owner.HasProducedItem(itemTypeId))
                owner.AddNotification(new Notification2FirstResourceGenerated { itemTypeId = itemTypeId, botName = creatorUnit.GetName() }, sourceBuilding.uid, sourceBuilding.occupierData.mainBaseLayer.coord);
            owner.RegisterItemProduced(itemTypeId);
        }
        return item;
    }

    /// <summary>
    /// A unit of the type on the layer; a printing building (one that makes units) is kept on the
    /// unit until its printing completes.
    /// </summary>
    public Unit CreateUnit(UnitID unitTypeId, FloorTileLayer layer, Player owner, Building printingBuilding, int buildingUnitId = -1)
    {
        Unit unit = CreateEntity<Unit>((byte)unitTypeId);
        if (printingBuilding != null)
            unit.SetPrintingBuilding(printingBuilding);
        unit.OnCreation(owner, layer);
        owner.OnAddUnit(unit);
        AddUpdateEntity(unit);
        return unit;
    }

    /// <summary>
    /// A flag on a free, dry layer inside the player's territory (anywhere when isForced), or null.
    /// </summary>
    public Flag CreateFlag(FloorTileLayer layer, Player owner, bool isForced)
    {
        if (layer == null || (!isForced && !CanPlaceFlag(owner, layer)))
            return null;
        Flag flag = CreateEntity<Flag>((byte)FlagID.STANDARD);
        flag.OnCreation(owner, layer);
        owner.OnAddFlag(flag);
        return flag;
    }

    public bool CanPlaceFlag(Player owner, FloorTileLayer layer)
    {
        if (layer.occupier != null || layer.preparedOccupier != null || layer.IsWater() || layer.environmentOccupiers.Count > 0)
            return false;
        return !isTerritoryEnabled || layer.parentTile.owner == owner;
    }

    public Flora CreateFlora(FloraID floraTypeId, FloorTileLayer layer, FloorIntVector2 rotation, Vector3 subPosition = default(Vector3), float subRotation = 0f, float presetScale = 1f)
    {
        Flora flora = CreateEntity<Flora>((byte)floraTypeId);
        flora.OnCreation(layer, rotation, subPosition, subRotation, presetScale);
        return flora;
    }

    public WaterContent CreateWaterContent(WaterContentID waterContentTypeId, FloorTileLayer layer)
    {
        WaterContent waterContent = CreateEntity<WaterContent>((byte)waterContentTypeId);
        waterContent.OnCreation(layer, null, FloorIntVector2.DEFAULT_ROTATION);
        return waterContent;
    }

    public NaturalResource CreateNaturalResource(NaturalResourceID naturalResourceTypeId, FloorTileLayer layer)
    {
        NaturalResource naturalResource = CreateEntity<NaturalResource>((byte)naturalResourceTypeId);
        naturalResource.OnCreation(layer);
        return naturalResource;
    }

    public Structure CreateStructure(StructureID structureTypeId, FloorTileLayer layer, FloorIntVector2 rotation, Player owner, Building parentBuilding)
    {
        Structure structure = CreateEntity<Structure>((byte)structureTypeId);
        structure.OnCreation(owner, parentBuilding, layer, rotation);
        return structure;
    }

    public Animal CreateAnimal(AnimalID animalTypeId, FloorTileLayer layer, Building ownerBuilding, Structure parentStructure)
    {
        Animal animal = CreateEntity<Animal>((byte)animalTypeId);
        animal.OnCustomCreation(ownerBuilding, parentStructure, layer);
        AddUpdateEntity(animal);
        return animal;
    }

    public Boat CreateBoat(BoatID boatTypeId, FloorTileLayer layer, FloorIntVector2 direction, Player owner, Boat.State initialState)
    {
        Boat boat = CreateEntity<Boat>((byte)boatTypeId);
        boat.OnCreation(owner, layer, direction, initialState);
        AddUpdateEntity(boat);
        return boat;
    }

    public Utility CreateUtility(UtilityID utilityTypeId, FloorTileLayer layer, FloorIntVector2 rotation)
    {
        Utility utility = CreateEntity<Utility>((byte)utilityTypeId);
        utility.OnCreation(layer, rotation);
        return utility;
    }

    /// <summary>
    /// Removes any entity from the game: it is destroyed, leaves its owner's lists and the
    /// registry.
    /// </summary>
    public void DestroyEntity(Entity entity)
    {
        if (entity == null || entity.isDestroyed)
            return;
        Player owner = entity.ownerData != null ? entity.ownerData.owner : null;
        entity.Destroy();
        if (owner != null)
        {
            if (entity is Building building)
                owner.OnRemoveBuilding(building);
            else if (entity is Unit unit)
                owner.OnRemoveUnit(unit);
            else if (entity is Flag flag)
                owner.OnRemoveFlag(flag);
            else if (entity is Item item)
                owner.OnRemoveItem(item);
            else if (entity is Boat boat)
                owner.OnRemoveBoat(boat);
            else if (entity is LandRoute landRoute)
                owner.OnDestroyLandRoute(landRoute);
        }
        dirtyEntities.Remove(entity);
        updateEntities.Remove(entity);
        UnregisterEntity(entity);
    }

    /// <summary>
    /// isManual: destroyed on the player's order rather than by the game.
    /// </summary>
    public void DestroyItem(Player player, Item item, bool isManual)
    {
        DestroyEntity(item);
        if (isManual && player != null && player.IsMe())
            GameEventAggregator.Emit("meItemDestroyed", item);
    }

    /// <summary>
    /// An item that can reach no building that wants it is thrown away.
    /// </summary>
    public void DestroyUnroutableItem(Player player, Item item, Building lastDestinationBuilding, Entity location)
    {
        Debug.LogFormat("<{0}> Unroutable item destroyed: {1}, last destination: {2}, at: {3}", gameTick, item, lastDestinationBuilding, location);
        DestroyItem(player, item, false);
    }

    /// <summary>
    /// An item used up by production or a need; it leaves the game.
    /// </summary>
    public void ConsumeItem(Player player, Item item)
    {
        DestroyItem(player, item, false);
    }

    /// <summary>
    /// A shot from one military building at another: it flies from the source's main tile to the
    /// target's fire location and hits when it lands.
    /// </summary>
    public Projectile CreateProjectile(ProjectileID projectileTypeId, Building sourceBuilding, Building targetBuilding, bool isFirst, int damage)
    {
        Projectile projectile = CreateEntity<Projectile>((byte)projectileTypeId);
        projectile.OnCreation(sourceBuilding, isFirst, damage);
        projectile.targetBuilding = targetBuilding;
        FloorIntVector2 startCoord = sourceBuilding.occupierData.mainBaseCoord;
        FloorVector3 target = targetBuilding.militaryData.GetTargetFireLocation();
        // Locomotor positions are in 1/10000-tile units.
        projectile.directLocomotorData.SetPath(new FloorVector2((startCoord.x + 0.5f) * 10000f, (startCoord.y + 0.5f) * 10000f), new FloorVector2(target.x * 10000f, target.z * 10000f));
        AddUpdateEntity(projectile);
        return projectile;
    }

    public void DestroyUnit(Unit unit) { DestroyEntity(unit); }
    public bool DestroyFlag(Flag flag) { return DestroyAndReport(flag); }
    public void DestroyFlora(Flora flora) { DestroyEntity(flora); }
    public void DestroyWaterContent(WaterContent waterContent) { DestroyEntity(waterContent); }
    public void DestroyNaturalResource(NaturalResource naturalResource) { DestroyEntity(naturalResource); }
    public bool DestroyStructure(Structure structure) { return DestroyAndReport(structure); }

    /// <summary>
    /// Destroys the entity; false when there was nothing (left) to destroy.
    /// </summary>
    bool DestroyAndReport(Entity entity)
    {
        if (entity == null || entity.isDestroyed)
            return false;
        DestroyEntity(entity);
        return true;
    }
    public void DestroyAnimal(Animal animal) { DestroyEntity(animal); }
    public void DestroyBoat(Boat boat) { DestroyEntity(boat); }
    public void DestroyUtility(Utility utility) { DestroyEntity(utility); }
    public void DestroyProjectile(Projectile projectile) { DestroyEntity(projectile); }

    #endregion
}
