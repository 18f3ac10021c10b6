/*
 * Lists the report folders from earlier sessions, newest first, as pooled rows under one holder.
 * An empty-state group shows when there are none. Choosing a row closes the window and replays a
 * save, quitting the running game first when one is in play. Closing returns to the game menu
 * during gameplay or to the main menu otherwise.
 */
using MiroRix.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Allows player to see reports sent to support from the game's previous sessions
public class BugReportsWindow : ProjectRomeWindow
{
	public Transform rowHolderTfm;
	public GameObject emptyGrp;

	private List<DirectoryInfo> bugReports = new List<DirectoryInfo>(); // the bug report folders displayed
	private List<BugReportRowUI> rows = new List<BugReportRowUI>();

	#region EXTERNALS
	#endregion
	#region INTERNALS
	/// <summary>
	/// The list is emptied here because ProcessOpen appends to it without clearing, so a second
	/// open would otherwise show every folder twice.
	/// </summary>
	private void DoClose()
	{
		bugReports.Clear();
		if (CoreManager.instance.mode == CoreManager.Mode.GAMEPLAY)
		{
			WindowManager.instance.OpenWindow<GameMenuWindow>();
		}
		else
		{
			WindowManager.instance.OpenWindow<MainMenuWindow>();
		}
	}

	/// <summary>
	/// Returns every pooled report row, not only this window's, and drops the local references.
	/// </summary>
	private void ClearRows()
	{
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<BugReportRowUI>();
		rows.Clear();
	}

	private void DrawBugReports()
	{
		ClearRows();

		emptyGrp.SetActive(bugReports.Count == 0);

		for (int saveGameIndex = 0; saveGameIndex < bugReports.Count; saveGameIndex++)
		{
			DirectoryInfo bugReport = bugReports[saveGameIndex];

			BugReportRowUI row = ResourceSingleton<AssetPoolManager>.Instance.Get<BugReportRowUI>();
			row.Init(bugReport);
			row.onSelect += Row_onClick;
			row.Activate(rowHolderTfm, true);

			rows.Add(row);
		}
	}

	/// <summary>
	/// The replay is deferred into the close function, so it runs as part of closing rather than
	/// before the window goes away.
	/// </summary>
	private void Row_onClick(SaveGameFile saveGameFile)
	{
		SetCloseFunc(() =>
		{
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

	#endregion

	#region OPEN AND CLOSING
	protected override IEnumerator ProcessOpen(WindowParams parameters)
	{
		// Only direct subfolders of the user report directory count as reports; loose files in it
		// are ignored.
		DirectoryInfo info = new DirectoryInfo(BugReportManager.GetUserBugReportDirectory());

		// loop all folders
		foreach (DirectoryInfo folder in info.GetDirectories())
		{
			bugReports.Add(folder);
		}

		// get in descending date order
		bugReports.Sort((DirectoryInfo dir1, DirectoryInfo dir2) => { return dir2.LastWriteTime.CompareTo(dir1.LastWriteTime); });

		DrawBugReports();

		return base.ProcessOpen(parameters);
	}

	public override void FinaliseDestroy()
	{
		ClearRows();

		base.FinaliseDestroy();
	}
	#endregion

	#region EXTERNAL TRIGGERS
	protected override void OnRightClick()
	{
		DoClose();
	}

	public void ClickClose()
	{
		DoClose();
	}
	#endregion
}
