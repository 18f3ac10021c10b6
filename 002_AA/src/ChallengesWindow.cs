/*
 * Builds one pooled header row per challenge on open and returns rows to the pool on destroy.
 * Right click and the back button both go to the main menu.
 */
using MiroRix.UI;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// displays all challenges and stats
public class ChallengesWindow : ProjectRomeWindow
{
	[Header("Rows")]
	public Transform rowHolder;

	#region INTERNALS
	private void ClearRows()
	{
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<ChallengeWindowChallengeHeaderRowUI>();
	}

	private void DrawChallenges()
	{
		ClearRows();
		// Counts only the four listed achievements, so the first match found becomes challenge 0,
		// the next 1, and so on. Both challenge dictionaries must hold keys 0 to 3.
		int scenarioId = 0;
		foreach (AchievementID achievementItem in ChallengeData.activeAchievements)
		{
			if (achievementItem == AchievementID.CHALLENGE_M3_BOAT_B_1 ||
				achievementItem == AchievementID.CHALLENGE_M5_RESEARCH_1 ||
				achievementItem == AchievementID.CHALLENGE_M7_BEER_1 ||
				achievementItem == AchievementID.CHALLENGE_M8_SELL_1)
			{
				ChallengeWindowChallengeHeaderRowUI row = ResourceSingleton<AssetPoolManager>.Instance.Get<ChallengeWindowChallengeHeaderRowUI>();
				row.Init(scenarioId, ChallengeData.challengeScenarioDict[scenarioId], ChallengeData.challengeAchievementDict[scenarioId]);
				row.Activate(rowHolder);
				scenarioId++;
			}
		}
	}

	/// <summary>
	/// Returns the pooled header rows before the window is destroyed.
	/// </summary>
	public override void FinaliseDestroy()
	{
		ClearRows();

		base.FinaliseDestroy();
	}
	#endregion

	#region OPEN AND CLOSING
	protected override IEnumerator ProcessOpen(WindowParams parameters)
	{
		DrawChallenges();

		return base.ProcessOpen(parameters);
	}
	#endregion

	#region EXTERNAL TRIGGERS
	protected override void OnRightClick()
	{
		DoBack();
	}

	private void DoBack()
	{
		WindowManager.instance.OpenWindow<MainMenuWindow>();
	}

	public void ClickBack()
	{
		DoBack();
	}
	#endregion
}
