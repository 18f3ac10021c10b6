using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using MiroRix.Network;
using MiroRix.UI;
using StandIn;
using Xunit;

[Collection("program")]
public class MultiplayerTests
{
    /// <summary>
    /// A second player's program in this process: its own copy of the stand-in engine and the
    /// game's scripts (so its own statics), booted as the player does, with its own saved data.
    /// </summary>
    sealed class SecondProgram : AssemblyLoadContext
    {
        readonly Assembly stubs;
        readonly Assembly scripts;
        readonly Action frame;

        /// <param name="launchCommandLine">What Steam launched it with (a friend's connect string for Join Game).</param>
        public SecondProgram(string dataPath, string launchCommandLine = "") : base("second player")
        {
            stubs = LoadFromAssemblyName(new AssemblyName("Stubs"));
            scripts = LoadFromAssemblyName(new AssemblyName("Scripts"));
            object state = stubs.GetType("StandIn.Engine").GetField("s").GetValue(null);
            state.GetType().GetField("persistentDataPath").SetValue(state, dataPath);
            stubs.GetType("Steamworks.SteamApps").GetField("launchCommandLine", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, launchCommandLine);
            Type host = stubs.GetType("StandIn.Host");
            host.GetMethod("Boot").Invoke(null, new object[] { scripts, "CoreManager" });
            frame = (Action)Delegate.CreateDelegate(typeof(Action), host.GetMethod("Frame"));
            frame();
        }

        protected override Assembly Load(AssemblyName name)
        {
            return name.Name == "Stubs" || name.Name == "Scripts" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }

        public void Frame() => frame();

        public Type Type(string name) => scripts.GetType(name) ?? stubs.GetType(name);

        /// <summary>A static field or property of one of its types (an instance, Player.me).</summary>
        public dynamic Static(string typeName, string member)
        {
            Type type = Type(typeName);
            FieldInfo field = type.GetField(member, BindingFlags.Public | BindingFlags.Static);
            return field != null ? field.GetValue(null) : type.GetProperty(member, BindingFlags.Public | BindingFlags.Static).GetValue(null);
        }

        public dynamic Window => Static("MiroRix.UI.WindowManager", "instance").GetCurrentWindow();
        public dynamic Game => Static("Game", "instance");
        public dynamic Network => Static("MiroRix.Network.GameNetworkManager", "instance");

        public void Shutdown() => stubs.GetType("StandIn.Host").GetMethod("Shutdown").Invoke(null, null);
    }

    static string NameOf(object o) => o == null ? "none" : o.GetType().Name;

    /// <summary>A window's own click handler (some are private, wired to its buttons).</summary>
    static void Click(object window, string handler)
    {
        window.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, null);
    }

    /// <summary>A port for the relay whose next port (the game store) is free too.</summary>
    static int FreeRelayPort()
    {
        while (true)
        {
            TcpListener first = new TcpListener(IPAddress.Loopback, 0);
            first.Start();
            int port = ((IPEndPoint)first.LocalEndpoint).Port;
            first.Stop();
            try
            {
                TcpListener next = new TcpListener(IPAddress.Loopback, port + 1);
                next.Start();
                next.Stop();
                return port;
            }
            catch (SocketException)
            {
            }
        }
    }

    /// <summary>The relay stays in this process on the port the first test started it on: the tests share it.</summary>
    static readonly string relayPort = FreeRelayPort().ToString();

    SecondProgram joiner;
    string joinerData;

    /// <summary>Frames on both programs, in turn, until the condition holds (at most the given seconds).</summary>
    void RunUntil(Func<bool> condition, string what, int seconds = 30)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition() && watch.Elapsed.TotalSeconds < seconds)
        {
            Host.Frame();
            joiner?.Frame();
        }
        Assert.True(condition(), what + ": host " + NameOf(WindowManager.instance.GetCurrentWindow()) + " tick " + (Game.instance != null ? Game.instance.gameTick : -1)
            + ", joiner " + (joiner == null ? "not started" : NameOf(joiner.Window) + " tick " + (joiner.Game != null ? (int)joiner.Game.gameTick : -1)) + "\n" + string.Join("\n", TestProgram.log.TakeLast(30)));
    }

    void RunFrames(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Host.Frame();
            joiner.Frame();
        }
    }

    /// <summary>
    /// Boots the host here with a fresh profile (a data folder of its own), runs the play, and
    /// shuts down both programs; the second program is booted by the play.
    /// </summary>
    void WithTwoPrograms(Action play)
    {
        string oldPort = Environment.GetEnvironmentVariable("PHOTON_RELAY_PORT");
        Environment.SetEnvironmentVariable("PHOTON_RELAY_PORT", relayPort);
        string hostData = Path.Combine(Path.GetTempPath(), "mp-host-" + Guid.NewGuid().ToString("N"));
        joinerData = Path.Combine(Path.GetTempPath(), "mp-joiner-" + Guid.NewGuid().ToString("N"));
        try
        {
            TestProgram.Start(() =>
            {
                // Its saves (a resync writes several) go to a folder of its own, as the joiner's do.
                object state = typeof(Host).Assembly.GetType("StandIn.Engine").GetField("s").GetValue(null);
                state.GetType().GetField("persistentDataPath").SetValue(state, hostData);
                Directory.CreateDirectory(hostData);
            });
            Directory.CreateDirectory(joinerData);
            play();
        }
        finally
        {
            joiner?.Shutdown();
            Host.Shutdown();
            Environment.SetEnvironmentVariable("PHOTON_RELAY_PORT", oldPort);
            foreach (string folder in new[] { hostData, joinerData })
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }

    /// <summary>
    /// One program hosts a random map for two, the other finds it in the public list and
    /// joins (an unknown code refused); the host starts, both load the same map, each on their own
    /// colony; commands from each run on both at the same tick; a speed both request changes both;
    /// a desync is resynced and play goes on; a concession ends the game for both.
    /// </summary>
    [Fact]
    public void TwoProgramsPlayOneGameThroughTheRelay()
    {
        WithTwoPrograms(() =>
        {
            joiner = new SecondProgram(joinerData);
            PlayBoth();
        });
    }

    /// <summary>
    /// A private game, in no public list: a friend's program that Steam launches with the host's
    /// invite (Join Game on the host's rich presence) offers it at the main menu, joins on Yes and
    /// is seated by the host. The host chose three seats and gave one to the AI: past the first
    /// sync check both games sampled the same units and items, and the AI's sites stand on both.
    /// </summary>
    [Fact]
    public void AFriendLaunchedWithTheHostsInviteJoinsItsPrivateGame()
    {
        WithTwoPrograms(() =>
        {
            Assert.IsType<MainMenuWindow>(WindowManager.instance.GetCurrentWindow()).ClickMultiplayer();
            Assert.IsType<MultiplayerMenuWindow>(WindowManager.instance.GetCurrentWindow()).ClickFreePlay();
            RunUntil(() => WindowManager.instance.GetCurrentWindow() is PlayMultiplayerWindow lobby && lobby.isEnabled, "host in the lobby");
            ((PlayMultiplayerWindow)WindowManager.instance.GetCurrentWindow()).ClickHostPrivateGame();
            RunUntil(() => WindowManager.instance.GetCurrentWindow() is HostMultiplayerWindow host && host.isEnabled, "host window");
            ChooseRandomMap(1);
            ((HostMultiplayerWindow)WindowManager.instance.GetCurrentWindow()).ClickHostGame();
            var presence = (System.Collections.Generic.Dictionary<string, string>)typeof(Steamworks.SteamFriends).GetField("richPresence", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            RunUntil(() => WindowManager.instance.GetCurrentWindow() is PlayMultiplayerRoomWindow && presence.ContainsKey("connect"), "host's room open to friends");

            string gameId = ProjectRomeUser.me.multiplayerGameSettings.gameId;
            Assert.True(ProjectRomeUser.me.multiplayerGameSettings.isPrivateGame);
            Assert.StartsWith(MultiplayerGameSettings.INVITE_PREFIX, presence["connect"]);
            var room = (PlayMultiplayerRoomWindow)WindowManager.instance.GetCurrentWindow();
            room.playerRowHolder.GetComponentsInChildren<PlayMultiplayerRoomPlayerRowUI>()[2].ClickSetToAI();
            joiner = new SecondProgram(joinerData, presence["connect"]);
            RunUntil(() => NameOf(joiner.Window) == "AlertWindow" && joiner.Window.isEnabled, "the invite offered");
            Assert.Contains(gameId, (string)joiner.Window.messageLbl.text);
            Click(joiner.Window, "ClickYes");

            RunUntil(() => NameOf(joiner.Window) == "PlayMultiplayerRoomWindow" && room.startBtn.interactable, "friend seated");
            Assert.Equal(gameId, (string)joiner.Network.GetRoomProperties()["GameID"]);

            room.ClickStartGame();
            RunUntil(() => Game.instance != null && Game.instance.gameTick > 900 && joiner.Game != null && (int)joiner.Game.gameTick > 900, "both past the first sync check", 120);
            Game game = Game.instance;
            dynamic other = joiner.Game;
            Assert.Equal(3, game.playerManager.players.Count);
            Assert.True(game.playerManager.players[2].IsAI() && (bool)other.playerManager.players[2].IsAI());
            Assert.False(GameNetworkManager.instance.isResyncInProgress || (bool)joiner.Network.isResyncInProgress);
            Assert.True(game.multiplayerSyncCheckDataDict.ContainsKey(600) && (bool)other.multiplayerSyncCheckDataDict.ContainsKey(600), "the games were resynced");
            MultiplayerSyncCheckData sample = game.multiplayerSyncCheckDataDict[600];
            Assert.Equal(sample.unitUIds, (int[])other.multiplayerSyncCheckDataDict[600].unitUIds);
            Assert.Equal(sample.itemUIds, (int[])other.multiplayerSyncCheckDataDict[600].itemUIds);
            var aiBuildings = game.playerManager.players[2].buildings.Select(b => b.uid).ToList();
            var joinerAIBuildings = new System.Collections.Generic.List<int>();
            foreach (dynamic building in other.playerManager.players[2].buildings)
                joinerAIBuildings.Add((int)building.uid);
            Assert.True(aiBuildings.Count > 1, "the AI placed no site");
            Assert.Equal(aiBuildings, joinerAIBuildings);
        });
    }

    /// <summary>
    /// The host's choice of map on the desktop build: a map for two, made in the editor, published
    /// from My Maps and subscribed in the map browser, is listed once under Workshop; its row leaves
    /// the list with the filter, and a second search lists it once again. Backing out of the choice
    /// keeps the random map; a random map for one team of two is generated for two players.
    /// </summary>
    [Fact]
    public void AHostChoosesAmongItsWorkshopMapsAndRandomTeams()
    {
        WithTwoPrograms(() =>
        {
            // A map for two, made in the editor, saved and published from My Maps.
            Assert.IsType<MainMenuWindow>(WindowManager.instance.GetCurrentWindow()).ClickMapEditor();
            SharedGroundTests.WaitForWindow<MapEditorMenuWindow>().ClickNewScenario();
            var create = SharedGroundTests.WaitForWindow<NewScenarioWindow>();
            create.ClickToggleFlat(true);
            create.ClickCreateScenario();
            SharedGroundTests.WaitForWindow<MapEditorIntroWindow>().ClickOk();
            RunUntil(() => Game.instance != null && Game.instance.mode == Game.Mode.MAP_EDITOR && Game.instance.floorData != null && WindowManager.instance.GetCurrentWindow() == null, "editor");
            int size = Game.instance.floorData.width;
            foreach (int at in new[] { size / 3, size * 2 / 3 })
            {
                MapEditorUI.instance.ClickAddPlayer();
                MapEditorTests.ClickTile(new FloorIntVector2(at, at));
            }
            Assert.Equal(2, Game.instance.editorCurrentScenarioGame.scenarioData.players.Count);
            WindowManager.instance.OpenWindow<ScenarioMenuWindow>();
            SharedGroundTests.WaitForWindow<ScenarioMenuWindow>().ClickSave();
            var save = SharedGroundTests.WaitForWindow<SaveScenarioWindow>();
            save.nameIpt.text = "duel";
            save.ClickSave();
            SharedGroundTests.WaitForWindow<AlertWindow>().okBtn.onClick.Invoke();
            WindowManager.instance.OpenWindow<ScenarioMenuWindow>();
            SharedGroundTests.WaitForWindow<ScenarioMenuWindow>().ClickMyMaps();
            var maps = SharedGroundTests.WaitForWindow<ScenarioManagerWindow>();
            RunUntil(() => maps.contents.GetComponentsInChildren<ScenarioManagerRowUI>().Length == 1, "the map in My Maps");
            maps.contents.GetComponentsInChildren<ScenarioManagerRowUI>().Single().Select(true);
            string title = maps.scenarioPanel.scenarioGame.title;
            maps.scenarioPanel.ClickPublish();
            var publishing = SharedGroundTests.WaitForWindow<PublishingScenarioWindow>();
            RunUntil(() => publishing.okButtonGameObject.activeSelf, "published");
            ulong itemId = ResourceSingleton<ScenarioManager>.Instance.GetUserScenario("duel" + ScenarioManager.EXTENSION).workshopPublishedFileId;
            publishing.ClickOK();
            SharedGroundTests.WaitForWindow<ScenarioManagerWindow>().ClickClose();
            SharedGroundTests.WaitForWindow<ScenarioMenuWindow>().ClickQuit();

            // Subscribed in the map browser.
            SharedGroundTests.WaitForWindow<MainMenuWindow>().ClickCustomMaps();
            var browser = SharedGroundTests.WaitForWindow<ScenarioBrowserWindow>();
            browser.SetSearchType_All(true);
            browser.OnEndEditSearchText(title);
            RunUntil(() => browser.contents.GetComponentsInChildren<ScenarioBrowserRowUI>().Length > 0, "the map found");
            browser.contents.GetComponentsInChildren<ScenarioBrowserRowUI>().Single().Select();
            browser.scenarioBrowserPanel.ClickSubscribe();
            RunUntil(() => ResourceSingleton<ScenarioManager>.Instance.GetWorkshopScenarioFiles().Count == 1, "the map installed");
            browser.ClickClose();

            // The desktop build offers the Workshop to a host.
            ResourceSingleton<ProjectRomeSettings>.Instance.platformType = ProjectRomeSettings.PlatformType.StandaloneWindows;
            SharedGroundTests.WaitForWindow<MainMenuWindow>().ClickMultiplayer();
            SharedGroundTests.WaitForWindow<MultiplayerMenuWindow>().ClickFreePlay();
            RunUntil(() => WindowManager.instance.GetCurrentWindow() is PlayMultiplayerWindow lobby && lobby.isEnabled, "host in the lobby");
            ((PlayMultiplayerWindow)WindowManager.instance.GetCurrentWindow()).ClickHostPublicGame();
            RunUntil(() => WindowManager.instance.GetCurrentWindow() is HostMultiplayerWindow host && host.isEnabled, "host window");

            // Choose map opens on the random map, and Back keeps it.
            ((HostMultiplayerWindow)WindowManager.instance.GetCurrentWindow()).ClickChooseScenario();
            SharedGroundTests.WaitForWindow<HostMultiplayerChooseScenarioWindow>().ClickBack();
            SharedGroundTests.WaitForWindow<HostMultiplayerWindow>();
            Assert.NotNull(ProjectRomeUser.me.multiplayerGameSettings.mapGenerationSettings);

            // Random, one team of two: a map for two.
            ((HostMultiplayerWindow)WindowManager.instance.GetCurrentWindow()).ClickChooseScenario();
            var choose = SharedGroundTests.WaitForWindow<HostMultiplayerChooseScenarioWindow>();
            choose.OnToggleTeamModeTeam(true);
            choose.randomGamePanelUI.ClickConfirm();
            var hostWindow = SharedGroundTests.WaitForWindow<HostMultiplayerWindow>();
            Assert.Equal(2, ProjectRomeUser.me.multiplayerGameSettings.GetPlayerCount());
            Assert.Equal(2, ProjectRomeUser.me.multiplayerGameSettings.mapGenerationSettings.playerSpecs.Count);
            hostWindow.ClickChooseScenario();

            // Workshop: the map listed once; Official: gone; Workshop again: once.
            choose = SharedGroundTests.WaitForWindow<HostMultiplayerChooseScenarioWindow>();
            // Reopened on the team map, free-for-all starts with two seats.
            choose.OnToggleTeamModePvP(true);
            Assert.Equal(2, ProjectRomeUser.me.multiplayerGameSettings.playerSpecs.Count);
            Assert.True(choose.workshopTgl.gameObject.activeSelf);
            HostMultiplayerChooseScenarioRowUI[] WorkshopRows() => choose.resolutionRowHolder.GetComponentsInChildren<HostMultiplayerChooseScenarioRowUI>();
            choose.OnToggleFilterWorkshop(true);
            RunUntil(() => WorkshopRows().Length > 0, "the Workshop map listed");
            Assert.Single(WorkshopRows());
            choose.OnToggleFilterOfficial(true);
            Assert.Empty(WorkshopRows());
            choose.OnToggleFilterWorkshop(true);
            RunUntil(() => WorkshopRows().Length > 0, "the Workshop map listed again");
            Host.RunFrames(10);
            Assert.Equal(itemId, Assert.Single(WorkshopRows()).details.m_nPublishedFileId.m_PublishedFileId);
        });
    }

    /// <summary>Host window: Choose map → Random, seed 4242 typed, the free-for-all seats raised by the given count, Confirm.</summary>
    static void ChooseRandomMap(int moreSeats)
    {
        ((HostMultiplayerWindow)WindowManager.instance.GetCurrentWindow()).ClickChooseScenario();
        var choose = SharedGroundTests.WaitForWindow<HostMultiplayerChooseScenarioWindow>();
        choose.randomGamePanelUI.OnEndEdit("4242");
        for (int i = 0; i < moreSeats; i++)
            choose.ClickIncreasePvPPlayerCount();
        choose.randomGamePanelUI.ClickConfirm();
        SharedGroundTests.WaitForWindow<HostMultiplayerWindow>();
    }

    void PlayBoth()
    {
        // Host: main menu, multiplayer, free play (the lobby), host a public game.
        Assert.IsType<MainMenuWindow>(WindowManager.instance.GetCurrentWindow()).ClickMultiplayer();
        Assert.IsType<MultiplayerMenuWindow>(WindowManager.instance.GetCurrentWindow()).ClickFreePlay();
        joiner.Window.ClickMultiplayer();
        joiner.Window.ClickFreePlay();
        RunUntil(() => WindowManager.instance.GetCurrentWindow() is PlayMultiplayerWindow lobby && lobby.isEnabled && NameOf(joiner.Window) == "PlayMultiplayerWindow" && joiner.Window.isEnabled, "both in the lobby");
        ((PlayMultiplayerWindow)WindowManager.instance.GetCurrentWindow()).ClickHostPublicGame();
        RunUntil(() => WindowManager.instance.GetCurrentWindow() is HostMultiplayerWindow host && host.isEnabled, "host window");
        // No core multiplayer map ships: a random map for two; Choose map → Random, confirmed twice,
        // keeps two seats. The host wins by domination, added on the victory conditions window.
        Assert.Equal(ScenarioGame.Type.Random, ProjectRomeUser.me.multiplayerGameSettings.scenarioGameType);
        ChooseRandomMap(0);
        ChooseRandomMap(0);
        ((HostMultiplayerWindow)WindowManager.instance.GetCurrentWindow()).ClickChangeVictoryConditions();
        var manage = SharedGroundTests.WaitForWindow<ManageVictoryConditionsWindow>();
        manage.ClickAddVictoryConditionGroup();
        manage.victoryConditionRowHolderTfm.GetComponentInChildren<HostMultiplayerVictoryConditionGroupRowUI>().ClickAdd();
        SharedGroundTests.WaitForWindow<CreateVictoryConditionWindow>().rowHolderTfm.GetComponentInChildren<CreateVictoryDominationConditionRowUI>().ClickAdd();
        SharedGroundTests.WaitForWindow<ManageVictoryConditionsWindow>().ClickClose();
        SharedGroundTests.WaitForWindow<HostMultiplayerWindow>().ClickHostGame();

        // Joiner: a blank code does nothing, an unknown one is refused and OK leads back to the lobby.
        joiner.Window.joinNameIpt.text = "  ";
        joiner.Window.ClickJoinGame();
        Assert.Equal("PlayMultiplayerWindow", NameOf(joiner.Window));
        joiner.Window.joinNameIpt.text = "NOSUCHGAME";
        joiner.Window.ClickJoinGame();
        RunUntil(() => NameOf(joiner.Window) == "AlertWindow" && joiner.Window.isEnabled, "unknown code refused");
        Assert.Contains("NOSUCHGAME", (string)joiner.Window.messageLbl.text);
        Click(joiner.Window, "ClickOk");
        RunUntil(() => NameOf(joiner.Window) == "PlayMultiplayerWindow" && joiner.Window.isEnabled, "back in the lobby");

        // The host's room is listed with its settings read back whole.
        RunUntil(() => WindowManager.instance.GetCurrentWindow() is PlayMultiplayerRoomWindow, "host's room");
        Type rowType = joiner.Type("PlayMultiplayerPublicGameRowUI");
        RunUntil(() => joiner.Window.joinRowHolder.GetComponentsInChildren(rowType).Length == 1, "host's game listed", 60);
        dynamic row = joiner.Window.joinRowHolder.GetComponentsInChildren(rowType)[0];
        Assert.Equal(ProjectRomeUser.me.multiplayerGameSettings.gameId, (string)row.gameName);
        Assert.Equal(ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion, (int)row.gameSettings.bundleVersion);
        Assert.Equal(2, (int)row.gameSettings.playerSpecs.Count);
        Assert.Equal(2, (int)row.gameSettings.mapGenerationSettings.playerSpecs.Count);
        Assert.Equal((int)ScenarioVictoryID.Domination, (int)row.gameSettings.victoryConditionGroups[0].victoryConditionInfos[0].typeId);
        row.ClickJoin();

        // The host seats the joiner; once every human seat is filled it starts the game.
        var room = (PlayMultiplayerRoomWindow)WindowManager.instance.GetCurrentWindow();
        RunUntil(() => NameOf(joiner.Window) == "PlayMultiplayerRoomWindow" && room.startBtn.interactable, "joiner seated");
        room.ClickStartGame();
        RunUntil(() => Game.instance != null && Game.instance.isRunning && Game.instance.gameTick > 0 && joiner.Game != null && joiner.Game.isRunning && joiner.Game.gameTick > 0, "both games running", 60);

        // The same map, each player on their own colony; neither colony is the AI's.
        Game game = Game.instance;
        dynamic other = joiner.Game;
        Assert.Equal(game.settings.seed, (int)other.settings.seed);
        Assert.Equal(2, game.playerManager.players.Count);
        Assert.Equal(2, (int)other.playerManager.players.Count);
        Assert.Same(game.playerManager.players[0], Player.me);
        Assert.Same(other.playerManager.players[1], joiner.Static("Player", "me"));
        for (int i = 0; i < 2; i++)
        {
            Assert.False(game.playerManager.players[i].IsAI());
            Assert.False((bool)other.playerManager.players[i].IsAI());
            Assert.Equal(game.playerManager.players[i].headquarters.occupierData.mainBaseLayer.coord.x, (int)other.playerManager.players[i].headquarters.occupierData.mainBaseLayer.coord.x);
            Assert.Equal(game.playerManager.players[i].headquarters.occupierData.mainBaseLayer.coord.y, (int)other.playerManager.players[i].headquarters.occupierData.mainBaseLayer.coord.y);
        }
        // Both run at the speed every player requested.
        Assert.Equal(2, CoreManager.instance.GetGameSpeedIndex());
        Assert.Equal(2, (int)joiner.Static("CoreManager", "instance").GetGameSpeedIndex());

        // A command from each player runs on both games, at the same tick: the tick it was given,
        // which each game reaches in the frame it runs the command.
        game.RecordUserCommand(new ChangeColonyNameUserCommand("Host Harbour"), Player.me);
        other.RecordUserCommand((dynamic)Activator.CreateInstance(joiner.Type("ChangeColonyNameUserCommand"), "Joiner Bay"), joiner.Static("Player", "me"));
        string[] names = { "Host Harbour", "Joiner Bay" };
        var hostRan = new (int from, int to)[2];
        var joinerRan = new (int from, int to)[2];
        for (int frame = 0; frame < 3000 && !(hostRan.All(r => r.to > 0) && joinerRan.All(r => r.to > 0)); frame++)
        {
            int hostBefore = game.gameTick, joinerBefore = other.gameTick;
            Host.Frame();
            joiner.Frame();
            for (int i = 0; i < 2; i++)
            {
                if (hostRan[i].to == 0 && game.playerManager.players[i].name == names[i])
                    hostRan[i] = (hostBefore, game.gameTick);
                if (joinerRan[i].to == 0 && (string)other.playerManager.players[i].name == names[i])
                    joinerRan[i] = (joinerBefore, (int)other.gameTick);
            }
        }
        for (int i = 0; i < 2; i++)
        {
            int tick = game.userCommandQueue.processedCommands.OfType<ChangeColonyNameUserCommand>().Single(c => c.name == names[i]).timestamp;
            Assert.InRange(tick, hostRan[i].from + 1, hostRan[i].to);
            Assert.InRange(tick, joinerRan[i].from + 1, joinerRan[i].to);
        }

        // A speed change takes effect once every player has asked for it: the joiner clicks faster,
        // the host's speed widget shows the requests differ, and the host clicks faster too.
        joiner.Static("GameUI", "instance").gameSpeedWidgetUI.ClickIncSpeed();
        RunFrames(30);
        Assert.Equal(2, CoreManager.instance.GetGameSpeedIndex());
        Assert.Equal(2, (int)joiner.Static("CoreManager", "instance").GetGameSpeedIndex());
        Assert.True(GameUI.instance.gameSpeedWidgetUI.multiplayerSpeedRequestAlertGrp.activeSelf);
        Assert.True(GameUI.instance.gameSpeedWidgetMultiplayerSpeedRequestsUI.gameObject.activeSelf);
        Assert.Equal(2, GameUI.instance.gameSpeedWidgetMultiplayerSpeedRequestsUI.rowHolderTfm.childCount);
        GameUI.instance.gameSpeedWidgetUI.ClickIncSpeed();
        RunUntil(() => CoreManager.instance.GetGameSpeedIndex() == 3 && (int)joiner.Static("CoreManager", "instance").GetGameSpeedIndex() == 3, "both at the agreed speed");

        // The joiner's game drifts: the next sync check finds it, the host's save is uploaded and
        // reloaded on both, and play goes on at the speed it had.
        dynamic item = other.playerManager.players[0].items[0];
        item.lastCurrentStorageSetTick = item.lastCurrentStorageSetTick + 7;
        RunUntil(() => GameNetworkManager.instance.isResyncInProgress, "desync detected", 60);
        RunUntil(() => GameNetworkManager.instance.isResyncComplete && (bool)joiner.Network.isResyncComplete
            && WindowManager.instance.GetCurrentWindow() == null && joiner.Window == null, "resync complete", 60);
        game = Game.instance;
        other = joiner.Game;
        Assert.Same(game.playerManager.players[0], Player.me);
        Assert.Same(other.playerManager.players[1], joiner.Static("Player", "me"));
        Assert.Equal(3, CoreManager.instance.GetGameSpeedIndex());
        Assert.Equal(3, (int)joiner.Static("CoreManager", "instance").GetGameSpeedIndex());
        int hostTick = game.gameTick;
        int joinerTick = other.gameTick;
        RunFrames(60);
        Assert.True(game.gameTick > hostTick && (int)other.gameTick > joinerTick);

        // The joiner concedes from the game menu (Escape): the host wins by domination, and both see
        // the multiplayer complete window.
        joiner.Type("StandIn.Host").GetMethod("TapKey").Invoke(null, new[] { Enum.ToObject(joiner.Type("UnityEngine.KeyCode"), (int)UnityEngine.KeyCode.Escape) });
        RunUntil(() => NameOf(joiner.Window) == "GameMenuWindow" && joiner.Window.isEnabled, "joiner's game menu");
        joiner.Window.ClickConcedeGame();
        RunUntil(() => WindowManager.instance.GetCurrentWindow() is GameCompleteMultiplayerWindow && NameOf(joiner.Window) == "GameCompleteMultiplayerWindow", "game complete on both");
        Assert.True(Player.me.gameCompleteData.IsWinner());
        Assert.True((bool)joiner.Static("Player", "me").didConcede);
    }
}
