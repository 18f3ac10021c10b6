/*
 * Shows a notice after a bug report is written, pausing the game and choosing the body text by
 * whether the catch was automatic or manual. The report path and report text come from
 * BugCaughtWindowParams. The path is copied to the clipboard as soon as the window opens. A button
 * can copy it again later.
 */
using MiroRix.UI;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BugCaughtWindow : ProjectRomeWindow
{
	public TextMeshProUGUI messageLbl;
	public TextMeshProUGUI fileLocationLbl;
	public Button toggleDetailsBtn;
	public GameObject detailsGrp;
	public TextMeshProUGUI reportLbl;
	private BugCaughtWindowParams param;

	#region OPEN AND CLOSING
	protected override IEnumerator ProcessOpen(WindowParams parameters)
	{
		// The params must be a BugCaughtWindowParams; with any other type the cast gives null and
		// the next read of param.type throws.
		param = parameters as BugCaughtWindowParams;

		CoreManager.instance.PauseGame();

		if (param.type == BugCaughtWindowParams.Type.AUTO)
		{
			messageLbl.text = LocalizationManager.GetTranslation("BugReport_Body_Auto");
		}
		else
		{
			messageLbl.text = LocalizationManager.GetTranslation("BugReport_Body_Manual");
		}
		fileLocationLbl.text = param.fileName;
		reportLbl.text = param.message;

		// Only automatic catches offer the details toggle, and the details group always starts
		// hidden whatever state it was left in.
		toggleDetailsBtn.gameObject.SetActive(param.type == BugCaughtWindowParams.Type.AUTO);
		detailsGrp.SetActive(false);

		// Unity's TextEditor copies its selection to the system clipboard, so selecting all of the
		// path text puts the whole path there.
		TextEditor te = new TextEditor();
		te.text = param.fileName;
		te.SelectAll();
		te.Copy();

		return base.ProcessOpen(parameters);
	}
	#endregion

	#region EXTERNAL TRIGGERS
	public void ClickClose()
	{
		CloseSelf();
	}
	#endregion
	#region EXTERNALS
	public void ClickToggleDetails()
	{
		detailsGrp.SetActive(!detailsGrp.activeSelf);
	}

	// copies the file path to the clipboard
	public void ClickOpenFileInExplorer()
	{
		// Repeats the copy done on open, reading the path from the params stored then.
		TextEditor te = new TextEditor();
		te.text = param.fileName;
		te.SelectAll();
		te.Copy();
	}
	#endregion
	#region INTERNALS
	#endregion
}
