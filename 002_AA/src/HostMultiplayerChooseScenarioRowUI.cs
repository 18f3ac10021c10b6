/*
 * One selectable scenario in the host-multiplayer list. It is built from a core scenario id, a
 * local scenario file or a workshop item, each through its own Init overload that fills the title
 * and player-count labels. A click raises one of three events, chosen by which source was stored:
 * the file first, then the core id, and the workshop event otherwise. Deactivate clears the
 * handlers, the file and the id, so a recycled row falls through to the right case.
 */
using MiroRix;
using I2.Loc;
using Steamworks;
using TMPro;
using UnityEngine;

public class HostMultiplayerChooseScenarioRowUI : AssetPoolItem
{
  public TextMeshProUGUI titleLbl;
  public TextMeshProUGUI playerCountLbl;
  /// <summary>
  /// _NO_SCENARIO marks a row that wasn't built from a core id; DoClick relies on this value.
  /// </summary>
  [HideInInspector] public ScenarioID scenarioId = ScenarioID._NO_SCENARIO;
  public string scenarioFilename { get; private set; }
  public ScenarioFile scenarioFile { get; private set; }
  public SteamUGCDetails_t details { get; private set; }

  public event System.Action<ScenarioID> onSelect;
  public event System.Action<ScenarioFile> onSelectFile;
  public event System.Action<SteamUGCDetails_t, string> onSelectWorkshopItem;

  public void Init(ScenarioID scenarioId, string scenarioFilename) {
    this.scenarioId = scenarioId;
    this.scenarioFilename = scenarioFilename;

    var scenarioGame = ResourceSingleton<ScenarioManager>.Instance.GetCoreScenario(scenarioId);
    // An unknown id still produces a row, with a diagnostic title and a dash for the player count.
    if (scenarioGame == null) {
      titleLbl.text = "Scenario not found: {0} [{1}]".FormatString(scenarioId, scenarioFilename);
      playerCountLbl.text = "-";
      return;
    }
    // Core multiplayer scenarios show only their name, and all other scenarios are labelled as a
    // numbered mission.
    if (ResourceSingleton<ScenarioManager>.Instance.IsCoreMultiplayerScenario(scenarioId)) {
      titleLbl.text = "{0}".FormatString(Lexicon.GetName(scenarioId));
    } else {
      titleLbl.text = "{0} {1} - {2}".FormatString(
        LocalizationManager.GetTranslation("Mission"),
        ResourceSingleton<ScenarioManager>.Instance.GetScenarioIdNumber(scenarioId),
        Lexicon.GetName(scenarioId)
      );
    }
    UpdatePlayerCount(scenarioGame.scenarioData);
  }

  public void Init(ScenarioFile scenarioFile) {
    this.scenarioFile = scenarioFile;

    var scenarioGame = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(scenarioFile);
    titleLbl.text = "{0} ({1})".FormatString(scenarioGame.title, System.IO.Path.GetFileNameWithoutExtension(scenarioFile.filename));
    UpdatePlayerCount(scenarioGame.scenarioData);
  }

  public void Init(SteamUGCDetails_t details) {
    this.details = details;

    ScenarioGameMetadata scenarioMetaData = null;

    var scenarioFile = ResourceSingleton<ScenarioManager>.Instance.GetWorkshopScenarioFile(details.m_nPublishedFileId.m_PublishedFileId);
    // The file name comes from the local copy of the workshop item when one is found.
    if (scenarioFile != null) {
      this.scenarioFilename = scenarioFile.filename;
    }
    Debug.LogFormat("scenarioFilename: {0}", this.scenarioFilename);

    if (ResourceSingleton<WorkshopManager>.Instance.TryGetMetadata(details.m_nPublishedFileId.m_PublishedFileId, out string metaDataInfo)) {
      // Metadata is decoded only when it is present and non-empty; without it the player count
      // shows as unknown.
      if (!string.IsNullOrEmpty(metaDataInfo)) {
        scenarioMetaData = new ScenarioGameMetadata();
        scenarioMetaData.DecodeFromStr(metaDataInfo);
      }
    }

    titleLbl.text = System.IO.Path.GetFileNameWithoutExtension(details.m_rgchTitle);

    if (scenarioMetaData == null) {
      playerCountLbl.text = "? players";
      return;
    }
    playerCountLbl.text = "{0} players".FormatString(scenarioMetaData.playerCount);
  }

  void UpdatePlayerCount(ScenarioData scenarioData) {
    // Team scenarios describe players per team, and a scenario with no teams falls back to the
    // flat player list.
    if (scenarioData.teams.Count > 0) {
      if (scenarioData.teams.Count == 1) {
        playerCountLbl.text = LocalizationManager.GetTranslation("Multiplayer_TeamPlayerDescSolo").FormatString(scenarioData.teams[0].players.Count);
      } else {
        var teamsSb = new System.Text.StringBuilder();
        // Joins per-team counts with the translated versus word, so teams of 2 and 3 players give
        // 2P, then the separator, then 3P, and the whole string is placed into the team
        // description text.
        for (var i = 0; i < scenarioData.teams.Count; i++) {
          if (teamsSb.Length > 0) {
            teamsSb.AppendFormat(" {0} ", LocalizationManager.GetTranslation("Multiplayer_TeamPlayerDescVs"));
          }
          teamsSb.AppendFormat("{0}P", scenarioData.teams[i].players.Count.ToString());
        }
        playerCountLbl.text = LocalizationManager.GetTranslation("Multiplayer_TeamPlayerDesc").FormatString(teamsSb.ToString());
      }
    } else {
      playerCountLbl.text = LocalizationManager.GetTranslation("Multiplayer_PlayerDesc").FormatString(scenarioData.players.Count.ToString());
    }
  }

  public override void Deactivate() {
    onSelect = null;
    onSelectFile = null;
    onSelectWorkshopItem = null;
    scenarioFile = null;
    scenarioFilename = null;
    scenarioId = ScenarioID._NO_SCENARIO;
    base.Deactivate();
  }

  void DoClick() {
    // A file set by the file overload wins over the id. Rows from the workshop overload leave both
    // unset and so reach the last event.
    if (scenarioFile != null) {
      onSelectFile?.Invoke(scenarioFile);
      return;
    }
    if (scenarioId != ScenarioID._NO_SCENARIO) {
      onSelect?.Invoke(scenarioId);
      return;
    }
    onSelectWorkshopItem?.Invoke(details, scenarioFilename);
  }
  
  public void Click() {
    DoClick();
  }
}
