using System;
using MiroRix.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail panel of the map picked in the scenario manager: its thumbnail, title and description,
/// with play, edit and delete buttons that the window acts on through the events.
/// </summary>
public class ScenarioManagerPanel : MonoBehaviour
{
    public RawImage thumbnailImg;
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI descriptionLbl;
    /// <summary>
    /// Workshop publishing of a user map on Steam: publish when never published, otherwise
    /// publish changes or unpublish.
    /// </summary>
    public GameObject publishGrp;
    public GameObject publishNewGrp;
    public GameObject publishChangesGrp;

    public event Action onPlayScenario;
    public event Action<ScenarioFile> onEditScenario;
    public event Action<ScenarioGame> onDeleteScenario;

    public ScenarioGame scenarioGame { get; private set; }

    public void InitScenarioGame(ScenarioGame scenarioGame)
    {
        this.scenarioGame = scenarioGame;
        // Core maps are named by their scenario id, other maps by their own title.
        titleLbl.text = scenarioGame.type.IsCore() ? Lexicon.GetName(scenarioGame.scenarioData.scenarioId) : scenarioGame.title;
        descriptionLbl.text = scenarioGame.description;
        thumbnailImg.texture = scenarioGame.thumbnail;
        publishGrp.SetActive(ResourceSingleton<ProjectRomeSettings>.Instance.platformType == ProjectRomeSettings.PlatformType.Steam && !scenarioGame.type.IsCore());
        publishNewGrp.SetActive(scenarioGame.workshopPublishedFileId == 0);
        publishChangesGrp.SetActive(scenarioGame.workshopPublishedFileId != 0);
    }

    public void ClickPlay()
    {
        onPlayScenario?.Invoke();
    }

    public void ClickEdit()
    {
        onEditScenario?.Invoke(scenarioGame.scenarioFile);
    }

    public void ClickDelete()
    {
        onDeleteScenario?.Invoke(scenarioGame);
    }

    /// <summary>
    /// A new item is published at once; changes to a published one first ask for change notes.
    /// </summary>
    public void ClickPublish()
    {
        if (scenarioGame.workshopPublishedFileId == 0)
        {
            WindowManager.instance.OpenWindowOverlay<PublishingScenarioWindow>(new PublishingScenarioWindowParams { visibility = scenarioGame.workshopVisibility, scenarioFile = scenarioGame.scenarioFile, isNew = true });
        }
        else
        {
            WindowManager.instance.OpenWindowOverlay<SetChangeNotesWindow>(new SetChangeNotesWindowParams { visibility = scenarioGame.workshopVisibility, scenarioFile = scenarioGame.scenarioFile, isNew = false });
        }
    }

    public void ClickUnpublish()
    {
        WindowManager.instance.OpenWindowOverlay<UnpublishingScenarioWindow>(new UnpublishingScenarioWindowParams { publishedFileId = scenarioGame.workshopPublishedFileId, scenarioFile = scenarioGame.scenarioFile });
    }
}
