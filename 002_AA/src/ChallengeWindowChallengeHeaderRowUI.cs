/*
 * Shows one challenge entry. Init stores the scenario and fills the title and task text from
 * localization keys built from the challenge id. It also hands each achievement row its
 * achievement in reverse order. Click then sets the core manager's challenge flag and starts that
 * scenario at normal difficulty.
 */
using MiroRix;
using MiroRix.UI;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine.UI;

public class ChallengeWindowChallengeHeaderRowUI : AssetPoolItem
{
    public ScenarioID scenarioId { get; private set; }

    public Button mainBtn;
    public TMPro.TextMeshProUGUI titleLbl;
    public TMPro.TextMeshProUGUI descriptionLbl;
    public ChallengeWindowChallengeAchievementRowUI[] achievementRows;

    public void Init(int challengeId, ScenarioID scenarioId, List<AchievementID> achievements)
    {
        this.scenarioId = scenarioId;
        titleLbl.text = LocalizationManager.GetTranslation("Challenge_" + challengeId + "_Name");
        descriptionLbl.text = LocalizationManager.GetTranslation("Challenge_" + challengeId + "_Task");

        for (int i = 0; i < achievementRows.Length; i++)
        {
            var achievementRow = achievementRows[i];
            // Rows are filled back to front. With three rows, row 0 gets achievement index 2 and
            // row 2 gets index 0, so the list needs at least as many entries as there are rows.
            int achievementIndex = achievementRows.Length - 1 - i;
            achievementRow.Init(challengeId, achievementIndex, achievements[achievementIndex]);
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }

    void DoClick()
    {
        // No map ships for the challenge's scenario: say so and stay.
        if (ResourceSingleton<ScenarioManager>.Instance.GetCoreScenario(scenarioId) == null)
        {
            WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams { message = "Scenario not found: " + scenarioId });
            return;
        }
        CoreManager.instance.injectIsChallengeEnabled = true;
        CoreManager.instance.PlayScenario(ResourceSingleton<ScenarioManager>.Instance.GetCoreScenario(scenarioId)
            , ScenarioDifficulty.NORMAL, false, "");
    }

    public void Click()
    {
        DoClick();
    }
}
