/*
 * Shows the challenge result over the finished game. It turns on the end-of-game bot in the
 * player's colour and picks a medal from the elapsed game ticks against each achievement's time
 * limit. It fills the title, message, medal rows and final time, then pauses the game. The buttons
 * continue play, retry the same challenge at standard difficulty, or leave to the main menu after
 * an unsaved-progress prompt.
 */
using MiroRix.UI;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

// Challenge mode completion window UI. lists the challenges completed and what you achieved in the challenge
public class ChallengeCompleteWindow : ProjectRomeWindow
{
	public TextMeshProUGUI titleLbl;
	public TextMeshProUGUI messageLbl;
	public ChallengeWindowChallengeAchievementRowUI[] achievementRows;
	public TextMeshProUGUI thisTimeLbl;

	#region OPEN AND CLOSING
	protected override IEnumerator ProcessOpen(WindowParams parameters)
	{
		// The bot camera and group are turned off again in FinaliseDestroy.
		GameRender.instance.botCamera.enabled = true;
		GameRender.instance.gameOverBot.SetState(true);
		GameRender.instance.gameOverBot.SetColour(Player.me.colourId);
		GameRender.instance.botGrp.SetActive(true);

		// Maps the scenario to its challenge number; a scenario with no entry throws here.
		int scenarioId = ChallengeData.scenarioChallengeDict[Game.instance.scenarioData.scenarioId]; // challenge number ID

		// Stays 0, a fail, when the challenge has no achievement list or the time beats no limit.
		int achievementIndex = 0; // bronze, silver or gold achievement earned
		if (ChallengeData.challengeAchievementDict.TryGetValue(scenarioId, out List<AchievementID> achievements))
		{
			// Limits are checked from strictest to loosest, so the first one beaten wins. For
			// example, with limits of 1000, 2000 and 3000 ticks, a time of 2500 misses the first
			// two and gives index 3.
			long time = Game.instance.gameTick;
			if (time < AchievementTimeLimits.timeLimitDict[achievements[0]]) // challenge end time less than gold
			{
				achievementIndex = 1;
			}
			else if (time < AchievementTimeLimits.timeLimitDict[achievements[1]])
			{
				achievementIndex = 2;
			}
			else if (time < AchievementTimeLimits.timeLimitDict[achievements[2]])
			{
				achievementIndex = 3;
			}
		}

		titleLbl.text = LocalizationManager.GetTranslation("Challenge_" + scenarioId + "_Name");
		if (achievementIndex == 0)
		{
			messageLbl.text = LocalizationManager.GetTranslation("ChallengeComplete_MessageFail");
		}
		else
		{
			// Medal indexes 1 to 3 select message keys ending in 1, 2 or 3.
			messageLbl.text = LocalizationManager.GetTranslation("ChallengeComplete_Message" + achievementIndex);
		}

		for (int rowIndex = 0; rowIndex < achievementRows.Length; rowIndex++)
		{
			ChallengeWindowChallengeAchievementRowUI row = achievementRows[rowIndex];
			// Rows are filled back to front: with three rows, row 0 gets list entry 2 and row 2
			// gets entry 0, the gold limit.
			int rowRev = achievementRows.Length - 1 - rowIndex; // reverse index
			row.Init(scenarioId, rowRev, ChallengeData.challengeAchievementDict[scenarioId][rowRev]);
		}
		
		thisTimeLbl.text = NumberExtensions.FormatGameTimeRoundedWordy(Game.instance.gameTick);

		// Records that the screen was shown on the game itself.
		Game.instance.hasShownChallengeCompleteScreen = true;

		// The pause is only requested when the game is not already paused.
		if (!CoreManager.instance.IsPaused())
		{
			CoreManager.instance.PauseGame();
		}
		AudioManager.instance.OnGameCompleteStart();

		// delay coroutine to open continue or open level over this window
		return base.ProcessOpen(parameters);
	}

	/// <summary>
	/// Hides the bot view turned on at open.
	/// </summary>
	public override void FinaliseDestroy()
	{
		GameRender.instance.botCamera.enabled = false;
		GameRender.instance.botGrp.SetActive(false);

		base.FinaliseDestroy();
	}
	#endregion

	#region EXTERNAL TRIGGERS
	private void ExitGame()
	{
		// With unsaved changes the exit waits for the alert's yes action; otherwise it goes
		// straight through.
		if (ResourceSingleton<SaveGameManager>.Instance.HasChangedSinceSave(Game.instance))
		{
			WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams()
			{
				message = LocalizationManager.GetTranslation("GameMenu_UnsavedProgress"),
				yesAction = ConfirmExitGame
			});
			return;
		}
		ConfirmExitGame();
	}

	private void ConfirmExitGame()
	{
		CoreManager.instance.QuitGame(UnloadingGameWindow.Mode.ReturnToMainMenu);
	}

	private void RetryGame()
	{
		// The flag is set before quitting so that the reloaded scenario starts in challenge mode.
		CoreManager.instance.injectIsChallengeEnabled = true;
		CoreManager.instance.QuitGame(Game.instance.scenarioData.scenarioId, ScenarioDifficulty.STANDARD); // retry challenge
	}

	public void ClickContinue()
	{
		// Resumes play at speed 1 and restores the game UI before closing, so the finished game
		// can carry on.
		CoreManager.instance.SetGameSpeed(1, false);
		GameUI.instance.RevertToGameUI();
		CloseSelf();

		AudioManager.instance.OnGameCompleteContinue();
	}

	public void ClickRetry()
	{
		RetryGame();
		AudioManager.instance.OnGameCompleteQuit();
	}

	public void ClickMainMenu()
	{
		ExitGame();
		AudioManager.instance.OnGameCompleteQuit();
	}
	#endregion
	#region INTERNALS
	#endregion
}
