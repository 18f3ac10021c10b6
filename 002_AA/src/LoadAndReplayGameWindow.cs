/*
 * Lists saved games as pooled rows in load mode, and returns to the main menu on close or
 * right-click. The rows are rebuilt each time the window opens, and the subscription to save-game
 * changes is held only while the window is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using UnityEngine;
using UnityEngine.UI;

public class LoadAndReplayGameWindow : ProjectRomeWindow
{
    public Button closeBtn;
    public Transform contents;
    public GameObject emptyGrp;

    private List<SaveGameRowUI> rows = new List<SaveGameRowUI>();
    private SaveGame selectedSaveGame;

    protected override void Enable()
    {
        base.Enable();
        ResourceSingleton<SaveGameManager>.Instance.onSaveGamesChanged += SaveGame_onSaveGamesChanged;
    }

    protected override void Disable()
    {
        base.Disable();
        // Unsubscribing in Disable pairs with the subscription in Enable, so the manager keeps no
        // handler for a disabled window.
        ResourceSingleton<SaveGameManager>.Instance.onSaveGamesChanged -= SaveGame_onSaveGamesChanged;
    }

    private void DoClose()
    {
        WindowManager.instance.OpenWindow<MainMenuWindow>();
    }

    private void SaveGame_onSaveGamesChanged(string filename)
    {
        DrawSaveGames();
    }

    private void ClearRows()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<SaveGameRowUI>();
        rows.Clear();
    }

    private void DrawSaveGames()
    {
        ClearRows();
        var saveGameFiles = ResourceSingleton<SaveGameManager>.Instance.GetSaveGameFiles();
        // The empty-state group shows only when there are no save files, in which case the loop
        // draws nothing.
        emptyGrp.SetActive(saveGameFiles.Count == 0);

        for (int i = 0; i < saveGameFiles.Count; i++)
        {
            var saveGameFile = saveGameFiles[i];
            var row = ResourceSingleton<AssetPoolManager>.Instance.Get<SaveGameRowUI>();
            row.Init(SaveGameRowUI.Mode.Load, saveGameFile, true, i, false);
            row.onSelect += Row_onClick;
            row.Activate(contents, true);
            rows.Add(row);
        }
    }

    private void Row_onClick(SaveGameFile saveGameFile)
    {
        // Null commands: the save plays its own recorded commands again from its last load.
        SetCloseFunc(() => CoreManager.instance.LoadAndReplayGame(saveGameFile, null));
        CloseSelf();
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        DrawSaveGames();
        return base.ProcessOpen(parameters);
    }

    public override void FinaliseDestroy()
    {
        // Returns every row to the pool when the window is destroyed.
        ClearRows();
        base.FinaliseDestroy();
    }

    protected override void OnRightClick()
    {
        DoClose();
    }

    public void ClickClose()
    {
        DoClose();
    }
}
