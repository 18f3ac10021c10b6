namespace MiroRix.Network
{
  /// <summary>
  /// From the host: the user command with this uid is to play at tick gameTimeMark (-1 when the
  /// message cancels it).
  /// </summary>
  public class UserCommandNotificationMessage
  {
    public int userCommandUId;
    public int gameTimeMark;

    public byte[] Serialize()
    {
      byte[] buffer = new byte[8];
      int offset = DataEncoder.Encode(userCommandUId, buffer, 0);
      DataEncoder.Encode(gameTimeMark, buffer, offset);
      return buffer;
    }

    public static UserCommandNotificationMessage Deserialise(byte[] buffer)
    {
      UserCommandNotificationMessage message = new UserCommandNotificationMessage();
      int offset = DataEncoder.Decode(out message.userCommandUId, buffer, 0);
      DataEncoder.Decode(out message.gameTimeMark, buffer, offset);
      return message;
    }
  }
}
