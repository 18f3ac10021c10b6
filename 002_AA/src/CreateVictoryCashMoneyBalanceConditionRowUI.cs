/*
 * Offers a cash balance victory condition for adding. The add button is enabled only while the
 * given list holds no Cash_Money_Balance condition. Pressing add builds a fresh default
 * ScenarioVictoryCashMoneyBalanceInfo, which the base class passes to onAdd.
 */
using MiroRix;
using MiroRix.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CreateVictoryCashMoneyBalanceConditionRowUI : CreateVictoryConditionRowUI
{
    public event Action<ScenarioVictoryConditionInfo> onSelect;

    List<ScenarioVictoryConditionInfo> victoryConditionInfos;

    public void Init(List<ScenarioVictoryConditionInfo> victoryConditionInfos)
    {
        this.victoryConditionInfos = victoryConditionInfos;

        RefreshActive();
    }

    public override void Deactivate()
    {
        onSelect = null;
        base.Deactivate();
    }

    void RefreshActive()
    {
        // The list is read only here, so the button state reflects the list as it was when Init
        // ran.
        bool isActive = !victoryConditionInfos.Exists(_cond => _cond.typeId == ScenarioVictoryID.Cash_Money_Balance);
        SetAddActive(isActive);
    }

    protected override void GenVictoryCondition()
    {
        scenarioVictoryConditionInfo = new ScenarioVictoryCashMoneyBalanceInfo();
    }
}
