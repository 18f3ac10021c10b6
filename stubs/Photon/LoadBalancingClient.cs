// Stand-in for Photon.Realtime's LoadBalancingClient: connects over TCP to the relay (RelayServer; if none runs on this machine, this process starts it) and, as Photon does, delivers what arrives to the callback targets only when Service() is called.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public class LoadBalancingClient
    {
        readonly List<object> targets = new List<object>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly HashSet<string> listedRooms = new HashSet<string>();
        ConcurrentQueue<(RelayOp op, BinaryReader body)> incoming = new ConcurrentQueue<(RelayOp, BinaryReader)>();
        TcpClient tcp;
        long lastPingTime = -1000;
        bool isCreating;
        ClientState stateBeforeJoin;

        public LoadBalancingClient()
        {
            LocalPlayer = new Player { client = this };
        }

        public Player LocalPlayer { get; }
        public Room CurrentRoom { get; private set; }
        public ClientState State { get; private set; } = ClientState.PeerCreated;
        public DisconnectCause DisconnectedCause { get; private set; }
        public PhotonPeer LoadBalancingPeer { get; } = new PhotonPeer();
        public bool IsConnected => State != ClientState.PeerCreated && State != ClientState.Disconnected;
        public bool IsConnectedAndReady => IsConnected && State != ClientState.ConnectingToMasterServer;
        public bool InLobby => State == ClientState.JoinedLobby;
        public bool InRoom => State == ClientState.Joined;

        public string NickName
        {
            get { return LocalPlayer.NickName; }
            set { LocalPlayer.NickName = value; }
        }

        public void AddCallbackTarget(object target)
        {
            targets.Add(target);
        }

        /// <summary>False (with DisconnectedCause set) if the relay can't be reached.</summary>
        public bool ConnectUsingSettings(AppSettings settings)
        {
            if (IsConnected) return false;
            try
            {
                try
                {
                    tcp = new TcpClient(settings.Server, settings.Port);
                }
                catch (SocketException) when (IPAddress.TryParse(settings.Server, out IPAddress address) && IPAddress.IsLoopback(address))
                {
                    // No relay on this machine yet: this process becomes it.
                    RelayServer.Start(settings.Port);
                    tcp = new TcpClient(settings.Server, settings.Port);
                }
            }
            catch (SocketException)
            {
                DisconnectedCause = DisconnectCause.ExceptionOnConnect;
                State = ClientState.Disconnected;
                return false;
            }
            tcp.NoDelay = true;
            DisconnectedCause = DisconnectCause.None;
            State = ClientState.ConnectingToMasterServer;
            Stream stream = tcp.GetStream();
            ConcurrentQueue<(RelayOp, BinaryReader)> queue = incoming = new ConcurrentQueue<(RelayOp, BinaryReader)>();
            new Thread(() =>
            {
                BinaryReader body;
                do
                {
                    body = RelayWire.Receive(stream, out RelayOp op);
                    queue.Enqueue((op, body));
                }
                while (body != null);
            }) { IsBackground = true, Name = "Photon client" }.Start();
            Send(RelayOp.Connect, w => w.Write(NickName ?? ""));
            return true;
        }

        public void Disconnect()
        {
            Lost(DisconnectCause.DisconnectByClientLogic);
        }

        public bool OpJoinLobby(TypedLobby lobby)
        {
            // The lobby argument is ignored here; Photon uses its name and type to choose the
            // lobby to join.
            return Send(RelayOp.JoinLobby, null);
        }

        public bool OpCreateRoom(EnterRoomParams enterRoomParams)
        {
            RoomOptions options = enterRoomParams.RoomOptions ?? new RoomOptions();
            isCreating = true;
            stateBeforeJoin = State;
            State = ClientState.Joining;
            return Send(RelayOp.CreateRoom, w =>
            {
                // A null RoomName throws ArgumentNullException here, with State already set to
                // Joining; Photon instead lets the server name the room.
                w.Write(enterRoomParams.RoomName);
                w.Write(options.MaxPlayers);
                w.Write(options.IsVisible);
                w.Write(options.IsOpen);
                RelayWire.WriteTable(w, options.CustomRoomProperties);
                RelayWire.WriteStrings(w, options.CustomRoomPropertiesForLobby);
                RelayWire.WriteTable(w, LocalPlayer.CustomProperties);
            });
        }

        public bool OpJoinRoom(EnterRoomParams enterRoomParams)
        {
            isCreating = false;
            stateBeforeJoin = State;
            State = ClientState.Joining;
            return Send(RelayOp.JoinRoom, w =>
            {
                w.Write(enterRoomParams.RoomName);
                RelayWire.WriteTable(w, LocalPlayer.CustomProperties);
            });
        }

        public bool OpLeaveRoom(bool becomeInactive)
        {
            if (!InRoom) return false;
            State = ClientState.Leaving;
            return Send(RelayOp.LeaveRoom, null);
        }

        public bool OpRaiseEvent(byte eventCode, object customEventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
        {
            if (!InRoom) return false;
            // Only Receivers is used here. TargetActors, caching and interest groups in
            // raiseEventOptions, and all of sendOptions, have no effect, so unreliable events
            // still go in order over the one TCP stream, where Photon may drop them.
            ReceiverGroup receivers = raiseEventOptions?.Receivers ?? ReceiverGroup.Others;
            return Send(RelayOp.RaiseEvent, w =>
            {
                w.Write(eventCode);
                w.Write((byte)receivers);
                RelayWire.WriteValue(w, customEventContent);
            });
        }

        /// <summary>Pings the relay once a second and dispatches everything received since the last call.</summary>
        public void Service()
        {
            if (IsConnectedAndReady && clock.ElapsedMilliseconds - lastPingTime >= 1000)
            {
                lastPingTime = clock.ElapsedMilliseconds;
                Send(RelayOp.Ping, w => w.Write(lastPingTime));
            }
            ConcurrentQueue<(RelayOp, BinaryReader)> queue = incoming;
            while (queue == incoming && queue.TryDequeue(out (RelayOp op, BinaryReader body) item))
            {
                if (item.body == null) Lost(DisconnectCause.DisconnectByServerLogic);
                else Dispatch(item.op, item.body);
            }
        }

        internal bool Send(RelayOp op, Action<BinaryWriter> write)
        {
            if (!IsConnected) return false;
            try
            {
                RelayWire.Send(tcp.GetStream(), op, write);
                return true;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                return false;
            }
        }

        void Lost(DisconnectCause cause)
        {
            if (!IsConnected) return;
            tcp.Close();
            incoming = new ConcurrentQueue<(RelayOp, BinaryReader)>();
            State = ClientState.Disconnected;
            DisconnectedCause = cause;
            CurrentRoom = null;
            LocalPlayer.ActorNumber = -1;
            listedRooms.Clear();
            Each<IConnectionCallbacks>(c => c.OnDisconnected(cause));
        }

        void Dispatch(RelayOp op, BinaryReader r)
        {
            switch (op)
            {
                case RelayOp.Connected:
                    State = ClientState.ConnectedToMasterServer;
                    Each<IConnectionCallbacks>(c => c.OnConnectedToMaster());
                    break;
                case RelayOp.LobbyJoined:
                    State = ClientState.JoinedLobby;
                    Each<ILobbyCallbacks>(c => c.OnJoinedLobby());
                    break;
                case RelayOp.RoomList:
                {
                    // The relay sends the whole list; callbacks get Photon's form: changed rooms, and the gone ones marked removed.
                    List<RoomInfo> list = new List<RoomInfo>();
                    HashSet<string> gone = new HashSet<string>(listedRooms);
                    listedRooms.Clear();
                    for (int count = r.ReadInt32(); count > 0; count--)
                    {
                        RoomInfo info = new RoomInfo { Name = r.ReadString(), PlayerCount = r.ReadInt32(), MaxPlayers = r.ReadInt32() };
                        info.SetOpen(r.ReadBoolean());
                        info.CustomProperties = RelayWire.ReadTable(r);
                        list.Add(info);
                        listedRooms.Add(info.Name);
                        gone.Remove(info.Name);
                    }
                    foreach (string name in gone) list.Add(new RoomInfo { Name = name, RemovedFromList = true });
                    Each<ILobbyCallbacks>(c => c.OnRoomListUpdate(list));
                    break;
                }
                case RelayOp.Joined:
                {
                    Room room = new Room { client = this, Name = r.ReadString(), MaxPlayers = r.ReadInt32() };
                    room.SetOpen(r.ReadBoolean());
                    room.SetVisible(r.ReadBoolean());
                    room.CustomProperties = RelayWire.ReadTable(r);
                    room.MasterClientId = r.ReadInt32();
                    LocalPlayer.ActorNumber = r.ReadInt32();
                    for (int count = r.ReadInt32(); count > 0; count--)
                    {
                        Player player = ReadPlayer(r);
                        room.Players[player.ActorNumber] = player;
                    }
                    CurrentRoom = room;
                    State = ClientState.Joined;
                    listedRooms.Clear();
                    // Only OnJoinedRoom is called here, even after OpCreateRoom; Photon calls
                    // OnCreatedRoom first for the creator.
                    Each<IMatchmakingCallbacks>(c => c.OnJoinedRoom());
                    break;
                }
                case RelayOp.JoinFailed:
                {
                    short code = r.ReadInt16();
                    string message = r.ReadString();
                    State = stateBeforeJoin;
                    if (isCreating) Each<IMatchmakingCallbacks>(c => c.OnCreateRoomFailed(code, message));
                    else Each<IMatchmakingCallbacks>(c => c.OnJoinRoomFailed(code, message));
                    break;
                }
                case RelayOp.PlayerEntered:
                {
                    Player player = ReadPlayer(r);
                    if (CurrentRoom == null) break;
                    CurrentRoom.Players[player.ActorNumber] = player;
                    Each<IInRoomCallbacks>(c => c.OnPlayerEnteredRoom(player));
                    break;
                }
                case RelayOp.PlayerLeft:
                {
                    int actor = r.ReadInt32();
                    int master = r.ReadInt32();
                    if (CurrentRoom == null || !CurrentRoom.Players.Remove(actor, out Player player)) break;
                    // The master client can change here without OnMasterClientSwitched being
                    // called, unlike Photon.
                    CurrentRoom.MasterClientId = master;
                    Each<IInRoomCallbacks>(c => c.OnPlayerLeftRoom(player));
                    break;
                }
                case RelayOp.Left:
                    // As on Photon, leaving a room returns to the master server.
                    CurrentRoom = null;
                    LocalPlayer.ActorNumber = -1;
                    State = ClientState.ConnectedToMasterServer;
                    Each<IConnectionCallbacks>(c => c.OnConnectedToMaster());
                    break;
                case RelayOp.RoomProps:
                {
                    Hashtable changes = RelayWire.ReadTable(r);
                    if (CurrentRoom == null) break;
                    foreach (KeyValuePair<object, object> pair in changes) CurrentRoom.CustomProperties[pair.Key] = pair.Value;
                    Each<IInRoomCallbacks>(c => c.OnRoomPropertiesUpdate(changes));
                    break;
                }
                case RelayOp.PlayerProps:
                {
                    int actor = r.ReadInt32();
                    Hashtable changes = RelayWire.ReadTable(r);
                    if (CurrentRoom == null || !CurrentRoom.Players.TryGetValue(actor, out Player player)) break;
                    foreach (KeyValuePair<object, object> pair in changes) player.CustomProperties[pair.Key] = pair.Value;
                    Each<IInRoomCallbacks>(c => c.OnPlayerPropertiesUpdate(player, changes));
                    break;
                }
                case RelayOp.Event:
                {
                    EventData data = new EventData { Code = r.ReadByte(), Sender = r.ReadInt32(), CustomData = RelayWire.ReadValue(r) };
                    Each<IOnEventCallback>(c => c.OnEvent(data));
                    break;
                }
                case RelayOp.Pong:
                    LoadBalancingPeer.RoundTripTime = (int)(clock.ElapsedMilliseconds - r.ReadInt64());
                    break;
            }
        }

        /// <summary>The local player's own entry is LocalPlayer, so its properties stay in one place.</summary>
        Player ReadPlayer(BinaryReader r)
        {
            int actor = r.ReadInt32();
            Player player = actor == LocalPlayer.ActorNumber ? LocalPlayer : new Player { client = this, ActorNumber = actor };
            player.NickName = r.ReadString();
            player.CustomProperties = RelayWire.ReadTable(r);
            return player;
        }

        void Each<T>(Action<T> call)
        {
            foreach (object target in targets.ToArray())
            {
                if (target is T callbacks) call(callbacks);
            }
        }
    }
}
