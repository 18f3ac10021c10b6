using TMPro;

/// <summary>
/// Pooled row naming one victory condition of a map. The description is the text the map's
/// publisher stored; when it is empty the condition describes itself.
/// </summary>
public class ScenarioManagerPanelVictoryConditionRowUI : AssetPoolItem
{
    public TextMeshProUGUI titleTxt;

    public ScenarioVictoryConditionInfo victoryConditionInfo { get; private set; }

    public void Init(ScenarioVictoryConditionInfo victoryConditionInfo, string description)
    {
        this.victoryConditionInfo = victoryConditionInfo;
        titleTxt.text = string.IsNullOrEmpty(description) ? victoryConditionInfo.GetDescription() : description;
    }

    public override void Deactivate()
    {
        victoryConditionInfo = null;
        base.Deactivate();
    }
}
