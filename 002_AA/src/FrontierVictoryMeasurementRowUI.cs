using TMPro;
using UnityEngine;

/// <summary>
/// Pooled row of a frontier header describing one victory measurement (how a result is scored).
/// </summary>
public class FrontierVictoryMeasurementRowUI : AssetPoolItem
{
    public TextMeshProUGUI titleLbl;

    public void Init(ScenarioVictoryMeasurementInfo victoryMeasurementInfo, Color col)
    {
        titleLbl.text = victoryMeasurementInfo.GetDescription();
        titleLbl.color = col;
    }
}
