/*
 * A pooled list row for choosing a scenario to play in sandbox. One of three Init overloads fills
 * it: from a plain user scenario file, from a loaded ScenarioGame, or from a workshop file
 * identified by its published file id. Each overload first resets the shared visuals, then sets
 * the icon, thumbnail and title for its source. A click is routed by state: a row that holds a
 * core scenario id raises onSelectCoreScenario, and any other row with a file raises onSelectFile.
 * Overwrite and delete pass the row itself to their handlers, and Deactivate clears handlers and
 * state before the row goes back to the pool.
 */
using System;
using System.IO;
using Steamworks;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using TMPro;

public class PlaySandboxChooseScenarioRowUI : AssetPoolItem
{
	/// <summary>
	/// Raised by a click when the row holds a core scenario id, which only the ScenarioGame
	/// overload of Init sets.
	/// </summary>
	public event Action<ScenarioID> onSelectCoreScenario;

	public event Action<ScenarioFile> onSelectFile;

	public event Action<PlaySandboxChooseScenarioRowUI> onOverwrite;

	public event Action<PlaySandboxChooseScenarioRowUI> onDelete;

	public string scenarioFilename { get; private set; }

	public ScenarioID scenarioId { get; private set; }

	public ScenarioFile scenarioFile { get; private set; }

	/// <summary>
	/// Fills the row for a user scenario file, with the file name minus its extension as the title,
	/// so Coast.scn shows as Coast.
	/// </summary>
	public void Init(ScenarioFile scenarioFile)
	{
		// After storing the file, the three visibility resets undo whatever a previous use of this
		// pooled row left showing.
		this.scenarioFile = scenarioFile;
		((Component)this.filenameLbl).gameObject.SetActive(false);
		((Component)this.thumbnailImg).gameObject.SetActive(true);
		((Component)this.dlc1ThumbnailImg).gameObject.SetActive(false);
		this.mapTypeIconUI.Init(ScenarioGame.Type.User);
		((TMP_Text)this.titleLbl).text = Path.GetFileNameWithoutExtension(scenarioFile.filename);
	}

	/// <summary>
	/// Core types get a scenario id and a localized mission title. User games show their own
	/// thumbnail and title plus the filename. Any other type shows only its thumbnail and title.
	/// </summary>
	public void Init(ScenarioGame scenarioGame)
	{
		this.scenarioFile = scenarioGame.scenarioFile;
		((Component)this.filenameLbl).gameObject.SetActive(false);
		((Component)this.thumbnailImg).gameObject.SetActive(true);
		((Component)this.dlc1ThumbnailImg).gameObject.SetActive(false);
		this.mapTypeIconUI.Init(scenarioGame.type);
		switch (scenarioGame.type)
		{
		case ScenarioGame.Type.Core:
		case ScenarioGame.Type.Core_Multiplayer_Coop1:
		case ScenarioGame.Type.Core_DLC1:
		case ScenarioGame.Type.Core_Multiplayer:
			// The title joins the localized word for "Mission", the scenario number and its name,
			// e.g. number 3 named Harbor gives "Mission 3 - Harbor".
			this.scenarioId = scenarioGame.scenarioData.scenarioId;
			// Core_DLC1 and Core_Multiplayer swap in the DLC thumbnail image. The other two core
			// types keep the standard thumbnail with the default scenario texture.
			if (scenarioGame.type == ScenarioGame.Type.Core_DLC1 || scenarioGame.type == ScenarioGame.Type.Core_Multiplayer)
			{
				((Component)this.dlc1ThumbnailImg).gameObject.SetActive(true);
				((Component)this.thumbnailImg).gameObject.SetActive(false);
			}
			else
			{
				this.thumbnailImg.texture = ResourceSingleton<GlobalAssetManager>.Instance.defaultScenarioThumbnail;
			}
			((TMP_Text)this.titleLbl).text = ReusableData.FormatString<string, int, string>("{0} {1} - {2}", I2.Loc.LocalizationManager.GetTranslation("Mission", true, 0, true, false, null, null), ResourceSingleton<ScenarioManager>.Instance.GetScenarioIdNumber(this.scenarioId), Lexicon.GetName(this.scenarioId));
			this.scenarioFilename = this.scenarioFile.filename;
			// Core scenarios show the filename label only while developer tools are on. Both paths
			// end the method.
			if (ResourceSingleton<DevTools>.Instance.isOn)
			{
				((Component)this.filenameLbl).gameObject.SetActive(true);
				((TMP_Text)this.filenameLbl).text = ReusableData.FormatString<string>("({0})", this.scenarioFilename);
				return;
			}
			return;
		case ScenarioGame.Type.User:
			this.thumbnailImg.texture = scenarioGame.thumbnail;
			((TMP_Text)this.titleLbl).text = scenarioGame.title;
			this.scenarioFilename = this.scenarioFile.filename;
			((Component)this.filenameLbl).gameObject.SetActive(true);
			((TMP_Text)this.filenameLbl).text = ReusableData.FormatString<string>("({0})", this.scenarioFilename);
			return;
		// Other types leave scenarioFilename unchanged and keep the filename label hidden by the
		// reset above.
		default:
			this.thumbnailImg.texture = scenarioGame.thumbnail;
			((TMP_Text)this.titleLbl).text = scenarioGame.title;
			return;
		}
	}

	/// <summary>
	/// The thumbnail is the preview image WorkshopManager returns, or else the default workshop
	/// thumbnail. The title is the Steam item title when TryGetDetails finds details, or else the
	/// raw filename including its extension.
	/// </summary>
	public void Init(ScenarioFile scenarioFile, ulong publishedFileId)
	{
		this.scenarioFile = scenarioFile;
		((Component)this.filenameLbl).gameObject.SetActive(false);
		((Component)this.thumbnailImg).gameObject.SetActive(true);
		((Component)this.dlc1ThumbnailImg).gameObject.SetActive(false);
		this.mapTypeIconUI.Init(ScenarioGame.Type.Workshop);
		Texture2D texture;
		if (ResourceSingleton<WorkshopManager>.Instance.TryGetPreviewImage(new PublishedFileId_t(publishedFileId), out texture))
		{
			this.thumbnailImg.texture = texture;
		}
		else
		{
			this.thumbnailImg.texture = ResourceSingleton<GlobalAssetManager>.Instance.defaultWorkshopThumbnail;
		}
		SteamUGCDetails_t details;
		if (ResourceSingleton<WorkshopManager>.Instance.TryGetDetails(publishedFileId, out details))
		{
			((TMP_Text)this.titleLbl).text = details.m_rgchTitle;
			return;
		}
		((TMP_Text)this.titleLbl).text = scenarioFile.filename;
	}

	/// <summary>
	/// Clearing handlers keeps a reused row from firing old subscribers. Resetting scenarioId to
	/// _NO_SCENARIO makes DoClick treat a later file-based Init as a file row.
	/// </summary>
	public override void Deactivate()
	{
		this.onSelectCoreScenario = null;
		this.onSelectFile = null;
		this.onOverwrite = null;
		this.onDelete = null;
		this.scenarioId = ScenarioID._NO_SCENARIO;
		this.scenarioFile = null;
		base.Deactivate();
	}

	/// <summary>
	/// The core scenario id takes precedence over the file. A row with neither an id nor a file
	/// does nothing when clicked.
	/// </summary>
	private void DoClick()
	{
		if (this.scenarioId == ScenarioID._NO_SCENARIO)
		{
			if (this.scenarioFile != null)
			{
				Action<ScenarioFile> action = this.onSelectFile;
				if (action == null)
				{
					return;
				}
				action(this.scenarioFile);
				return;
			}
		}
		else
		{
			Action<ScenarioID> action2 = this.onSelectCoreScenario;
			if (action2 == null)
			{
				return;
			}
			action2(this.scenarioId);
		}
	}

	public void Click()
	{
		this.DoClick();
	}

	public void ClickOverwrite()
	{
		Action<PlaySandboxChooseScenarioRowUI> action = this.onOverwrite;
		if (action == null)
		{
			return;
		}
		action(this);
	}

	public void ClickDelete()
	{
		Action<PlaySandboxChooseScenarioRowUI> action = this.onDelete;
		if (action == null)
		{
			return;
		}
		action(this);
	}

	public MapTypeIconUI mapTypeIconUI;

	public RawImage thumbnailImg;

	/// <summary>
	/// FormerlySerializedAs keeps inspector values that were saved under the field name
	/// dlcThumbnailImg.
	/// </summary>
	[FormerlySerializedAs("dlcThumbnailImg")]
	public Image dlc1ThumbnailImg;

	public TextMeshProUGUI titleLbl;

	public TextMeshProUGUI filenameLbl;
}
