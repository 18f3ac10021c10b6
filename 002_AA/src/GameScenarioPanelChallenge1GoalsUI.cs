/*
 * Shows researched technologies against the total the codex reports as available, and redraws on
 * each research event between InitGame and UnInitGame. The bar fills in proportion to researched
 * over available.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScenarioPanelChallenge1GoalsUI : BaseMonoBehaviour
{
    public GameObject progressGrp;
    public TextMeshProUGUI progressLbl;
    public Image widthBar;
    public GameObject completeGrp;
    public int maxWidth;

    public void Init()
    {
        Refresh();
    }

    public void InitGame()
    {
        Debug.Log("GameScenarioPanelChallenge1GoalsUI.InitGame");
        // Each research event runs a full Refresh through the handler below.
        GameEventAggregator.Listen(this, "meResearchedTech", Player_onBoatConstructionCompleted);
    }

    public void UnInitGame()
    {
        Debug.Log("GameScenarioPanelChallenge1GoalsUI.UnInitGame");
        GameEventAggregator.StopListening(this, "meResearchedTech");
    }

    private void Player_onBoatConstructionCompleted()
    {
        Refresh();
    }

    public void Refresh()
    {
        int researchedTechCount = Player.me.researchedTechHash.Count;
        int availableTechCount = Game.instance.codex.GetAvailableTechCount();

        // Completion needs equality rather than at-least, so the count must match the available
        // total exactly.
        bool isComplete = researchedTechCount == availableTechCount;
        progressGrp.SetActive(!isComplete);
        completeGrp.SetActive(isComplete);

        progressLbl.text = ReusableData.FormatString("{0}/{1}", researchedTechCount, availableTechCount);

        if (!isComplete)
        {
            // For 6 of 24 techs the factor is 0.25, and the bar's right edge sits three quarters
            // of maxWidth in from full.
            float widthFactor = (float)researchedTechCount / availableTechCount;

            Vector2 newOffsetMax = widthBar.rectTransform.offsetMax;
            newOffsetMax.x = -maxWidth + maxWidth * widthFactor;

            widthBar.rectTransform.offsetMax = newOffsetMax;
        }
    }
}
