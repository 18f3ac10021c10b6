/*
 * Implements the game's connection interface over a Photon LoadBalancingClient that this component
 * owns and pumps in Update. Initialise connects; OnConnectedToMaster then joins the default lobby,
 * and OnJoinedLobby reports success. HostGame and JoinGame each store one pending room callback.
 * Room entry, a failed create or join, or a disconnect settles that callback through Finish.
 * Outgoing messages pass from MessageTransport into SendEvent, and incoming Photon events go back
 * through OnEvent. The public room list is kept only while the client is outside a room.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace MiroRix.Network
{
  /// <summary>
  /// IConnectionManager over Photon: one client, pumped every frame. A game is a Photon room named
  /// by its game id (hidden from the lobby when private), the room's master client is the host, and
  /// a message is a Photon event whose code is the message code and whose content is its bytes.
  /// </summary>
  public class PhotonConnectionManager : MonoBehaviour, IConnectionManager, IConnectionCallbacks, ILobbyCallbacks, IMatchmakingCallbacks, IInRoomCallbacks, IOnEventCallback
  {
    /// <summary>
    /// AddCallbackTarget in Awake routes this client's callbacks to the interface methods below.
    /// </summary>
    readonly LoadBalancingClient client = new LoadBalancingClient();
    /// <summary>
    /// Lobby rooms by name, updated piece by piece in OnRoomListUpdate and emptied on entering a
    /// room or disconnecting.
    /// </summary>
    readonly Dictionary<string, RoomInfo> publicRooms = new Dictionary<string, RoomInfo>();
    MessageTransport messageTransport;
    Action<int, PlayerConnectionChange> onPlayerConnectionChange;
    Action<int, IDictionary<string, string>> onPlayerPropertyChange;
    Action<IDictionary<string, string>> onRoomChange;
    Action<bool, string> onJoinGame;
    Action<bool> initialiseCallback;
    /// <summary>
    /// Pending HostGame or JoinGame result, null when none; a new request replaces any earlier
    /// pending one.
    /// </summary>
    Action<bool> roomCallback;
    /// <summary>
    /// Tells joining from hosting, so only joins raise onJoinGame in OnJoinedRoom and
    /// OnJoinRoomFailed.
    /// </summary>
    bool isJoining;
    /// <summary>
    /// Kept from HostGame so OpenRoom can restore the room's lobby visibility.
    /// </summary>
    bool isPrivateGame;
    /// <summary>
    /// True once a room list has arrived since the last room entry or disconnect; lets callers tell
    /// an empty lobby from one not yet heard.
    /// </summary>
    bool hasReceivedPublicGames;

    void Awake()
    {
      client.AddCallbackTarget(this);
      // SendEvent becomes the transport's send delegate, so MessageTransport.SendMessage raises a
      // Photon event.
      messageTransport = new MessageTransport(SendEvent);
    }

    void Update()
    {
      // Without this call the client sends and receives nothing and no callback fires.
      client.Service();
    }

    void OnDestroy()
    {
      client.Disconnect();
    }

    public DisconnectCause DisconnectCause
    {
      get { return client.DisconnectedCause; }
    }

    public bool IsBusy
    {
      // Busy while Initialise or a host/join request waits for Photon; Finish clears the field and
      // ends it.
      get { return initialiseCallback != null || roomCallback != null; }
    }

    public bool IsInitialised
    {
      get { return client.IsConnectedAndReady; }
    }

    public bool IsHost
    {
      // Outside a room there is no host, even though the local player object still exists.
      get { return client.InRoom && client.LocalPlayer.IsMasterClient; }
    }

    public bool IsConnected
    {
      get { return client.InRoom; }
    }

    public bool IsInLobby
    {
      get { return client.InLobby; }
    }

    public int ConnectedPlayerCount
    {
      get { return client.InRoom ? client.CurrentRoom.PlayerCount : 0; }
    }

    public IEnumerable<int> ConnectedPlayerIds
    {
      // Goes through RoomPlayers, so ids come out ascending, e.g. actors 4, 1, 2 are listed as 1,
      // 2, 4.
      get { return RoomPlayers().Select(p => p.ActorNumber); }
    }

    public int LocalClientID
    {
      get { return client.LocalPlayer.ActorNumber; }
    }

    public string LocalNickName
    {
      get { return client.NickName; }
    }

    public void RegisterPlayerConnectionChangeListener(Action<int, PlayerConnectionChange> listener)
    {
      onPlayerConnectionChange += listener;
    }

    public void RegisterPlayerPropertyChangeListener(Action<int, IDictionary<string, string>> listener)
    {
      onPlayerPropertyChange += listener;
    }

    public void RegisterRoomChangeListener(Action<IDictionary<string, string>> listener)
    {
      onRoomChange += listener;
    }

    public void RegisterJoinGameListener(Action<bool, string> listener)
    {
      onJoinGame += listener;
    }

    public MessageTransport GetMessageTransport()
    {
      return messageTransport;
    }

    /// <summary>Connects and joins the lobby; onComplete(true) once in it.</summary>
    public void Initialise(Action<bool> onComplete)
    {
      // When already connected, onComplete is never called, so callers check IsInitialised first.
      if (client.IsConnected)
      {
        return;
      }
      // Set before connecting so the name goes to the server with the connection.
      client.NickName = ProjectRomeUser.me.name;
      initialiseCallback = onComplete;
      // False means the connect could not start, so failure is reported at once; otherwise
      // OnJoinedLobby or OnDisconnected settles it later.
      if (!client.ConnectUsingSettings(new AppSettings()))
      {
        Finish(ref initialiseCallback, false);
      }
    }

    public void HostGame(string name, bool isPrivateGame, int minPlayers, int maxPlayers, Action<bool> onComplete, string[] lobbyProperties)
    {
      isJoining = false;
      this.isPrivateGame = isPrivateGame;
      roomCallback = onComplete;
      // A private game is created invisible, so it never shows in room lists and can be joined
      // only by its exact name.
      RoomOptions options = new RoomOptions() { MaxPlayers = maxPlayers, IsVisible = !isPrivateGame, CustomRoomPropertiesForLobby = lobbyProperties };
      // Any guard reports false at once: already in a room, not ready, or Photon refusing the
      // request; success comes later through OnJoinedRoom, since creating a room also enters it.
      if (client.InRoom || !client.IsConnectedAndReady || !client.OpCreateRoom(new EnterRoomParams() { RoomName = name, RoomOptions = options }))
      {
        Finish(ref roomCallback, false);
      }
    }

    public void JoinGame(string name, Action<bool> onComplete)
    {
      isJoining = true;
      roomCallback = onComplete;
      if (client.InRoom || !client.IsConnectedAndReady || !client.OpJoinRoom(new EnterRoomParams() { RoomName = name }))
      {
        // Routed through OnJoinRoomFailed with code 0 so join listeners hear the failure as well
        // as the pending callback.
        OnJoinRoomFailed(0, "Not connected");
      }
    }

    public void Disconnect()
    {
      client.Disconnect();
    }

    /// <summary>No one can join, and the lobby doesn't list the game.</summary>
    public void CloseRoom()
    {
      if (client.InRoom)
      {
        client.CurrentRoom.IsOpen = false;
        client.CurrentRoom.IsVisible = false;
      }
    }

    public void OpenRoom()
    {
      if (client.InRoom)
      {
        client.CurrentRoom.IsOpen = true;
        // Visibility goes back to what HostGame chose, so a private game stays out of the lobby
        // after reopening.
        client.CurrentRoom.IsVisible = !isPrivateGame;
      }
    }

    public IList<string> GetPublicGames()
    {
      // A copy, so later room list updates don't change the caller's list.
      return publicRooms.Keys.ToList();
    }

    public bool HasReceivedPublicGames()
    {
      return hasReceivedPublicGames;
    }

    public string GetPublicRoomProperty(string roomName, string property)
    {
      RoomInfo room;
      // Null when the room isn't listed or the value isn't a string; the lobby copy of a room
      // carries only the properties named for the lobby when it was created.
      return publicRooms.TryGetValue(roomName, out room) ? room.CustomProperties[property] as string : null;
    }

    public string GetRoomName()
    {
      return client.InRoom ? client.CurrentRoom.Name : null;
    }

    public string GetPlayerName(int playerId)
    {
      Photon.Realtime.Player player = FindPlayer(playerId);
      // Empty string, not null, for an unknown id.
      return player != null ? player.NickName : "";
    }

    public void GetPlayerNames(ref List<string> players)
    {
      // The caller's list is reused when given; a null one is replaced by a new list, handed back
      // through ref.
      players = players ?? new List<string>();
      players.Clear();
      players.AddRange(RoomPlayers().Select(p => p.NickName));
    }

    public void GetPlayerRoomIds(ref List<int> playerRoomIds)
    {
      playerRoomIds = playerRoomIds ?? new List<int>();
      playerRoomIds.Clear();
      playerRoomIds.AddRange(ConnectedPlayerIds);
    }

    public void GetPlayers(ref List<RoomPlayer> players)
    {
      players = players ?? new List<RoomPlayer>();
      players.Clear();
      players.AddRange(RoomPlayers().Select(p => new RoomPlayer() { actorNumber = p.ActorNumber, nickName = p.NickName, isHost = p.IsMasterClient }));
    }

    public int GetPing()
    {
      // Photon's measured round trip to the server, in milliseconds.
      return client.LoadBalancingPeer.RoundTripTime;
    }

    public IDictionary<string, string> GetRoomProperties()
    {
      // Outside a room an empty dictionary, never null.
      return client.InRoom ? ToStrings(client.CurrentRoom.CustomProperties) : new Dictionary<string, string>();
    }

    public void SetRoomProperty(string key, string value)
    {
      if (client.InRoom)
      {
        // Other players see the change through their OnRoomPropertiesUpdate.
        client.CurrentRoom.SetCustomProperties(new Hashtable() { { key, value } });
      }
    }

    public IDictionary<string, object> GetPlayerProperties(int playerId)
    {
      Dictionary<string, object> properties = new Dictionary<string, object>();
      Photon.Realtime.Player player = FindPlayer(playerId);
      if (player != null)
      {
        foreach (KeyValuePair<object, object> pair in player.CustomProperties)
        {
          // Keys become strings, but values keep their Photon types, unlike ToStrings.
          properties[pair.Key.ToString()] = pair.Value;
        }
      }
      return properties;
    }

    public void SetPlayerProperty(string key, object value)
    {
      client.LocalPlayer.SetCustomProperties(new Hashtable() { { key, value } });
    }

    /// <summary>The room's players by id, or none outside a room.</summary>
    IEnumerable<Photon.Realtime.Player> RoomPlayers()
    {
      // Sorted by actor number because the Players dictionary has no set order.
      return client.InRoom ? client.CurrentRoom.Players.Values.OrderBy(p => p.ActorNumber) : Enumerable.Empty<Photon.Realtime.Player>();
    }

    Photon.Realtime.Player FindPlayer(int playerId)
    {
      Photon.Realtime.Player player;
      if (client.InRoom && client.CurrentRoom.Players.TryGetValue(playerId, out player))
      {
        return player;
      }
      // Outside a room the local player can still be found by its own id.
      return playerId == client.LocalPlayer.ActorNumber ? client.LocalPlayer : null;
    }

    static IDictionary<string, string> ToStrings(Hashtable table)
    {
      Dictionary<string, string> strings = new Dictionary<string, string>();
      foreach (KeyValuePair<object, object> pair in table)
      {
        // Null values stay null instead of becoming text.
        strings[pair.Key.ToString()] = pair.Value == null ? null : pair.Value.ToString();
      }
      return strings;
    }

    static void Finish(ref Action<bool> callback, bool isSuccess)
    {
      // Clearing before invoking means a callback that starts a new request keeps its fresh
      // pending callback, and a later Photon callback can't answer the same caller twice.
      Action<bool> pending = callback;
      callback = null;
      if (pending != null)
      {
        pending(isSuccess);
      }
    }

    void SendEvent(byte code, MessageTransport.MessageTarget target, byte[] message, bool isReliable)
    {
      // Host maps to MasterClient, All to All, and Others to Others.
      ReceiverGroup receivers = target == MessageTransport.MessageTarget.Host ? ReceiverGroup.MasterClient
        : target == MessageTransport.MessageTarget.All ? ReceiverGroup.All : ReceiverGroup.Others;
      client.OpRaiseEvent(code, message, new RaiseEventOptions() { Receivers = receivers }, isReliable ? SendOptions.SendReliable : SendOptions.SendUnreliable);
    }

    #region Photon callbacks

    public void OnConnectedToMaster()
    {
      // also after leaving a room: back to the lobby for its game list
      client.OpJoinLobby(TypedLobby.Default);
    }

    public void OnDisconnected(DisconnectCause cause)
    {
      Debug.LogFormat("PhotonConnectionManager.OnDisconnected - {0}", cause);
      // A room list is no longer valid once off the server.
      publicRooms.Clear();
      hasReceivedPublicGames = false;
      // A disconnect settles whatever waits: an unfinished Initialise fails, and a pending host or
      // join fails through OnJoinRoomFailed with the cause as its message.
      Finish(ref initialiseCallback, false);
      if (roomCallback != null)
      {
        OnJoinRoomFailed(0, cause.ToString());
      }
    }

    public void OnJoinedLobby()
    {
      Finish(ref initialiseCallback, true);
    }

    public void OnRoomListUpdate(List<RoomInfo> roomList)
    {
      foreach (RoomInfo room in roomList)
      {
        if (room.RemovedFromList)
        {
          publicRooms.Remove(room.Name);
        }
        else
        {
          publicRooms[room.Name] = room;
        }
      }
      // Set even for an empty update, which still counts as a received list.
      hasReceivedPublicGames = true;
    }

    public void OnJoinedRoom()
    {
      // The cached list is dropped here and must arrive again after leaving the room.
      publicRooms.Clear();
      hasReceivedPublicGames = false;
      // Reached for both hosting and joining, since creating a room enters it.
      Finish(ref roomCallback, true);
      if (isJoining && onJoinGame != null)
      {
        onJoinGame(true, "");
      }
    }

    public void OnCreateRoomFailed(short returnCode, string message)
    {
      Debug.LogFormat("PhotonConnectionManager.OnCreateRoomFailed - {0}: {1}", returnCode, message);
      Finish(ref roomCallback, false);
    }

    public void OnJoinRoomFailed(short returnCode, string message)
    {
      Debug.LogFormat("PhotonConnectionManager.OnJoinRoomFailed - {0}: {1}", returnCode, message);
      Finish(ref roomCallback, false);
      // Only joins raise the listener; a failed host reports through roomCallback alone.
      if (isJoining && onJoinGame != null)
      {
        onJoinGame(false, message);
      }
    }

    public void OnPlayerEnteredRoom(Photon.Realtime.Player newPlayer)
    {
      if (onPlayerConnectionChange != null)
      {
        // Photon raises this for other players entering, not for the local one.
        onPlayerConnectionChange(newPlayer.ActorNumber, PlayerConnectionChange.Connected);
      }
    }

    public void OnPlayerLeftRoom(Photon.Realtime.Player otherPlayer)
    {
      if (onPlayerConnectionChange != null)
      {
        onPlayerConnectionChange(otherPlayer.ActorNumber, PlayerConnectionChange.Disconnected);
      }
    }

    public void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged)
    {
      if (onRoomChange != null)
      {
        // Passes only the changed keys, not the room's full property set.
        onRoomChange(ToStrings(propertiesThatChanged));
      }
    }

    public void OnPlayerPropertiesUpdate(Photon.Realtime.Player targetPlayer, Hashtable changedProps)
    {
      if (onPlayerPropertyChange != null)
      {
        onPlayerPropertyChange(targetPlayer.ActorNumber, ToStrings(changedProps));
      }
    }

    public void OnEvent(EventData photonEvent)
    {
      // The event code is the message code; content that isn't a byte array arrives as null.
      messageTransport.Receive(photonEvent.Sender, photonEvent.Code, photonEvent.CustomData as byte[]);
    }

    #endregion
  }
}
