/*
 * Lists save games for replay in batches of DRAW_INTERVAL pooled rows. Metadata that a row's Init
 * did not load at once is loaded later, one row per frame, by a coroutine run on CoreManager.
 * While enabled, the window listens to SaveGameManager: a null filename rebuilds the list from
 * scratch, and any other name removes that file's row and lowers the count. Clicking a row sets a
 * close function that replays the file, quitting the current game first during gameplay, and then
 * closes the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiroRix.UI;

public class ReplayGameWindow : ProjectRomeWindow
{
    public Transform rowHolderTfm;

    public GameObject emptyGrp;

    private const int DRAW_INTERVAL = 50; // number of saves to show per draw call

    private List<SaveGameRowUI> rows = new List<SaveGameRowUI>();

    /// <summary>
    /// Holds rows whose Init returned false; ProcessMetasCo drains them one per frame.
    /// </summary>
    private Queue<SaveGameRowUI> queuedMetaRows = new Queue<SaveGameRowUI>();

    /// <summary>
    /// -1 means not yet counted. It is set from the file list on the first draw after a reset and
    /// after that only decremented as rows are removed.
    /// </summary>
    private int totalCount = -1;

    /// <summary>
    /// Kept so that a new batch or a close can stop the previous run. Because CoreManager owns the
    /// coroutine, disabling this window does not stop it.
    /// </summary>
    private Coroutine processMetasCo;

    protected override void Enable()
    {
        base.Enable();
        ResourceSingleton<SaveGameManager>.Instance.onSaveGamesChanged += SaveGame_onSaveGamesChanged;
    }

    protected override void Disable()
    {
        base.Disable();
        ResourceSingleton<SaveGameManager>.Instance.onSaveGamesChanged -= SaveGame_onSaveGamesChanged;
    }

    void DoClose()
    {
        if (CoreManager.instance.mode == CoreManager.Mode.GAMEPLAY)
        {
            WindowManager.instance.OpenWindow<GameMenuWindow>();
        }
        else
        {
            WindowManager.instance.OpenWindow<MainMenuWindow>();
        }
    }

    private void SaveGame_onSaveGamesChanged(string filename)
    {
        if (filename == null) {
            ClearRows();
            totalCount = -1;
            DrawSaveGames();
            return;
        }
        // Walks backwards and stops at the first match, so at most one row is removed. A filename
        // with no drawn row changes nothing, totalCount included.
        for (int i = rows.Count; i-- > 0;) {
            if (string.Equals(rows[i].saveGameFile.filename, filename)) {
                ResourceSingleton<AssetPoolManager>.Instance.ResetItem(rows[i]);
                rows.RemoveAt(i);
                totalCount--;
                emptyGrp.SetActive(totalCount == 0);
                break;
            }
        }
    }

    void ClearRows()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<SaveGameRowUI>();

        rows.Clear();
        queuedMetaRows.Clear();
    }

    void DrawSaveGames()
    {
        var saveGameFiles = ResourceSingleton<SaveGameManager>.Instance.GetSaveGameFiles();
        if (totalCount == -1)
        {
            totalCount = saveGameFiles.Count;
        }

        emptyGrp.SetActive(totalCount == 0);

        // draw new batch of saves
        var amt = Mathf.Min(DRAW_INTERVAL, totalCount - rows.Count); //amount to draw
        var start = rows.Count; //index of first row to draw
        for (int i = start; i < start + amt; i++)
        {
            SaveGameFile saveGameFile = saveGameFiles[i];

            SaveGameRowUI row = ResourceSingleton<AssetPoolManager>.Instance.Get<SaveGameRowUI>();
            bool loadMetaSync = row.Init(SaveGameRowUI.Mode.Replay, saveGameFile, true, i);
            row.onClickAction += Row_onClick;
            row.Activate(rowHolderTfm);

            rows.Add(row);

            if (!loadMetaSync)
            {
                queuedMetaRows.Enqueue(row);
            }
        }
        // Restarted after each batch so rows queued by this batch are processed together with any
        // still left from before.
        StopProcessMetas();
        processMetasCo = CoreManager.instance.StartCoroutine(ProcessMetasCo());
    }

    private void StopProcessMetas()
    {
        if (processMetasCo != null)
        {
            CoreManager.instance.StopCoroutine(processMetasCo);
            processMetasCo = null;
        }
    }

    private void DrawMoreSaves()
    {
        if (rows.Count < totalCount)
        {
            DrawSaveGames();
        }
    }

    /// <summary>
    /// The replay call goes to SetCloseFunc and CloseSelf follows, instead of the replay being
    /// started here directly.
    /// </summary>
    private void Row_onClick(SaveGameFile saveGameFile)
    {
        SetCloseFunc(() => {
            if (CoreManager.instance.mode == CoreManager.Mode.GAMEPLAY)
            {
                CoreManager.instance.QuitGameAndReplay(saveGameFile);
            }
            else
            {
                CoreManager.instance.ReplayGame(saveGameFile);
            }
        });
        CloseSelf();
    }

    IEnumerator ProcessMetasCo()
    {
        while (queuedMetaRows.Count > 0)
        {
            var row = queuedMetaRows.Dequeue();
            row.LoadMeta();
            // Yields after each row, so a long queue is spread over many frames.
            yield return null;
        }
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        DrawSaveGames();

        return base.ProcessOpen(parameters);
    }

    protected override IEnumerator ProcessClose()
    {
        // Rows still queued stay queued until the next batch restarts the coroutine or ClearRows
        // empties the queue.
        StopProcessMetas();

        return base.ProcessClose();
    }

    public override void FinaliseDestroy()
    {
        ClearRows();

        base.FinaliseDestroy();
    }

    protected override void OnRightClick()
    {
        DoClose();
    }

    #region Button Callbacks

    public void ClickClose()
    {
        DoClose();
    }

    #endregion
}
