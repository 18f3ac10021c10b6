/*
 * Offers a construct buildings victory condition for adding. Unlike the other create rows, its add
 * button is enabled on every Init, with no check of the current list. Init keeps the given
 * condition or makes a new empty one. Pressing add creates a fresh condition asking for one
 * Monument_Small, which the base class passes to onAdd.
 */
using MiroRix;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CreateVictoryConstructBuildingConditionRowUI : CreateVictoryConditionRowUI
{
    public TextMeshProUGUI amountLbl;
    public TextMeshProUGUI typeLbl;
    public TextMeshProUGUI ageLbl;

    ScenarioVictoryConstructBuildingsInfo constructBuildingsInfo;
    List<ScenarioVictoryConditionInfo> victoryConditionInfos;

    public event Action<ScenarioVictoryConditionInfo> onSelect;

    public void Init(List<ScenarioVictoryConditionInfo> victoryConditionInfos, ScenarioVictoryConstructBuildingsInfo constructBuildingsInfo = null)
    {
        this.victoryConditionInfos = victoryConditionInfos;
        this.constructBuildingsInfo = constructBuildingsInfo;

        // A null argument, the default, is replaced with a new instance, so constructBuildingsInfo
        // is never null after Init.
        if (this.constructBuildingsInfo == null)
        {
            this.constructBuildingsInfo = new ScenarioVictoryConstructBuildingsInfo();
        }

        RefreshActive();
    }

    public override void Deactivate()
    {
        onSelect = null;
        this.victoryConditionInfos = null;
        constructBuildingsInfo = null;
        base.Deactivate();
    }

    void RefreshActive()
    {
        bool isActive = true;

        SetAddActive(isActive);
    }

    protected override void GenVictoryCondition()
    {
        // This new object, not the one kept by Init, is what onAdd receives.
        scenarioVictoryConditionInfo = new ScenarioVictoryConstructBuildingsInfo
        {
            amount = 1,
            buildingTypeId = BuildingID.Monument_Small
        };
    }
}
