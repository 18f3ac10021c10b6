/*
 * Detail panel for one Workshop scenario. SetupForScenarioDetails fills the title, preview, player
 * count (from tags), description, update time, author, map mods and victory conditions. It then
 * asks WorkshopManager to re-query the item, the user's vote and the favourites. Answers arrive
 * through static manager events, which Enable subscribes and Disable removes; the query handler
 * replaces scenarioDetails and rebuilds the pooled rows. Update runs RefreshState every frame to
 * switch subscribe, play and download controls, start downloads and redraw rating and favourite
 * state. The rankings view shows high scores, fetching them first when none are cached.
 */
using Steamworks;
using System;
using System.Collections.Generic;
using MiroRix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class ScenarioBrowserPanel : MonoBehaviour
{
    /// <summary>
    /// Set by SetupForScenarioDetails and replaced when the item's query completes; every event
    /// handler compares incoming ids against it.
    /// </summary>
    public SteamUGCDetails_t scenarioDetails { get; private set; }
    /// <summary>
    /// Selects what SetPanelMode writes into descriptionText.
    /// </summary>
    enum PanelMode
    {
        Description,
        Settings,
        ChangeNotes,
    }

    public RawImage previewImg;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI dateUpdatedText;
    public TextMeshProUGUI authorText;
    public TextMeshProUGUI playerCountLbl;
    public GameObject playerCountCombatGrp;
    public GameObject dlc1RequiredBodyGrp;
    public Transform victoryRowHolderTfm;
    public Transform dependencyRowHolderTfm;
    public GameObject emptyVictoryConditionsGrp;
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI progressText;
    public UnityEngine.UI.Image progressBarFill;
    public GameObject subscribeButtonGameObject;
    public GameObject unsuscribeButtonGameObject;
    public GameObject downloadingRootGameObject;
    public GameObject playButtonGameObject;
    public GameObject playDifficultyGameObject;
    public GameObject dlc1RequiredPlayGrp;
    public Image[] ratingFills;
    public TextMeshProUGUI votesText;
    public Image voteUpImage;
    public Image voteDownImage;

    public Image favouriteToggleFill;
    public TextMeshProUGUI favouriteText;
    
    public event System.Action<SteamUGCDetails_t, ScenarioDifficulty> onPlayScenario;

    [Header("Rankings")]
    public GameObject rankingsGrp;
    public GameObject rankingsMyRankingGrp;
    public TextMeshProUGUI rankingsMyRankingRankLbl;
    public TextMeshProUGUI rankingsMyRankingNameLbl;
    public TextMeshProUGUI rankingsMyRankingScoreLbl;
    public GameObject rankingsLoadingGrp;
    public ScrollRect mainContentScr;
    public Transform rankingsHolderTfm;

    PanelMode panelMode;
    /// <summary>
    /// 0 when no tag matches, 1 for a Peaceful tag, 2 for a Military tag; it drives the
    /// player-count label and decides which play control RefreshState offers.
    /// </summary>
    int playerCount;
    /// <summary>
    /// Built by PopulateVictoryConditions; RefreshState null-checks it before reading the DLC flag.
    /// </summary>
    ScenarioGameMetadata metaData;
    /// <summary>
    /// Pooled rows are tracked here so the clear methods can hand exactly these back to the pool.
    /// </summary>
    List<ScenarioManagerPanelVictoryConditionRowUI> victoryConditionRowUIs = new List<ScenarioManagerPanelVictoryConditionRowUI>();
    List<ScenarioManagerPanelModDependencyRowUI> dependencyRowUIs = new List<ScenarioManagerPanelModDependencyRowUI>();



    public void SetupForScenarioDetails(SteamUGCDetails_t scenarioDetails)
    {

        this.scenarioDetails = scenarioDetails;
        TryShowPreviewImage();
        nameText.text = scenarioDetails.m_rgchTitle;


        playerCount = 0;

        // Tags are compared exactly after a plain comma split, so a tag with spaces around it
        // matches nothing. When both tags appear, the later one wins: "Military,Peaceful" gives 1.
        string[] tagsStrArr = scenarioDetails.m_rgchTags.Split(',');
        foreach (var tagStr in tagsStrArr)
        {
            switch (tagStr)
            {
                case "Peaceful": playerCount = 1; break;
                case "Military": playerCount = 2; break;
            }
        }

        PopulateScenarioInfo();

        // Both player-count widgets start hidden, so a count of 0 leaves them off.
        playerCountLbl.gameObject.SetActive(false);
        this.playerCountCombatGrp.SetActive(false);

        if (playerCount == 1)
        {
            this.playerCountLbl.text = "1 Player";
            this.playerCountLbl.gameObject.SetActive(true);
        }
        else if (playerCount > 1)
        {
            this.playerCountLbl.text = "2+ Players";
            this.playerCountCombatGrp.SetActive(true);
            this.playerCountLbl.gameObject.SetActive(true);
        }

        this.descriptionText.text = scenarioDetails.m_rgchDescription;
        // m_rtimeUpdated is Unix seconds, so it is added to the 1970 UTC epoch; no local
        // conversion follows, so the text shows UTC.
        System.DateTime day = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        day = day.AddSeconds(scenarioDetails.m_rtimeUpdated);
        this.dateUpdatedText.text = day.ToShortDateString() + " " + day.ToLongTimeString();

        RefreshAuthorName();
        // Vote arrows start hidden and only show once OnScenerioRated reports this item's vote or
        // a vote button is pressed.
        voteDownImage.gameObject.SetActive(false);
        voteUpImage.gameObject.SetActive(false);


        // These requests answer later through manager events and cached state that the handlers
        // and RefreshState read back.
        ResourceSingleton<WorkshopManager>.Instance.QueryItem(this.scenarioDetails.m_nPublishedFileId);
        ResourceSingleton<WorkshopManager>.Instance.GetUserItemVote(this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId);
        ResourceSingleton<WorkshopManager>.Instance.QueryFavourites();

        rankingsGrp.SetActive(false);

        RefreshState();
    }

    /// <summary>
    /// Assigns whatever GetPreviewImage returns now; the preview-loaded event calls this again for
    /// this item.
    /// </summary>
    private void TryShowPreviewImage()
    {
        this.previewImg.texture = ResourceSingleton<WorkshopManager>.Instance.GetPreviewImage(this.scenarioDetails.m_nPublishedFileId);
    }



    private void PopulateScenarioInfo()
    {
        PopulateMapDependencies();
        PopulateVictoryConditions();

        this.descriptionText.text = scenarioDetails.m_rgchDescription;
    }

    private void ClearMapDependenciesRows()
    {
        // Returns rows to the pool from last to first, then empties the list, so a second call
        // does nothing.
        var c = dependencyRowUIs.Count;
        while (c-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem<ScenarioManagerPanelModDependencyRowUI>(dependencyRowUIs[c]);
        }

        dependencyRowUIs.Clear();
    }

    private void PopulateMapDependencies()
    {
        ClearMapDependenciesRows();

        // A map's Workshop mods are its item's children, known once the map's query has answered.
        if (ResourceSingleton<WorkshopManager>.Instance.TryGetChildren(this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId, out List<ulong> childIds))
        {
            foreach (ulong childId in childIds)
            {
                var dependencyRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<ScenarioManagerPanelModDependencyRowUI>();
                dependencyRowUI.Init(childId);
                dependencyRowUI.Activate(this.dependencyRowHolderTfm, visible: true);
                dependencyRowUIs.Add(dependencyRowUI);
            }
        }
    }

    private void ClearVictoryConditionRows()
    {
        int c = victoryConditionRowUIs.Count;
        while (c-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem<ScenarioManagerPanelVictoryConditionRowUI>(victoryConditionRowUIs[c]);
        }

        victoryConditionRowUIs.Clear();
    }

    private void PopulateVictoryConditions()
    {
        ClearVictoryConditionRows();

        ulong publishedId = this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId;

        // A null or empty metadata string keeps a default ScenarioGameMetadata, so the DLC notice
        // and victory rows follow its defaults.
        var metadataStr = ResourceSingleton<WorkshopManager>.Instance.GetMetadata(publishedId);
        this.metaData = new ScenarioGameMetadata();
        if (!string.IsNullOrEmpty(metadataStr))
        {
            this.metaData.DecodeFromStr(metadataStr);
        }
        this.dlc1RequiredBodyGrp.SetActive(this.metaData.needsDLC1);

        Debug.LogFormat("metaData: {0}", this.metaData);


        // Metadata with bundleVersion at least 1128 and some described entries shows those entries
        // with their descriptions; otherwise the plain victoryConditions list is shown with empty
        // descriptions. For example, 1128 with zero described entries falls back to the plain
        // list.
        if (this.metaData.bundleVersion >= 1128 && this.metaData.victoryConditionStrs.Count > 0)
        {

            for (var i = 0; i < this.metaData.victoryConditionStrs.Count; i++)
            {

                var victoryConditionStr = this.metaData.victoryConditionStrs[i];
                var victoryRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<ScenarioManagerPanelVictoryConditionRowUI>();
                victoryRowUI.Init(victoryConditionStr.victoryConditionInfo, victoryConditionStr.description);
                victoryRowUI.Activate(this.victoryRowHolderTfm, visible: true);
                victoryConditionRowUIs.Add(victoryRowUI);
            }
        }
        else
        {
            for (var i = 0; i < this.metaData.victoryConditions.Count; i++)
            {

                var victoryCondition = this.metaData.victoryConditions[i];
                var victoryRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<ScenarioManagerPanelVictoryConditionRowUI>();
                victoryRowUI.Init(victoryCondition, "");
                victoryRowUI.Activate(this.victoryRowHolderTfm, visible: true);
                victoryConditionRowUIs.Add(victoryRowUI);
            }
        }

        // The placeholder shows only when neither branch added a row.
        this.emptyVictoryConditionsGrp.SetActive(victoryConditionRowUIs.Count == 0);
    }




    private void OnPersonaStateChange(PersonaStateChange_t pCallback)
    {
        this.authorText.text = SteamFriends.GetFriendPersonaName(new CSteamID(this.scenarioDetails.m_ulSteamIDOwner));
    }

    /// <summary>
    /// Re-evaluating every frame lets subscription, install and download changes show up with no
    /// event needed.
    /// </summary>
    void Update()
    {
        this.RefreshState();
    }

    private void RefreshState()
    {

        // Hidden first, then shown again below only while a download is pending or running.
        this.downloadingRootGameObject.gameObject.SetActive(false);

        var subscribed = ResourceSingleton<WorkshopManager>.Instance.CheckItemState(
            this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId,
            EItemState.k_EItemStateSubscribed
        );


        this.dlc1RequiredPlayGrp.SetActive(false);


        var showPlay = true;
        var showDownload = true;
        // A map that needs DLC1, viewed without it, hides both play and subscribe and shows a
        // notice instead; an already subscribed item still offers unsubscribe.
        if (metaData != null && metaData.needsDLC1 && !ProjectRomeUser.me.HasDLC1())
        {
            showPlay = showDownload = false;
            this.dlc1RequiredPlayGrp.SetActive(true);
        }

        if (subscribed)
        {
            this.unsuscribeButtonGameObject.gameObject.SetActive(true);
            this.subscribeButtonGameObject.gameObject.SetActive(false);
        }
        else
        {
            this.subscribeButtonGameObject.gameObject.SetActive(showDownload);
            this.unsuscribeButtonGameObject.gameObject.SetActive(false);
        }
        var installed = ResourceSingleton<WorkshopManager>.Instance.CheckItemState(
            this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId,
            EItemState.k_EItemStateInstalled
        );
        var needsUpdate = ResourceSingleton<WorkshopManager>.Instance.CheckItemState(
            this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId,
            EItemState.k_EItemStateNeedsUpdate
        );
        // Play needs install and subscription together. A one-player map gets the single play
        // button, and 2+ gets the difficulty picker; playerCount 0 shows neither.
        this.playButtonGameObject.gameObject.SetActive(showPlay && installed && subscribed && playerCount == 1);
        this.playDifficultyGameObject.gameObject.SetActive(showPlay && installed && subscribed && playerCount > 1);

        var downloadPending = ResourceSingleton<WorkshopManager>.Instance.CheckItemState(
            this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId,
            EItemState.k_EItemStateDownloadPending
        );
        var downloading = ResourceSingleton<WorkshopManager>.Instance.CheckItemState(
            this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId,
            EItemState.k_EItemStateDownloading
        );

        // A subscribed item that is missing or stale and not yet queued starts a download. On that
        // frame the progress bar stays hidden, and later frames see the pending or downloading
        // flag and show progress.
        if (subscribed && (!installed || needsUpdate) && !downloadPending && !downloading)
        {
            ResourceSingleton<WorkshopManager>.Instance.StartDownload(this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId);
        }
        else
        {
            if (downloadPending || downloading)
            {
                this.downloadingRootGameObject.gameObject.SetActive(true);
                float progress = ResourceSingleton<WorkshopManager>.Instance.CheckDownloadProgress(this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId);
                // Unity clamps fillAmount to the 0..1 range.
                this.progressBarFill.fillAmount = progress;
            }
        }

        // Both directions are counted, so 12 up and 3 down shows "(15 Votes)".
        this.votesText.text = "(" + (this.scenarioDetails.m_unVotesDown + this.scenarioDetails.m_unVotesUp) + " Votes)";
        int rating = WorkshopManager.GetVoteRating(this.scenarioDetails);
        // Exactly five stars are toggled, so ratingFills needs at least five entries; a rating of
        // 3 lights the first three.
        for (int i = 0; i < 5; i++)
        {
            this.ratingFills[i].gameObject.SetActive(i < rating);
        }
        // Read from the manager each frame, so the result of QueryFavourites or a toggle appears
        // without a dedicated handler.
        this.RefreshFavourited(ResourceSingleton<WorkshopManager>.Instance.IsFavourited(this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId));
    }

    public void OnScenerioRated(
        ulong publishedId, bool votedUp, bool votedDown
    )
    {
        // Rating events for other items are ignored.
        if (publishedId != this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId)
        {
            return;
        }
        this.voteUpImage.gameObject.SetActive(votedUp);
        this.voteDownImage.gameObject.SetActive(votedDown);
    }
    private void RefreshAuthorName()
    {
        // A false return means the owner's name is already known locally; true means a request is
        // pending and a persona-change event should follow.
        if (!SteamFriends.RequestUserInformation(new CSteamID(this.scenarioDetails.m_ulSteamIDOwner), bRequireNameOnly: true))
        {
            this.authorText.text = SteamFriends.GetFriendPersonaName(new CSteamID(this.scenarioDetails.m_ulSteamIDOwner));
        }
        else
        {
            this.authorText.text = "...";
        }
    }
    /// <summary>
    /// The events are static, so every Enable needs a matching Disable to stop them calling a
    /// hidden panel.
    /// </summary>
    public void Enable()
    {
        WorkshopManager.onSceneratioRated += OnScenerioRated;
        WorkshopManager.onPreviewImageLoaded += Instance_onPreviewImageLoaded;
        WorkshopManager.onPersonaNameChange += WorkshopManager_onPersonaNameChange;
        WorkshopManager.onQueryItemCompleted += WorkshopManagerOnonQueryItemCompleted;
    }
    public void Disable()
    {
        WorkshopManager.onSceneratioRated -= OnScenerioRated;
        WorkshopManager.onPreviewImageLoaded -= Instance_onPreviewImageLoaded;
        WorkshopManager.onPersonaNameChange -= WorkshopManager_onPersonaNameChange;
        WorkshopManager.onQueryItemCompleted -= WorkshopManagerOnonQueryItemCompleted;
    }

    private void WorkshopManagerOnonQueryItemCompleted(ulong obj)
    {
        if(obj != this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId)
        {
            return;
        }
        // Only the details struct and the mod and victory rows are refreshed here; title, author
        // and player count keep the values set at setup.
        this.scenarioDetails = ResourceSingleton<WorkshopManager>.Instance.GetDetails(obj);
        PopulateScenarioInfo();
    }

    private void Instance_onPreviewImageLoaded(PublishedFileId_t fileId)
    {
        if (fileId == this.scenarioDetails.m_nPublishedFileId)
        {
            TryShowPreviewImage();
        }
    }
    private void WorkshopManager_onPersonaNameChange(ulong obj)
    {
        // Only a name change of this scenario's owner triggers a refresh.
        if(obj != this.scenarioDetails.m_ulSteamIDOwner)
        {
            return;
        }
        RefreshAuthorName();
    }


    private void SetPanelMode(PanelMode newPanelMode)
    {
        this.panelMode = newPanelMode;

        switch (this.panelMode)
        {
            case PanelMode.Description:
                this.descriptionText.text = this.scenarioDetails.m_rgchDescription;
                break;


            case PanelMode.Settings:
                this.descriptionText.text = "settings";
                break;


            case PanelMode.ChangeNotes:
                this.descriptionText.text = "";
                break;
        }
    }
    /// <summary>
    /// Returns this panel's pooled dependency, victory and ranking rows to the pool.
    /// </summary>
    public void Clear()
    {
        ClearRankings();
        this.ClearMapDependenciesRows();
        this.ClearVictoryConditionRows();
    }



    private void ToggleRankings(bool isOn)
    {
        if (isOn)
        {
            RefreshRankings();
        }
        this.rankingsGrp.SetActive(isOn);

    }

    private void ClearRankings()
    {
        // Ranking entries are reset by type through the pool rather than from a list kept by this
        // panel.
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<PlayScenario3WindowRankingEntryUI>();
    }
    private void RefreshRankings()
    {
        ClearRankings();

        this.rankingsLoadingGrp.SetActive(false);
        // 1 is the top of a ScrollRect's vertical range, so each refresh starts at the first
        // entry.
        mainContentScr.verticalNormalizedPosition = 1f;


        HighScoreEntry[] scores;
        // Scores are keyed by the published id's string form, the same key all the
        // HighScoreManager calls here use.
        if (ResourceSingleton<HighScoreManager>.Instance.HasLatestScoresByScenario(this.scenarioDetails.m_nPublishedFileId.ToString()))
        {
            scores = ResourceSingleton<HighScoreManager>.Instance.GetScoresByScenario(this.scenarioDetails.m_nPublishedFileId.ToString());
        }
        else
        {
            this.rankingsLoadingGrp.SetActive(true);
            // Shows loading and fetches the scores. After a successful fetch the callback re-enters
            // this method, which takes the cached branch; a failed fetch only hides the loading.
            ResourceSingleton<HighScoreManager>.Instance.FetchScores(
                this.scenarioDetails.m_nPublishedFileId.ToString(),
                (resp) =>
                {
                    if (resp.isSuccess)
                        RefreshRankings();
                    else
                        this.rankingsLoadingGrp.SetActive(false);
                }
            ).Send();
            return;
        }

        // Ranks follow the order of the returned array, starting at 1.
        int rank = 0;
        foreach (var highscore in scores)
        {
            var rowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<PlayScenario3WindowRankingEntryUI>();
            rowUI.Init(rank + 1, highscore);
            rowUI.Activate(this.rankingsHolderTfm, true);
            rank += 1;
        }

        
        var myScore = ResourceSingleton<HighScoreManager>.Instance.GetMyScore(
            this.scenarioDetails.m_nPublishedFileId.ToString());
        this.rankingsMyRankingNameLbl.text = ProjectRomeUser.me.name;
        // With no score of the user's own, the rank is blank and the score shows "-".
        if (myScore == null)
        {
            this.rankingsMyRankingRankLbl.text = "";
            this.rankingsMyRankingScoreLbl.text = "-";
        }
        else
        {
            int score = 0;
            // A score string that does not parse leaves 0, which is then formatted as a game time.
            int.TryParse(myScore.Score, out score);
            this.rankingsMyRankingScoreLbl.text = score.FormatGameTime();
            this.rankingsMyRankingRankLbl.text = myScore.Rank.ToString();
        }

    }

    public void ClickLeaderboard()
    {
        this.ToggleRankings(true);
    }
    public void CloseLeaderboard()
    {
        this.ToggleRankings(false);
    }
    public void ClickWorkshopMapLink()
    {
        // Opens the item's Workshop page in the Steam overlay, built from the published id.
        SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/sharedfiles/filedetails/?id=" + this.scenarioDetails.m_nPublishedFileId, EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
    }
    public void ClickSubscribe()
    {
        ResourceSingleton<WorkshopManager>.Instance.SubscribeItem(
            this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId
        );
    }
    public void ClickUnsubscribe()
    {
        ResourceSingleton<WorkshopManager>.Instance.UnsubscribeItem(
            this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId
        );
    }
    public void ClickVoteUp()
    {
        ResourceSingleton<WorkshopManager>.Instance.SetUserItemVote(
            this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId,
            true
        );
        // The arrows switch at once without waiting for an answer; a later rating event for this
        // item can overwrite them.
        this.voteUpImage.gameObject.SetActive(true);
        this.voteDownImage.gameObject.SetActive(false);
    }
    public void ClickVoteDown()
    {
        ResourceSingleton<WorkshopManager>.Instance.SetUserItemVote(
            this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId,
            false
        );
        this.voteDownImage.gameObject.SetActive(true);
        this.voteUpImage.gameObject.SetActive(false);
    }

    public void ClickPlay()
    {
        if (onPlayScenario != null)
        {
            // Uses the same difficulty as ClickPlayCasual.
            onPlayScenario(this.scenarioDetails, ScenarioDifficulty.EASY);
        }
    }

    public void ClickPlayCasual()
    {
        if (onPlayScenario != null)
        {
            onPlayScenario(this.scenarioDetails, ScenarioDifficulty.EASY);
        }
    }
    public void ClickPlayNormal()
    {
        if (onPlayScenario != null)
        {
            onPlayScenario(this.scenarioDetails, ScenarioDifficulty.NORMAL);
        }
    }
    public void ClickPlayHard()
    {
        if (onPlayScenario != null)
        {
            onPlayScenario(this.scenarioDetails, ScenarioDifficulty.HARD);
        }
    }

    public void FavouriteToggle(bool value)
    {
        // Only sends the request; the fill and label follow through RefreshState once IsFavourited
        // reports the new state.
        ResourceSingleton<WorkshopManager>.Instance.SetFavourited(
            this.scenarioDetails.m_nPublishedFileId.m_PublishedFileId,
            value
        );
    }

    private void RefreshFavourited(bool value)
    {
        this.favouriteToggleFill.gameObject.SetActive(value);

        if (value)
        {
            this.favouriteText.text = "Unfavourite";
        }
        else
        {
            this.favouriteText.text = "Favourite";
        }
    }

    public void ClickPanelToggleDescription(bool isOn)
    {
        this.SetPanelMode(PanelMode.Description);
    }

    public void ClickPanelToggleSettings(bool isOn)
    {
    }

    public void ClickPanelToggleChangeNotes(bool isOn)
    {
    }

    public void ClickDLC1()
    {
        MiroRix.UI.WindowManager.instance.OpenWindowOverlay<DLC1Window>();
    }
}
