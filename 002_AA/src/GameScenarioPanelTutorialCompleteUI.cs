/*
 * Shows the tutorial-complete condition's description, without progress, and activates itself in
 * Init. UnInitGame only drops the stored condition and leaves the label and active state
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameScenarioPanelTutorialCompleteUI : BaseMonoBehaviour
{
    public TextMeshProUGUI descriptionLbl;


    private ScenarioVictoryTutorialCompleteInfo tutorialCompleteInfo;
    public void Init(ScenarioVictoryTutorialCompleteInfo tutorialCompleteInfo)
    {
        this.tutorialCompleteInfo = tutorialCompleteInfo;
        descriptionLbl.text = tutorialCompleteInfo.GetDescription();

        gameObject.SetActive(true);
    }
    public void UnInitGame()
    {
        tutorialCompleteInfo = null;
    }
}
