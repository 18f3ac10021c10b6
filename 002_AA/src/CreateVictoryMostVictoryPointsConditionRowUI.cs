using MiroRix;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Offers the most-victory-points condition for adding. The add button is enabled only when no
/// Most_Victory_Points entry exists in the list passed to Init. Pressing add replaces any stored
/// dominationInfo with a new ScenarioVictoryMostVictoryPointsInfo, and onAdd receives that new
/// object.
/// </summary>
public class CreateVictoryMostVictoryPointsConditionRowUI : CreateVictoryConditionRowUI
{
    List<ScenarioVictoryConditionInfo> victoryConditionInfos;

    public void Init(List<ScenarioVictoryConditionInfo> victoryConditionInfos, ScenarioVictoryMostVictoryPointsInfo dominationInfo = null)
    {
        this.victoryConditionInfos = victoryConditionInfos;
        scenarioVictoryConditionInfo = dominationInfo;
        
        bool isActive = !victoryConditionInfos.Exists(_cond => _cond.typeId == ScenarioVictoryID.Most_Victory_Points);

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
        scenarioVictoryConditionInfo = new ScenarioVictoryMostVictoryPointsInfo();
    }
}
