/*
 * A pooled row for picking a scenario slot when saving. Init fills the icon, thumbnail, title and
 * filename from a ScenarioGame by its type, and records the filename and, for core types, the
 * scenario id. Select, overwrite and delete each pass the row itself to their handler, which can
 * then read scenarioFilename, scenarioId or scenarioFile. Deactivate clears handlers and the file
 * before pooling.
 */
using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SaveScenarioRowUI : AssetPoolItem
{
	public event Action<SaveScenarioRowUI> onSelect;

	public event Action<SaveScenarioRowUI> onOverwrite;

	public event Action<SaveScenarioRowUI> onDelete;

	public string scenarioFilename { get; private set; }

	public ScenarioID scenarioId { get; private set; }

	public ScenarioFile scenarioFile { get; private set; }

	/// <summary>
	/// The filename label is hidden first, so a reused row shows it only for types that turn it on.
	/// </summary>
	public void Init(ScenarioGame scenarioGame)
	{
		this.scenarioFile = scenarioGame.scenarioFile;
		((Component)this.filenameLbl).gameObject.SetActive(false);
		this.mapTypeIconUI.Init(scenarioGame.type);
		switch (scenarioGame.type)
		{
		// Core, coop and DLC core types get the default thumbnail and a title such as "Mission 3 -
		// Harbor", and always show the filename in parentheses.
		case ScenarioGame.Type.Core:
		case ScenarioGame.Type.Core_Multiplayer_Coop1:
		case ScenarioGame.Type.Core_DLC1:
			this.scenarioId = scenarioGame.scenarioData.scenarioId;
			this.thumbnailImg.texture = ResourceSingleton<GlobalAssetManager>.Instance.defaultScenarioThumbnail;
			((TMP_Text)this.titleLbl).text = ReusableData.FormatString<string, int, string>("{0} {1} - {2}", I2.Loc.LocalizationManager.GetTranslation("Mission", true, 0, true, false, null, null), ResourceSingleton<ScenarioManager>.Instance.GetScenarioIdNumber(this.scenarioId), Lexicon.GetName(this.scenarioId));
			((Component)this.filenameLbl).gameObject.SetActive(true);
			this.scenarioFilename = this.scenarioFile.filename;
			((TMP_Text)this.filenameLbl).text = ReusableData.FormatString<string>("({0})", scenarioGame.scenarioFile.filename);
			return;
		// Core multiplayer differs only in its title, which is the scenario name without a mission
		// number.
		case ScenarioGame.Type.Core_Multiplayer:
			this.scenarioId = scenarioGame.scenarioData.scenarioId;
			this.thumbnailImg.texture = ResourceSingleton<GlobalAssetManager>.Instance.defaultScenarioThumbnail;
			((TMP_Text)this.titleLbl).text = Lexicon.GetName(this.scenarioId);
			((Component)this.filenameLbl).gameObject.SetActive(true);
			this.scenarioFilename = this.scenarioFile.filename;
			((TMP_Text)this.filenameLbl).text = ReusableData.FormatString<string>("({0})", scenarioGame.scenarioFile.filename);
			return;
		case ScenarioGame.Type.User:
			this.thumbnailImg.texture = scenarioGame.thumbnail;
			((TMP_Text)this.titleLbl).text = scenarioGame.title;
			this.scenarioFilename = this.scenarioFile.filename;
			((Component)this.filenameLbl).gameObject.SetActive(true);
			((TMP_Text)this.filenameLbl).text = ReusableData.FormatString<string>("({0})", this.scenarioFilename);
			return;
		// Other types show only their own thumbnail and title and leave scenarioFilename as it
		// was.
		default:
			this.thumbnailImg.texture = scenarioGame.thumbnail;
			((TMP_Text)this.titleLbl).text = scenarioGame.title;
			return;
		}
	}

	public override void Deactivate()
	{
		this.onSelect = null;
		this.onOverwrite = null;
		this.onDelete = null;
		this.scenarioFile = null;
		base.Deactivate();
	}

	/// <summary>
	/// Passing the row rather than the file lets the handler read any of its three identities.
	/// </summary>
	private void DoClick()
	{
		Action<SaveScenarioRowUI> action = this.onSelect;
		if (action == null)
		{
			return;
		}
		action(this);
	}

	public void Click()
	{
		this.DoClick();
	}

	public void ClickOverwrite()
	{
		Action<SaveScenarioRowUI> action = this.onOverwrite;
		if (action == null)
		{
			return;
		}
		action(this);
	}

	public void ClickDelete()
	{
		Action<SaveScenarioRowUI> action = this.onDelete;
		if (action == null)
		{
			return;
		}
		action(this);
	}

	public MapTypeIconUI mapTypeIconUI;

	public RawImage thumbnailImg;

	public TextMeshProUGUI titleLbl;

	public TextMeshProUGUI filenameLbl;
}
