/*
 * A pooled row for one boat construction goal, built from a scenario victory entry. While active
 * it listens for boat creation and recounts on each event. Refresh rebuilds the label, counts the
 * player's boats of this type and fills the bar.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScenarioPanelConstructBoatsRowUI : AssetPoolItem
{
    public TextMeshProUGUI boatNameLbl;
    public GameObject progressGrp;
    public TextMeshProUGUI progressLbl;
    public Image widthBar;
    public GameObject completeGrp;
    public int maxWidth;

    private BoatID boatTypeId;
    private int targetAmount;

    public void Init(ScenarioVictoryConstructBoatsInfo constructBoatsInfo)
    {
        boatTypeId = constructBoatsInfo.boatTypeId;
        targetAmount = constructBoatsInfo.amount;

        Refresh();
    }

    public override void Activate()
    {
        base.Activate();

        // Subscribing here and unsubscribing in Deactivate ties the listener to the time the row
        // spends out of the pool.
        GameEventAggregator.Listen<Building>(this, "meBoatCreated", Player_onBoatConstructionCompleted);
    }

    public override void Deactivate()
    {
        GameEventAggregator.StopListening(this, "meBoatCreated");

        base.Deactivate();
    }

    private void Player_onBoatConstructionCompleted(Building obj)
    {
        Refresh();
    }

    public void Refresh()
    {
        // The target number goes into the translated format, with the plural boat name for any
        // target above 1.
        boatNameLbl.text = ReusableData.FormatString
            (LocalizationManager.GetTranslation("VictoryCondition_BoatConstruction"),
            targetAmount, targetAmount > 1 ? Lexicon.GetPluralName(boatTypeId) : Lexicon.GetName(boatTypeId));

        int count = 0;
        foreach (Boat boat in Player.me.boats)
        {
            // Every boat of this type counts, whatever its state.
            if (boat.typeId == boatTypeId)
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
            float widthFactor = (float)count / targetAmount;

            Vector2 newOffsetMax = widthBar.rectTransform.offsetMax;
            newOffsetMax.x = -maxWidth + maxWidth * widthFactor;

            widthBar.rectTransform.offsetMax = newOffsetMax;
        }
    }
}
