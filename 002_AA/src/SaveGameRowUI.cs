/*
 * A pooled row for one save file in a Load, Save or Replay list. Init sets the title, the
 * timestamp and the action button for the mode, and hides the metadata parts. For the first rows
 * it then calls LoadMeta, which reads the save's metadata through SaveGameManager and fills in the
 * thumbnail, version, game description and play time. Clicks are split by timing into select and
 * double-click, the three action buttons all raise onClickAction, and delete asks for confirmation
 * unless Alt is held. Deactivate clears handlers and the file before pooling.
 */
using System;
using System.Globalization;
using System.IO;
using MiroRix.UI;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SaveGameRowUI : AssetPoolItem
{
	public event Action<SaveGameFile> onSelect;

	public event Action<SaveGameFile> onDoubleClick;

	public event Action<SaveGameFile> onClickAction;

	public SaveGameFile saveGameFile { get; private set; }

	/// <summary>
	/// Returns true when metadata was loaded here, which happens for index 0 to 5, six rows. Later
	/// rows return false and show no metadata until LoadMeta is called. A disabled row gets "
	/// [Unsupported]" added to its title.
	/// </summary>
	public bool Init(SaveGameRowUI.Mode mode, SaveGameFile saveGameFile, bool isEnabled = true, int index = 0, bool isNetworkFiltered = false)
	{
		this.mode = mode;
		this.saveGameFile = saveGameFile;
		this.isNetworkFiltered = isNetworkFiltered;
		if (isEnabled)
		{
			((TMP_Text)this.titleLbl).text = Path.GetFileNameWithoutExtension(saveGameFile.filename);
		}
		else
		{
			((TMP_Text)this.titleLbl).text = Path.GetFileNameWithoutExtension(saveGameFile.filename) + " [Unsupported]";
		}
		((TMP_Text)this.timestampLbl).text = saveGameFile.timestamp.ToString(CultureInfo.CurrentCulture);
		((Component)this.thumbnailImg).gameObject.SetActive(false);
		// Metadata parts start hidden, so a row with missing or unloaded metadata shows only its
		// title and timestamp. In a network-filtered list the load button stays hidden until
		// LoadMeta confirms a network game.
		this.gameInfoGrp.SetActive(false);
		this.gameTimeGrp.SetActive(false);
		((Component)this.versionLbl).gameObject.SetActive(false);
		((Component)this.loadBtn).gameObject.SetActive(mode == SaveGameRowUI.Mode.Load && !isNetworkFiltered);
		((Component)this.overwriteBtn).gameObject.SetActive(mode == SaveGameRowUI.Mode.Save);
		((Component)this.replayBtn).gameObject.SetActive(mode == SaveGameRowUI.Mode.Replay);
		if (index <= 5)
		{
			this.LoadMeta();
			return true;
		}
		return false;
	}

	public override void Deactivate()
	{
		this.onSelect = null;
		this.onClickAction = null;
		this.onDoubleClick = null;
		this.saveGameFile = null;
		base.Deactivate();
	}

	/// <summary>
	/// When GetSaveGameMeta returns null this does nothing, and the parts Init hid stay hidden.
	/// Otherwise it reveals them and picks the icon and description from the game type.
	/// </summary>
	public void LoadMeta()
	{
		SaveGameMeta saveGameMeta = ResourceSingleton<SaveGameManager>.Instance.GetSaveGameMeta(this.saveGameFile.filename, null);
		if (saveGameMeta != null)
		{
			((Component)this.thumbnailImg).gameObject.SetActive(true);
			this.gameInfoGrp.SetActive(true);
			this.gameTimeGrp.SetActive(true);
			((Component)this.versionLbl).gameObject.SetActive(true);
			((TMP_Text)this.versionLbl).text = ReusableData.FormatString<string>("({0})", saveGameMeta.version);
			this.thumbnailImg.texture = saveGameMeta.thumbnail;
			// The load button is checked again with metadata: in a network-filtered Load list only
			// network games get it, and in an unfiltered one every save does.
			this.multiplayerGrp.SetActive(saveGameMeta.isNetworkGame);
			((Component)this.loadBtn).gameObject.SetActive(this.mode == SaveGameRowUI.Mode.Load && (!this.isNetworkFiltered || saveGameMeta.isNetworkGame));
			switch (saveGameMeta.gameType)
			{
			// Core and DLC titles use the mission number only when it is positive. Number 4 gives
			// the localized numbered title, then ": " and the scenario name. Zero or less shows
			// the name alone.
			case SaveGameMeta.GameType.Core:
			{
				this.mapTypeIconUI.Init(ScenarioGame.Type.Core);
				int scenarioIdNumber = ResourceSingleton<ScenarioManager>.Instance.GetScenarioIdNumber(saveGameMeta.scenarioId);
				if (scenarioIdNumber > 0)
				{
					((TMP_Text)this.gameInfoLbl).text = ReusableData.FormatString<string, string>("{0}: {1}", ReusableData.FormatString<int>(I2.Loc.LocalizationManager.GetTranslation("CampaignMissionTitleNumber", true, 0, true, false, null, null), scenarioIdNumber), Lexicon.GetName(saveGameMeta.scenarioId));
				}
				else
				{
					((TMP_Text)this.gameInfoLbl).text = ReusableData.FormatString<string>("{0}", Lexicon.GetName(saveGameMeta.scenarioId));
				}
				break;
			}
			case SaveGameMeta.GameType.DLC:
			{
				this.mapTypeIconUI.Init(ScenarioGame.Type.Core_DLC1);
				int scenarioIdNumber2 = ResourceSingleton<ScenarioManager>.Instance.GetScenarioIdNumber(saveGameMeta.scenarioId);
				if (scenarioIdNumber2 > 0)
				{
					((TMP_Text)this.gameInfoLbl).text = ReusableData.FormatString<string, string>("{0}: {1}", ReusableData.FormatString<int>(I2.Loc.LocalizationManager.GetTranslation("DLCCampaignMissionTitleNumber", true, 0, true, false, null, null), scenarioIdNumber2), Lexicon.GetName(saveGameMeta.scenarioId));
				}
				else
				{
					((TMP_Text)this.gameInfoLbl).text = ReusableData.FormatString<string>("{0}", Lexicon.GetName(saveGameMeta.scenarioId));
				}
				break;
			}
			case SaveGameMeta.GameType.Workshop:
				this.mapTypeIconUI.Init(ScenarioGame.Type.Workshop);
				((TMP_Text)this.gameInfoLbl).text = saveGameMeta.gameTitle;
				break;
			case SaveGameMeta.GameType.Challenge:
			{
				this.mapTypeIconUI.Init(ScenarioGame.Type.Challenge);
				int num;
				// A challenge's number comes from scenarioChallengeDict and builds a key such as
				// "Challenge_4_Name". An id missing from the table shows "Unknown Challenge:" with
				// the id.
				if (ChallengeData.scenarioChallengeDict.TryGetValue(saveGameMeta.scenarioId, out num))
				{
					((TMP_Text)this.gameInfoLbl).text = I2.Loc.LocalizationManager.GetTranslation(ReusableData.FormatString<int>("Challenge_{0}_Name", num), true, 0, true, false, null, null);
				}
				else
				{
					((TMP_Text)this.gameInfoLbl).text = ReusableData.FormatString<ScenarioID>("Unknown Challenge: {0}", saveGameMeta.scenarioId);
				}
				break;
			}
			case SaveGameMeta.GameType.Frontier:
				this.mapTypeIconUI.Init(ScenarioGame.Type.Frontier);
				((TMP_Text)this.gameInfoLbl).text = ReusableData.FormatString<string, string>("{0}: {1}", I2.Loc.LocalizationManager.GetTranslation("Frontiers", true, 0, true, false, null, null), saveGameMeta.gameTitle.ToFrontierTitle());
				break;
			case SaveGameMeta.GameType.Random:
				this.mapTypeIconUI.Init(ScenarioGame.Type.Random);
				((TMP_Text)this.gameInfoLbl).text = I2.Loc.LocalizationManager.GetTranslation("RandomMap", true, 0, true, false, null, null);
				break;
			// Any type not listed above shows as Sandbox if it is one, or else as a local user
			// game.
			default:
				if (saveGameMeta.gameType == SaveGameMeta.GameType.Sandbox)
				{
					this.mapTypeIconUI.Init(ScenarioGame.Type.Sandbox);
					((TMP_Text)this.gameInfoLbl).text = I2.Loc.LocalizationManager.GetTranslation("Sandbox", true, 0, true, false, null, null);
				}
				else
				{
					this.mapTypeIconUI.Init(ScenarioGame.Type.User);
					((TMP_Text)this.gameInfoLbl).text = I2.Loc.LocalizationManager.GetTranslation("SaveGameTypeLocal", true, 0, true, false, null, null);
				}
				break;
			}
			((TMP_Text)this.gameTimeLbl).text = NumberExtensions.FormatGameTimeWordy(saveGameMeta.gameTicks, "");
		}
	}

	/// <summary>
	/// A second click within 0.3 s of game time raises onDoubleClick and plays the button sound. A
	/// slower click raises onSelect without sound. lastClick updates every time.
	/// </summary>
	private void DoClick()
	{
		float time = Time.time;
		if (time - this.lastClick < 0.3f)
		{
			Action<SaveGameFile> action = this.onDoubleClick;
			if (action != null)
			{
				action(this.saveGameFile);
			}
			MasterAudio.PlaySoundAndForget(this.saveGameButtonSFX, 1f, null, 0f, null, null);
		}
		else
		{
			Action<SaveGameFile> action2 = this.onSelect;
			if (action2 != null)
			{
				action2(this.saveGameFile);
			}
		}
		this.lastClick = time;
	}

	/// <summary>
	/// Load, overwrite and replay all raise the same onClickAction, so the handler must decide from
	/// the list's mode what to do. Each plays the button sound even when no handler is attached.
	/// </summary>
	private void DoClickLoad()
	{
		Action<SaveGameFile> action = this.onClickAction;
		if (action != null)
		{
			action(this.saveGameFile);
		}
		MasterAudio.PlaySoundAndForget(this.saveGameButtonSFX, 1f, null, 0f, null, null);
	}

	private void DoClickOverwrite()
	{
		Action<SaveGameFile> action = this.onClickAction;
		if (action != null)
		{
			action(this.saveGameFile);
		}
		MasterAudio.PlaySoundAndForget(this.saveGameButtonSFX, 1f, null, 0f, null, null);
	}

	private void DoClickReplay()
	{
		Action<SaveGameFile> action = this.onClickAction;
		if (action != null)
		{
			action(this.saveGameFile);
		}
		MasterAudio.PlaySoundAndForget(this.saveGameButtonSFX, 1f, null, 0f, null, null);
	}

	/// <summary>
	/// The delete sound plays first. Holding either Alt key deletes at once; otherwise an alert
	/// window opens and calls ConfirmDelete only if the player answers yes.
	/// </summary>
	private void DoDelete()
	{
		MasterAudio.PlaySoundAndForget(this.deleteGameButtonSFX, 1f, null, 0f, null, null);
		if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
		{
			this.ConfirmDelete();
			return;
		}
		WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams
		{
			message = I2.Loc.LocalizationManager.GetTranslation("DeleteSavegameWarning", true, 0, true, false, null, null),
			yesAction = new Action(this.ConfirmDelete)
		});
	}

	/// <summary>
	/// SaveGameManager performs the deletion; this row does not remove itself from its list.
	/// </summary>
	private void ConfirmDelete()
	{
		ResourceSingleton<SaveGameManager>.Instance.DeleteSaveGame(this.saveGameFile);
	}

	public void Click()
	{
		this.DoClick();
	}

	public void ClickLoad()
	{
		this.DoClickLoad();
	}

	public void ClickOverwrite()
	{
		this.DoClickOverwrite();
	}

	public void ClickReplay()
	{
		this.DoClickReplay();
	}

	public void ClickDelete()
	{
		this.DoDelete();
	}

	public GameObject thumbnailGrp;

	public RawImage thumbnailImg;

	public TextMeshProUGUI titleLbl;

	public TextMeshProUGUI timestampLbl;

	public TextMeshProUGUI versionLbl;

	public GameObject gameInfoGrp;

	public MapTypeIconUI mapTypeIconUI;

	public GameObject multiplayerGrp;

	public TextMeshProUGUI gameInfoLbl;

	public GameObject gameTimeGrp;

	public TextMeshProUGUI gameTimeLbl;

	public Button loadBtn;

	public Button replayBtn;

	public Button overwriteBtn;

	[Header("audio")]
	[SoundGroup]
	public string saveGameButtonSFX;

	[SoundGroup]
	public string deleteGameButtonSFX;

	private SaveGameRowUI.Mode mode;

	/// <summary>
	/// Same value as the index limit Init checks.
	/// </summary>
	private const int MAX_INDEX_AUTO_META = 5;

	private bool isNetworkFiltered;

	private float lastClick;

	/// <summary>
	/// Chooses which action button a row shows: load, overwrite or replay.
	/// </summary>
	public enum Mode
	{
		Load,
		Save,
		Replay
	}
}
