// Stand-in plumbing for the Photon relay (not Photon API): the length-prefixed frames and the values that LoadBalancingClient and RelayServer exchange over TCP.
using System;
using System.Collections.Generic;
using System.IO;
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    internal enum RelayOp : byte
    {
        // client -> relay
        Connect, JoinLobby, CreateRoom, JoinRoom, LeaveRoom, RoomProps, RoomFlags, PlayerProps, RaiseEvent, Ping,
        // relay -> client
        Connected, LobbyJoined, RoomList, Joined, JoinFailed, PlayerEntered, PlayerLeft, Left, Event, Pong
    }

    internal static class RelayWire
    {
        /// <summary>One frame: int length, then the op and its body.</summary>
        public static void Send(Stream stream, RelayOp op, Action<BinaryWriter> write)
        {
            MemoryStream body = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(body);
            writer.Write(0);
            writer.Write((byte)op);
            write?.Invoke(writer);
            byte[] bytes = body.ToArray();
            BitConverter.TryWriteBytes(new Span<byte>(bytes, 0, 4), bytes.Length - 4);
            lock (stream)
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>The next frame (positioned after its op, given out), or null when the stream ends.</summary>
        public static BinaryReader Receive(Stream stream, out RelayOp op)
        {
            op = RelayOp.Connect;
            try
            {
                byte[] header = new byte[4];
                stream.ReadExactly(header, 0, 4);
                byte[] body = new byte[BitConverter.ToInt32(header, 0)];
                stream.ReadExactly(body, 0, body.Length);
                op = (RelayOp)body[0];
                BinaryReader reader = new BinaryReader(new MemoryStream(body));
                reader.ReadByte();
                return reader;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                return null;
            }
        }

        public static void WriteValue(BinaryWriter w, object value)
        {
            switch (value)
            {
                case null: w.Write((byte)0); break;
                case string s: w.Write((byte)1); w.Write(s); break;
                case int i: w.Write((byte)2); w.Write(i); break;
                case bool b: w.Write((byte)3); w.Write(b); break;
                case byte[] a: w.Write((byte)4); w.Write(a.Length); w.Write(a); break;
                case long l: w.Write((byte)5); w.Write(l); break;
                case float f: w.Write((byte)6); w.Write(f); break;
                case byte by: w.Write((byte)7); w.Write(by); break;
                // Photon's serializer also carries short, double, nested Hashtables, most arrays
                // and registered custom types; here any type not listed above throws.
                default: throw new ArgumentException("Photon can't send a " + value.GetType());
            }
        }

        public static object ReadValue(BinaryReader r)
        {
            switch (r.ReadByte())
            {
                case 1: return r.ReadString();
                case 2: return r.ReadInt32();
                case 3: return r.ReadBoolean();
                case 4: return r.ReadBytes(r.ReadInt32());
                case 5: return r.ReadInt64();
                case 6: return r.ReadSingle();
                case 7: return r.ReadByte();
                default: return null;
            }
        }

        public static void WriteTable(BinaryWriter w, Hashtable table)
        {
            w.Write(table == null ? 0 : table.Count);
            if (table == null) return;
            foreach (KeyValuePair<object, object> pair in table)
            {
                WriteValue(w, pair.Key);
                WriteValue(w, pair.Value);
            }
        }

        public static Hashtable ReadTable(BinaryReader r)
        {
            Hashtable table = new Hashtable();
            for (int count = r.ReadInt32(); count > 0; count--)
            {
                object key = ReadValue(r);
                table[key] = ReadValue(r);
            }
            return table;
        }

        public static void WriteStrings(BinaryWriter w, string[] strings)
        {
            w.Write(strings == null ? 0 : strings.Length);
            if (strings != null) foreach (string s in strings) w.Write(s);
        }

        public static string[] ReadStrings(BinaryReader r)
        {
            string[] strings = new string[r.ReadInt32()];
            for (int i = 0; i < strings.Length; i++) strings[i] = r.ReadString();
            return strings;
        }
    }
}
