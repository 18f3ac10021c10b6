/*
 * Shows one row per human player with their requested game speed, but only while the networked
 * speed requests disagree. InitGame hides the panel and subscribes to the speed-request event.
 * After that, each event clears and redraws every row, until UnInitGame unsubscribes. Rows are
 * pooled objects that are all returned to the pool before each redraw.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TMPro;

using DarkTonic.MasterAudio;

using Sirenix.OdinInspector;

using I2.Loc;
using MiroRix.Network;

public class GameSpeedWidgetMultiplayerSpeedRequestsUI : BaseMonoBehaviour
{

    #region Seriailized

    [BoxGroup("Main", false)]
    public Transform rowHolderTfm;

    [BoxGroup("SFX", false), SoundGroup]
    public string updateSFX;

    #endregion

    #region Main

    public void InitGame()
    {
        GameEventAggregator.Listen(this, "NETWORK_SPEED_REQUESTS_CHANGED", new System.Action(RefreshRequests));

        gameObject.SetActive(false);
    }

    public void UnInitGame()
    {
        GameEventAggregator.StopListening(this, "NETWORK_SPEED_REQUESTS_CHANGED");
    }

    private void RefreshRequests()
    {
        DrawRows();
    }

    private void ClearRows()
    {
        // Returns every pooled row of this type to the pool, so rows from the last draw never pile
        // up under the new ones.
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<GameSpeedWidgetMultiplayerSpeedRequestsRowUI>();
    }

    private void DrawRows()
    {
        ClearRows();

        // Keys are player uids and values are requested speeds; rows below look up each human
        // player's uid here.
        Dictionary<int, int> requestedSpeeds = GameNetworkManager.instance.GetRequestedSpeeds();

        // Check if we have massive consensus
        // do not show if so.
        bool isConsensus = true;

        // The -1 means no value has been read yet, so the first entry becomes the reference. Any
        // later value that differs clears isConsensus and ends the scan. Values 2, 2 and 3 give no
        // consensus. An empty dictionary keeps isConsensus true, which hides the panel.
        int checkSpeed = -1;
        foreach (KeyValuePair<int, int> kvp in requestedSpeeds)
        {
            if (checkSpeed == -1)
            {
                // initial set;
                checkSpeed = kvp.Value;
            }
            else
            {
                if (checkSpeed != kvp.Value)
                {
                    isConsensus = false;
                    break;
                }
            }
        }

        // play update fx
        MasterAudio.PlaySoundAndForget(updateSFX);

        // Hide panel if consensus
        if (isConsensus)
        {
            // The update sound above has already played, whether or not the requests agree.
            gameObject.SetActive(false);
            return;
        }

        // we have a mismatch, need to populate
        gameObject.SetActive(true);



        // AI players get no row; each row shows the player's name, whether it is the local player,
        // and that player's requested speed.
        foreach (Player p in Game.instance.playerManager.players)
        {
            // filter out AIs
            if (p.IsAI())
            {
                continue;
            }

            GameSpeedWidgetMultiplayerSpeedRequestsRowUI itemUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameSpeedWidgetMultiplayerSpeedRequestsRowUI>();

            itemUI.Init(p.name, p.IsMe(), requestedSpeeds[p.uid]);
            itemUI.Activate(rowHolderTfm, true);
        }
    }

    #endregion
}
