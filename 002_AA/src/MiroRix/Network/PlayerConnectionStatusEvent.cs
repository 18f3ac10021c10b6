using System;
using UnityEngine.Events;

namespace MiroRix.Network
{
  /// <summary>Raised with (player id, change) when a player joins or leaves the game.</summary>
  [Serializable]
  public class PlayerConnectionStatusEvent : UnityEvent<int, PlayerConnectionChange>
  {
  }
}
