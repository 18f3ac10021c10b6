// Stand-in for Photon.Realtime's data types and callback interfaces (rooms, players, options, disconnect causes); only the callbacks the game implements.
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public enum ClientState { PeerCreated, ConnectingToMasterServer, ConnectedToMasterServer, JoinedLobby, Joining, Joined, Leaving, Disconnected }

    public enum DisconnectCause { None, ExceptionOnConnect, Exception, ServerTimeout, DisconnectByServerLogic, DisconnectByClientLogic }

    public enum ReceiverGroup : byte { Others, All, MasterClient }

    /// <summary>Where the relay is: 127.0.0.1 and the port in PHOTON_RELAY_PORT (default 4530).</summary>
    public class AppSettings
    {
        public string Server = "127.0.0.1";
        public int Port = int.TryParse(System.Environment.GetEnvironmentVariable("PHOTON_RELAY_PORT"), out int port) ? port : 4530;
    }

    public class TypedLobby
    {
        public static readonly TypedLobby Default = new TypedLobby();
    }

    public class RoomOptions
    {
        public int MaxPlayers;
        public bool IsVisible = true;
        public bool IsOpen = true;
        public Hashtable CustomRoomProperties;
        /// <summary>The room property keys that the lobby's room list shows.</summary>
        public string[] CustomRoomPropertiesForLobby;
    }

    public class EnterRoomParams
    {
        public string RoomName;
        public RoomOptions RoomOptions;
    }

    public class RaiseEventOptions
    {
        public ReceiverGroup Receivers;
    }

    public class Player
    {
        internal LoadBalancingClient client;
        public int ActorNumber { get; internal set; } = -1;
        public string NickName { get; set; }
        public Hashtable CustomProperties { get; internal set; } = new Hashtable();
        public bool IsMasterClient => client.CurrentRoom != null && client.CurrentRoom.MasterClientId == ActorNumber;

        /// <summary>Merges the properties; in a room everyone there gets them too.</summary>
        public bool SetCustomProperties(Hashtable properties)
        {
            // Photon keeps only string keys before storing or sending custom properties; this stub
            // merges and sends every key as given.
            foreach (KeyValuePair<object, object> pair in properties) CustomProperties[pair.Key] = pair.Value;
            if (client.InRoom) client.Send(RelayOp.PlayerProps, w => { w.Write(ActorNumber); RelayWire.WriteTable(w, properties); });
            return true;
        }
    }

    /// <summary>A room as the lobby lists it: only the properties named for the lobby.</summary>
    public class RoomInfo
    {
        protected bool isOpen = true, isVisible = true;
        public string Name { get; internal set; }
        public int PlayerCount { get; internal set; }
        public int MaxPlayers { get; internal set; }
        public bool IsOpen => isOpen;
        public bool IsVisible => isVisible;
        public bool RemovedFromList { get; internal set; }
        public Hashtable CustomProperties { get; internal set; } = new Hashtable();

        internal void SetOpen(bool value) { isOpen = value; }
        internal void SetVisible(bool value) { isVisible = value; }
    }

    public class Room : RoomInfo
    {
        internal LoadBalancingClient client;
        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
        public int MasterClientId { get; internal set; }
        public new int PlayerCount => Players.Count;

        public new bool IsOpen
        {
            get { return isOpen; }
            // Photon sends only when the value changes, and only that one flag; this setter always
            // sends both flags.
            set { isOpen = value; SendFlags(); }
        }

        public new bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; SendFlags(); }
        }

        void SendFlags()
        {
            client.Send(RelayOp.RoomFlags, w => { w.Write(isOpen); w.Write(isVisible); });
        }

        /// <summary>Merges the properties here at once; everyone in the room gets them too.</summary>
        public bool SetCustomProperties(Hashtable properties)
        {
            // As with Player, Photon strips keys that are not strings, whereas every key is stored
            // and sent here.
            foreach (KeyValuePair<object, object> pair in properties) CustomProperties[pair.Key] = pair.Value;
            client.Send(RelayOp.RoomProps, w => RelayWire.WriteTable(w, properties));
            return true;
        }
    }

    public interface IConnectionCallbacks
    {
        void OnConnectedToMaster();
        void OnDisconnected(DisconnectCause cause);
    }

    public interface ILobbyCallbacks
    {
        void OnJoinedLobby();
        void OnRoomListUpdate(List<RoomInfo> roomList);
    }

    public interface IMatchmakingCallbacks
    {
        void OnJoinedRoom();
        void OnCreateRoomFailed(short returnCode, string message);
        void OnJoinRoomFailed(short returnCode, string message);
    }

    public interface IInRoomCallbacks
    {
        void OnPlayerEnteredRoom(Player newPlayer);
        void OnPlayerLeftRoom(Player otherPlayer);
        void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged);
        void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps);
    }

    public interface IOnEventCallback
    {
        void OnEvent(EventData photonEvent);
    }
}
