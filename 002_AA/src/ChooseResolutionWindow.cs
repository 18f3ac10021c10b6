/*
 * Lets the player pick a screen resolution. The pick is handed back to the visual settings window
 * with the full screen mode and cursor setting passed in. The current resolution is drawn first as
 * its own row, then the supported resolutions in reverse list order.
 */
using MiroRix.UI;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChooseResolutionWindowParams : WindowParams
{
	public FullScreenMode fullScreenMode;
	public bool isCursorConstrained;

}
public class ChooseResolutionWindow : ProjectRomeWindow
{
	public Button backBtn;

	[Header("Resolution Rows")]
	public GameObject scrollView;
	public Transform resolutionRowHolder;

	private ChooseResolutionWindowParams param;

	private void ClearRows()
	{
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<ResolutionRowUI>();
	}

	private void DrawResolutions()
	{
		ClearRows();

		// initial resolution
		ResolutionRowUI resolutionRow = ResourceSingleton<AssetPoolManager>.Instance.Get<ResolutionRowUI>();

		Resolution rowRes = Screen.currentResolution;
		resolutionRow.Init(rowRes);
		resolutionRow.Activate(resolutionRowHolder);

		// Walking from the last index down shows the list in reverse order; for a list ending in
		// 1920 wide, that entry comes right after the current one.
		Resolution[] resList = Screen.resolutions; // not sorted
		for (int resIndex = resList.Length - 1; resIndex >= 0; resIndex--)
		{
			rowRes = resList[resIndex];
			resolutionRow = ResourceSingleton<AssetPoolManager>.Instance.Get<ResolutionRowUI>();
			// Resolutions 480 or less wide get no visible row, so 640 wide is shown and 480 wide
			// is not.
			if (rowRes.width > 480)
			{
				resolutionRow.Init(rowRes);
				resolutionRow.Activate(resolutionRowHolder);

				resolutionRow.onClick += SelectResolution;
			}
		}
	}

	/// <summary>
	/// Only the resolution changes; the mode and cursor setting are passed back exactly as they
	/// arrived.
	/// </summary>
	private void SelectResolution(Resolution resolution)
	{
		WindowManager.instance.OpenWindow<VisualSettingsWindow>(new VisualSettingsWindowParams()
		{
			resolution = resolution,
			fullScreenMode = param.fullScreenMode,
			isCursorConstrained = param.isCursorConstrained,
		});
	}

	public override void FinaliseDestroy()
	{
		ClearRows();

		base.FinaliseDestroy();
	}

	#region OPEN AND CLOSING
	protected override IEnumerator ProcessOpen(WindowParams parameters)
	{
		param = parameters as ChooseResolutionWindowParams;
		DrawResolutions();

		return base.ProcessOpen(parameters);
	}
	#endregion

	#region EXTERNAL TRIGGERS
	/// <summary>
	/// Opens visual settings with no params, so the passed-in mode and cursor values are not
	/// carried back.
	/// </summary>
	public void ClickBack()
	{
		WindowManager.instance.OpenWindow<VisualSettingsWindow>();
	}
	#endregion
	#region INTERNALS
	#endregion
}
