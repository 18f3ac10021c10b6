/*
 * Base for rows that edit an existing victory condition. ClickConfirm raises onConfirm with the
 * condition held in scenarioVictoryConditionInfo. Deactivate clears both the subscribers and that
 * condition before the row returns to the pool.
 */
using MiroRix.UI;
using System;
using UnityEngine;

public class EditVictoryConditionRowUI : AssetPoolItem
{
    public GameObject infoConfirmButtonGrp;
    public GameObject infoConfirmDisabledGrp;

    public event Action<ScenarioVictoryConditionInfo> onConfirm;

    protected ScenarioVictoryConditionInfo scenarioVictoryConditionInfo;

    public override void Deactivate()
    {
        onConfirm = null;
        scenarioVictoryConditionInfo = null;
        base.Deactivate();
    }

    void DoConfirm()
    {
        onConfirm?.Invoke(scenarioVictoryConditionInfo);
    }

    public void ClickConfirm()
    {
        DoConfirm();
    }
}
