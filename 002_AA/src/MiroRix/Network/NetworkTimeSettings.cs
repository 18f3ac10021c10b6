/*
 * Packs a client's timing report into a fixed 16-byte message and reads it back; Serialize and
 * Deserialise must keep the same field order: currentTick, targetTick, fps, ping.
 */
namespace MiroRix.Network
{
  /// <summary>A client's answer to the host's timing message: its tick, frame rate and ping.</summary>
  public class NetworkTimeSettings
  {
    public int currentTick;
    public int targetTick;
    public int fps;
    public int ping;

    public byte[] Serialize()
    {
      // Sized for four ints at 4 bytes each (4 × 4 = 16); a new field needs this size raised to
      // match.
      byte[] buffer = new byte[16];
      int offset = DataEncoder.Encode(currentTick, buffer, 0);
      offset = DataEncoder.Encode(targetTick, buffer, offset);
      offset = DataEncoder.Encode(fps, buffer, offset);
      DataEncoder.Encode(ping, buffer, offset);
      return buffer;
    }

    public static NetworkTimeSettings Deserialise(byte[] buffer)
    {
      NetworkTimeSettings settings = new NetworkTimeSettings();
      int offset = DataEncoder.Decode(out settings.currentTick, buffer, 0);
      offset = DataEncoder.Decode(out settings.targetTick, buffer, offset);
      offset = DataEncoder.Decode(out settings.fps, buffer, offset);
      DataEncoder.Decode(out settings.ping, buffer, offset);
      return settings;
    }
  }
}
