/*
 * Fills the window with pooled condition rows and handles the row the player confirms. ProcessOpen
 * first returns earlier rows to the pool, then takes new ones from AssetPoolManager according to
 * the mode and parameters. AddRow hands each row the conditions already set and subscribes OnAdd
 * to its onAdd event. OnAdd stores the chosen condition and then, as Back and right-click do,
 * opens ManageVictoryConditionsWindow. Rows are returned to the pool on each opening and in
 * FinaliseDestroy.
 */
using System.Collections.Generic;
using System.Collections;
using MiroRix.UI;
using UnityEngine;

/// <summary>
/// Offers the victory conditions that can be added to the group being edited
/// (ProjectRomeUser.me.currentEditingVictoryConditionGroup): end-of-time rankings for a
/// time-limit group, goals otherwise. Adding one saves it and returns to the conditions list. In
/// the map editor it offers the goal type picked for the scenario being edited and adds it there.
/// </summary>
public class CreateVictoryConditionWindow : ProjectRomeWindow
{
    /// <summary>
    /// Parent under which every added row is activated.
    /// </summary>
    public Transform rowHolderTfm;

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        // The cast throws if the window is opened with another params type.
        CreateVictoryConditionWindowParams param = (CreateVictoryConditionWindowParams)parameters;
        ScenarioVictoryConditionGroup group = ProjectRomeUser.me.currentEditingVictoryConditionGroup;

        // Returns rows from an earlier opening so they don't pile up under the holder.
        ClearRows();
        if (IsMapEditor())
        {
            ScenarioData scenarioData = Game.instance.editorCurrentScenarioGame.scenarioData;
            // Rows see the conditions for the scenario's current difficulty, the same list OnAdd
            // adds to.
            List<ScenarioVictoryConditionInfo> victoryConditionInfos = scenarioData.GetVictoryConditions(scenarioData.difficulty);
            // Any other victory id adds no row.
            switch (param.scenarioVictoryId)
            {
                case ScenarioVictoryID.Cash_Money_Balance:
                    AddRow<CreateVictoryCashMoneyBalanceConditionRowUI>().Init(victoryConditionInfos);
                    break;
                case ScenarioVictoryID.Construct_Building:
                    AddRow<CreateVictoryConstructBuildingConditionRowUI>().Init(victoryConditionInfos);
                    break;
                case ScenarioVictoryID.Domination:
                    AddRow<CreateVictoryDominationConditionRowUI>().Init(victoryConditionInfos);
                    break;
            }
        }
        else if (param.isTimeLimit)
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

        // ProcessOpen has no yield, so the rows are built as soon as it is called, before the
        // base's enumerator is returned.
        return base.ProcessOpen(parameters);
    }

    private T AddRow<T>() where T : CreateVictoryConditionRowUI
    {
        // ClearRows hands this row back to the pool.
        T row = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
        row.Activate(rowHolderTfm, true);
        row.onAdd += OnAdd;
        return row;
    }

    private void ClearRows()
    {
        // Resets the five row types ProcessOpen can add, so a new row type must be listed here
        // too.
        AssetPoolManager pool = ResourceSingleton<AssetPoolManager>.Instance;
        pool.ResetItems<CreateVictoryMostCashMoneyConditionRowUI>();
        pool.ResetItems<CreateVictoryMostVictoryPointsConditionRowUI>();
        pool.ResetItems<CreateVictoryCashMoneyBalanceConditionRowUI>();
        pool.ResetItems<CreateVictoryConstructBuildingConditionRowUI>();
        pool.ResetItems<CreateVictoryDominationConditionRowUI>();
    }

    private static bool IsMapEditor()
    {
        return Game.instance != null && Game.instance.mode == Game.Mode.MAP_EDITOR;
    }

    /// <summary>
    /// In the map editor the condition goes into the scenario data for the current difficulty and
    /// the user profile is not saved. Otherwise it joins the edited group, and the profile is saved
    /// before going back.
    /// </summary>
    private void OnAdd(ScenarioVictoryConditionInfo victoryConditionInfo)
    {
        if (IsMapEditor())
        {
            ScenarioData scenarioData = Game.instance.editorCurrentScenarioGame.scenarioData;
            scenarioData.AddVictoryCondition(scenarioData.difficulty, victoryConditionInfo);
            DoBack();
            return;
        }
        ProjectRomeUser.me.currentEditingVictoryConditionGroup.victoryConditionInfos.Add(victoryConditionInfo);
        ProjectRomeUser.me.Save();
        DoBack();
    }

    public override void FinaliseDestroy()
    {
        // Returns the rows to the pool before the base teardown.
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
