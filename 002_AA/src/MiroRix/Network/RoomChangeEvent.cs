using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace MiroRix.Network
{
  /// <summary>Raised with (changed properties) when the game room's properties change.</summary>
  [Serializable]
  public class RoomChangeEvent : UnityEvent<IDictionary<string, string>>
  {
  }
}
