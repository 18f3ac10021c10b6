/*
 * Tells listeners whether a player joined or left the room.
 */
namespace MiroRix.Network
{
  public enum PlayerConnectionChange
  {
    Connected,
    Disconnected
  }
}
