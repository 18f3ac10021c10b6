/*
 * Lets the player pick a full screen mode. The chosen mode is handed back to the visual settings
 * window along with the resolution and cursor setting passed in. One pooled row is drawn per
 * FullScreenMode value. Each row's click carries its mode to SelectResolution.
 */
using MiroRix.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChooseFullScreenModeWindowParams : WindowParams
{
	public Resolution resolution;
	public bool isCursorConstrained;

}
public class ChooseFullScreenModeWindow : ProjectRomeWindow
{
	public Button backBtn;

	[Header("Rows")]
	public Transform resolutionRowHolder;

	private ChooseFullScreenModeWindowParams param;

	private void ClearRows()
	{
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<FullScreenModeRowUI>();
	}

	private void DrawResolutions()
	{
		ClearRows();

		// Every value of the enum gets a row, in the order EnumUtil returns them.
		foreach (FullScreenMode rowRes in EnumUtil.GetValues<FullScreenMode>())
		{
			FullScreenModeRowUI row = ResourceSingleton<AssetPoolManager>.Instance.Get<FullScreenModeRowUI>();
			row.Init(rowRes);
			row.Activate(resolutionRowHolder);

			row.onClick += SelectResolution;
		}
	}

	/// <summary>
	/// Only the mode changes; resolution and cursor setting are passed back exactly as they
	/// arrived.
	/// </summary>
	private void SelectResolution(FullScreenMode fullScreenMode)
	{
		WindowManager.instance.OpenWindow<VisualSettingsWindow>(new VisualSettingsWindowParams()
		{
			resolution = param.resolution,
			fullScreenMode = fullScreenMode,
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
		param = parameters as ChooseFullScreenModeWindowParams;
		DrawResolutions();

		return base.ProcessOpen(parameters);
	}
	#endregion

	#region EXTERNAL TRIGGERS
	/// <summary>
	/// Opens visual settings with no params, so the resolution and cursor values this window was
	/// given are not passed back.
	/// </summary>
	public void ClickBack()
	{
		WindowManager.instance.OpenWindow<VisualSettingsWindow>();
	}
	#endregion
	#region INTERNALS
	#endregion
}
