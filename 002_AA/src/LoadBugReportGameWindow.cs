/*
 * Fetches the list of bug reports, then draws a row for each with replay and load actions that
 * download that report's save game. Rows are instantiated from rowPfb rather than taken from a
 * pool. The close button listener is added on enable and removed on disable.
 */
using System.Collections;
using System.IO;
using MiroRix.UI;
using UnityEngine;
using UnityEngine.UI;

public class LoadBugReportGameWindow : ProjectRomeWindow
{
    public Button closeBtn;
    public BugReportGameRow rowPfb;
    public Transform contents;
    public Text emptyLbl;

    protected override void Enable()
    {
        base.Enable();
        this.closeBtn.onClick.AddListener(this.DoClose);
    }

    protected override void Disable()
    {
        base.Disable();
        this.closeBtn.onClick.RemoveListener(this.DoClose);
    }

    private void DoClose()
    {
        WindowManager.instance.OpenWindow<MainMenuWindow>();
    }

    private void DoSave()
    {
    }

    private void DrawSaveGames()
    {
        var bugReports = BugReportManager.bugReportResults;

        // The empty label shows when the fetched result list has no entries.
        this.emptyLbl.gameObject.SetActive(bugReports.results.Length == 0);

        for (int i = 0; i < bugReports.results.Length; i++)
        {
            var bugReport = bugReports.results[i];
            var row = this.CustomInstantiate(this.rowPfb, false);
            row.Init(bugReport);
            row.onReplay += Row_onClickReplay;
            row.onLoad += Row_onClickLoad;
            row.transform.SetParent(this.contents);
        }
    }

    private void Row_onClickReplay(BugReport bugReport)
    {
        StartCoroutine(LoadBugReportsCo(bugReport, true));
    }

    private void Row_onClickLoad(BugReport bugReport)
    {
        StartCoroutine(LoadBugReportsCo(bugReport, false));
    }

    private IEnumerator LoadBugReportsCo(BugReport bugReport, bool isReplay)
    {
        // Replay and load both run this same download of the report's file.
        yield return StartCoroutine(BugReportManager.DownloadBugReportGameCo(bugReport.filename));

        // The report's save is named after its folder, as BugReportManager writes it.
        string name = Path.GetFileNameWithoutExtension(bugReport.filename);
        SaveGameFile saveGameFile = new SaveGameFile { type = SaveGame.Type.BUG_REPORT, folder = name, filename = name + SaveGameManager.EXTENSION };
        if (isReplay)
        {
            CoreManager.instance.ReplayGame(saveGameFile);
        }
        else
        {
            CoreManager.instance.LoadGame(saveGameFile);
        }
    }

    private IEnumerator LoadBugReportsCo()
    {
        // The list is drawn only after BugReportManager.LoadBugReportGames finishes, so
        // DrawSaveGames reads the fetched results.
        yield return StartCoroutine(BugReportManager.LoadBugReportGames());
        DrawSaveGames();
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        // Started without waiting, so the window opens while the reports are still being fetched.
        StartCoroutine(this.LoadBugReportsCo());

        yield return base.ProcessOpen(parameters);
    }
}
