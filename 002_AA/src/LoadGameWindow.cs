/*
 * Shows saved games in pages of DRAW_INTERVAL rows and adds the next page when the scroll view
 * nears the bottom. Rows whose metadata is not ready after Init are queued, and a coroutine hosted
 * on CoreManager loads them one per frame. Picking a row closes the window and then loads the
 * save, or quits the running game into it when already in gameplay. A deleted save removes its
 * matching row and shrinks totalCount, and the delete-all button is visible only while DevTools is
 * on.
 */
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using UnityEngine;
using UnityEngine.UI;

public class LoadGameWindow : ProjectRomeWindow
{
    /// <summary>
    /// Optional open parameters; with Network filtering, rows are initialised with the network flag
    /// set.
    /// </summary>
    public class Params: WindowParams
    {
        public enum FilterMode
        {
            Default,
            Network,
        }
        public FilterMode filterMode;
    }

    private const int DRAW_INTERVAL = 50;
    public GameObject backgroundBlurGrp;
    public Button deleteAllBtn;
    public Transform contents;
    public GameObject emptyGrp;

    private List<SaveGameRowUI> rows = new List<SaveGameRowUI>();
    private Queue<SaveGameRowUI> queuedMetaRows = new Queue<SaveGameRowUI>();
    /// <summary>
    /// Never reassigned in this class, so every load started from here passes true.
    /// </summary>
    private bool isForceSandbox = true;
    /// <summary>
    /// -1 means not yet counted; DrawSaveGames fills it from the file list, and deletions
    /// decrement it afterwards.
    /// </summary>
    private int totalCount = -1;
    /// <summary>
    /// Hosted on CoreManager rather than on this window, so it is stopped explicitly in
    /// ProcessClose and before a new one starts.
    /// </summary>
    private Coroutine processMetasCoroutine;
    Params param;

    protected override void Enable()
    {
        base.Enable();
        DevTools.onToggled += this.DevTools_onToggled;
        ResourceSingleton<SaveGameManager>.Instance.onSaveGamesChanged += SaveGame_onSaveGamesChanged;
    }

    protected override void Disable()
    {
        base.Disable();
        DevTools.onToggled -= this.DevTools_onToggled;
        ResourceSingleton<SaveGameManager>.Instance.onSaveGamesChanged -= SaveGame_onSaveGamesChanged;
    }

    private void DevTools_onToggled(bool isOn)
    {
        this.deleteAllBtn.gameObject.SetActive(isOn);
    }

    private void DoClose()
    {
        if (CoreManager.instance.mode == CoreManager.Mode.GAMEPLAY)
        {
            WindowManager.instance.OpenWindow<GameMenuWindow>();
            return;
        }

        WindowManager.instance.OpenWindow<MainMenuWindow>();
    }

    private void DoDeleteAll()
    {
        ResourceSingleton<SaveGameManager>.Instance.DeleteAllSaveGames();
    }

    private void SaveGame_onSaveGamesChanged(string filename)
    {
        // A null filename calls DrawSaveGames instead of removing a single row.
        if (filename == null)
        {
            this.ClearRows();
            totalCount = -1;
            this.DrawSaveGames();
            return;
        }

        // Walks backwards and stops at the first row whose filename matches; that row goes back to
        // the pool and totalCount drops, so paging stops one file earlier.
        for (var i = rows.Count - 1; i >= 0; --i)
        {
            var row = rows[i];
            if (string.Equals(row.saveGameFile.filename, filename))
            {
                ResourceSingleton<AssetPoolManager>.Instance.ResetItem<SaveGameRowUI>(row);
                rows.RemoveAt(i);
                --totalCount;
                this.emptyGrp.SetActive(totalCount == 0);
                break;
            }
        }
    }

    private void ClearRows()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<SaveGameRowUI>();
        this.rows.Clear();
        queuedMetaRows.Clear();
    }

    private void DrawSaveGames()
    {
        var saveGameFiles = ResourceSingleton<SaveGameManager>.Instance.GetSaveGameFiles();
        if (totalCount == -1)
        {
            totalCount = saveGameFiles.Count;
        }
        this.emptyGrp.SetActive(totalCount == 0);

        var prevRowsCount = rows.Count;
        // Draws at most one page beyond the rows already shown. Example: 120 files give 50 rows on
        // open, then 50 and 20 on later scroll triggers, after which drawCount is 0.
        var drawCount = Mathf.Min(DRAW_INTERVAL, totalCount - rows.Count);
        for (int i = prevRowsCount; i < prevRowsCount + drawCount; i++)
        {
            var saveGameFile = saveGameFiles[i];
            var row = ResourceSingleton<AssetPoolManager>.Instance.Get<SaveGameRowUI>();
            var isReadyToLoad = row.Init(SaveGameRowUI.Mode.Load, saveGameFile, true, i, param?.filterMode == Params.FilterMode.Network);
            row.onClickAction += Row_onClick;
            row.onDoubleClick += Row_onClick;
            row.Activate(contents, true);
            rows.Add(row);
            // Rows that Init reports as ready skip the queue.
            if (!isReadyToLoad)
            {
                queuedMetaRows.Enqueue(row);
            }
        }
        // Stopping the previous run keeps a single coroutine draining queuedMetaRows.
        if (processMetasCoroutine != null)
            CoreManager.instance.StopCoroutine(processMetasCoroutine);
        processMetasCoroutine = CoreManager.instance.StartCoroutine(ProcessMetasCo());
    }

    //to allow smooth scrollview movement while loading a TON of rows
    private void DrawMoreSaves()
    {
        if (rows.Count < totalCount)
        {
            DrawSaveGames();
        }
    }

    private void Row_onClick(SaveGameFile saveGameFile)
    {
        // The load is passed to SetCloseFunc before CloseSelf, and the mode check sits inside the
        // lambda, so it runs when the action is invoked.
        SetCloseFunc(() =>
        {
            if (CoreManager.instance.mode == CoreManager.Mode.GAMEPLAY)
                CoreManager.instance.QuitGame(saveGameFile, isForceSandbox);
            else
                CoreManager.instance.LoadGame(saveGameFile, isForceSandbox);
        });
        CloseSelf();
    }

    IEnumerator ProcessMetasCo()
    {
        while (queuedMetaRows.Count > 0)
        {
            var row = queuedMetaRows.Dequeue();
            row.LoadMeta();
            // Yielding after each LoadMeta spreads metadata loading over frames, one row per
            // frame.
            yield return null;
        }
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        param = parameters as Params;
        // The blurred background is shown only over a running game.
        backgroundBlurGrp.SetActive(CoreManager.instance.mode == CoreManager.Mode.GAMEPLAY);
        DrawSaveGames();
        // Sets the delete-all button to match the current DevTools state, because the toggled
        // event covers only later changes.
        DevTools_onToggled(ResourceSingleton<DevTools>.Instance.isOn);
        return base.ProcessOpen(parameters);
    }

    protected override IEnumerator ProcessClose()
    {
        if (processMetasCoroutine != null)
        {
            CoreManager.instance.StopCoroutine(processMetasCoroutine);
            processMetasCoroutine = null;
        }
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

    private void ScrollValChanged(Vector2 val)
    {
        // A vertical normalized position below 0.02 means the list is scrolled almost to the
        // bottom, where 0 is the bottom of a Unity ScrollRect.
        if (val.y < 0.02f)
            DrawMoreSaves();
    }

    public void ClickClose()
    {
        DoClose();
    }

    public void ClickDeleteAll()
    {
        DoDeleteAll();
    }

    public void OnScrollValChanged(Vector2 val)
    {
        ScrollValChanged(val);
    }
}
