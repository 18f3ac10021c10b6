using TMPro;
using UnityEngine;

/// <summary>
/// Pooled row of a frontier header showing its time limit, rounded and wordy like the in-game
/// time-limit row.
/// </summary>
public class FrontierTimeLimitRowUI : AssetPoolItem
{
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI valueLbl;

    public void Init(int tickLimit, Color col)
    {
        valueLbl.text = tickLimit.FormatGameTimeRoundedWordy();
        titleLbl.color = valueLbl.color = col;
    }
}
