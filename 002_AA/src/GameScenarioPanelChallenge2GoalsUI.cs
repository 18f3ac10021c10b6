/*
 * Builds a fixed set of island storage rows from the asset pool and refreshes them all whenever
 * the player's storage changes. Refresh does nothing until Init has run, because only DrawRows
 * fills the rows list. InitGame and UnInitGame bracket the storage event subscription.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameScenarioPanelChallenge2GoalsUI : BaseMonoBehaviour
{
    public Transform rowsTfm;

    private List<GameScenarioPanelChallenge2IslandStorageRowUI> rows = new List<GameScenarioPanelChallenge2IslandStorageRowUI>();

    public void Init()
    {
        DrawRows();

        Refresh();
    }

    public void InitGame()
    {
        GameEventAggregator.Listen(this, "meStorageChanged", Player_onStorageChanged);
    }

    public void UnInitGame()
    {
        GameEventAggregator.StopListening(this, "meStorageChanged");
    }

    private void Player_onStorageChanged()
    {
        Refresh();
    }

    private void ClearRows()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<GameScenarioPanelChallenge2IslandStorageRowUI>();
    }

    private void DrawRows()
    {
        // Returns every pooled row of this type before drawing new ones.
        ClearRows();

        int landMassId;
        GameScenarioPanelChallenge2IslandStorageRowUI row;

        // Five rows for island ids 1 through 5, each asking for 100 BEER stored on that island.
        for (landMassId = 0; landMassId < 5; landMassId++)
        {
            row = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioPanelChallenge2IslandStorageRowUI>();
            row.Init(landMassId + 1, ItemID.BEER, 100);
            row.Activate(rowsTfm);
            rows.Add(row);
        }
    }

    public void Refresh()
    {
        foreach (GameScenarioPanelChallenge2IslandStorageRowUI row in rows)
        {
            row.Refresh();
        }
    }
}
