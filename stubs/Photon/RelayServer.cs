// Stand-in for the Photon Cloud (and the store the game uploads multiplayer games to): a relay on 127.0.0.1 that keeps rooms, their players and properties and passes events; and on the next port a plain HTTP store (a PUT or POST keeps the body at its path, a GET returns it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public static class RelayServer
    {
        const short GameIdAlreadyExists = 32766, GameFull = 32765, GameClosed = 32764, GameDoesNotExist = 32758;

        class Peer
        {
            public Stream stream;
            public string nickName = "";
            public bool inLobby;
            public RelayRoom room;
            public int actor;
            public Hashtable properties = new Hashtable();
        }

        class RelayRoom
        {
            public string name;
            public int maxPlayers, nextActor = 1, master;
            public bool isOpen, isVisible;
            public string[] lobbyKeys;
            public Hashtable properties;
            public List<Peer> players = new List<Peer>();
        }

        static readonly object gate = new object();
        static readonly List<Peer> peers = new List<Peer>();
        static readonly Dictionary<string, RelayRoom> rooms = new Dictionary<string, RelayRoom>();
        static readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        static TcpListener listener;
        static HttpListener store;

        /// <summary>
        /// Starts the relay on 127.0.0.1:port and the store on port + 1, in this process; false if
        /// the port is taken (another process is the relay).
        /// </summary>
        public static bool Start(int port)
        {
            lock (gate)
            {
                if (listener != null) return true;
                try
                {
                    TcpListener tcp = new TcpListener(IPAddress.Loopback, port);
                    tcp.Start();
                    listener = tcp;
                }
                catch (SocketException)
                {
                    return false;
                }
                store = new HttpListener();
                store.Prefixes.Add("http://127.0.0.1:" + (port + 1) + "/");
                store.Start();
                new Thread(AcceptLoop) { IsBackground = true, Name = "Photon relay" }.Start();
                new Thread(StoreLoop) { IsBackground = true, Name = "Game store" }.Start();
                return true;
            }
        }

        static void AcceptLoop()
        {
            while (true)
            {
                TcpClient tcp = listener.AcceptTcpClient();
                tcp.NoDelay = true;
                Peer peer = new Peer { stream = tcp.GetStream() };
                lock (gate) peers.Add(peer);
                new Thread(() => Serve(peer, tcp)) { IsBackground = true }.Start();
            }
        }

        static void Serve(Peer peer, TcpClient tcp)
        {
            BinaryReader r;
            while ((r = RelayWire.Receive(peer.stream, out RelayOp op)) != null)
            {
                lock (gate) Handle(peer, op, r);
            }
            lock (gate)
            {
                if (peer.room != null) Leave(peer);
                peers.Remove(peer);
                tcp.Close();
            }
        }

        static void Handle(Peer peer, RelayOp op, BinaryReader r)
        {
            switch (op)
            {
                case RelayOp.Connect:
                    peer.nickName = r.ReadString();
                    Send(peer, RelayOp.Connected, null);
                    break;
                case RelayOp.JoinLobby:
                    peer.inLobby = true;
                    Send(peer, RelayOp.LobbyJoined, null);
                    SendRoomList(peer);
                    break;
                case RelayOp.CreateRoom:
                {
                    RelayRoom room = new RelayRoom { name = r.ReadString(), maxPlayers = r.ReadInt32(), isVisible = r.ReadBoolean(), isOpen = r.ReadBoolean(), properties = RelayWire.ReadTable(r), lobbyKeys = RelayWire.ReadStrings(r) };
                    Hashtable playerProperties = RelayWire.ReadTable(r);
                    if (rooms.ContainsKey(room.name))
                    {
                        Fail(peer, GameIdAlreadyExists, "A game with this name already exists");
                        break;
                    }
                    rooms[room.name] = room;
                    Enter(peer, room, playerProperties);
                    break;
                }
                case RelayOp.JoinRoom:
                {
                    string name = r.ReadString();
                    Hashtable playerProperties = RelayWire.ReadTable(r);
                    if (!rooms.TryGetValue(name, out RelayRoom room)) Fail(peer, GameDoesNotExist, "Game does not exist");
                    else if (!room.isOpen) Fail(peer, GameClosed, "Game closed");
                    else if (room.maxPlayers > 0 && room.players.Count >= room.maxPlayers) Fail(peer, GameFull, "Game full");
                    else Enter(peer, room, playerProperties);
                    break;
                }
                case RelayOp.LeaveRoom:
                    if (peer.room != null) Leave(peer);
                    Send(peer, RelayOp.Left, null);
                    break;
                case RelayOp.RoomProps:
                {
                    Hashtable changes = RelayWire.ReadTable(r);
                    if (peer.room == null) break;
                    foreach (KeyValuePair<object, object> pair in changes) peer.room.properties[pair.Key] = pair.Value;
                    foreach (Peer other in peer.room.players) Send(other, RelayOp.RoomProps, w => RelayWire.WriteTable(w, changes));
                    RoomListChanged();
                    break;
                }
                case RelayOp.RoomFlags:
                    // In Photon, an IsOpen or IsVisible change reaches every player in the room as
                    // a room property update; the relay only stores the flags and refreshes lobby
                    // lists, and sends nothing to the room's players.
                    if (peer.room == null) break;
                    peer.room.isOpen = r.ReadBoolean();
                    peer.room.isVisible = r.ReadBoolean();
                    RoomListChanged();
                    break;
                case RelayOp.PlayerProps:
                {
                    int actor = r.ReadInt32();
                    Hashtable changes = RelayWire.ReadTable(r);
                    Peer target = peer.room?.players.Find(p => p.actor == actor);
                    if (target == null) break;
                    foreach (KeyValuePair<object, object> pair in changes) target.properties[pair.Key] = pair.Value;
                    foreach (Peer other in peer.room.players) Send(other, RelayOp.PlayerProps, w => { w.Write(actor); RelayWire.WriteTable(w, changes); });
                    break;
                }
                case RelayOp.RaiseEvent:
                {
                    // Photon's RaiseEvent also takes target actors, interest groups, caching and
                    // reliability options; the relay reads only the receiver group and passes
                    // every event in order over the one TCP stream.
                    byte code = r.ReadByte();
                    ReceiverGroup receivers = (ReceiverGroup)r.ReadByte();
                    object content = RelayWire.ReadValue(r);
                    if (peer.room == null) break;
                    foreach (Peer other in peer.room.players)
                    {
                        bool isReceiver = receivers == ReceiverGroup.All || (receivers == ReceiverGroup.Others ? other != peer : other.actor == peer.room.master);
                        if (isReceiver) Send(other, RelayOp.Event, w => { w.Write(code); w.Write(peer.actor); RelayWire.WriteValue(w, content); });
                    }
                    break;
                }
                case RelayOp.Ping:
                {
                    long stamp = r.ReadInt64();
                    Send(peer, RelayOp.Pong, w => w.Write(stamp));
                    break;
                }
            }
        }

        static void Enter(Peer peer, RelayRoom room, Hashtable playerProperties)
        {
            peer.inLobby = false;
            peer.room = room;
            peer.actor = room.nextActor++;
            peer.properties = playerProperties;
            if (room.players.Count == 0) room.master = peer.actor;
            room.players.Add(peer);
            Send(peer, RelayOp.Joined, w =>
            {
                w.Write(room.name);
                w.Write(room.maxPlayers);
                w.Write(room.isOpen);
                w.Write(room.isVisible);
                RelayWire.WriteTable(w, room.properties);
                w.Write(room.master);
                w.Write(peer.actor);
                w.Write(room.players.Count);
                foreach (Peer p in room.players) WritePlayer(w, p);
            });
            foreach (Peer other in room.players)
            {
                if (other != peer) Send(other, RelayOp.PlayerEntered, w => WritePlayer(w, peer));
            }
            RoomListChanged();
        }

        /// <summary>The room goes when its last player leaves; the master's role passes to the lowest actor number.</summary>
        static void Leave(Peer peer)
        {
            RelayRoom room = peer.room;
            peer.room = null;
            room.players.Remove(peer);
            if (room.players.Count == 0) rooms.Remove(room.name);
            else if (room.master == peer.actor) room.master = room.players.Min(p => p.actor);
            foreach (Peer other in room.players) Send(other, RelayOp.PlayerLeft, w => { w.Write(peer.actor); w.Write(room.master); });
            RoomListChanged();
        }

        static void Fail(Peer peer, short code, string message)
        {
            Send(peer, RelayOp.JoinFailed, w => { w.Write(code); w.Write(message); });
        }

        static void WritePlayer(BinaryWriter w, Peer p)
        {
            w.Write(p.actor);
            w.Write(p.nickName);
            RelayWire.WriteTable(w, p.properties);
        }

        static void RoomListChanged()
        {
            foreach (Peer peer in peers)
            {
                if (peer.inLobby) SendRoomList(peer);
            }
        }

        /// <summary>Every visible room, with only its lobby properties.</summary>
        static void SendRoomList(Peer peer)
        {
            // Photon's lobby also leaves out rooms that are closed or full, and after the first
            // list it sends only the rooms that changed; here every visible room, closed or full
            // ones included, is sent again on each change.
            List<RelayRoom> listed = rooms.Values.Where(room => room.isVisible).ToList();
            Send(peer, RelayOp.RoomList, w =>
            {
                w.Write(listed.Count);
                foreach (RelayRoom room in listed)
                {
                    w.Write(room.name);
                    w.Write(room.players.Count);
                    w.Write(room.maxPlayers);
                    w.Write(room.isOpen);
                    Hashtable shown = new Hashtable();
                    foreach (string key in room.lobbyKeys)
                    {
                        if (room.properties.ContainsKey(key)) shown[key] = room.properties[key];
                    }
                    RelayWire.WriteTable(w, shown);
                }
            });
        }

        static void Send(Peer peer, RelayOp op, Action<BinaryWriter> write)
        {
            try
            {
                RelayWire.Send(peer.stream, op, write);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                // The peer has gone; its reader thread removes it.
            }
        }

        static void StoreLoop()
        {
            while (true)
            {
                HttpListenerContext context = store.GetContext();
                try
                {
                    string path = context.Request.Url.AbsolutePath;
                    if (context.Request.HttpMethod == "GET")
                    {
                        byte[] data;
                        lock (gate) files.TryGetValue(path, out data);
                        context.Response.StatusCode = data == null ? 404 : 200;
                        if (data != null) context.Response.OutputStream.Write(data, 0, data.Length);
                    }
                    else
                    {
                        MemoryStream body = new MemoryStream();
                        context.Request.InputStream.CopyTo(body);
                        lock (gate) files[path] = body.ToArray();
                    }
                    context.Response.Close();
                }
                catch (Exception e) when (e is IOException || e is HttpListenerException)
                {
                    context.Response.Abort();
                }
            }
        }
    }
}
