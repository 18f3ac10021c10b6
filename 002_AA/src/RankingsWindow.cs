/*
 * Shows the high-score table for a frontier, a custom map or a built-in scenario. The first of
 * these set in RankingsWindowParams, in that order, decides which one. ProcessOpen stores the
 * params, sets the title and score header, and calls RefreshRankings. That method either renders
 * cached scores as pooled rows plus the player's own row, or starts a fetch and renders once it
 * succeeds. Closing returns the pooled rows, and outside gameplay a close opens the frontiers
 * window instead of only closing this one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using MiroRix.UI;
using I2.Loc;

using TMPro;

public class RankingsWindowParams : WindowParams
{
    public string frontierId;
    /// <summary>
    /// 0 shows times; any other value shows scores.
    /// </summary>
    public int frontierScoreMode;

    /// <summary>
    /// Read only when frontierId is empty; 0 means no custom map, so scenarioId is used instead.
    /// </summary>
    public ulong customMapId;
    public ScenarioID scenarioId;

    /// <summary>
    /// When not empty, it is used as the title instead of the one derived from frontierId.
    /// </summary>
    public string presetTitle = "";
}

public class RankingsWindow : ProjectRomeWindow
{
    /// <summary>Values of RankingsWindowParams.frontierScoreMode.</summary>
    public static class FrontierScoreMode
    {
        public const int BEST_TIME_PLANETFALL = 0;
        public const int BEST_SCORE_VICTORY = 1;
    }

    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI headerScoreLbl;

    [Header("Rankings")]
    public TextMeshProUGUI rankingsMyRankingRankLbl;
    public TextMeshProUGUI rankingsMyRankingNameLbl;
    public TextMeshProUGUI rankingsMyRankingScoreLbl;

    public GameObject rankingsLoadingGrp;

    public ScrollRect mainContentScr;
    public Transform rankingsHolderTfm;

    private RankingsWindowParams param;

    protected override void Enable()
    {
        base.Enable();

        DevTools.onToggled += DevTools_onToggled;
    }

    protected override void Disable()
    {
        base.Disable();

        DevTools.onToggled -= DevTools_onToggled;
    }

    private void DevTools_onToggled(bool isOn)
    {
    }

    void ClearRankings()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<PlayScenario3WindowRankingEntryUI>();
    }

    /// <summary>
    /// If this id has no cached scores, shows the loading group, blanks the player's own row, and
    /// requests the scores. A successful response calls this method again, which then renders from
    /// the cache; a failed one only hides the loading group.
    /// </summary>
    void RefreshRankings()
    {
        Debug.Log("RefreshRankings()");

        ClearRankings();

        rankingsLoadingGrp.SetActive(false);
        mainContentScr.verticalNormalizedPosition = 1;

        HighScoreEntry[] scores;

        string scenarioId = "";

        // Order of precedence: frontier id, then a nonzero custom map id, then the scenario enum's
        // integer value. The result is the string key HighScoreManager uses for caching and
        // fetching.
        if (!string.IsNullOrEmpty(param.frontierId))
        {
            scenarioId = param.frontierId.ToFrontierRankingsId();
        }
        else if (param.customMapId > 0)
        {
            scenarioId = param.customMapId.ToString();
        }
        else
        {
            scenarioId = ((int) param.scenarioId).ToString();
        }

        if (ResourceSingleton<HighScoreManager>.Instance.HasLatestScoresByScenario(scenarioId))
        {
            scores = ResourceSingleton<HighScoreManager>.Instance.GetScoresByScenario(scenarioId);
        }
        else
        {
            rankingsLoadingGrp.SetActive(true);

            rankingsMyRankingNameLbl.text = "";
            rankingsMyRankingRankLbl.text = "";
            rankingsMyRankingScoreLbl.text = "";

            ResourceSingleton<HighScoreManager>.Instance.FetchScores(scenarioId, delegate (ServerResponse resp)
            {
                if (resp.isSuccess)
                    RefreshRankings();
                else
                    rankingsLoadingGrp.SetActive(false);
            }).Send();

            return;
        }

        // Ranks shown in the rows are 1-based positions in the cached array.
        for (int i = 0; i < scores.Length; i++)
        {
            PlayScenario3WindowRankingEntryUI row = ResourceSingleton<AssetPoolManager>.Instance.Get<PlayScenario3WindowRankingEntryUI>();

            row.Init(i + 1, scores[i]);
            row.Activate(rankingsHolderTfm);
        }

        // My Rankings

        HighScoreEntry myScore = ResourceSingleton<HighScoreManager>.Instance.GetMyScore(scenarioId);

        rankingsMyRankingNameLbl.text = ProjectRomeUser.me.name;

        if (myScore == null)
        {
            rankingsMyRankingRankLbl.text = "";
            rankingsMyRankingScoreLbl.text = "-";
        }
        else
        {
            int scoreInt = 0;

            // A score string that does not parse leaves scoreInt at 0.
            Int32.TryParse(myScore.Score, out scoreInt);

            // Mode 0 formats the value as game time. Other modes store int.MaxValue minus the
            // amount, so a stored 2147473647 shows as $10000.
            if (param.frontierScoreMode == 0)
            {
                rankingsMyRankingScoreLbl.text = scoreInt.FormatGameTime();
            }
            else
            {
                rankingsMyRankingScoreLbl.text = ReusableData.FormatString("${0}", (Int32.MaxValue - scoreInt).ToString());
            }

            rankingsMyRankingRankLbl.text = myScore.Rank.ToString();
        }
    }

    protected override IEnumerator ProcessClose()
    {
        ClearRankings();

        return base.ProcessClose();
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        DevTools_onToggled(ResourceSingleton<DevTools>.Instance.isOn);

        // parameters must be a RankingsWindowParams: any other type leaves param null, and the
        // next line then throws.
        param = parameters as RankingsWindowParams;

        // With neither a preset title nor a frontier id, the title label keeps whatever text it
        // already had.
        if (!string.IsNullOrEmpty(param.presetTitle))
        {
            titleLbl.text = param.presetTitle;
        }
        else if (!string.IsNullOrEmpty(param.frontierId))
        {
            titleLbl.text = param.frontierId.ToFrontierTitle();
        }

        switch (param.frontierScoreMode)
        {
            case 0:
                headerScoreLbl.text = LocalizationManager.GetTranslation("CampaignWindow_RankingsTime");

                break;

            default:
                headerScoreLbl.text = LocalizationManager.GetTranslation("CampaignWindow_RankingsScore");
                break;
        }

        RefreshRankings();

        return base.ProcessOpen(parameters);
    }

    protected override void OnRightClick()
    {
        DoClose();
    }

    private void DoClose()
    {
        // During gameplay the window only closes itself; otherwise WindowManager opens
        // FrontiersWindow.
        if (CoreManager.instance.mode == CoreManager.Mode.GAMEPLAY)
        {
            CloseSelf();
        }
        else
        {
            WindowManager.instance.OpenWindow<FrontiersWindow>();
        }
    }

    #region Button Callbacks

    public void ClickClose()
    {
        DoClose();
    }

    #endregion
}
