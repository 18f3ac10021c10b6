using MiroRix.Network;
using MiroRix.UI;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// MultiplayerHostResyncWindow.
/// </summary>
public class MultiplayerHostResyncWindowParams : WindowParams {

    /// <summary>
    /// The is live game.
    /// </summary>
    public bool isLiveGame;

    /// <summary>
    /// The multiplayer game settings.
    /// </summary>
    public MultiplayerGameSettings multiplayerGameSettings = null;
}
