/*
 * Shows one pooled row per language reported by the localisation manager. Clicking a row sets that
 * as the current language and returns to the options window. Right click and the close button
 * return without changing anything.
 */
using MiroRix.UI;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChooseLanguageWindow : ProjectRomeWindow
{
	public Transform rowsTfm;

	public static HashSet<string> validLanguageCodes = new HashSet<string>()
	{
		"en",
		"de",
		"es",
		"fr",
		"jp",
		"ko",
		"zh-CN",
		"zh-TW",
		"ru",
		"it",
		"pt-BR",
		"cz",
		"tr",
	};

	#region INTERNALS
	/// <summary>
	/// NumberExtensions is set up again after the switch so that it runs under the new language.
	/// </summary>
	private void DoChangeLanguageSettings(string langName)
	{
		LocalizationManager.CurrentLanguage = langName;

		NumberExtensions.Init();
	}

	private void DoClose()
	{
		WindowManager.instance.OpenWindow<OptionsWindow>();
	}
	#endregion

	#region OPEN AND CLOSING
	protected override IEnumerator ProcessOpen(WindowParams parameters)
	{
		// fill with one button per language
		DrawLanguageButtons();

		return base.ProcessOpen(parameters);
	}

	public override void FinaliseDestroy()
	{
		ClearLanguageButtons();
		base.FinaliseDestroy();
	}
	#endregion

	#region EXTERNAL TRIGGERS
	protected override void OnRightClick()
	{
		DoClose();
	}

	private void ClearLanguageButtons()
	{
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<ChooseLanguageRowUI>();
	}

	private void DrawLanguageButtons()
	{
		ClearLanguageButtons();
		// Rows follow the list order returned by the localisation manager.
		foreach (string lang in LocalizationManager.GetAllLanguages(true))
		{
			ChooseLanguageRowUI langUI = ResourceSingleton<AssetPoolManager>.Instance.Get<ChooseLanguageRowUI>();
			langUI.Init(lang);
			langUI.onClick += RowUI_onClick;
			langUI.Activate(rowsTfm);
		}
	}

	/// <summary>
	/// The language is applied before the window closes, so the options window opens under the new
	/// language.
	/// </summary>
	private void RowUI_onClick(string language)
	{
		DoChangeLanguageSettings(language);
		DoClose();
	}

	public void ClickClose()
	{
		DoClose();
	}
	#endregion
}
