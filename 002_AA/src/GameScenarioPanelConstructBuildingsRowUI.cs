/*
 * A pooled row tracking one building construction goal. While active it listens for creation,
 * construction completion, destruction and the start of deconstruction, all of which can change
 * how many finished buildings exist, and each event reruns Refresh. Refresh rebuilds the label,
 * recounts from the player's per-type building list and fills the bar.
 */
using I2.Loc;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScenarioPanelConstructBuildingsRowUI : AssetPoolItem
{
    public TextMeshProUGUI buildingNameLbl;
    public GameObject progressGrp;
    public TextMeshProUGUI progressLbl;
    public Image widthBar;
    public GameObject completeGrp;
    public int maxWidth;

    private BuildingID buildingTypeId;
    private int targetAmount;

    public void Init(ScenarioVictoryConstructBuildingsInfo constructBuildingsInfo)
    {
        buildingTypeId = constructBuildingsInfo.buildingTypeId;
        targetAmount = constructBuildingsInfo.amount;

        Refresh();
    }

    public override void Activate()
    {
        base.Activate();

        // Creation and construction completion share one handler, and both simply trigger a
        // recount.
        GameEventAggregator.Listen<Building>(this, "meBuildingCreated", Player_onBuildingConstructionCompleted);
        GameEventAggregator.Listen<Building>(this, "meBuildingConstructionComplete", Player_onBuildingConstructionCompleted);
        GameEventAggregator.Listen<Building>(this, "meBuildingDestroyed", Player_onBuildingDestroyed);
        GameEventAggregator.Listen<Building>(this, "meBuildingDeconstructionStarted", Player_onBuildingDeconstructionStarted);
    }

    public override void Deactivate()
    {
        // Each event is dropped before the base teardown, so a row back in the pool stops
        // reacting.
        GameEventAggregator.StopListening(this, "meBuildingCreated");
        GameEventAggregator.StopListening(this, "meBuildingConstructionComplete");
        GameEventAggregator.StopListening(this, "meBuildingDestroyed");
        GameEventAggregator.StopListening(this, "meBuildingDeconstructionStarted");

        base.Deactivate();
    }

    private void Player_onBuildingConstructionCompleted(Building obj)
    {
        Refresh();
    }

    private void Player_onBuildingDestroyed(Building obj)
    {
        Refresh();
    }

    private void Player_onBuildingDeconstructionStarted(Building obj)
    {
        Refresh();
    }

    public void Refresh()
    {
        // Targets above 1 use the plural building name in the translated format.
        buildingNameLbl.text = ReusableData.FormatString
            (LocalizationManager.GetTranslation("VictoryCondition_Construction"),
            targetAmount, targetAmount > 1 ? Lexicon.GetPluralName(buildingTypeId) : Lexicon.GetName(buildingTypeId));

        int count = 0;
        // If the player has no list for this type, count stays 0 and the bar shows empty.
        if (Player.me.buildingsDict.TryGetValue(buildingTypeId, out List<Building> buildings))
        {
            foreach (Building building in buildings)
            {
                // Only finished, standing buildings count. Sites still under construction,
                // buildings being taken down and destroyed buildings are skipped, so starting
                // deconstruction lowers the count at once.
                if (!building.IsUnderConstruction() && !building.IsUnderDeconstruction() && !building.isDestroyed)
                {
                    count++;
                }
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
            // For 2 of 5 the factor is 0.4; with maxWidth 300, x = -300 + 120 = -180.
            newOffsetMax.x = -maxWidth + maxWidth * widthFactor;

            widthBar.rectTransform.offsetMax = newOffsetMax;
        }
    }
}
