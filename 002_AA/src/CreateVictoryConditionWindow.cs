using System.Collections;
using MiroRix.UI;
using UnityEngine;

/// <summary>
/// Offers the victory conditions that can be added to the group being edited
/// (ProjectRomeUser.me.currentEditingVictoryConditionGroup): end-of-time rankings for a
/// time-limit group, goals otherwise. Adding one saves it and returns to the conditions list.
/// </summary>
public class CreateVictoryConditionWindow : ProjectRomeWindow
{
    public Transform rowHolderTfm;

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        CreateVictoryConditionWindowParams param = (CreateVictoryConditionWindowParams)parameters;
        ScenarioVictoryConditionGroup group = ProjectRomeUser.me.currentEditingVictoryConditionGroup;

        ClearRows();
        if (param.isTimeLimit)
        {
            AddRow<CreateVictoryMostCashMoneyConditionRowUI>().Init(group.victoryConditionInfos);
            AddRow<CreateVictoryMostVictoryPointsConditionRowUI>().Init(group.victoryConditionInfos);
        }
        else
        {
            AddRow<CreateVictoryCashMoneyBalanceConditionRowUI>().Init(group.victoryConditionInfos);
            AddRow<CreateVictoryConstructBuildingConditionRowUI>().Init(group.victoryConditionInfos);
            AddRow<CreateVictoryDominationConditionRowUI>().Init(group.victoryConditionInfos);
        }

        return base.ProcessOpen(parameters);
    }

    private T AddRow<T>() where T : CreateVictoryConditionRowUI
    {
        T row = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
        row.Activate(rowHolderTfm, true);
        row.onAdd += OnAdd;
        return row;
    }

    private void ClearRows()
    {
        AssetPoolManager pool = ResourceSingleton<AssetPoolManager>.Instance;
        pool.ResetItems<CreateVictoryMostCashMoneyConditionRowUI>();
        pool.ResetItems<CreateVictoryMostVictoryPointsConditionRowUI>();
        pool.ResetItems<CreateVictoryCashMoneyBalanceConditionRowUI>();
        pool.ResetItems<CreateVictoryConstructBuildingConditionRowUI>();
        pool.ResetItems<CreateVictoryDominationConditionRowUI>();
    }

    private void OnAdd(ScenarioVictoryConditionInfo victoryConditionInfo)
    {
        ProjectRomeUser.me.currentEditingVictoryConditionGroup.victoryConditionInfos.Add(victoryConditionInfo);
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
