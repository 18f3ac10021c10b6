/*
 * Offers the domination victory condition for adding. Init keeps any given condition and enables
 * the add button only when the list has no Domination entry. Pressing add creates a new
 * ScenarioVictoryDominationInfo, which replaces the one from Init before onAdd is raised.
 */
using MiroRix;
using System.Collections.Generic;
using UnityEngine;

public class CreateVictoryDominationConditionRowUI : CreateVictoryConditionRowUI
{
    List<ScenarioVictoryConditionInfo> victoryConditionInfos;

    public void Init(List<ScenarioVictoryConditionInfo> victoryConditionInfos, ScenarioVictoryDominationInfo dominationInfo = null)
    {
        this.victoryConditionInfos = victoryConditionInfos;
        scenarioVictoryConditionInfo = dominationInfo;

        bool isActive = !victoryConditionInfos.Exists(_cond => _cond.typeId == ScenarioVictoryID.Domination);
        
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
        scenarioVictoryConditionInfo = new ScenarioVictoryDominationInfo();
    }
}
