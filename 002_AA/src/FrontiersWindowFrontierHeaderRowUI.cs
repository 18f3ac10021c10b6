/*
 * Fills one challenge-map header row from a server record. It decides from the id whether the map
 * is active or ended, shows the matching header group, and tints labels, images and every child
 * row white or with the disabled colour. It also writes the time remaining, the title, the map
 * traits and the player's best result and rank. Victory conditions, the time limit and victory
 * measurements are pooled rows taken from the asset pool into one shared holder, and each set is
 * handed back by its Clear method before redrawing and on Deactivate. The stored record is reused
 * by the play, replay and rankings buttons, so Init must run before any of them.
 */
using System;
using System.Collections.Generic;
using MiroRix;
using MiroRix.UI;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FrontiersWindowFrontierHeaderRowUI : AssetPoolItem
{
  public GameObject headerActiveGrp;
  public TextMeshProUGUI timeLeftLbl;
  public GameObject headerEndedGrp;
  public TextMeshProUGUI activeTitleLbl;
  public TextMeshProUGUI endedTitleLbl;
  public TextMeshProUGUI myRankLbl;
  public TextMeshProUGUI bestTimeLbl;
  public TextMeshProUGUI bestTimeValueLbl;
  public List<TextMeshProUGUI> colorisedLbls;
  public List<Image> colorisedImgs;
  public Color disabledCol;

  [Header("Victory Conditions")]
  public Transform victoryConditionRowHolder;

  [Header("Extra Info")]
  public FrontierPlayerSettingStartingMoneyRowUI playerSettingStartingMoneyRowUI;
  public FrontierSomeTechPreresearchedRowUI someTechPreresearchedRowUI;
  public FrontierSomeBuildingsDisabledRowUI someBuildingsDisabledRowUI;
  public FrontierTerritoryDisabledRowUI territoryDisabledRowUI;
  public FrontierMonumentBoostMultiplierRowUI monumentBoostMultiplierRowUI;
  public FrontierModRowUI modRowUI;

  [Header("Random Info")]
  public TextMeshProUGUI sizeValueLbl;
  public TextMeshProUGUI biomeValueLbl;
  public TextMeshProUGUI waterValueLbl;
  public TextMeshProUGUI naturalResourcesValueLbl;

  /// <summary>
  /// Tracks rows taken from the asset pool so the matching Clear method can hand every one of them
  /// back.
  /// </summary>
  List<FrontierVictoryConditionRowUI> victoryConditionRowUIs = new List<FrontierVictoryConditionRowUI>();
  List<FrontierTimeLimitRowUI> timeLimitRowUIs = new List<FrontierTimeLimitRowUI>();
  List<FrontierVictoryMeasurementRowUI> victoryMeasurementRowUIs = new List<FrontierVictoryMeasurementRowUI>();
  /// <summary>
  /// Set by Init and read later by the draw methods and the button handlers.
  /// </summary>
  CoreManager.ServerFrontier serverFrontier;


  public void Init(CoreManager.ServerFrontier serverFrontier) {
    this.serverFrontier = serverFrontier;
    System.DateTime utcNow = System.DateTime.UtcNow;

    // Defaults to ended, and only an id that reports itself active changes it; every group and
    // colour choice below depends on this value.
    CoreManager.ServerFrontier.Status status = CoreManager.ServerFrontier.Status.ENDED;
    if (serverFrontier.id.IsActiveFrontier()) {
      status = CoreManager.ServerFrontier.Status.ACTIVE;
    }

    headerActiveGrp.SetActive(status == CoreManager.ServerFrontier.Status.ACTIVE);
    headerEndedGrp.SetActive(status == CoreManager.ServerFrontier.Status.ENDED);

    // A zero tick limit marks a time-ranked map and any other value a score-ranked one, which
    // matches the rankings mode chosen in OpenRankings.
    bestTimeLbl.text = LocalizationManager.GetTranslation(serverFrontier.tickLimit == 0 ? "MyBestTime" : "MyBestScore");

    foreach (var colorisedLbl in colorisedLbls) colorisedLbl.color = status == CoreManager.ServerFrontier.Status.ACTIVE ? Color.white : disabledCol;
    foreach (var i in colorisedImgs) i.color = status == CoreManager.ServerFrontier.Status.ACTIVE ? Color.white : disabledCol;

    if (status == CoreManager.ServerFrontier.Status.ACTIVE) {
      var timespan = serverFrontier.id.ToFrontierEndDateTime().Subtract(utcNow);
      // Days, Hours and Minutes are parts of the span, not totals, so the checks go from the
      // largest unit down. With 1 day 5 hours left the single-day text shows, with 0 days 3 hours
      // left HoursRemaining is filled with 3, and with 8 or more days left the label is blank.
      if (timespan.Days <= 7) {
        if (timespan.Days > 1) {
          timeLeftLbl.text = I2.Loc.LocalizationManager.GetTranslation("DaysRemaining").FormatString(timespan.Days);
        } else if (timespan.Days == 1) {
          timeLeftLbl.text = I2.Loc.LocalizationManager.GetTranslation("DayRemaining");
        } else if (timespan.Hours > 1) {
          timeLeftLbl.text = I2.Loc.LocalizationManager.GetTranslation("HoursRemaining").FormatString(timespan.Hours);
        } else if (timespan.Hours == 1) {
          timeLeftLbl.text = I2.Loc.LocalizationManager.GetTranslation("HourRemaining");
        } else if (timespan.Minutes > 1) {
          timeLeftLbl.text = I2.Loc.LocalizationManager.GetTranslation("MinutesRemaining").FormatString(timespan.Minutes);
        } else if (timespan.Minutes == 1) {
          timeLeftLbl.text = I2.Loc.LocalizationManager.GetTranslation("MinuteRemaining");
        }
      } else {
        timeLeftLbl.text = "";
      }
    }

    // Both title labels get the same text because only one of the two header groups is visible.
    endedTitleLbl.text = activeTitleLbl.text = serverFrontier.id.ToFrontierTitle();

    // All three are activated into victoryConditionRowHolder, in this order.
    DrawVictoryConditions(status);
    DrawTimeLimit(status);
    DrawVictoryMeasurements(status);

    // Each extra-info row is set to hidden before its test, so a row shown by an earlier Init
    // doesn't stay visible when the setting is absent; Init is only called when the setting
    // applies.
    playerSettingStartingMoneyRowUI.gameObject.SetActive(false);
    if (serverFrontier.playerSettings != null && serverFrontier.playerSettings.startingMoney > 0) {
      playerSettingStartingMoneyRowUI.Init(serverFrontier.playerSettings.startingMoney, status == CoreManager.ServerFrontier.Status.ACTIVE ? Color.white : disabledCol);
    }

    someTechPreresearchedRowUI.gameObject.SetActive(false);
    if (serverFrontier.techSettings != null && serverFrontier.techSettings.preresearchedTechIds.Count > 0) {
      someTechPreresearchedRowUI.Init(status == CoreManager.ServerFrontier.Status.ACTIVE ? Color.white : disabledCol);
    }

    someBuildingsDisabledRowUI.gameObject.SetActive(false);
    if (serverFrontier.buildingSettings != null && serverFrontier.buildingSettings.overrideBuildings.Count > 0) {
      // Only buildings whose preset state is Disabled count, and the loop stops at the first one,
      // so the row is initialised at most once.
      foreach (var b in serverFrontier.buildingSettings.overrideBuildings) {
        if (b.presetState == BuildingOverrideBuildingInfo.BuildingPresetState.Disabled) {
          someBuildingsDisabledRowUI.Init(status == CoreManager.ServerFrontier.Status.ACTIVE ? Color.white : disabledCol);
          break;
        }
      }
    }

    territoryDisabledRowUI.gameObject.SetActive(serverFrontier.isTerritoryDisabled);
    if (serverFrontier.isTerritoryDisabled) {
      territoryDisabledRowUI.Init(status == CoreManager.ServerFrontier.Status.ACTIVE ? Color.white : disabledCol);
    }

    monumentBoostMultiplierRowUI.gameObject.SetActive(serverFrontier.monumentBoostMultiplier > 1.0f);
    if (serverFrontier.monumentBoostMultiplier > 1.0f) {
      monumentBoostMultiplierRowUI.Init(status == CoreManager.ServerFrontier.Status.ACTIVE ? Color.white : disabledCol, serverFrontier.monumentBoostMultiplier);
    }

    // Only the first mod id is passed to the row, however many the map lists.
    modRowUI.gameObject.SetActive(serverFrontier.modIds != null && serverFrontier.modIds.Length > 0);
    if (serverFrontier.modIds != null && serverFrontier.modIds.Length > 0) {
      modRowUI.Init(status == CoreManager.ServerFrontier.Status.ACTIVE ? Color.white : disabledCol, ResourceSingleton<ModManager>.Instance.GetMod(serverFrontier.modIds[0]));
    }

    // The enum value indexes both the localisation key and the size table: a size type of 2 reads
    // key RandomMap_Size2 and formats it with MapGenerationSettings.sizes[2].
    var _sizeId = (int)serverFrontier.settings.sizeType;
    sizeValueLbl.text = I2.Loc.LocalizationManager.GetTranslation("RandomMap_Size{0}".FormatString(_sizeId)).FormatString(MapGenerationSettings.sizes[_sizeId].ToString());
    biomeValueLbl.text = I2.Loc.LocalizationManager.GetTranslation("RandomMap_Biome{0}".FormatString((int)serverFrontier.settings.biomeType));
    waterValueLbl.text = I2.Loc.LocalizationManager.GetTranslation("RandomMap_Water{0}".FormatString((int)serverFrontier.settings.waterAmountType));
    naturalResourcesValueLbl.text = I2.Loc.LocalizationManager.GetTranslation("RandomMap_NaturalResources{0}".FormatString((int)serverFrontier.settings.naturalResourceAmountType));

    var showByTime = serverFrontier.settings.tickLimit == 0;
    // Both lookups use the rankings id. A local best of -1 or less means nothing was recorded
    // locally, so the server score is used.
    var myScore = ResourceSingleton<HighScoreManager>.Instance.GetMyScore(serverFrontier.id.ToFrontierRankingsId());
    var myBestFrontierTimeId = ProjectRomeUser.me.GetBestFrontierTime(serverFrontier.id.ToFrontierRankingsId());
    if (myBestFrontierTimeId > -1) {
      // The locally recorded best result takes precedence over the server score
      bestTimeValueLbl.text = showByTime ? NumberExtensions.FormatGameTimeWordy(myBestFrontierTimeId, "") : "${0}".FormatString((int.MaxValue - myBestFrontierTimeId).ToString());
    } else if (myScore != null) {
      // For score-ranked maps the value shown is int.MaxValue minus the stored number, so a stored
      // 2147483547 displays as $100. A server score that doesn't parse as an integer shows as a
      // dash.
      if (int.TryParse(myScore.Score, out int score)) {
        bestTimeValueLbl.text = showByTime ? NumberExtensions.FormatGameTimeWordy(score, "") : "${0}".FormatString((int.MaxValue - score).ToString());
      } else {
        bestTimeValueLbl.text = "-";
      }
    } else {
      bestTimeValueLbl.text = "-";
    }
    // The rank always comes from the server score, even when the best result above came from the
    // local record; rank 12 shows as #12.
    if (myScore != null) {
      myRankLbl.text = "#{0}".FormatString(myScore.Rank.ToString());
    } else {
      myRankLbl.text = "-";
    }
  }

  /// <summary>
  /// Returns every pooled child row before the base deactivation, so a recycled header starts with
  /// empty lists.
  /// </summary>
  public override void Deactivate() {
    ClearVictoryConditions();
    ClearTimeLimit();
    ClearVictoryMeasurements();
    base.Deactivate();
  }

  #region Victory Conditions
  void ClearVictoryConditions() {
    // Walks backwards and resets each row through the pool, then empties the list so a later Clear
    // can't reset the same rows a second time.
    for (int i = victoryConditionRowUIs.Count; i-- > 0;) {
      ResourceSingleton<AssetPoolManager>.Instance.ResetItem(victoryConditionRowUIs[i]);
    }
    victoryConditionRowUIs.Clear();
  }

  void DrawVictoryConditions(CoreManager.ServerFrontier.Status status) {
    ClearVictoryConditions();
    // A null list draws nothing; the rows cleared just above stay cleared.
    if (serverFrontier.settings.victoryConditions == null) return;
    foreach (var vc in serverFrontier.settings.victoryConditions) {
      var objectiveRow = ResourceSingleton<AssetPoolManager>.Instance.Get<FrontierVictoryConditionRowUI>();
      objectiveRow.Init(vc, status == CoreManager.ServerFrontier.Status.ACTIVE ? Color.white : disabledCol);
      objectiveRow.Activate(victoryConditionRowHolder);
      victoryConditionRowUIs.Add(objectiveRow);
    }
  }
  #endregion

  #region Time Limit
  void ClearTimeLimit() {
    for (int i = timeLimitRowUIs.Count; i-- > 0;) {
      ResourceSingleton<AssetPoolManager>.Instance.ResetItem(timeLimitRowUIs[i]);
    }
    timeLimitRowUIs.Clear();
  }

  void DrawTimeLimit(CoreManager.ServerFrontier.Status status) {
    ClearTimeLimit();
    // A zero tick limit adds no row; any other value adds exactly one row showing the limit.
    if (serverFrontier.tickLimit == 0) return;
    var wbrui = ResourceSingleton<AssetPoolManager>.Instance.Get<FrontierTimeLimitRowUI>();
    wbrui.Init(serverFrontier.tickLimit, status == CoreManager.ServerFrontier.Status.ACTIVE ? Color.white : disabledCol);
    wbrui.Activate(victoryConditionRowHolder);
    timeLimitRowUIs.Add(wbrui);
  }
  #endregion

  #region Victory Measurements
  void ClearVictoryMeasurements() {
    for (int i = victoryMeasurementRowUIs.Count; i-- > 0;) {
      ResourceSingleton<AssetPoolManager>.Instance.ResetItem(victoryMeasurementRowUIs[i]);
    }
    victoryMeasurementRowUIs.Clear();
  }

  void DrawVictoryMeasurements(CoreManager.ServerFrontier.Status status) {
    ClearVictoryMeasurements();
    if (serverFrontier.settings.victoryMeasurements == null) return;
    foreach (var vc in serverFrontier.settings.victoryMeasurements) {
      var objectiveRow = ResourceSingleton<AssetPoolManager>.Instance.Get<FrontierVictoryMeasurementRowUI>();
      objectiveRow.Init(vc, status == CoreManager.ServerFrontier.Status.ACTIVE ? Color.white : disabledCol);
      objectiveRow.Activate(victoryConditionRowHolder);
      victoryMeasurementRowUIs.Add(objectiveRow);
    }
  }
  #endregion

  void DoPlay() {
    Debug.Log("--ProjectRomeSettings.Instance.bundleVersion:" + ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion);
    Debug.Log("--serverFrontier.minBundle:" + serverFrontier.minBundle);


    // Stops a map that needs a newer bundle version than this build: the alert is shown and the
    // game is not started.
    if (ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion < serverFrontier.minBundle) {
      WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams {
        message = LocalizationManager.GetTranslation("FrontierInvalidVersion")
      });
      return;
    }

    CoreManager.instance.PlayRandomGame(serverFrontier.settings, serverFrontier.id, false, serverFrontier.settings.modIds);
  }

  void DoReplay() {
    // Replay asks for confirmation first; the game only starts if the overlay runs its yes action,
    // and it starts with the same arguments Play uses.
    WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams {
      message = LocalizationManager.GetTranslation("FrontierReplayMessage"),
      yesAction = () => {
        CoreManager.instance.PlayRandomGame(serverFrontier.settings, serverFrontier.id, false, serverFrontier.settings.modIds);
      }
    });
  }

  void OpenRankings() {
    // The rankings mode follows the tick limit: zero opens best-time rankings and anything else
    // opens best-score rankings.
    WindowManager.instance.OpenWindow<RankingsWindow>(new RankingsWindowParams {
      frontierId = serverFrontier.id,
      frontierScoreMode = serverFrontier.tickLimit == 0
        ? RankingsWindow.FrontierScoreMode.BEST_TIME_PLANETFALL
        : RankingsWindow.FrontierScoreMode.BEST_SCORE_VICTORY
    });
  }

  /// <summary>
  /// Button entry points that forward to the private handlers.
  /// </summary>
  public void ClickPlay() {
    DoPlay();
  }
  
  public void ClickReplay() {
    DoReplay();
  }

  public void ClickRankings() {
    OpenRankings();
  }
}
