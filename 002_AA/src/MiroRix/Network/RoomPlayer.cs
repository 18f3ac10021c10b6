namespace MiroRix.Network
{
  /// <summary>A player in the current game's room.</summary>
  public class RoomPlayer
  {
    public int actorNumber;
    public string nickName;
    public bool isHost;
  }
}
