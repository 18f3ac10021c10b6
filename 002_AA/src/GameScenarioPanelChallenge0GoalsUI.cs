/*
 * Shows progress toward owning a target number of boats of one type. Init stores the type and
 * target and draws at once. InitGame and UnInitGame subscribe to and drop the boat construction
 * event, and each event reruns Refresh. Refresh recounts the player's boats from scratch every
 * time, so the display follows the current fleet rather than a running tally.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScenarioPanelChallenge0GoalsUI : BaseMonoBehaviour
{
    public TextMeshProUGUI boatNameLbl;
    public GameObject progressGrp;
    public TextMeshProUGUI progressLbl;
    public Image widthBar;
    public GameObject completeGrp;
    public int maxWidth;

    private BoatID boatTypeId;
    private int targetAmount;

    public void Init(BoatID boatTypeId, int targetAmount)
    {
        this.boatTypeId = boatTypeId;
        this.targetAmount = targetAmount;

        Refresh();
    }

    public void InitGame()
    {
        GameEventAggregator.Listen(this, "meBoatConstructionComplete", Player_onBoatConstructionCompleted);
    }

    public void UnInitGame()
    {
        GameEventAggregator.StopListening(this, "meBoatConstructionComplete");
    }

    private void Player_onBoatConstructionCompleted()
    {
        Refresh();
    }

    public void Refresh()
    {
        boatNameLbl.text = ReusableData.FormatString
            (LocalizationManager.GetTranslation("VictoryCondition_BoatConstruction"),
            targetAmount, targetAmount > 1 ? Lexicon.GetPluralName(boatTypeId) : Lexicon.GetName(boatTypeId));

        int count = 0;
        foreach (Boat boat in Player.me.boats)
        {
            // Destroyed boats are skipped, so losing a boat lowers the count on the next refresh.
            if (boat.typeId == boatTypeId && !boat.isDestroyed)
            {
                count++;
            }
        }

        bool isComplete = count >= targetAmount;
        progressGrp.SetActive(!isComplete);
        completeGrp.SetActive(isComplete);

        progressLbl.text = ReusableData.FormatString("{0}/{1}", count, targetAmount);

        if (!isComplete)
        {
            // The float cast keeps the fraction; int division would turn 3 of 4 into 0.
            float widthFactor = (float)count / targetAmount;

            Vector2 newOffsetMax = widthBar.rectTransform.offsetMax;
            // With maxWidth 200 and 3 of 4 boats, x = -200 + 150 = -50, so the right edge sits 50
            // units in from full.
            newOffsetMax.x = -maxWidth + maxWidth * widthFactor;

            widthBar.rectTransform.offsetMax = newOffsetMax;
        }
    }
}
