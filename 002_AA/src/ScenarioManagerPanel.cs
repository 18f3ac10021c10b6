using System;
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
}
