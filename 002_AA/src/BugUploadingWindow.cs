/*
 * Holds a zip file name for an upload notice. The window only stores its params on open and closes
 * on click.
 */
using MiroRix.UI;
using System.Collections;
using TMPro;
using UnityEngine;

public class BugUploadingWindowParams : WindowParams
{
    public string zipFileName;
}
public class BugUploadingWindow : ProjectRomeWindow
{
	public TextMeshProUGUI messageLbl;
	public TextMeshProUGUI fileLocationLbl;

	private BugUploadingWindowParams param;

	#region OPEN AND CLOSING
	protected override IEnumerator ProcessOpen(WindowParams parameters)
	{
		// A non-matching params type leaves param null.
		param = parameters as BugUploadingWindowParams;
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
	#endregion
	#region INTERNALS
	#endregion
}
