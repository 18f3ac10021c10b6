using System;
using System.Collections.Generic;

namespace MiroRix.Network
{
  /// <summary>
  /// A connection to the multiplayer service: a lobby listing public games, and rooms (one per
  /// game, named by its game id) whose players are numbered by the service; the first player in
  /// is the host. Properties are strings shared with everyone in the room.
  /// </summary>
  public interface IConnectionManager
  {
    bool IsBusy { get; }
    bool IsInitialised { get; }
    bool IsHost { get; }
    bool IsConnected { get; }
    bool IsInLobby { get; }
    int ConnectedPlayerCount { get; }
    IEnumerable<int> ConnectedPlayerIds { get; }
    int LocalClientID { get; }
    string LocalNickName { get; }

    void RegisterPlayerConnectionChangeListener(Action<int, PlayerConnectionChange> listener);
    void RegisterPlayerPropertyChangeListener(Action<int, IDictionary<string, string>> listener);
    void RegisterRoomChangeListener(Action<IDictionary<string, string>> listener);
    void RegisterJoinGameListener(Action<bool, string> listener);
    MessageTransport GetMessageTransport();

    void Initialise(Action<bool> onComplete);
    void HostGame(string name, bool isPrivateGame, int minPlayers, int maxPlayers, Action<bool> onComplete, string[] lobbyProperties);
    void JoinGame(string name, Action<bool> onComplete);
    void Disconnect();
    void CloseRoom();
    void OpenRoom();

    IList<string> GetPublicGames();
    bool HasReceivedPublicGames();
    string GetPublicRoomProperty(string roomName, string property);
    string GetRoomName();
    string GetPlayerName(int playerId);
    void GetPlayerNames(ref List<string> players);
    void GetPlayerRoomIds(ref List<int> playerRoomIds);
    void GetPlayers(ref List<RoomPlayer> players);
    int GetPing();

    IDictionary<string, string> GetRoomProperties();
    void SetRoomProperty(string key, string value);
    IDictionary<string, object> GetPlayerProperties(int playerId);
    void SetPlayerProperty(string key, object value);
  }
}
