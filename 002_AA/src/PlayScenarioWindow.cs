/*
 * Lists the core or the user scenario files, newest first, as pooled row widgets, and starts the
 * chosen scenario at HARD when a row is selected. ProcessOpen sets the title from the requested
 * type and, for user scenarios, has ScenarioManager rescan before the list is built. Closing goes
 * to the new-game window when DevTools is on, otherwise to the main menu.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using TMPro;
using MiroRix.UI;

public class PlayScenarioWindowParams : WindowParams
{
    /// <summary>
    /// Chooses which scenario set is listed; values other than Core and User leave the list empty.
    /// </summary>
    public ScenarioGame.Type type;
}

public class PlayScenarioWindow : ProjectRomeWindow
{
    public TextMeshProUGUI titleLbl;
    public Transform holder;

    public TextMeshProUGUI emptyLbl;

    private PlayScenarioWindowParams param;

    private List<ScenarioFile> scenarioGames = new List<ScenarioFile>();

    private void DoRandomGame()
    {
        WindowManager.instance.OpenWindow<NewRandomGameWindow>();
    }

    private void ClearScenarios()
    {
        // Returns every PlayScenarioGameRowUI to the pool, so a rebuild or a destroy leaves no
        // rows from an earlier listing.
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<PlayScenarioGameRowUI>();
    }

    private void RefreshScenarios()
    {
        // Clearing first keeps repeated opens from stacking duplicate rows under holder.
        ClearScenarios();

        Debug.Log("----param.type:" + param.type);


        scenarioGames.Clear();

        if (param.type == ScenarioGame.Type.Core)
        {
            scenarioGames = ResourceSingleton<ScenarioManager>.Instance.GetCoreScenarioFiles();
            scenarioGames.Sort((game1, game2) => { return game2.timestamp.CompareTo(game1.timestamp); }); // newer files first
        }
        else if (param.type == ScenarioGame.Type.User)
        {
            scenarioGames = ResourceSingleton<ScenarioManager>.Instance.GetUserScenarioFiles();
            scenarioGames.Sort((game1, game2) => { return game2.timestamp.CompareTo(game1.timestamp); }); // newer files first
        }

        // Shown only when no files were found, including for a type that is neither Core nor User.
        emptyLbl.gameObject.SetActive(scenarioGames.Count == 0);

        for (int i = 0; i < scenarioGames.Count; i++)
        {
            ScenarioFile sf = scenarioGames[i];

            PlayScenarioGameRowUI row = ResourceSingleton<AssetPoolManager>.Instance.Get<PlayScenarioGameRowUI>();
            row.Init(sf, true);
            row.onSelect += new Action<ScenarioFile>(ScenarioButton_onClick);
            row.Activate(holder, true);
            // Moving each row to the end keeps the sibling order equal to the sorted list order.
            row.transform.SetAsLastSibling();
        }
    }

    private void ScenarioButton_onClick(ScenarioFile scenarioFile)
    {
        // Selecting a row skips the difficulty choice: the file is loaded and played at HARD
        // straight away.
        ScenarioGame sg = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(scenarioFile);
        CoreManager.instance.PlayScenario(sg, ScenarioDifficulty.HARD);
    }

    public override void FinaliseDestroy()
    {
        ClearScenarios();

        base.FinaliseDestroy();
    }

    protected override System.Collections.IEnumerator ProcessOpen(WindowParams parameters)
    {
        param = parameters as PlayScenarioWindowParams;

        if (param.type == ScenarioGame.Type.Core)
        {
            titleLbl.text = "Main Scenarios";
        }
        else if (param.type == ScenarioGame.Type.User)
        {
            titleLbl.text = "My Scenarios";
            // User scenarios are rescanned before RefreshScenarios reads them; core scenarios are
            // read as they are.
            ResourceSingleton<ScenarioManager>.Instance.RefreshScenarios(ScenarioGame.Type.User);
        }

        RefreshScenarios();

        return base.ProcessOpen(parameters);
    }

    private void DoClose()
    {
        if (ResourceSingleton<DevTools>.Instance.isOn)
        {
            WindowManager.instance.OpenWindow<NewGameWindow>();
        }
        else
        {
            WindowManager.instance.OpenWindow<MainMenuWindow>();
        }
    }

    #region Inputs

    protected override void OnRightClick()
    {
        DoClose();
    }

    public void ClickClose()
    {
        DoClose();
    }

    #endregion
}
