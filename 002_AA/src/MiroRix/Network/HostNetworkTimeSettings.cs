using System.Collections.Generic;

namespace MiroRix.Network
{
  /// <summary>
  /// The host's timing message: its tick, the tick clients may run to, and every player's last
  /// ping and frame rate (by player id).
  /// </summary>
  public class HostNetworkTimeSettings
  {
    public int currentTick;
    public int targetTick;
    public Dictionary<int, int> pingDict = new Dictionary<int, int>();
    public Dictionary<int, int> fpsDict = new Dictionary<int, int>();

    public byte[] Serialize()
    {
      // two ints, then each dictionary as a count and its key/value pairs
      byte[] buffer = new byte[16 + 8 * (pingDict.Count + fpsDict.Count)];
      int offset = DataEncoder.Encode(currentTick, buffer, 0);
      offset = DataEncoder.Encode(targetTick, buffer, offset);
      offset = DataEncoder.EncodeIntIntDict(pingDict, buffer, offset);
      DataEncoder.EncodeIntIntDict(fpsDict, buffer, offset);
      return buffer;
    }

    public static HostNetworkTimeSettings Deserialise(byte[] buffer)
    {
      HostNetworkTimeSettings settings = new HostNetworkTimeSettings();
      int offset = DataEncoder.Decode(out settings.currentTick, buffer, 0);
      offset = DataEncoder.Decode(out settings.targetTick, buffer, offset);
      offset = DataEncoder.DecodeIntIntDict(out settings.pingDict, buffer, offset);
      DataEncoder.DecodeIntIntDict(out settings.fpsDict, buffer, offset);
      return settings;
    }
  }
}
