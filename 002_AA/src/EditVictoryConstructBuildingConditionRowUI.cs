/*
 * Edits an existing construct buildings victory condition. The amount buttons change the given
 * object in place and redraw its labels. The change-building button opens a building type picker
 * and parks the condition in a static field of EditVictoryConditionWindow, so the edit window can
 * be reopened with it afterwards. Init needs a non-null condition, because every refresh reads it.
 */
using MiroRix;
using MiroRix.UI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class EditVictoryConstructBuildingConditionRowUI : EditVictoryConditionRowUI
{
    public TextMeshProUGUI amountLbl;
    public TextMeshProUGUI typeLbl;
    public TextMeshProUGUI ageLbl;

    ScenarioVictoryConstructBuildingsInfo constructBuildingsInfo;
    List<ScenarioVictoryConditionInfo> victoryConditionInfos;

    public event Action<ScenarioVictoryConditionInfo> onSelect;

    public void Init(List<ScenarioVictoryConditionInfo> victoryConditionInfos, ScenarioVictoryConstructBuildingsInfo constructBuildingsInfo)
    {
        this.victoryConditionInfos = victoryConditionInfos;
        this.constructBuildingsInfo = constructBuildingsInfo;

        Debug.LogFormat("constructBuildingsInfo: {0}", constructBuildingsInfo);
        RefreshDetails();
    }

    public override void Deactivate()
    {
        onSelect = null;
        victoryConditionInfos = null;
        constructBuildingsInfo = null;
        base.Deactivate();
    }

    void RefreshActive()
    {
        // A match needs the same type, age and building; each Construct_Building entry is cast to
        // ScenarioVictoryConstructBuildingsInfo to compare those fields.
        bool isActive = !victoryConditionInfos.Exists(_cond => _cond.typeId == ScenarioVictoryID.Construct_Building
        && (_cond as ScenarioVictoryConstructBuildingsInfo).buildingAge == constructBuildingsInfo.buildingAge
        && (_cond as ScenarioVictoryConstructBuildingsInfo).buildingTypeId == constructBuildingsInfo.buildingTypeId);
    }

    private void RefreshDetails()
    {
        amountLbl.text = constructBuildingsInfo.amount.ToString();

        // The age label is shown only when an age is set, though its text is written either way.
        bool isAgeVisible = constructBuildingsInfo.buildingAge != Age._NONE;
        ageLbl.gameObject.SetActive(isAgeVisible);
        ageLbl.text = ReusableData.FormatString("({0})", constructBuildingsInfo.buildingAge.ToName());
        typeLbl.text = constructBuildingsInfo.buildingTypeId.ToName();

        RefreshActive();
    }

    public void ClickChangeAmountUp()
    {
        // The amount has no upper bound here.
        constructBuildingsInfo.amount++;
        RefreshDetails();
    }

    public void ClickChangeAmountDown()
    {
        constructBuildingsInfo.amount--;
        // The amount stops at 1 going down: from 1, a down press gives 0, which is reset to 1.
        if (constructBuildingsInfo.amount <= 0)
        {
            constructBuildingsInfo.amount = 1;
        }
        RefreshDetails();
    }

    public void ClickChangeBuilding()
    {
        // The static field carries the condition across the window switch, and the picker receives
        // this same instance as constructBuildingsInfo.
        EditVictoryConditionWindow.scenarioVictoryConditionInfo = constructBuildingsInfo;

        WindowManager.instance.OpenWindow<SelectBuildingTypeWindow>(new SelectBuildingTypeWindowParams
        {
            constructBuildingsInfo = constructBuildingsInfo,
            closeFunc = () =>
            {
                WindowManager.instance.OpenWindow<EditVictoryConditionWindow>(new EditVictoryConditionWindowParams
                {
                    scenarioVictoryConditionInfo = EditVictoryConditionWindow.scenarioVictoryConditionInfo
                });

                // The field is cleared only after OpenWindow returns, so its value is already
                // copied into the params before it is reset, and no later reopen picks up a stale
                // condition.
                EditVictoryConditionWindow.scenarioVictoryConditionInfo = null;
            }
        });
    }
}
