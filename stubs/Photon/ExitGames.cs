// Stand-in for ExitGames.Client.Photon (Photon's client library): the property table, received events, send options and the peer's round-trip time.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's property table; a missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { return TryGetValue(key, out object value) ? value : null; }
            set { base[key] = value; }
        }
    }

    public class EventData
    {
        public byte Code;
        public int Sender;
        public object CustomData;
    }

    public struct SendOptions
    {
        public static readonly SendOptions SendReliable = new SendOptions { Reliability = true };
        public static readonly SendOptions SendUnreliable = new SendOptions { Reliability = false };
        public bool Reliability;
    }

    public class PhotonPeer
    {
        /// <summary>Milliseconds for a ping to the server and back, as last measured.</summary>
        public int RoundTripTime { get; internal set; }
    }
}
