using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace MiroRix.Network
{
  /// <summary>Raised with (player id, changed properties) when a player's properties change.</summary>
  [Serializable]
  public class PlayerProfileEvent : UnityEvent<int, IDictionary<string, string>>
  {
  }
}
