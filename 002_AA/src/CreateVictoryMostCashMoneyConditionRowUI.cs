using MiroRix;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Offers the most-cash victory condition for adding. Init stores the optional dominationInfo and
/// enables adding only while the list lacks a Most_Cash_Money entry. Pressing add swaps in a new
/// ScenarioVictoryMostCashMoneyInfo, and the base class sends that to onAdd.
/// </summary>
public class CreateVictoryMostCashMoneyConditionRowUI : CreateVictoryConditionRowUI
{
    List<ScenarioVictoryConditionInfo> victoryConditionInfos;

    public void Init(List<ScenarioVictoryConditionInfo> victoryConditionInfos, ScenarioVictoryMostCashMoneyInfo dominationInfo = null)
    {
        this.victoryConditionInfos = victoryConditionInfos;
        scenarioVictoryConditionInfo = dominationInfo;

        bool isActive = !victoryConditionInfos.Exists(_cond => _cond.typeId == ScenarioVictoryID.Most_Cash_Money);
        
        SetAddActive(isActive);
        SetTitleActive(isActive);
    }

    public override void Deactivate()
    {
        victoryConditionInfos = null;
        base.Deactivate();
    }

    protected override void GenVictoryCondition()
    {
        scenarioVictoryConditionInfo = new ScenarioVictoryMostCashMoneyInfo();
    }
}
