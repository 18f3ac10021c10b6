/*
 * Runs a multiplayer session on top of a connection manager and its message transport. One host
 * and several clients exchange byte-coded messages that drive game setup, loading, tick pacing,
 * speed voting, lockstep user commands and desync recovery. Awake creates one persistent instance,
 * adds a PhotonConnectionManager and forwards its callbacks to public UnityEvents. A successful
 * HostGame or JoinGame then attaches OnMessageReceived to the transport, and that method sends
 * each incoming code to a handler. The host keeps per-player dictionaries (setup, loaded, tick,
 * ping, FPS, requested speed, resync readiness) and acts once every entry agrees. User commands
 * take a notify, confirm, execute round trip keyed by command uid, and are rescheduled if a client
 * rejects the proposed tick.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using System.Text;
using MiroRix.UI;

namespace MiroRix.Network
{
  public class GameNetworkManager : MonoBehaviour
  {
    /// <summary>
    /// Wire codes for every message, matched by the switch in OnMessageReceived. A code with no
    /// case there, such as MESSAGE_GENERIC, falls to the default branch, which appends the payload
    /// as UTF-8 text to receivedMessages.
    /// </summary>
    public const byte MESSAGE_GENERIC = 1;
    public const byte MESSAGE_HOST_USER_COMMAND = 2;
    public const byte MESSAGE_CLIENT_COMMAND_NOTIFICATION = 3;
    public const byte MESSAGE_HOST_COMMAND_CONFIRMATION = 4;
    public const byte MESSAGE_CLIENT_USER_COMMAND = 5;
    public const byte MESSAGE_CLIENT_CANCEL_COMMAND = 10;
    public const byte MESSAGE_CLIENT_SETUP = 6;  //Sent from a client to host when human player 1 starts the game
    public const byte MESSAGE_CLIENT_SETUP_COMPLETE = 7; //Sent from host to client when player's setup is complete and they are able to begin - Quit Game button open
    public const byte MESSAGE_CLIENT_TARGET_TICK_SPEED = 8; //Sent from host to all clients so clients can sync their ticks and report back to host with their info
    public const byte MESSAGE_HOST_TICK_SPEED_RESPONSE = 9; //Client reports their info back to host
    public const byte MESSAGE_SPEED_REQUEST = 12;
    public const byte MESSAGE_SPEED_ALL_UPDATE = 13;
    public const byte MESSAGE_CLIENT_SETUP_LOAD = 15; //Host sends this if its a pre-game save
    public const byte MESSAGE_CLIENT_SETUP_LOAD_IN_GAME = 16; //Host sends this message if its an in-game save
    public const byte MESSAGE_CLIENT_GAME_LOADED = 17; //When clients have loaded the game, or if they've loaded pre-game, once client's game is loaded
    public const byte MESSAGE_CLIENT_GAME_START = 18; //When host has received MESSAGE_CLIENT_GAME_LOADED for every player they send this to everyone once Start Game pressed

    public const byte MESSAGE_CLIENT_DESYNC_OCCURRED = 19; //Sent if desync registered to Host from client player
    public const byte MESSAGE_OTHERS_RESYNC_STARTED = 20; //Sent from host to all clients notifying of resync starting
    public const byte MESSAGE_RESYNC_READY_TO_DOWNLOAD = 21; //When save uploaded to photon from host this is sent to clients to surface download button
    public const byte MESSAGE_CLIENT_RESYNC_READY = 22; //From client to host when they've downloaded and loaded the game post-resync
    public const byte MESSAGE_RESYNC_PROCEED = 23; //When host has received MESSAGE_CLIENT_RESYNC_READY for every player they send this to everyone so players know they can continue playing

    /// <summary>
    /// Set by the first Awake; any later copy of this component destroys its own GameObject.
    /// </summary>
    public static GameNetworkManager instance;

    //Client Variables

    private Dictionary<int, bool> playerSetupCompleteDict = new Dictionary<int, bool>();
    /// <summary>
    /// Host-side record of who has finished loading, keyed by player id. Once its count equals
    /// ConnectedPlayerCount, the host broadcasts MESSAGE_CLIENT_GAME_START.
    /// </summary>
    private Dictionary<int, bool> gameLoadedCompleteDict = new Dictionary<int, bool>();
    /// <summary>
    /// Last tick each client reported in its timing reply. SendGameTargetTick lowers the broadcast
    /// target for any client still below the host's tick.
    /// </summary>
    private Dictionary<int, int> clientLastTickDict = new Dictionary<int, int>();
    /// <summary>
    /// Host tick minus client tick at the moment a client's timing reply arrived. A value of 8
    /// means the host was 8 ticks further on. Read only by GetClientTickDiffs.
    /// </summary>
    private Dictionary<int, int> clientLastTickDiffDict = new Dictionary<int, int>();
    /// <summary>
    /// The host fills this from its own ping and the clients' replies. On a client, the whole
    /// dictionary is replaced by the host's copy in OnClientReceiveNetworkTiming.
    /// PrepareClientsForCommand uses the largest value to space out command scheduling.
    /// </summary>
    private Dictionary<int, int> playerPingDict = new Dictionary<int, int>();
    private Dictionary<int, int> playerFPSDict = new Dictionary<int, int>();
    /// <summary>
    /// Speed index each player has asked for, with 2 used as the default everywhere.
    /// TryApplyGameSpeedDict changes the game speed only when every entry holds the same index.
    /// </summary>
    private Dictionary<int, int> clientRequestedSpeedDict = new Dictionary<int, int>();
    /// <summary>
    /// Host-side resync readiness. It is seeded with false for every room player when a resync
    /// starts, and entries flip to true as ready messages arrive.
    /// </summary>
    private Dictionary<int, bool> resyncReadyDict = new Dictionary<int, bool>();
    /// <summary>
    /// Public events that re-raise the connection manager's callbacks, which are wired up in Awake.
    /// </summary>
    public PlayerConnectionStatusEvent onPlayerConnectionChange = new PlayerConnectionStatusEvent();
    public PlayerProfileEvent onPlayerProfileChange = new PlayerProfileEvent();
    public RoomChangeEvent onRoomChange = new RoomChangeEvent();
    public JoinGameEvent onJoinGame = new JoinGameEvent();

    /// <summary>
    /// Speed (and, on the detecting peer, camera pose) captured before a resync pause. It is
    /// restored by OnAllClientsResyncsReady or OnResyncProceed.
    /// </summary>
    private int preResyncGameSpeedIndex;
    private Vector3 preResyncCamPosition;
    private Quaternion preResyncCamRotation;

    public bool isGameActive { get; private set; }
    public bool isResyncInProgress { get; private set; }
    public bool isResyncComplete { get; private set; }
    public bool shouldClientDownloadGame { get; private set; }

    IConnectionManager connectionManager;
    MessageTransport messageTransport;
    /// <summary>
    /// Last target tick the host broadcast, starting at -1. It also anchors rescheduled commands,
    /// which play at lastTargetTick + 10.
    /// </summary>
    int lastTargetTick = -1;

    //USER COMMAND MESSAGES - will be stored and executed on all client games
    private Dictionary<int, HashSet<int>> userCommandConfirmationDict = new Dictionary<int, HashSet<int>>();
    /// <summary>
    /// Commands the host has scheduled but not yet released, keyed by uid. The companion dictionary
    /// holds, per uid, the ids of the other players whose confirmation is still awaited.
    /// </summary>
    private Dictionary<int, UserCommand> userCommandDict = new Dictionary<int, UserCommand>();


    /// <summary>
    /// Keeps a single instance alive across scene loads. A duplicate destroys its GameObject and
    /// registers nothing.
    /// </summary>
    private void Awake()
    {
      //Singleton
      if (instance)
      {
        Destroy(gameObject);
      }
      else
      {
        instance = this;
        DontDestroyOnLoad(gameObject);
        connectionManager = gameObject.AddComponent<PhotonConnectionManager>();
        connectionManager.RegisterPlayerConnectionChangeListener(OnPlayerChange);
        connectionManager.RegisterPlayerPropertyChangeListener(OnPlayerProfileChange);
        connectionManager.RegisterRoomChangeListener(OnRoomChange);
        connectionManager.RegisterJoinGameListener(OnJoinGame);
        // The transport is fetched here, but OnMessageReceived is attached only after HostGame or
        // JoinGame succeeds. Until then, incoming codes are not dispatched by this class.
        messageTransport = connectionManager.GetMessageTransport();
      }
    }

    public Dictionary<int, int> GetRequestedSpeeds()
    {
      return clientRequestedSpeedDict;
    }

    /// <summary>
    /// Falls back to index 2 when the local id has no entry. This happens before a setup message
    /// arrives, or after SendClientSetupComplete clears the dictionary.
    /// </summary>
    public int GetMyRequestedSpeedIndex()
    {
      int requestedIndex;
      if (clientRequestedSpeedDict.TryGetValue(LocalClientID, out requestedIndex))
      {
        return requestedIndex;
      }
      return 2;
    }

    public bool IsBusy()
    {
      return connectionManager.IsBusy;
    }

    public bool IsConnectionInitialised()
    {
      return connectionManager.IsInitialised;
    }

    public bool IsHost()
    {
      return connectionManager.IsHost;
    }

    public bool IsConnected()
    {
      return connectionManager.IsConnected;
    }

    public int ConnectedPlayerCount
    {
      get { return connectionManager.ConnectedPlayerCount; }
    }

    public int LocalClientID
    {
      get { return connectionManager.LocalClientID; }
    }

    public string LocalNickName
    {
      get { return connectionManager.LocalNickName; }
    }

    /// <summary>
    /// SendGameSetup puts the host in first, so this starts at 1 and grows with each
    /// MESSAGE_CLIENT_SETUP_COMPLETE the host receives.
    /// </summary>
    public int SetupPlayerCount
    {
      get { return playerSetupCompleteDict.Count; }
    }

    public IList<string> GetPublicGames()
    {
      return connectionManager.GetPublicGames();
    }

    public bool HasReceivedPublicGames()
    {
      return connectionManager.HasReceivedPublicGames();
    }

    public string GetPublicRoomProperty(string roomName, string property)
    {
      return connectionManager.GetPublicRoomProperty(roomName, property);
    }

    public string GetRoomName()
    {
      return connectionManager.GetRoomName();
    }

    /// <summary>
    /// Appended to on disconnects and on failed host or join attempts. A failed InitialiseNetwork
    /// overwrites it.
    /// </summary>
    string error;
    public string GetError()
    {
      return error;
    }

    public bool IsInLobby()
    {
      return connectionManager.IsInLobby;
    }

    public string GetMyName()
    {
      return connectionManager.GetPlayerName(LocalClientID);
    }

    public string GetPlayerName(int playerNumber)
    {
      return connectionManager.GetPlayerName(playerNumber);
    }

    public void GetPlayerNames(ref List<string> players)
    {
      connectionManager.GetPlayerNames(ref players);
    }

    public void GetPlayerRoomIds(ref List<int> playerRoomIds)
    {
      connectionManager.GetPlayerRoomIds(ref playerRoomIds);
    }

    public void GetPlayers(ref List<RoomPlayer> players)
    {
      connectionManager.GetPlayers(ref players);
    }

    #region GAME_STARTS
    /// <summary>
    /// Called once the local game has started. It reports "loaded" by the route that fits the
    /// current phase. During a resync it reports resync readiness; otherwise the host counts itself
    /// as loaded directly and a client messages the host.
    /// </summary>
    public void OnStartGame()
    {
      Debug.LogFormat("GNM.OnStartGame()");
      isGameActive = true;
      // The loaded game numbers its commands afresh: none sent before it is awaited.
      userCommandDict.Clear();
      userCommandConfirmationDict.Clear();
      // The resync check comes first because the host can also be resyncing, and that case must go
      // to the resync-ready path rather than the normal start count.
      if (isResyncInProgress)
      {
        OnResyncGameLoaded();
      }
      else if (connectionManager.IsHost)
      {
        OnHostReceiveGameLoaded(LocalClientID);
      }
      else
      {
        ClientSendGameLoaded();
      }
      // Resync flags are cleared after whichever branch ran, so a fresh start never looks like a
      // resync in progress.
      isResyncInProgress = false;
      isResyncComplete = false;
      shouldClientDownloadGame = false;
    }

    /// <summary>
    /// SendSpeedToAll acts only on the host, so on a client this just marks the game active.
    /// </summary>
    public void OnResumeGame()
    {
      isGameActive = true;
      SendSpeedToAll(2);
    }
    #endregion

    #region USER_COMMANDS

    /// <summary>
    /// Throws if not connected. The host schedules the command itself; a client forwards the
    /// serialised command to the host, which runs the same scheduling through
    /// MESSAGE_HOST_USER_COMMAND.
    /// </summary>
    public void RecordUserCommand(UserCommand command)
    {
      if (!connectionManager.IsConnected)
      {
        throw new NetworkException("Tried to record user command, but not connected.");
      }

      if (connectionManager.IsHost)
      {
        this.PrepareClientsForCommand(command);
      }
      else
      {
        messageTransport.SendMessage(MESSAGE_HOST_USER_COMMAND, MessageTransport.MessageTarget.Host, command.GetSerialisation(), true);
      }
    }
    #endregion

    #region SETUP_MESSAGES

    /// <summary>
    /// Host-only start of a new or pre-game-loaded session. It closes the room and resets setup to
    /// just the host. It clears loaded, tick and speed state, then seeds every room player with
    /// speed index 2. For room ids 1, 2 and 3, the dictionary broadcast to others is {1:2, 2:2,
    /// 3:2}. Clients decode it, then start or load the game.
    /// </summary>
    public void SendGameSetup(bool isLoadedGame)
    {
      if (!connectionManager.IsConnected)
      {
        throw new NetworkException("Tried to send game setup, but not connected.");
      }

      if (!connectionManager.IsHost)
      {
        throw new NetworkException("Tried to send game setup but not host.");
      }

      connectionManager.CloseRoom();

      playerSetupCompleteDict.Clear();
      playerSetupCompleteDict[LocalClientID] = true;
      gameLoadedCompleteDict.Clear();

      clientLastTickDict.Clear();
      clientRequestedSpeedDict.Clear();

      List<int> playerIDs = new List<int>();
      GetPlayerRoomIds(ref playerIDs);

      foreach (int id in playerIDs)
      {
        clientRequestedSpeedDict[id] = 2;
      }

      // The full fixed-size buffer is sent, whatever part of it the encoded dictionary occupies.
      // The encoder's return value is not used.
      byte[] buffer = new byte[96];
      int bufferIndex = 0;
      DataEncoder.EncodeIntIntDict(this.clientRequestedSpeedDict, buffer, bufferIndex);

      messageTransport.SendMessage(isLoadedGame ? MESSAGE_CLIENT_SETUP_LOAD : MESSAGE_CLIENT_SETUP, MessageTransport.MessageTarget.Others, buffer, true);
    }

    /// <summary>
    /// Same as SendGameSetup, except that it always sends MESSAGE_CLIENT_SETUP_LOAD_IN_GAME and
    /// keeps gameLoadedCompleteDict. A receiving client that already has a running Game replies
    /// complete at once instead of loading the save.
    /// </summary>
    public void SendGameSetupToPlayersJoiningLiveGame()
    {
      if (!connectionManager.IsConnected)
      {
        throw new NetworkException("Tried to send game setup, but not connected.");
      }

      if (!connectionManager.IsHost)
      {
        throw new NetworkException("Tried to send game setup but not host.");
      }

      connectionManager.CloseRoom();

      playerSetupCompleteDict.Clear();
      playerSetupCompleteDict[LocalClientID] = true;

      clientLastTickDict.Clear();
      clientRequestedSpeedDict.Clear();

      List<int> playerIDs = new List<int>();
      GetPlayerRoomIds(ref playerIDs);

      foreach (int id in playerIDs)
      {
        clientRequestedSpeedDict[id] = 2;
      }

      byte[] buffer = new byte[96];
      int bufferIndex = 0;
      DataEncoder.EncodeIntIntDict(this.clientRequestedSpeedDict, buffer, bufferIndex);

      messageTransport.SendMessage(MESSAGE_CLIENT_SETUP_LOAD_IN_GAME, MessageTransport.MessageTarget.Others, buffer, true);
    }

    /// <summary>
    /// The client drops its local copy of the speed requests. The host, on receiving this, marks
    /// the sender ready and gives it speed index 2. The one-byte payload carries no data.
    /// </summary>
    public void SendClientSetupComplete()
    {
      clientRequestedSpeedDict.Clear();

      messageTransport.SendMessage(MESSAGE_CLIENT_SETUP_COMPLETE,
          MessageTransport.MessageTarget.Host,
          new byte[1],
          false);
    }

    void ClientSendGameLoaded()
    {
      messageTransport.SendMessage(MESSAGE_CLIENT_GAME_LOADED,
          MessageTransport.MessageTarget.Host,
          new byte[1],
          false);
    }

    /// <summary>
    /// A non-zero dir steps from the local player's current request and ignores gameSpeedIndex. The
    /// result is clamped to 0..max. For example, with an entry of 2, dir +1 and max 4 the result is
    /// 3, while dir -1 from 0 stays at 0. This needs an entry for the local id, which the setup
    /// messages provide; otherwise the dictionary indexer throws.
    /// </summary>
    public void SendSpeedRequest(int gameSpeedIndex, int dir)
    {
      if (IsHost())
      {
        if (dir != 0)
        {
          gameSpeedIndex = clientRequestedSpeedDict[LocalClientID] + dir;
        }

        gameSpeedIndex = Mathf.Clamp(gameSpeedIndex, 0, CoreManager.instance.GetMaxGameSpeedIndex());
        clientRequestedSpeedDict[LocalClientID] = gameSpeedIndex;

        byte[] buffer = new byte[96];
        int bufferIndex = 0;
        DataEncoder.EncodeIntIntDict(this.clientRequestedSpeedDict, buffer, bufferIndex);

        // The host applies the speed locally only if all requests now agree, then sends the whole
        // dictionary so every peer runs the same unanimity check.
        TryApplyGameSpeedDict();


        // New system
        messageTransport.SendMessage(MESSAGE_SPEED_ALL_UPDATE,
            MessageTransport.MessageTarget.Others,
            buffer, false);

        GameEventAggregator.Emit("NETWORK_SPEED_REQUESTS_CHANGED");
      }
      else
      {
        if (dir != 0)
        {
          gameSpeedIndex = clientRequestedSpeedDict[LocalClientID] + dir;
        }
        gameSpeedIndex = Mathf.Clamp(gameSpeedIndex, 0, CoreManager.instance.GetMaxGameSpeedIndex());
      
        // A client does not change its own dictionary here. Its request shows up only when the
        // host echoes back MESSAGE_SPEED_ALL_UPDATE. The clamped index is sent as a single byte.
        messageTransport.SendMessage(MESSAGE_SPEED_REQUEST,
            MessageTransport.MessageTarget.Host,
            new byte[] { (byte)gameSpeedIndex },
            false);
      }
    }

    /// <summary>
    /// Host-only. It overwrites every player's request with one index, so the following
    /// TryApplyGameSpeedDict always finds agreement and applies it.
    /// </summary>
    void SendSpeedToAll(int gameSpeedIndex)
    {
      if (!IsHost())
      {
        return;
      }

      List<int> ids = new List<int>(clientRequestedSpeedDict.Keys);
      foreach (int id in ids)
      {
        clientRequestedSpeedDict[id] = gameSpeedIndex;
      }

      byte[] buffer = new byte[96];
      int bufferIndex = 0;
      DataEncoder.EncodeIntIntDict(this.clientRequestedSpeedDict, buffer, bufferIndex);

      TryApplyGameSpeedDict();

      // New system
      messageTransport.SendMessage(MESSAGE_SPEED_ALL_UPDATE,
          MessageTransport.MessageTarget.Others,
          buffer, false);
    }

    /// <summary>
    /// Host pacing. The target starts at currentTick + interval and is lowered for any client whose
    /// last reported tick is below currentTick. Example: current 100, interval 10, clients at 100
    /// and 95; only 95 counts, so the target is min(110, 105) = 105. The new target is sent only if
    /// it changed or more than a second has passed since the last send. The value returned is the
    /// amended target.
    /// </summary>
    public int SendGameTargetTick(int currentTick, int targetTickInterval)
    {
      int amendedTargetTick = currentTick + targetTickInterval;
      Debug.LogFormat("[{0}] targetTick: {1}, clientLastTickDict: {2}", currentTick, amendedTargetTick, clientLastTickDict.PrintInlineList());
      foreach (KeyValuePair<int, int> kvp in clientLastTickDict)
      {
        if (kvp.Value < currentTick)
        {
          amendedTargetTick = Mathf.Min(amendedTargetTick, kvp.Value + targetTickInterval);
        }
      }

      // Sending on change or after one second keeps clients refreshed without a message every
      // tick. lastTickSendTime is updated only when a send happens.
      if (amendedTargetTick != lastTargetTick || Time.time - lastTickSendTime > 1.0f)
      {
        HostNetworkTimeSettings hostSettings = new HostNetworkTimeSettings();
        hostSettings.currentTick = currentTick;
        hostSettings.targetTick = amendedTargetTick;
        // The host's live dictionaries are passed in and serialised as they are at this moment.
        hostSettings.pingDict = playerPingDict;
        hostSettings.fpsDict = playerFPSDict;

        messageTransport.SendMessage(MESSAGE_CLIENT_TARGET_TICK_SPEED,
            MessageTransport.MessageTarget.Others,
            hostSettings.Serialize(),
            false);

        lastTargetTick = amendedTargetTick;
        lastTickSendTime = Time.time;
        // The host's own ping and FPS are refreshed after the send, so they go out with the next
        // broadcast.
        playerPingDict[LocalClientID] = connectionManager.GetPing();
        playerFPSDict[LocalClientID] = CoreManager.instance.GetFPS();
      }
      return amendedTargetTick;
    }

    /// <summary>
    /// Unconditional broadcast with the target equal to the current tick, plus the host's refreshed
    /// ping and FPS.
    /// </summary>
    public void SendHostGameTick(int currentTick)
    {
      //Host: only ever Ping self for players dictionary
      playerPingDict[LocalClientID] = connectionManager.GetPing();
      playerFPSDict[LocalClientID] = CoreManager.instance.GetFPS();

      HostNetworkTimeSettings hostSettings = new HostNetworkTimeSettings();
      hostSettings.currentTick = currentTick;
      hostSettings.targetTick = currentTick;
      hostSettings.pingDict = playerPingDict;
      hostSettings.fpsDict = playerFPSDict;

      messageTransport.SendMessage(MESSAGE_CLIENT_TARGET_TICK_SPEED,
          MessageTransport.MessageTarget.Others,
          hostSettings.Serialize(),
          false);
    }

    /// <summary>
    /// The client adopts the host's target and replaces its ping and FPS dictionaries with the
    /// host's. It then replies with its own tick, FPS and ping. The reply's targetTick of -1 is not
    /// read by OnHostReceiveNetworkTiming.
    /// </summary>
    private void OnClientReceiveNetworkTiming(HostNetworkTimeSettings settings)
    {
      Debug.LogFormat("OnClientReceiveNetworkTiming");
      Game.instance.RegisterTargetMultiplayerTick(settings.targetTick);
      playerPingDict = settings.pingDict;
      playerFPSDict = settings.fpsDict;


      NetworkTimeSettings responseSettings = new NetworkTimeSettings();

      responseSettings.currentTick = Game.instance.gameTick;
      responseSettings.targetTick = -1;
      responseSettings.fps = CoreManager.instance.GetFPS();
      responseSettings.ping = connectionManager.GetPing();

      messageTransport.SendMessage(MESSAGE_HOST_TICK_SPEED_RESPONSE,
          MessageTransport.MessageTarget.Host,
          responseSettings.Serialize(),
          false);
    }

    /// <summary>
    /// Records the client's tick and the gap to the host. With the host at 120 and a client
    /// reporting 112, the stored diff is 8.
    /// </summary>
    private void OnHostReceiveNetworkTiming(int sender, NetworkTimeSettings settings)
    {
      Debug.LogFormat("OnHostReceiveNetworkTiming - me: {0}, client: {1}", Game.instance.gameTick, settings.currentTick);
      clientLastTickDict[sender] = settings.currentTick;
      clientLastTickDiffDict[sender] = Game.instance.gameTick - settings.currentTick;
      playerFPSDict[sender] = settings.fps;
      playerPingDict[sender] = settings.ping;
    }
    #endregion

    #region SERVER_CLIENT_GENERAL_LOADIN_STEPS

    /// <summary>
    /// Keyed by sender, so a repeated report does not raise the count. Start is sent to All as soon
    /// as the count matches the connected player count.
    /// </summary>
    void OnHostReceiveGameLoaded(int senderID)
    {
      Debug.LogFormat("[1] gameLoadedCompleteDict:{0}", gameLoadedCompleteDict.Count);
      gameLoadedCompleteDict[senderID] = true;
      Debug.LogFormat("[2] gameLoadedCompleteDict.Count: {0}, ConnectedPlayerCount: {1}", gameLoadedCompleteDict.Count, ConnectedPlayerCount);

      if (gameLoadedCompleteDict.Count == ConnectedPlayerCount)
      {
        messageTransport.SendMessage(MESSAGE_CLIENT_GAME_START,
            MessageTransport.MessageTarget.All,
            new byte[1],
            false);
      }
    }

    /// <summary>
    /// The dispatcher for every transport message. Only MESSAGE_HOST_USER_COMMAND checks the local
    /// role; the other handlers assume the sender picked the right target.
    /// </summary>
    void OnMessageReceived(int senderID, byte code, byte[] message)
    {
      switch (code)
      {
        case MESSAGE_CLIENT_GAME_LOADED:
          OnHostReceiveGameLoaded(senderID);
          break;
        case MESSAGE_CLIENT_GAME_START:
          Game.instance.StartMultiplayerGame();
          break;
        case MESSAGE_CLIENT_TARGET_TICK_SPEED:
          HostNetworkTimeSettings settings = HostNetworkTimeSettings.Deserialise(message);
          OnClientReceiveNetworkTiming(settings);
          break;

        case MESSAGE_HOST_TICK_SPEED_RESPONSE:
          NetworkTimeSettings timeSettings = NetworkTimeSettings.Deserialise(message);
          OnHostReceiveNetworkTiming(senderID, timeSettings);
          break;

        /* Sent by client looking to play a command - calls prepareClientsForCommand */
        case MESSAGE_HOST_USER_COMMAND:
          {
            if (!connectionManager.IsHost)
            {
              Debug.LogError("Received user command message, but not host.");
            }
            else
            {
              UserCommand command;
              DataEncoder.Decode(out command, message, 0);
              PrepareClientsForCommand(command);
            }
          }
          break;

        /* SERVER -> CLIENT */
        /* Send command to all clients (who will respond back with MESSAGE_HOST_COMMAND_CONFIRMATION */
        case MESSAGE_CLIENT_COMMAND_NOTIFICATION:
          {
            UserCommandNotificationMessage msg = UserCommandNotificationMessage.Deserialise(message);
            OnClientReceiveUserCommandNotification(msg);
          }
          break;

        case MESSAGE_HOST_COMMAND_CONFIRMATION:
          {
            UserCommandConfirmationMessage msg = UserCommandConfirmationMessage.Deserialise(message);
            OnHostReceiveUserCommandConfirmation(msg, senderID);
          }
          break;

        /* FINAL STEP - WHERE ALL GAMES PLAY OUT COMMANDS */
        case MESSAGE_CLIENT_USER_COMMAND:
          {
            UserCommand command;
            DataEncoder.Decode(out command, message, 0);
            OnClientReceiveUserCommand(command);
          }
          break;
        case MESSAGE_CLIENT_CANCEL_COMMAND:
          {
            UserCommandNotificationMessage msg = UserCommandNotificationMessage.Deserialise(message);
            OnClientCancelCommandNotification(msg);
          }
          break;

        case MESSAGE_CLIENT_SETUP:
          {
            // The out parameter replaces the dictionary instance with a freshly decoded one.
            DataEncoder.DecodeIntIntDict(out this.clientRequestedSpeedDict, message, 0);
            CoreManager.instance.PlayMultiplayerScenarioClient();
          }
          break;

        case MESSAGE_CLIENT_SETUP_LOAD:
          {
            DataEncoder.DecodeIntIntDict(out this.clientRequestedSpeedDict, message, 0);
            CoreManager.instance.LoadMultiplayerSaveGameClient();
          }
          break;
        case MESSAGE_CLIENT_SETUP_LOAD_IN_GAME:
          {
            DataEncoder.DecodeIntIntDict(out this.clientRequestedSpeedDict, message, 0);
            // A non-null Game means this client is already in the running game, so it only
            // confirms setup.
            if (Game.instance != null)
            {
              //Client - already in game, don't reload save, just send complete
              messageTransport.SendMessage(MESSAGE_CLIENT_SETUP_COMPLETE,
               MessageTransport.MessageTarget.Host,
               new byte[1],
               false);
            }
            else
            {
              // load game to copy save over, then will enter the Game from local save
              CoreManager.instance.LoadMultiplayerSaveGameClient();
            }
          }
          break;

        case MESSAGE_CLIENT_SETUP_COMPLETE:
          {
            // The host marks the sender ready and resets its request to the default index 2.
            playerSetupCompleteDict[senderID] = true;
            clientRequestedSpeedDict[senderID] = 2;
            Debug.Log("PLAYER " + senderID + " is ready");
          }
          break;
        case MESSAGE_SPEED_ALL_UPDATE:
          DataEncoder.DecodeIntIntDict(out this.clientRequestedSpeedDict, message, 0);
          TryApplyGameSpeedDict();
          // NEW SPEED SYSTEM
          GameEventAggregator.Emit("NETWORK_SPEED_REQUESTS_CHANGED");

          break;
        case MESSAGE_SPEED_REQUEST:
          // The byte is read as 0..255 with no clamp here. The sending client clamped it before
          // sending.
          int speedValue = message[0];
          
          // From here the host repeats its own SendSpeedRequest path: store, apply if unanimous,
          // broadcast the whole dictionary, raise the change event.
          clientRequestedSpeedDict[senderID] = speedValue;

          byte[] buffer = new byte[96];
          int bufferIndex = 0;
          DataEncoder.EncodeIntIntDict(this.clientRequestedSpeedDict, buffer, bufferIndex);

          TryApplyGameSpeedDict();

          // New system
          messageTransport.SendMessage(MESSAGE_SPEED_ALL_UPDATE,
              MessageTransport.MessageTarget.Others,
              buffer, false);

          GameEventAggregator.Emit("NETWORK_SPEED_REQUESTS_CHANGED");
          break;

        case MESSAGE_CLIENT_DESYNC_OCCURRED:
          OnDesyncReceivedFromClient();
          break;
        case MESSAGE_OTHERS_RESYNC_STARTED:
          OnClientResyncStarted();
          break;
        case MESSAGE_RESYNC_READY_TO_DOWNLOAD:
          OnClientResyncReadyToDownload();
          break;
        case MESSAGE_CLIENT_RESYNC_READY:
          // A sender not seeded at resync start is added as true. Once no false value remains, the
          // host finishes the resync.
          resyncReadyDict[senderID] = true;
          if (!resyncReadyDict.Values.Contains(false))
          {
            OnAllClientsResyncsReady();
          }
          break;
        case MESSAGE_RESYNC_PROCEED:
          OnResyncProceed();
          break;

        default:
          Debug.Log("MESSAGE RECEIVED: " + senderID + " / " + code + " / " + message);
          // "Generic" types and unimplemented codes
          receivedMessages = receivedMessages + "Msg from Player " + senderID + ": " + Encoding.UTF8.GetString(message) + "\n";
          break;
      }
    }

    #endregion
    /// <summary>
    /// The body is empty, so every Log call discards its text, although its string arguments are
    /// still built.
    /// </summary>
    private void Log(string message)
    {
    }
    #region COMMANDS

    /// <summary>
    /// Host-only scheduling. The delay comes from the largest known ping, with 400 used when none
    /// is known. The command is registered and stamped with the target tick, and the other
    /// connected players are recorded as pending confirmations. The command is registered as a
    /// future command locally, and the others get a notification carrying its uid and tick.
    /// </summary>
    void PrepareClientsForCommand(UserCommand userCommand, bool isRedo = false)
    {
      // workout when to play back on clients
      int ping = 0;
      foreach (int playerPing in playerPingDict.Values)
      {
        if (playerPing > ping)
        {
          ping = playerPing;
        }
      }
      if (ping == 0)
      {
        ping = 400;
      }

      float pingMultiplier = 1.3f;
      // Example: with a ping of 200 and game speed 1, the offset is round(60 × 0.26) = 16 ticks.
      // With the default 400 and speed 2, it is round(62.4) = 62.
      int netCommandOffset = Mathf.RoundToInt((60f * ((ping * pingMultiplier) / 1000.0f)) * CoreManager.instance.GetGameSpeed()); //Ticks per second * seconds of ping = total ticks of ping, * gamespeed multiple
      int delayTicks = 0; //forcing no delay because game speed issue
      int targetGameTickToPlayCommand = Game.instance.gameTick + netCommandOffset + delayTicks;
      if (isRedo)
      {
        // A retry ignores the ping offset and uses lastTargetTick + 10.
        targetGameTickToPlayCommand = lastTargetTick + 10;
      }
      Game.instance.RegisterUserCommand(userCommand);
      
      userCommand.timestamp = targetGameTickToPlayCommand;

      // Add throws on a duplicate uid. For that reason the rejection path removes both entries
      // before calling back in with the same command.
      userCommandDict.Add(userCommand.uid, userCommand);
      
      userCommandConfirmationDict.Add(userCommand.uid, new HashSet<int>());
      foreach (int conn in connectionManager.ConnectedPlayerIds)
      {
        if (conn != connectionManager.LocalClientID)
        {
          userCommandConfirmationDict[userCommand.uid].Add(conn);
        }
      }
      Game.instance.RegisterFutureMultiplayerUserCommand(userCommand.uid, targetGameTickToPlayCommand);

      UserCommandNotificationMessage notificationMessage = new UserCommandNotificationMessage();
      notificationMessage.userCommandUId = userCommand.uid;
      notificationMessage.gameTimeMark = targetGameTickToPlayCommand;
      
      messageTransport.SendMessage(MESSAGE_CLIENT_COMMAND_NOTIFICATION,
          MessageTransport.MessageTarget.Others,
          notificationMessage.Serialize(),
          false);
    }

    void OnClientCancelCommandNotification(UserCommandNotificationMessage msg)
    {
      Log("[" + Time.realtimeSinceStartup.ToString() + "][" + Game.instance.gameTick + "] OnClientCancelCommandNotification");
      Game.instance.CancelMultiplayerUserCommand(msg.userCommandUId);
    }

    /* PART TWO OF TALKING TO CLIENTS, THEY MUST CONFIRM THEY CAN PLAY THE COMMAND OUT */
    void OnClientReceiveUserCommandNotification(UserCommandNotificationMessage msg)
    {
      Log("[" + Time.realtimeSinceStartup.ToString() + "][" + Game.instance.gameTick + "] OnClientReceiveUserCommandNotification");
      UserCommandConfirmationMessage confirmationMessage = new UserCommandConfirmationMessage();
      confirmationMessage.userCommandUId = msg.userCommandUId;

      Log("-------Game.instance.gameTime:" + Game.instance.gameTick + ", msg.gameTimeMark:" + msg.gameTimeMark);
      // confirm if we can handle the message, and have not proceeded in the game beyond the mark.

      bool isOk = (msg.gameTimeMark > Game.instance.gameTick);
      // The mark must be strictly ahead of the local tick. With gameTick 50, a mark of 50 is
      // rejected and 51 is accepted. The reply goes to the host either way.
      confirmationMessage.isOk = isOk;
      // make sure the command is ready to go, register it with the game.
      if (isOk)
      {
        Game.instance.RegisterFutureMultiplayerUserCommand(msg.userCommandUId, msg.gameTimeMark);
      }
      messageTransport.SendMessage(MESSAGE_HOST_COMMAND_CONFIRMATION,
          MessageTransport.MessageTarget.Host,
          confirmationMessage.Serialize(),
          false);
    }

    /// <summary>
    /// On an OK, the sender leaves the pending set. When the set is empty and the stamped tick has
    /// not passed, the command goes to others and is queued locally. On a rejection, the command is
    /// cancelled everywhere and rescheduled.
    /// </summary>
    void OnHostReceiveUserCommandConfirmation(UserCommandConfirmationMessage msg, int senderId)
    {
      Log("[" + Time.realtimeSinceStartup.ToString() + "][" + Game.instance.gameTick+ "] OnServerMsgRecUserCommandConfirmation[" + msg.userCommandUId + "] - msg.isOk:" + msg.isOk.ToString() + ", conn:" + senderId
        + ", userCommandDict: {0}" + userCommandDict.Count);
      
      if (msg.isOk)
      {
        userCommandConfirmationDict[msg.userCommandUId].Remove(senderId);
        if (userCommandConfirmationDict[msg.userCommandUId].Count == 0)
        {
          UserCommand userCommand = userCommandDict[msg.userCommandUId];

          Log("---userCommand.timestamp:" + userCommand.timestamp + ", Game.instance.gameTick:" + Game.instance.gameTick);
          // The command is released only while its stamped tick is still at or ahead of the host's
          // tick.
          if (userCommand.timestamp >= Game.instance.gameTick)
          {
            userCommandDict.Remove(msg.userCommandUId);

            // send a message to clients who are meant to execute the command, so they can trigger the sim, then the server's sim.
            messageTransport.SendMessage(MESSAGE_CLIENT_USER_COMMAND,
                MessageTransport.MessageTarget.Others,
                userCommand.GetSerialisation(),
                true);

            Game.instance.QueueMultiplayerUserCommand(userCommand);
          }
        }
      }
      else
      {
        // deal with the clients freaking out on us!
        // we cannot execute the command, so we need to figure out a proposed new time.

        UserCommand userCommand;
        Debug.Log("Client unable to handle message by proposed time, retrying. CLient: " + senderId + " local: " + LocalClientID + ", msg:" 
          + (userCommandDict.TryGetValue(msg.userCommandUId, out userCommand) ? userCommand.ToString() : "-"));

        // A uid no longer pending has already been released or cancelled, so the rejection is only
        // logged.
        if (userCommandDict.ContainsKey(msg.userCommandUId))
        {
          UserCommandNotificationMessage cancelMsg = new UserCommandNotificationMessage();
          cancelMsg.userCommandUId = msg.userCommandUId;
          cancelMsg.gameTimeMark = -1;

          messageTransport.SendMessage(MESSAGE_CLIENT_CANCEL_COMMAND,
              MessageTransport.MessageTarget.Others,
              cancelMsg.Serialize(),
              false);

          // The host cancels its own registration too, then drops both pending entries so
          // PrepareClientsForCommand can add them again under the same uid.
          Game.instance.CancelMultiplayerUserCommand(msg.userCommandUId);

          UserCommand command = userCommandDict[msg.userCommandUId];
          userCommandDict.Remove(msg.userCommandUId);
          userCommandConfirmationDict.Remove(msg.userCommandUId);
          PrepareClientsForCommand(command, true);

        }
        else
        {
          Debug.Log("Already cancelled command: " + msg.userCommandUId);
        }
      }
    }


    /// <summary>
    /// The last step on a client: the released command is queued to play at its stamped tick.
    /// </summary>
    void OnClientReceiveUserCommand(UserCommand msg)
    {
      Log("[" + Time.realtimeSinceStartup.ToString() + "][" + Game.instance.gameTick + "] OnClientReceiveUserCommand");
      Game.instance.QueueMultiplayerUserCommand(msg);
    }
    #endregion

    /// <summary>
    /// Applies the speed only if every request matches. {1:3, 2:3} sets index 3, while {1:2, 2:3}
    /// changes nothing. An empty dictionary leaves speedIndex at -1 and still calls SetGameSpeed
    /// with -1.
    /// </summary>
    public void TryApplyGameSpeedDict()
    {
      bool success = true;
      int speedIndex = -1;

      Debug.LogFormat("*** clientRequestedSpeedDict: {0}", clientRequestedSpeedDict.PrintList());
      
      foreach (KeyValuePair<int, int> kvp in clientRequestedSpeedDict)
      {
        if (speedIndex == -1)
          speedIndex = kvp.Value;
        else if (speedIndex != kvp.Value)
        {
          success = false;
          break;
        }
      }

      if (success)
        CoreManager.instance.SetGameSpeed(speedIndex, true);
    }

    #region connection_helpers

    private void OnPlayerProfileChange(int actorNumber, IDictionary<string, string> changes)
    {
      onPlayerProfileChange.Invoke(actorNumber, changes);
    }

    private void OnRoomChange(IDictionary<string, string> changes)
    {
      onRoomChange.Invoke(changes);
    }

    private void OnJoinGame(bool success, string message)
    {
      onJoinGame.Invoke(success, message);
    }

    /// <summary>
    /// Every connection change is re-raised to listeners. A disconnect during an unfinished game
    /// also pauses, reopens the room and marks the game inactive. It forgets the player's setup and
    /// loaded entries, frees their slot in the settings and publishes the settings. It then
    /// autosaves and opens the upload window.
    /// </summary>
    private void OnPlayerChange(int actorNumber, PlayerConnectionChange change)
    {
      if (change == PlayerConnectionChange.Disconnected)
      {
        error += "Player " + actorNumber + " disconnected" + "\n";
        // Without a Game instance, for example in the lobby, only the error text and the event are
        // produced.
        if (Game.instance != null && !Game.instance.playerManager.isGameComplete)
        {
          //Host - Pause the game to allow for up to two minutes of reconnect time
          CoreManager.instance.SetGameSpeed(0, true);

          // Host - make photon lobby now visible again...
          connectionManager.OpenRoom();
          isGameActive = false;

          playerSetupCompleteDict.Remove(actorNumber);
          gameLoadedCompleteDict.Remove(actorNumber);

          //Host - un-ID the disconnected player in the Settings  
          if (Game.instance.multiplayerGameSettings.teamSpecs.Count > 0)
          {
            // Team specs take precedence. The flat player list is searched only when there are no
            // teams. Freed slots get actorNumber -1.
            foreach (MultiplayerTeamSpec teamSpec in Game.instance.multiplayerGameSettings.teamSpecs)
            {
              foreach (MultiplayerPlayerSpec players in teamSpec.playerSpecs)
              {
                if (players.actorNumber == actorNumber)
                {
                  players.actorNumber = -1;
                }
              }
            }
          }
          else
          {
            foreach (MultiplayerPlayerSpec players in Game.instance.multiplayerGameSettings.playerSpecs)
            {
              if (players.actorNumber == actorNumber)
              {
                players.actorNumber = -1;
              }
            }
          }

          //Host - update Settings
          SetRoomProperty("Settings", Game.instance.multiplayerGameSettings.GetSerialisationStr());

          // The upload window opens from the save window's close callback, so the upload starts
          // after the autosave. Its file path is the save name plus its extension.
          WindowManager.instance.OpenWindow<SavingGameWindow>(new SavingGameWindowParams()
          {
            saveName = "_last_multiplayer",
            message = I2.Loc.LocalizationManager.GetTranslation("AutoSaving"),
            closeFunc = () =>
            {
              WindowManager.instance.OpenWindow<HostMultiplayerUploadingSaveGameWindow>(new HostMultiplayerUploadingSaveGameWindowParams()
              {
                isLiveGame = true,
                filePath = "_last_multiplayer.colonistsgame",
                multiplayerGameSettings = Game.instance.multiplayerGameSettings
              });
            }
          });
        }
      }
      onPlayerConnectionChange.Invoke(actorNumber, change);
    }

    /// <summary>
    /// Local desync detection. Repeat calls during a resync are ignored. Speed and camera pose are
    /// saved before pausing. A bug report is filed, and only after it completes is the host
    /// notified.
    /// </summary>
    public void RegisterClientDesync()
    {
      if (isResyncInProgress)
        return;

      isResyncInProgress = true;
      isResyncComplete = false;

      preResyncGameSpeedIndex = CoreManager.instance.GetGameSpeedIndex();
      preResyncCamPosition = CameraManager.instance.cam.transform.position;
      preResyncCamRotation = CameraManager.instance.cam.transform.rotation;

      CoreManager.instance.SetGameSpeed(0, true);
      CoreManager.instance.StartCoroutine(OnRegisterClientDesyncCo());
    }

    IEnumerator OnRegisterClientDesyncCo()
    {
      yield return StartCoroutine(BugReportManager.RegisterDesyncBugCo(false));
      messageTransport.SendMessage(MESSAGE_CLIENT_DESYNC_OCCURRED, MessageTransport.MessageTarget.Host, new byte[1], false);
    }

    //[Host]Host has initiated shutdown, wait for them to generate files then respond to allow
    void OnDesyncReceivedFromClient()
    {
      // Host handler for a client's desync report. A resync already in progress ignores further
      // reports.
      if (isResyncInProgress)
      {
        return;
      }
      isResyncInProgress = true;
      isResyncComplete = false;

      preResyncGameSpeedIndex = CoreManager.instance.GetGameSpeedIndex();
      CoreManager.instance.SetGameSpeed(0, true);

      //[Host] Clear ready dict
      if (!IsHost())
      {
        // The role check comes after the pause, so a non-host reaching this still ends up paused
        // and flagged.
        Debug.LogError("SHOULDN'T BE CALLED!");
        return;
      }
      // Every room player, the host included, starts as not ready. The host's own entry flips in
      // OnResyncGameLoaded.
      resyncReadyDict.Clear();
      List<int> ids = new List<int>();
      connectionManager.GetPlayerRoomIds(ref ids);
      foreach (int playerId in ids)
      {
        resyncReadyDict[playerId] = false;
      }

      //[Server - Step1] Send to Clients, then client's will wait on [Server - Step2]
      messageTransport.SendMessage(MESSAGE_OTHERS_RESYNC_STARTED,
        MessageTransport.MessageTarget.Others,
        new byte[1],
        false);

      //[Server - Step2] Create save file, until Step5

      //[Server - Step3 handled in client block below]

      //[Server - Step4] Any client who has Step3 complete sends message back, until we've got everyone

      //[Server - Step5] Post pre-resync update to photon of the updated game - don't wait for upload as thats client-determined
      //NOTE - This last step is when - OnHostResyncUploadComplete - is called below

      //[Server - Step6] Only needed if resume uses host's save, hide the upload window

      //will call OnHostResyncUploadComplete when complete - This is step 5
      WindowManager.instance.OpenWindow<MultiplayerHostResyncWindow>
        (new MultiplayerHostResyncWindowParams()
        {
          isLiveGame = true,
          multiplayerGameSettings = Game.instance.multiplayerGameSettings
        });
    }

    //Called by MultiplayerHostResyncWindow when complete
    public void OnHostResyncUploadComplete()
    {
      //[Server - Step5] Now that the game resync file is up, notify all client's they can download and get back to it.
      messageTransport.SendMessage(MESSAGE_RESYNC_READY_TO_DOWNLOAD,
        MessageTransport.MessageTarget.Others,
        new byte[1],
        false);
    }

    //[Client]
    void OnClientResyncStarted()
    {
      // Client side of the resync. Unlike RegisterClientDesync, it does not capture speed or
      // camera pose here.
      isResyncInProgress = true;
      //[client]Update save file for each client
      CoreManager.instance.SetGameSpeed(0, true);

      //[Server - Step3]
      WindowManager.instance.OpenWindow<MultiplayerClientResyncWindow>
      (new MultiplayerClientResyncWindowParams()
      {
        multiplayerGameSettings = Game.instance.multiplayerGameSettings
      });
    }

    void OnClientResyncReadyToDownload()
    {
      // Set when the host's save is uploaded. ClientResyncDownloadStarted clears it.
      shouldClientDownloadGame = true;
    }

    public void ClientResyncDownloadStarted()
    {
      shouldClientDownloadGame = false;
    }

    /// <summary>
    /// Host, once every resync entry is true: it clears the resync flags, restores the saved speed
    /// and tells others to proceed. The host's camera is not restored here.
    /// </summary>
    void OnAllClientsResyncsReady()
    {
      //[Server - Step7] Server will hit this method once it knows everyone has responded
      Debug.LogFormat("OnAllClientsResyncsReady - preResyncGameSpeedIndex: {0}", preResyncGameSpeedIndex);
      isResyncComplete = true;
      isResyncInProgress = false;
      shouldClientDownloadGame = false;
      
      CoreManager.instance.SetGameSpeed(preResyncGameSpeedIndex, true);

      messageTransport.SendMessage(MESSAGE_RESYNC_PROCEED,
        MessageTransport.MessageTarget.Others,
        new byte[1],
        false);
    }

    /// <summary>
    /// Other peers: they clear the flags and restore the saved camera pose and speed.
    /// </summary>
    void OnResyncProceed()
    {
      //[Server + Client]
      Debug.LogFormat("OnResyncProceed - preResyncGameSpeedIndex: {0}", preResyncGameSpeedIndex);
      isResyncComplete = true;
      isResyncInProgress = false;
      shouldClientDownloadGame = false;

      CameraManager.instance.SetCamPosition(preResyncCamPosition, preResyncCamRotation);
      CoreManager.instance.SetGameSpeed(preResyncGameSpeedIndex, true);
    }

    /// <summary>
    /// Reached from OnStartGame while a resync is in progress. The host marks itself ready and may
    /// finish at once if it was last; a client messages the host.
    /// </summary>
    void OnResyncGameLoaded()
    {
      if (IsHost())
      {
        resyncReadyDict[LocalClientID] = true;
        if (!resyncReadyDict.Values.Contains(false))
        {
          OnAllClientsResyncsReady();
        }
      }
      else
      {
        messageTransport.SendMessage(MESSAGE_CLIENT_RESYNC_READY, MessageTransport.MessageTarget.Host, new byte[1], false);
      }
    }

    //This is used by AI to turn off clients if we're too busy
    public void GetClientTickDiffs(out int mostBehind, out int mostAhead)
    {
      // mostAhead ends as the largest stored diff and mostBehind as the smallest. For diffs {8,
      // -2}, that gives 8 and -2. With no entries, the two are left at int.MinValue and
      // int.MaxValue.
      mostAhead = int.MinValue;
      mostBehind = int.MaxValue;
      foreach (KeyValuePair<int, int> kvp in clientLastTickDiffDict)
      {
        if (kvp.Value > mostAhead)
        {
          mostAhead = kvp.Value;
        }
        if (kvp.Value < mostBehind)
        {
          mostBehind = kvp.Value;
        }
      }


    }
    #endregion

    #region connection_functions

    /// <summary>
    /// Initialises only once. On failure, the error is overwritten with the Photon disconnect
    /// cause. The cast matches the component type added in Awake.
    /// </summary>
    public void InitialiseNetwork()
    {
      if (!connectionManager.IsInitialised)
      {
        connectionManager.Initialise(b =>
        {
          if (!b)
          {
            error = (connectionManager as PhotonConnectionManager).DisconnectCause.ToString();
          }
        });
      }
    }

    public void HostGame(string name, int minPlayers, int maxPlayers, bool isPrivateGame, Dictionary<string, string> lobbyPropertyDict)
    {
      Debug.Log("HOST GAME, PRIVATE: " + isPrivateGame);

      // Only the keys of lobbyPropertyDict are passed on; the values are not used here.
      string[] propertiesArray = new string[lobbyPropertyDict.Count];
      int i = 0;
      foreach (KeyValuePair<string, string> kvp in lobbyPropertyDict)
      {
        propertiesArray[i] = kvp.Key;
        ++i;
      }

      connectionManager.HostGame(name, isPrivateGame, minPlayers, maxPlayers, b =>
      {

        if (!b)
        {
          error += "Unable to host game\n";
        }
        else
        {
          // All listeners are removed from the old transport before attaching to the current one,
          // so a message is not dispatched twice.
          if (messageTransport != null)
          {
            messageTransport.onMessageReceived.RemoveAllListeners();
          }
          messageTransport = connectionManager.GetMessageTransport();
          messageTransport.onMessageReceived.AddListener(OnMessageReceived);
        }
      }, propertiesArray);
    }

    public void JoinGame(string name)
    {

      connectionManager.JoinGame(name, b =>
      {

        if (!b)
        {
          error += "Unable to join game\n";
        }
        else
        {

          // Same rebinding as HostGame, done after a successful join.
          if (messageTransport != null)
          {
            messageTransport.onMessageReceived.RemoveAllListeners();
          }
          messageTransport = connectionManager.GetMessageTransport();
          messageTransport.onMessageReceived.AddListener(OnMessageReceived);
        }
      });
    }

    public void Disconnect()
    {
      Debug.LogFormat("Disconnect()");

      connectionManager.Disconnect();

      // Only pending commands are cleared. Speed, tick and readiness dictionaries keep their
      // contents.
      userCommandDict.Clear();
      userCommandConfirmationDict.Clear();
    }

    public IDictionary<string, string> GetRoomProperties()
    {
      return connectionManager.GetRoomProperties();
    }

    public void SetRoomProperty(string key, string value)
    {
      Debug.LogFormat("SetRoomProperty - {0}:{1}", key, value);
      connectionManager.SetRoomProperty(key, value);
    }
    public IDictionary<string, object> GetPlayerProperties(int playerIndex)
    {
      return connectionManager.GetPlayerProperties(playerIndex);
    }

    public void SetPlayerProperty(string key, object value)
    {
      Debug.LogFormat("SetPlayerProperty - {0}:{1}", key, value);
      connectionManager.SetPlayerProperty(key, value);
    }

    /// <summary>
    /// Returns -1 for a player with no recorded ping yet.
    /// </summary>
    public int GetPingForPlayer(int playerId)
    {
      int result;
      if (playerPingDict.TryGetValue(playerId, out result))
      {
        return result;
      }
      else
      {
        return -1;
      }
    }

    /// <summary>
    /// Returns -1 for a player with no recorded FPS yet.
    /// </summary>
    public int GetFPSForPlayer(int playerId)
    {
      int result;
      if (playerFPSDict.TryGetValue(playerId, out result))
      {
        return result;
      }
      else
      {
        return -1;
      }
    }
    #endregion

    /// <summary>
    /// Time of the last target-tick broadcast, used for the one-second resend rule in
    /// SendGameTargetTick.
    /// </summary>
    float lastTickSendTime = 0.0f;
    /// <summary>
    /// Accumulates the text of messages that reach the default dispatch branch.
    /// </summary>
    string receivedMessages = "";
  }
}
