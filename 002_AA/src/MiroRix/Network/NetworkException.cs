using System;

namespace MiroRix.Network
{
  /// <summary>A network call made in a state that can't serve it (not connected, not host).</summary>
  public class NetworkException : Exception
  {
    public NetworkException(string message) : base(message)
    {
    }
  }
}
