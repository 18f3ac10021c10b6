using System;
using UnityEngine.Events;

namespace MiroRix.Network
{
  /// <summary>Raised with (success, message) when joining a game ends.</summary>
  [Serializable]
  public class JoinGameEvent : UnityEvent<bool, string>
  {
  }
}
