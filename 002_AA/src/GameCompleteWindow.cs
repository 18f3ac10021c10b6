/*
 * Shows the end-of-game window, which has three panels: a summary, play stats and a leaderboard.
 * ProcessOpen first works out the scenario and the leaderboard key (mapId) and decides whether the
 * leaderboard is offered. It then builds the summary, stats and main panel. The summary follows
 * one of four paths: a campaign or DLC1 scenario, a Steam workshop item, a frontier map, or
 * anything else. Rankings are read from HighScoreManager's cache, or fetched and rebuilt when the
 * reply arrives. The buttons either return to the game or quit through CoreManager to a chosen
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using System.Collections;
using MiroRix.UI;
using System.Collections.Generic;
using Steamworks;


public class GameCompleteWindow : ProjectRomeWindow {


	[Header("Summary")]
	public GameObject summaryGrp;
	public TextMeshProUGUI summaryLbl;
	public TextMeshProUGUI scoreTypeLbl;
	public GameObject newBestGrp;
	public TextMeshProUGUI thisTimeLbl;
	public GameObject bestTimeGrp;
	public TextMeshProUGUI bestTimeLbl;
	public GameObject goldMedalGrp;
	public GameObject silverMedalGrp;
	public GameObject bronzeMedalGrp;
	public GameObject rankingGrp;
	public TextMeshProUGUI rankingLbl;
	public GameObject unlockedColourSchemeGrp;
	public GameObject unlockedColourSchemeTipGrp;
	public Image unlockedColourRingImg;
	public Image unlockedIconHalf1Img;
	public Image unlockedIconHalf2Img;

	[Header("Stats")]
	public GameObject statsGrp;
	public TextMeshProUGUI averageProductivityLbl;
	public TextMeshProUGUI maximumProductionRateLbl;
	public TextMeshProUGUI maximumBlockedRoadsLbl;
	public TextMeshProUGUI botPopulationLbl;
	public TextMeshProUGUI totalResourcesProducedLbl;

	[Header("Buttons")]
	public Button statsBtn;
	public Button summaryBtn;
	public Button leaderboardBtn;
	public Button mainMenuBtn;
	public Button scenariosBtn;
	public Button scenarioBrowserBtn;
	public Button backToMapEditorBtn;
	public GameObject workshopButtonsGrp;
	public GameObject workshopVotesGrp;
	public GameObject workshopVotedUpGrp;
	public GameObject workshopVotedDownGrp;


	[Header("Rankings")]
	public GameObject rankingsGrp;
	public GameObject rankingsMyRankingGrp;
	public TextMeshProUGUI rankingsMyRankingRankLbl;
	public TextMeshProUGUI rankingsMyRankingNameLbl;
	public TextMeshProUGUI rankingsMyRankingScoreLbl;
	public GameObject rankingsLoadingGrp;
	public ScrollRect mainContentScr;
	public Transform rankingsHolderTfm;

	/// <summary>
	/// Selects which panel is visible. ProcessOpen resets it to SUMMARY on every open, and
	/// ChangeMainContentMode changes it afterwards.
	/// </summary>
	private Mode mode;
	/// <summary>
	/// Set by RefreshSummary for a non-Steam, non-military scenario when the user has no valid
	/// name; OnOpenComplete reads it to open the username overlay.
	/// </summary>
	private bool showUsernamePopup;

	/// <summary>
	/// Key for high score lookups. It is the scenario's number, the published workshop file id or
	/// the frontier rankings id; ProcessOpen assigns it only when one of those sources exists.
	/// </summary>
	string mapId;
	bool isLeaderboardValid;

	ScenarioID scenarioId;


	/// <summary>
	/// The subscription here is paired with the unsubscribe in Disable, so the handler is
	/// registered only while the window is enabled.
	/// </summary>
	protected override void Enable() {
		base.Enable();

		DevTools.onToggled += DevTools_onToggled;
	}


	protected override void Disable() {
		base.Disable();

		DevTools.onToggled -= DevTools_onToggled;
	}


	/// <summary>
	/// ProcessOpen also calls this directly with the current DevTools state, so the window starts
	/// in step with the toggle as well as following later changes.
	/// </summary>
	private void DevTools_onToggled(bool isOn) {
	}


	private void Refresh() {
	}


	/// <summary>
	/// DLC1 scenarios return to the DLC1 scenario menu; every other type, including Core, returns
	/// to the campaign scenario menu.
	/// </summary>
	private void DoQuitScenarios() {
		if (scenarioId.GetScenarioGameType() == ScenarioGame.Type.Core_DLC1)
		{
			CoreManager.instance.QuitGame(UnloadingGameWindow.Mode.ReturnToDLC1ScenariosMenu);
			return;
		}
	
		CoreManager.instance.QuitGame(UnloadingGameWindow.Mode.ReturnToCampaignScenariosMenu);
	}


	private void DoQuitMainMenu() {
		CoreManager.instance.QuitGame(UnloadingGameWindow.Mode.ReturnToMainMenu);
	}


	private void DoQuitCustomMaps() {
		CoreManager.instance.QuitGame(UnloadingGameWindow.Mode.ReturnToCustomMaps);
	}


	private void ChangeMainContentMode(Mode mode) {
		this.mode = mode;
		RefreshMainContent();
	}


	/// <summary>
	/// Exactly one of the three panel groups is active at a time, because each is tied to a single
	/// Mode value.
	/// </summary>
	private void RefreshMainContent() {
		summaryGrp.SetActive(mode == Mode.SUMMARY);
		statsGrp.SetActive(mode == Mode.STATS);
		rankingsGrp.SetActive(mode == Mode.LEADERBOARD);

		// NOTE:
		// Buttons are deactivated depending on whether or not another (overlapping)
		// main content panel is active. Intended to disable the buttons that will send
		// the player to the panel that is already being displayed. (Slightly counterintuitive)

		statsBtn.interactable = (mode != Mode.STATS);
		summaryBtn.interactable = (mode != Mode.SUMMARY);
		leaderboardBtn.interactable = (mode != Mode.LEADERBOARD);

		// Selecting the leaderboard clears and rebuilds the ranking list every time, so switching
		// panels back and forth re-reads the cache or re-requests scores.
		if(mode == Mode.LEADERBOARD) {
			RefreshRankings(mapId);
		}
	}


	/// <summary>
	/// Every optional button and medal group is hidden first, so each branch below only has to
	/// switch on what applies to it.
	/// </summary>
	private void RefreshSummary() {

		// Buttons
		// - We enable the buttons based on where we return to on quit and whether the map was made in the
		//   map editor and whether you saved it there. Saving it ensures the map becomes a workshop item.
		mainMenuBtn.gameObject.SetActive(false);
		scenariosBtn.gameObject.SetActive(false);
		scenarioBrowserBtn.gameObject.SetActive(false);
		backToMapEditorBtn.gameObject.SetActive(false);
		workshopButtonsGrp.SetActive(false);

		// Unlocked colour scheme
		unlockedColourSchemeGrp.SetActive(false);

		bool isNewBestScore;
		newBestGrp.SetActive(false);
		goldMedalGrp.SetActive(false);
		silverMedalGrp.SetActive(false);
		bronzeMedalGrp.SetActive(false);

		// The tick is a completion time, where lower is better; the score is used only by frontier
		// maps in score mode 1.
		int victoryTick = Player.me.GetVictoryTick();
		int victoryScore = Player.me.GetVictoryScore();

		PlayerColourId playerColourId = Player.me.colourId;
		// By default the bot shows the player's own colour; the DLC1 economic case below replaces
		// it with the scenario's colour and sets this flag.
		bool showTopPlayerColourId = false;

		// Campaign and DLC1 scenarios outside sandbox: medal, unlocked colour, best time and
		// username handling.
		if ((scenarioId.GetScenarioGameType() == ScenarioGame.Type.Core || scenarioId.GetScenarioGameType() == ScenarioGame.Type.Core_DLC1) && 
		    !Game.instance.isSandbox) {

			// scenario
			ScenarioDifficulty scenarioDifficulty = Game.instance.scenarioData.difficulty;
			isNewBestScore = false;

			int currentBestScoreTime = ProjectRomeUser.me.GetBestTime( scenarioId, scenarioDifficulty );

			VictoryMedalType victoryMedalType = VictoryMedalType._NONE;

			// medal message and graphic
			if( !Game.instance.scenarioData.IsMilitary() ) {

				// The medal depends on both difficulty and the tick reached, so the same time can
				// earn different medals at different difficulties.
				victoryMedalType = Game.instance.scenarioData.GetVictoryMedalType(scenarioDifficulty, victoryTick);
				switch(victoryMedalType) {
				case VictoryMedalType.GOLD:
					summaryLbl.text = LocalizationManager.GetTranslation("GameComplete_Gold");
					break;
				case VictoryMedalType.SILVER:
					summaryLbl.text = LocalizationManager.GetTranslation("GameComplete_Silver");
					break;
				case VictoryMedalType.BRONZE:
					summaryLbl.text = LocalizationManager.GetTranslation("GameComplete_Bronze");
					break;
				default:
					summaryLbl.text = LocalizationManager.GetTranslation("GameComplete_NoMedal");
					break;
				}

			} else {

				// With more than two players the plural military message is used; otherwise the
				// single one.
				if( Game.instance.playerManager.players.Count > 2 ) {
					summaryLbl.text = LocalizationManager.GetTranslation("GameComplete_MilitaryPlural");
				} else {
					summaryLbl.text = LocalizationManager.GetTranslation("GameComplete_MilitarySingle");
				}

			}

			// Military scenarios leave the type at _NONE, so all three medal groups stay hidden.
			goldMedalGrp.SetActive(victoryMedalType == VictoryMedalType.GOLD);
			silverMedalGrp.SetActive(victoryMedalType == VictoryMedalType.SILVER);
			bronzeMedalGrp.SetActive(victoryMedalType == VictoryMedalType.BRONZE);

			// Unlocked colours
			PlayerColourId cId;
			// If the scenario has no colour entry, TryGetValue leaves cId at the enum's default
			// value.
			ProjectRomeUser.scenarioPlayerColourDict.TryGetValue(scenarioId, out cId);
			if(ProjectRomeUser.me.wasLastScenarioCompletedNewColour) {
				unlockedColourSchemeGrp.SetActive(true);
				unlockedColourSchemeTipGrp.SetActive(scenarioId == ScenarioID.SCENARIO_DLC1_A);
				Color primaryColour, secondaryColour;
				ResourceSingleton<GlobalAssetManager>.Instance.playerColourPrimaryColDict.TryGetValue(cId, out primaryColour);
				ResourceSingleton<GlobalAssetManager>.Instance.playerColourSecondaryColDict.TryGetValue(cId, out secondaryColour);
				unlockedIconHalf1Img.color = primaryColour;
				// The second icon half is the primary colour moved 10% toward black. For example,
				// (1, 0.5, 0) becomes (0.9, 0.45, 0), which gives a slightly darker shade.
				unlockedIconHalf2Img.color = Color.Lerp(primaryColour, Color.black, 0.1f);
				unlockedColourRingImg.color = secondaryColour;
			}

			// For DLC1 economic scenarios the bot shows the scenario's unlock colour, and the flag
			// is passed to SetState below.
			if (scenarioId.GetScenarioGameType() == ScenarioGame.Type.Core_DLC1 && ResourceSingleton<ScenarioManager>.Instance.IsEconomicScenario(scenarioId))
			{
				playerColourId = cId;
				showTopPlayerColourId = true;
			}

			Debug.Log("Mission Complete! " + string.Format("{0}:{1} Time:{2}, best:{3}, medal:{4}", scenarioId, Game.instance.scenarioData.difficulty, victoryTick, currentBestScoreTime, victoryMedalType));

			// show 'new best' if we don't have a previous score or this is a better score
			if(currentBestScoreTime <= 0 || victoryTick < currentBestScoreTime || ProjectRomeUser.me.GetIsNewBestScore()) {
				isNewBestScore = true;
			}

			scoreTypeLbl.text = LocalizationManager.GetTranslation("CampaignWindow_RankingsTime");
			newBestGrp.SetActive(isNewBestScore);
			thisTimeLbl.text = victoryTick.FormatGameTimeRoundedWordy();
			bestTimeGrp.SetActive(!isNewBestScore);

			if(!isNewBestScore) {
				bestTimeLbl.text = currentBestScoreTime.FormatGameTimeRoundedWordy();

			}

			// Ask for username if we need it to show/submit the score, otherwise we go straight to ranking.
			if(ResourceSingleton<ProjectRomeSettings>.Instance.platformType != ProjectRomeSettings.PlatformType.Steam && 
			   !Game.instance.scenarioData.IsMilitary() && 
			   !Game.instance.isSandbox && !ProjectRomeUser.me.HasValidName()) {
				showUsernamePopup = true;
				rankingGrp.SetActive(false);
			} else {
				RefreshHighScore(mapId);
			}

			scenariosBtn.gameObject.SetActive(true);

		} 
		else if(Game.instance.publishedFileId > 0 && ResourceSingleton<ProjectRomeSettings>.Instance.platformType == ProjectRomeSettings.PlatformType.Steam && !Game.instance.isSandbox) {

			// workshop scenario
			SteamUGCDetails_t details;
			if(ResourceSingleton<WorkshopManager>.Instance.TryGetDetailExists(Game.instance.publishedFileId, out details)) {

				// Setting missing translations to Empty makes a missing key yield an empty string,
				// which falls through to the default message. It must be set back to Fallback
				// afterwards, as done below.
				LocalizationManager.Sources[0].OnMissingTranslation = LanguageSourceData.MissingTranslationAction.Empty;

				string overrideAuthorString;
				if(LocalizationManager.TryGetTranslation("GameComplete_Workshop", out overrideAuthorString, true, 0, true, false, null, LocalizationManager.CurrentLanguage) && !string.IsNullOrEmpty(overrideAuthorString)) {
					// The localized template is filled with the item title and the owner's Steam
					// persona name.
					summaryLbl.text = overrideAuthorString.FormatString(details.m_rgchTitle, Steamworks.SteamFriends.GetFriendPersonaName(new CSteamID(details.m_ulSteamIDOwner)));
				} else {
					summaryLbl.text = LocalizationManager.GetTranslation("GameComplete_Default");
				}

				LocalizationManager.Sources[0].OnMissingTranslation = LanguageSourceData.MissingTranslationAction.Fallback;
				
			} else {
				summaryLbl.text = LocalizationManager.GetTranslation("GameComplete_Default");
			}

			// best time
			isNewBestScore = false;
			// Workshop best times are stored under the published file id as a string rather than
			// under a scenario id.
			int currentBestScoreTime = ProjectRomeUser.me.GetBestTime(Game.instance.publishedFileId.ToString(), Game.instance.scenarioData.difficulty);
			if(currentBestScoreTime <= 0 || victoryTick < currentBestScoreTime) {
				isNewBestScore = true;
			}

			newBestGrp.SetActive(isNewBestScore);
			thisTimeLbl.text = victoryTick.FormatGameTimeRoundedWordy();
			bestTimeGrp.SetActive(!isNewBestScore);

			if(!isNewBestScore) {
				bestTimeLbl.text = currentBestScoreTime.FormatGameTimeRoundedWordy();

			}

			// Score/time
			thisTimeLbl.text = victoryTick.FormatGameTimeRoundedWordy();

			// High Score submitting
			rankingGrp.SetActive(true);
			// The ranking lookup uses the file id directly; it matches the mapId that ProcessOpen
			// derives for workshop items.
			RefreshHighScore(Game.instance.publishedFileId.ToString());

			scenarioBrowserBtn.gameObject.SetActive(true);
			workshopButtonsGrp.SetActive(true);
			workshopVotesGrp.SetActive(true);
			workshopVotedUpGrp.SetActive(false);
			workshopVotedDownGrp.SetActive(false);


		} else if(!string.IsNullOrEmpty(Game.instance.activeFrontierId) && !Game.instance.isSandbox) {

			// frontier scenario
			if( Game.instance.frontierScoreMode == 1 ) {
				scoreTypeLbl.text = LocalizationManager.GetTranslation("CampaignWindow_RankingsScore");
			}
			// This overrides the leaderboard button visibility that ProcessOpen set from
			// isLeaderboardValid.
			leaderboardBtn.gameObject.SetActive(Game.instance.isFrontierValid);
			summaryLbl.text = LocalizationManager.GetTranslation("GameComplete_Frontier").FormatString(Game.instance.activeFrontierId.ToFrontierTitle());

			isNewBestScore = false;
			int currentBestScoreTime = 0;
			
			// The previous frontier result is kept as a string. When it is empty, the best stays
			// 0, which counts as a new best below.
			string myScore = ProjectRomeUser.me.prevFrontierScore;
			Debug.LogFormat("____ myScore: {0}", myScore);

			if (!string.IsNullOrEmpty(myScore))
            {
				currentBestScoreTime = int.Parse(myScore);
			}

			Debug.LogFormat("____ currentBestScoreTime: {0}, victoryTick: {1}", currentBestScoreTime, victoryTick);
			if (Game.instance.frontierScoreMode == 0) {
				if(currentBestScoreTime <= 0 || victoryTick < currentBestScoreTime) {
					isNewBestScore = true;
				}
			} else if(Game.instance.frontierScoreMode == 1) {
				// In score mode the stored value is int.MaxValue minus the score. For example,
				// stored int.MaxValue - 100 means a best of 100, so a score of 150 is greater than
				// 100 and counts as a new best.
				if( currentBestScoreTime <= 0 || victoryScore > int.MaxValue - currentBestScoreTime ) {	
					isNewBestScore = true;
				}
			}
				
			newBestGrp.SetActive(isNewBestScore);
			bestTimeGrp.SetActive(!isNewBestScore);

			if(!isNewBestScore) {
				if(Game.instance.frontierScoreMode == 0) {
					bestTimeLbl.text = currentBestScoreTime.FormatGameTimeRoundedWordy();
				} else {
					// This reverses the int.MaxValue inversion to show the actual previous score.
					bestTimeLbl.text = (int.MaxValue - currentBestScoreTime).ToString();
				}

			}

			if(Game.instance.frontierScoreMode == 0) {
				thisTimeLbl.text = victoryTick.FormatGameTimeRoundedWordy();
			} else {
				thisTimeLbl.text = "${0}".FormatString(victoryScore.ToString());
			}
			
			rankingGrp.SetActive(true);
			// Uses mapId, which ProcessOpen set to the frontier rankings id when no scenario or
			// file id applied.
			RefreshHighScore(mapId);

			scenarioBrowserBtn.gameObject.SetActive(false);
			workshopButtonsGrp.SetActive(false);

			mainMenuBtn.gameObject.SetActive(true);

		} else {
			// ordinary missions
			rankingGrp.SetActive(false);
			summaryLbl.text = LocalizationManager.GetTranslation("GameComplete_Default");
			goldMedalGrp.SetActive(false);
			silverMedalGrp.SetActive(false);
			bronzeMedalGrp.SetActive(false);

			mainMenuBtn.gameObject.SetActive(true);
			backToMapEditorBtn.gameObject.SetActive(Game.instance.isScenarioTest);
		}

		// The flag is cleared only after every branch has had its chance to read it, so it affects
		// a single summary.
		ProjectRomeUser.me.ClearIsNewBestScore();

		// The bot camera and group stay on until FinaliseDestroy switches them off.
		GameRender.instance.botCamera.enabled = true;
		GameRender.instance.gameOverBot.SetState(true, showTopPlayerColourId);
		GameRender.instance.gameOverBot.SetColour(playerColourId);
		GameRender.instance.botGrp.SetActive(true);
	}


	/// <summary>
	/// The rank is shown only for an entry still marked new, and the mark is cleared here, so a
	/// second call hides the ranking unless a newer entry arrived in between.
	/// </summary>
	private void RefreshHighScore(string mapId) {

		HighScoreEntry myScore = ResourceSingleton<HighScoreManager>.Instance.GetMyScore(mapId);

		if(myScore != null && myScore.isNew) {
			rankingGrp.SetActive(true);
			rankingLbl.text = myScore.Rank.ToString();
			myScore.isNew = false;
		} else {
			rankingGrp.SetActive(false);
		}
	}


	private void RefreshStats() {
		// Average productivity is the accumulated productivity total divided by its sample count,
		// shown as a rounded percentage.
		averageProductivityLbl.text = Mathf.RoundToInt(Player.me.wholeGameGlobalProductivityValue / Player.me.wholeGameGlobalProductivityCount * 100.0f).ToString();
		// The maximum production rate is formatted with one decimal place.
		maximumProductionRateLbl.text = Player.me.highestGlobalResourceProductionRate.ToString("0.0");
		maximumBlockedRoadsLbl.text = Player.me.maxBlockedRoadsCount.ToString();
	}


	/// <summary>
	/// Rankings are rebuilt before the group is shown, so the list is never displayed stale.
	/// </summary>
	private void ToggleRankings(bool isOn) {

		if(isOn) {
			RefreshRankings(mapId);
		}

		rankingsGrp.SetActive(isOn);
	}


	/// <summary>
	/// This returns every pooled ranking entry to AssetPoolManager, which empties the visible list.
	/// </summary>
	private void ClearRankings() {
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<PlayScenario3WindowRankingEntryUI>();
	}


	/// <summary>
	/// With cached scores the list is built at once. Otherwise a loading state is shown, the
	/// own-ranking labels are blanked, and a fetch is sent. The callback re-enters this method only
	/// once the cache holds the scores; if not, it just hides the loading group.
	/// </summary>
	private void RefreshRankings(string mapId) {
		Debug.Log("RefreshRankings()");
		ClearRankings();

		rankingsLoadingGrp.SetActive(false);
		// A vertical normalized position of 1 scrolls the content to the top.
		mainContentScr.verticalNormalizedPosition = 1;
		
		HighScoreEntry[] highScores;
		if(ResourceSingleton<HighScoreManager>.Instance.HasLatestScoresByScenario(mapId)) {
			highScores = ResourceSingleton<HighScoreManager>.Instance.GetScoresByScenario(mapId);
		} else {
			rankingsLoadingGrp.SetActive(true);

			rankingsMyRankingNameLbl.text = "";
			rankingsMyRankingRankLbl.text = "";
			rankingsMyRankingScoreLbl.text = "";

			// The lambda captures this call's mapId parameter, so the re-entry uses the key that
			// was requested.
			ResourceSingleton<HighScoreManager>.Instance.FetchScores(mapId, (ServerResponse resp) => {								
				if(ResourceSingleton<HighScoreManager>.Instance.HasLatestScoresByScenario(mapId)) {
					RefreshRankings(mapId);
				} else {
					rankingsLoadingGrp.SetActive(false);
				}
			}).Send();
			return;
		}
	
		// high scores
		int itemNo = 0;
		foreach(HighScoreEntry entry in highScores) {

			PlayScenario3WindowRankingEntryUI rankingEntry = ResourceSingleton<AssetPoolManager>.Instance.Get<PlayScenario3WindowRankingEntryUI>();
			rankingEntry.Init(itemNo+1, entry);
			rankingEntry.Activate(rankingsHolderTfm, true);

			itemNo++;

		}

		// my rank
		HighScoreEntry myScore = ResourceSingleton<HighScoreManager>.Instance.GetMyScore(mapId);

		rankingsMyRankingNameLbl.text = ProjectRomeUser.me.name;

		// if not initiated
		if(myScore == null) {
			rankingsMyRankingRankLbl.text = "";
			rankingsMyRankingScoreLbl.text = "-";
			return;
		} else {

			int time;
			// TryParse leaves time at 0 if the text does not parse. Mode 0 formats it as a game
			// time; other modes undo the int.MaxValue inversion and prefix "$".
			int.TryParse(myScore.Score, out time);
			if(Game.instance.frontierScoreMode == 0) {
				rankingsMyRankingScoreLbl.text=time.FormatGameTime();
			} else {
				rankingsMyRankingScoreLbl.text = "${0}".FormatString((int.MaxValue-time).ToString());
			}
			rankingsMyRankingRankLbl.text = myScore.Rank.ToString();

		}

	}


	/// <summary>
	/// Pooled ranking entries are released before the base close runs.
	/// </summary>
	protected override IEnumerator ProcessClose() {
		ClearRankings();
		return base.ProcessClose();
	}
	/// <summary>
	/// The order matters: scenarioId and mapId must be set before leaderboard validity and the
	/// refresh calls, and RefreshSummary runs after RefreshMainContent so its frontier branch can
	/// override the leaderboard button.
	/// </summary>
	protected override IEnumerator ProcessOpen(WindowParams parameters) {

		DevTools_onToggled(ResourceSingleton<DevTools>.Instance.isOn);

		scenarioId = ScenarioID._NO_SCENARIO;
		if(Game.instance.scenarioData != null) {
			scenarioId = Game.instance.scenarioData.scenarioId;
		}

		// get map/level id
		if(scenarioId != ScenarioID._NO_SCENARIO && 
		   scenarioId != ScenarioID._UNASSIGNED && 
		   scenarioId != ScenarioID._WORK_IN_PROGRESS && 
		   scenarioId != ScenarioID._RANDOM) {
			// Scenario rankings are keyed by the enum's integer value as a string.
			mapId = ((int)scenarioId).ToString();
		} else if(Game.instance.publishedFileId > 0) {
			mapId = Game.instance.publishedFileId.ToString();
		} else if(!string.IsNullOrEmpty(Game.instance.activeFrontierId)) {
			mapId = Game.instance.activeFrontierId.ToFrontierRankingsId();
		}
		
		// The leaderboard is offered only with a key, outside sandbox, and not for SCENARIO_DLC1_A
		// or military scenarios.
		isLeaderboardValid = !string.IsNullOrEmpty(mapId) && !Game.instance.isSandbox && scenarioId != ScenarioID.SCENARIO_DLC1_A && !Game.instance.scenarioData.IsMilitary();
		leaderboardBtn.gameObject.SetActive(isLeaderboardValid);

		mode = Mode.SUMMARY;

		RefreshMainContent();
		RefreshSummary();
		RefreshStats();

		return base.ProcessOpen(parameters);
	}


	protected override void OnOpenComplete() {
		base.OnOpenComplete();

		// The overlay opens only after the window has finished opening. It submits the current
		// game tick, and on close it retries the ranking display.
		if(showUsernamePopup) {
			
			WindowManager.instance.OpenWindowOverlay<SetUsernameWindow>(new SetUsernameWindowParams() { 
				scenarioId = scenarioId, newTime = Game.instance.gameTick, shouldSubmitScore = true, 
				sourceType = SetUsernameWindow.SourceType.GameComplete,
				closeFunc = () => {
					RefreshHighScore(mapId);
				}});

		}


	}


	/// <summary>
	/// This undoes the bot rendering that RefreshSummary switched on.
	/// </summary>
	public override void FinaliseDestroy() {

		GameRender.instance.botCamera.enabled = false;
		GameRender.instance.botGrp.SetActive(false);

		base.FinaliseDestroy();
	}


	/// <summary>
	/// Continuing resets the game speed to 1 and restores the in-game UI before closing this
	/// window.
	/// </summary>
	public void ClickContinue() {
		CoreManager.instance.SetGameSpeed(1);
		GameUI.instance.RevertToGameUI();
		CloseSelf();

		AudioManager.instance.OnGameCompleteContinue();
	}


	public void ClickScenarios() {
		DoQuitScenarios();

		AudioManager.instance.OnGameCompleteQuit();
	}


	public void ClickMainMenu() {
		DoQuitMainMenu();

		AudioManager.instance.OnGameCompleteQuit();
	}


	public void ClickCustomMaps() {
		DoQuitCustomMaps();

		AudioManager.instance.OnGameCompleteQuit();
	}


	/// <summary>
	/// Used from a scenario test to go back to the map editor instead of a menu.
	/// </summary>
	public void ClickReturnToMapEditor() {
		CoreManager.instance.ReturnFromTestScenario();

		AudioManager.instance.OnGameCompleteQuit();
	}


	// page switching

	public void ClickSummary() {
		ChangeMainContentMode(Mode.SUMMARY);
	}


	public void ClickStats() {
		ChangeMainContentMode(Mode.STATS);
	}


	public void ClickLeaderboard() {
		ChangeMainContentMode(Mode.LEADERBOARD);
	}


	/// <summary>
	/// Opens the current workshop item's page in the Steam overlay, keyed by the published file id.
	/// </summary>
	public void ClickOpenMapInSteamOverlay() {
		SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/sharedfiles/filedetails/?id=" + Game.instance.publishedFileId.ToString());
	}


	/// <summary>
	/// The vote buttons are swapped for the voted-up state right away; this code does not wait for
	/// or check the vote call's outcome.
	/// </summary>
	public void ClickVoteUp() {
		ResourceSingleton<WorkshopManager>.Instance.SetUserItemVote(Game.instance.publishedFileId, true);
		workshopVotesGrp.SetActive(false);
		workshopVotedUpGrp.SetActive(true);
		workshopVotedDownGrp.SetActive(false);
	}


	public void ClickVoteDown() {
		ResourceSingleton<WorkshopManager>.Instance.SetUserItemVote(Game.instance.publishedFileId, false);
		workshopVotesGrp.SetActive(false);
		workshopVotedUpGrp.SetActive(false);
		workshopVotedDownGrp.SetActive(true);
	}


	/// <summary>
	/// Panel selector used by RefreshMainContent; its values map one-to-one to the three panel
	/// groups and their buttons.
	/// </summary>
	enum Mode {
		SUMMARY, STATS, LEADERBOARD
	}


}
