using TMPro;
using UnityEngine;

/// <summary>
/// Pooled row of a frontier header describing one victory condition of its map.
/// </summary>
public class FrontierVictoryConditionRowUI : AssetPoolItem
{
    public TextMeshProUGUI titleLbl;

    public void Init(ScenarioVictoryConditionInfo victoryConditionInfo, Color col)
    {
        titleLbl.text = victoryConditionInfo.GetDescription();
        titleLbl.color = col;
    }
}
