/*
 * A pooled row showing one medal's time target. Init stores the medal and tick count, sets the
 * translated medal name and tints the medal image with the matching game colour, then shows the
 * time.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScenarioPanelMedalTimeRowUI : AssetPoolItem
{
    public Image medalImg;
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI timeLbl;

    private VictoryMedalType victoryMedalType;
    private int ticks;

    public void Init(VictoryMedalType victoryMedalType, int ticks)
    {
        this.victoryMedalType = victoryMedalType;
        this.ticks = ticks;

        // A medal type other than gold, silver or bronze leaves the title and tint from the row's
        // last use.
        switch (victoryMedalType)
        {
            case VictoryMedalType.GOLD:
                titleLbl.text = LocalizationManager.GetTranslation("MedalColour_Gold");
                medalImg.color = ResourceSingleton<GameColours>.Instance.MEDAL_GOLD;
                break;
            case VictoryMedalType.SILVER:
                titleLbl.text = LocalizationManager.GetTranslation("MedalColour_Silver");
                medalImg.color = ResourceSingleton<GameColours>.Instance.MEDAL_SILVER;
                break;
            case VictoryMedalType.BRONZE:
                titleLbl.text = LocalizationManager.GetTranslation("MedalColour_Bronze");
                medalImg.color = ResourceSingleton<GameColours>.Instance.MEDAL_BRONZE;
                break;
        }

        // The tick count is shown in the rounded wordy game-time form.
        timeLbl.text = ticks.FormatGameTimeRoundedWordy();
    }
}
