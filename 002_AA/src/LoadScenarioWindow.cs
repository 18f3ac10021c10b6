/*
 * Lists scenarios newest first as pooled rows, and loads the chosen one through CoreManager when
 * the window closes. The user scenario list is refreshed on every draw, and core scenarios are
 * included only while DevTools is on. Closing returns to the custom scenarios window.
 */
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoadScenarioWindow : ProjectRomeWindow
{
    public Transform contents;
    public TextMeshProUGUI emptyLbl;

    private List<ScenarioGameRowUI> rows = new List<ScenarioGameRowUI>();
    private List<ScenarioFile> scenarioFiles = new List<ScenarioFile>();

    private void DrawScenarios()
    {
        // Refreshing first makes GetUserScenarioFiles reflect scenario files added or removed
        // since the last open.
        ResourceSingleton<ScenarioManager>.Instance.RefreshScenarios(ScenarioGame.Type.User);

        scenarioFiles.Clear();
        if (ResourceSingleton<DevTools>.Instance.isOn)
        {
            scenarioFiles.AddRange(ResourceSingleton<ScenarioManager>.Instance.GetCoreScenarioFiles());
        }
        scenarioFiles.AddRange(ResourceSingleton<ScenarioManager>.Instance.GetUserScenarioFiles());
        Debug.LogFormat("LOAD scenarioFiles: {0}", scenarioFiles.PrintList());
        // Compares the second timestamp with the first, which gives descending order with the
        // newest at the top.
        scenarioFiles.Sort((game1, game2) => game2.timestamp.CompareTo(game1.timestamp));

        this.emptyLbl.gameObject.SetActive(scenarioFiles.Count == 0);
        // Pooled rows are reset before drawing, so reopening does not stack new rows on old ones.
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<ScenarioGameRowUI>();
        foreach (var scenarioFile in scenarioFiles)
        {
            var row = ResourceSingleton<AssetPoolManager>.Instance.Get<ScenarioGameRowUI>();
            row.Init(scenarioFile);
            row.onSelect += ScenarioButton_onClick;
            row.Activate(contents, true);
            // Moving each row to the end keeps sibling order the same as the sorted list, even
            // when a pooled row already sat under contents.
            row.transform.SetAsLastSibling();
        }
    }

    private void ScenarioButton_onClick(ScenarioFile scenarioFile)
    {
        SetCloseFunc(() => CoreManager.instance.LoadScenario(scenarioFile));
        CloseSelf();
    }

    public override void FinaliseDestroy()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<ScenarioGameRowUI>();
        base.FinaliseDestroy();
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        DrawScenarios();
        return base.ProcessOpen(parameters);
    }

    private void DoClose()
    {
        WindowManager.instance.OpenWindow<CustomScenariosWindow>();
    }

    protected override void OnRightClick()
    {
        DoClose();
    }

    public void ClickClose()
    {
        DoClose();
    }
}
