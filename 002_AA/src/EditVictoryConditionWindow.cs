using System.Collections;
using MiroRix.UI;
using UnityEngine;

/// <summary>
/// Edits one victory condition of the group being edited, in place, with the edit row of its
/// type. Confirming saves and returns to the conditions list. scenarioVictoryConditionInfo holds a
/// condition while another window (the building picker) is open in this one's place.
/// </summary>
public class EditVictoryConditionWindow : ProjectRomeWindow
{
    public static ScenarioVictoryConditionInfo scenarioVictoryConditionInfo;

    public Transform rowHolderTfm;

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        ScenarioVictoryConditionInfo info = ((EditVictoryConditionWindowParams)parameters).scenarioVictoryConditionInfo;
        ScenarioVictoryConditionGroup group = ProjectRomeUser.me.currentEditingVictoryConditionGroup;

        ClearRows();
        if (info is ScenarioVictoryCashMoneyBalanceInfo cashMoneyBalanceInfo)
        {
            AddRow<EditVictoryCashMoneyBalanceConditionRowUI>().Init(group.victoryConditionInfos, cashMoneyBalanceInfo);
        }
        else if (info is ScenarioVictoryConstructBuildingsInfo constructBuildingsInfo)
        {
            AddRow<EditVictoryConstructBuildingConditionRowUI>().Init(group.victoryConditionInfos, constructBuildingsInfo);
        }

        return base.ProcessOpen(parameters);
    }

    private T AddRow<T>() where T : EditVictoryConditionRowUI
    {
        T row = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
        row.Activate(rowHolderTfm, true);
        row.onConfirm += OnConfirm;
        return row;
    }

    private void ClearRows()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<EditVictoryCashMoneyBalanceConditionRowUI>();
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<EditVictoryConstructBuildingConditionRowUI>();
    }

    private void OnConfirm(ScenarioVictoryConditionInfo victoryConditionInfo)
    {
        ProjectRomeUser.me.Save();
        DoBack();
    }

    public override void FinaliseDestroy()
    {
        ClearRows();
        base.FinaliseDestroy();
    }

    private void DoBack()
    {
        WindowManager.instance.OpenWindow<ManageVictoryConditionsWindow>(new ManageVictoryConditionsWindowParams());
    }

    protected override void OnRightClick()
    {
        DoBack();
    }

    public void ClickBack()
    {
        DoBack();
    }
}
