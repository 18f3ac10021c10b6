/*
 * A pooled row for one scenario game file that shows its name and timestamp and tells a single
 * click from a double click. A disabled row cannot be clicked and shows a resave notice instead of
 * the timestamp. Deactivate drops handlers and the file before pooling.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayScenarioGameRowUI : AssetPoolItem
{
	public event Action<ScenarioFile> onSelect;

	public event Action<ScenarioFile> onDoubleClick;

	public ScenarioFile scenarioGameFile { get; private set; }

	public void Init(ScenarioFile scenarioGameFile, bool isEnabled)
	{
		this.scenarioGameFile = scenarioGameFile;
		this.mainBtn.interactable = isEnabled;
		// With developer tools on, the file type is put before the title, e.g. "[User] Coast".
		if (isEnabled)
		{
			((TMP_Text)this.titleLbl).text = (ResourceSingleton<DevTools>.Instance.isOn ? ("[" + scenarioGameFile.type.ToString() + "] ") : "") + Path.GetFileNameWithoutExtension(scenarioGameFile.filename);
			((TMP_Text)this.descriptionLbl).text = scenarioGameFile.timestamp.ToString();
			return;
		}
		((TMP_Text)this.titleLbl).text = Path.GetFileNameWithoutExtension(scenarioGameFile.filename);
		((TMP_Text)this.descriptionLbl).text = "Scenario needs to be resaved before it can be played!";
	}

	public override void Deactivate()
	{
		this.onSelect = null;
		this.onDoubleClick = null;
		this.scenarioGameFile = null;
		base.Deactivate();
	}

	/// <summary>
	/// Two clicks less than 0.3 s of game time apart raise onDoubleClick instead of onSelect.
	/// lastClick updates on every click, so clicks at 0.0, 0.2 and 0.4 s give select, double,
	/// double.
	/// </summary>
	private void DoClick()
	{
		float time = Time.time;
		if (time - this.lastClick < 0.3f)
		{
			Action<ScenarioFile> action = this.onDoubleClick;
			if (action != null)
			{
				action(this.scenarioGameFile);
			}
		}
		else
		{
			Action<ScenarioFile> action2 = this.onSelect;
			if (action2 != null)
			{
				action2(this.scenarioGameFile);
			}
		}
		this.lastClick = time;
	}

	public void Click()
	{
		this.DoClick();
	}

	public Button mainBtn;

	public RawImage thumbnailImg;

	public TextMeshProUGUI titleLbl;

	public TextMeshProUGUI descriptionLbl;

	public TextMeshProUGUI bundleLbl;

	private float lastClick;
}
