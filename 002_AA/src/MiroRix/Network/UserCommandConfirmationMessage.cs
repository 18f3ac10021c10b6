namespace MiroRix.Network
{
  /// <summary>A client's answer to a command notification: whether it can still play it at that tick.</summary>
  public class UserCommandConfirmationMessage
  {
    public int userCommandUId;
    public bool isOk;

    public byte[] Serialize()
    {
      byte[] buffer = new byte[5];
      int offset = DataEncoder.Encode(userCommandUId, buffer, 0);
      DataEncoder.Encode(isOk, buffer, offset);
      return buffer;
    }

    public static UserCommandConfirmationMessage Deserialise(byte[] buffer)
    {
      UserCommandConfirmationMessage message = new UserCommandConfirmationMessage();
      int offset = DataEncoder.Decode(out message.userCommandUId, buffer, 0);
      DataEncoder.Decode(out message.isOk, buffer, offset);
      return message;
    }
  }
}
