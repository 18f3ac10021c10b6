using System;
using UnityEngine.Events;

namespace MiroRix.Network
{
  /// <summary>
  /// Carries a connection's game messages: a code and its bytes, sent to the host, the others or
  /// everyone in the game; onMessageReceived gets (sender id, code, bytes) for each that arrives.
  /// </summary>
  public class MessageTransport
  {
    public enum MessageTarget
    {
      Host,
      Others,
      All
    }

    public readonly UnityEvent<int, byte, byte[]> onMessageReceived = new UnityEvent<int, byte, byte[]>();

    readonly Action<byte, MessageTarget, byte[], bool> send;

    public MessageTransport(Action<byte, MessageTarget, byte[], bool> send)
    {
      this.send = send;
    }

    public void SendMessage(byte code, MessageTarget target, byte[] message, bool isReliable)
    {
      send(code, target, message, isReliable);
    }

    public void Receive(int senderId, byte code, byte[] message)
    {
      onMessageReceived.Invoke(senderId, code, message);
    }
  }
}
