/*
 * After opening, sends the game setup to joining players, waits each frame until the set-up player
 * count equals the human player count, then closes and resumes the game.
 */
using System.Collections;
using MiroRix.Network;
using MiroRix.UI;
using UnityEngine;

public class WaitingForMultiplayerPlayersToLoadWindow : ProjectRomeWindow
{
    private IEnumerator ProcessCo()
    {
        yield return new WaitForSeconds(.1f);
        
        {
            GameNetworkManager.instance.SendGameSetupToPlayersJoiningLiveGame();
            // Counts humans only: with 4 players, 1 of them AI, it waits for a count of 3.
            while (GameNetworkManager.instance.SetupPlayerCount != Game.instance.playerManager.playerCount - Game.instance.playerManager.aiPlayerCount)
            {
                yield return null;
            }
        }
        
        SetCloseFunc(() => 
        {
            GameNetworkManager.instance.OnResumeGame();
        });
        CloseSelf();
    }


    protected override void OnOpenComplete()
    {
        base.OnOpenComplete();
        StartCoroutine(ProcessCo());
    }
}
