/*
 * Shows the three difficulty choices for one scenario, each with its victory-condition text and
 * the player's best time, and starts the scenario at the chosen difficulty once the window has
 * closed. ProcessOpen stores the parameters, matches the debug panel to the DevTools state, then
 * calls Refresh to fill the labels and rebuild the debug dropdowns. The debug handlers write
 * temporary settings into CoreManager or into PlayerPrefs, which the game reads later. Going back
 * reopens the scenario list for the same scenario type.
 */
using UnityEngine;
using TMPro;
using System.Text;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine.UI;
using Steamworks;
using MiroRix.UI;

public class PlayScenarioDifficultyWindow : ProjectRomeWindow
{
    public TextMeshProUGUI titleLbl;
    /// <summary>
    /// Indexed in parallel with descriptionLabels and bestTimeLabels: entry 0 is Casual, 1 Normal
    /// and 2 Hard, matching the order Refresh builds its difficulty list in, so each list needs at
    /// least three entries.
    /// </summary>
    public List<GameObject> groups;
    public List<TextMeshProUGUI> descriptionLabels;
    public List<TextMeshProUGUI> bestTimeLabels;

    [Header("Debug Roads")]
    public GameObject debugRoadsGrp;

    [Header("Debug")]
    public GameObject debugGrp;
    public Dropdown modeDrp;
    public Dropdown fogOfWarDrp;
    public Dropdown minFixedPathLengthDrp;
    public Dropdown maxFixedPathLengthDrp;
    private List<DesignMode> modes;
    /// <summary>
    /// Shown as dropdown text; a selected index maps straight back to an entry here, for example
    /// index 3 gives 15.
    /// </summary>
    private List<int> fogOfWarOptions = new List<int>() { -1, 5, 10, 15, 20, 30 };
    /// <summary>
    /// Index 0 gives 3 and index 4 gives 7 when a path-length dropdown changes.
    /// </summary>
    private List<int> fixedPathLengthOptions = new List<int>() { 3, 4, 5, 6, 7 };
    private string MIN_PATH_KEY = "PP3_minPathLength";
    private string MAX_PATH_KEY = "PP3_maxPathLength";

    /// <summary>
    /// Set in ProcessOpen and read by every handler, so none of them work before the window has
    /// been opened.
    /// </summary>
    private PlayScenarioDifficultyWindowParams param;

    /// <summary>
    /// Rebuilds the whole window from param on every open: one group per difficulty, then the debug
    /// dropdowns, then resets the temporary path lengths.
    /// </summary>
    private void Refresh()
    {
        titleLbl.text = Lexicon.GetName(param.scenarioGame.scenarioData.scenarioId);
        List<ScenarioDifficulty> difficulties = new List<ScenarioDifficulty> { ScenarioDifficulty.CASUAL, ScenarioDifficulty.NORMAL, ScenarioDifficulty.HARD };
        for (int i = 0, cnt = difficulties.Count; i < cnt; i++)
        {
            ScenarioDifficulty diff = difficulties[i];

            // A difficulty whose entry is missing, or has no conditions, hides its whole group, so
            // its play button can't be reached.
            if (param.scenarioGame.scenarioData.victoryConditionsDict.ContainsKey(diff) && param.scenarioGame.scenarioData.victoryConditionsDict[diff].Count > 0)
            {
                groups[i].SetActive(true);
                StringBuilder sb = new StringBuilder();
                // Each condition goes on its own line of the description label.
                foreach (ScenarioVictoryConditionInfo svci in param.scenarioGame.scenarioData.victoryConditionsDict[diff])
                {
                    sb.Append(svci.GetDescription(false));
                    sb.AppendLine();
                }
                descriptionLabels[i].text = sb.ToString();

                // The best times are keyed by difficulty for this scenario; a null dictionary or a
                // missing key shows "-" rather than a time.
                Dictionary<ScenarioDifficulty, int> bestTimesDict = ProjectRomeUser.me.GetBestTimesDict(param.scenarioGame.scenarioData.scenarioId);
                if (bestTimesDict != null && bestTimesDict.ContainsKey(diff))
                {
                    int bestTime = bestTimesDict[diff];
                    bestTimeLabels[i].text = bestTime.FormatGameTimeRoundedWordy();
                }
                else
                {
                    bestTimeLabels[i].text = "-";
                }
            }
            else
            {
                groups[i].SetActive(false);
            }
        }

        // Options are cleared first so reopening the window does not append a second copy of every
        // entry.
        modeDrp.ClearOptions();
        // Dropdown index i maps to modes[i], which is how OnChangeMode turns the selected index
        // back into a DesignMode.
        modes = EnumUtil.GetValueList<DesignMode>();
        for (int i = 0; i < modes.Count; i++)
        {
            modeDrp.options.Add(new Dropdown.OptionData() { text = modes[i].ToString() });
        }
        // Preselects the fourth DesignMode in enum order.
        modeDrp.value = 3;

        fogOfWarDrp.ClearOptions();
        for (int i = 0; i < fogOfWarOptions.Count; i++)
        {
            fogOfWarDrp.options.Add(new Dropdown.OptionData() { text = fogOfWarOptions[i].ToString() });
        }
        // Index 3 preselects the fog-of-war option 15.
        fogOfWarDrp.value = 3;

        // These are reset on every open, so path lengths set on CoreManager in an earlier visit do
        // not carry over.
        CoreManager.instance.tempMinFixedPathLength = 4;
        CoreManager.instance.tempMaxFixedPathLength = 6;
    }

    /// <summary>
    /// The subscription is paired with the unsubscribe in Disable, so a disabled window no longer
    /// reacts to DevTools toggles.
    /// </summary>
    protected override void Enable()
    {
        base.Enable();

        DevTools.onToggled += DevTools_onToggled;
    }

    protected override void Disable()
    {
        base.Disable();
        
        DevTools.onToggled -= DevTools_onToggled;
    }

    #region Inputs

    private void DevTools_onToggled(bool isOn)
    {
        debugGrp.SetActive(isOn);
    }

    #endregion

    public override void FinaliseDestroy()
    {
        base.FinaliseDestroy();
    }

    protected override System.Collections.IEnumerator ProcessOpen(WindowParams parameters)
    {
        param = parameters as PlayScenarioDifficultyWindowParams;

        // Applies the current DevTools state at once; the event handler only runs on later
        // toggles.
        DevTools_onToggled(ResourceSingleton<DevTools>.Instance.isOn);

        Refresh();

        return base.ProcessOpen(parameters);
    }

    private void DoBack()
    {
        // Returns to the list of the same scenario type this window was opened from.
        WindowManager.instance.OpenWindow<PlayScenarioWindow>(new PlayScenarioWindowParams() { type = param.scenarioType });
    }

    #region Inputs

    protected override void OnRightClick()
    {
        DoBack();
    }

    public void ClickPlayCasual()
    {
        // The scenario starts from the close callback, so the callback must be set before
        // CloseSelf runs.
        SetCloseFunc(() => { CoreManager.instance.PlayScenario(param.scenarioGame, ScenarioDifficulty.CASUAL); });
        CloseSelf();
    }

    public void ClickPlayNormal()
    {
        SetCloseFunc(() => { CoreManager.instance.PlayScenario(param.scenarioGame, ScenarioDifficulty.NORMAL); });
        CloseSelf();
    }

    public void ClickPlayHard()
    {
        SetCloseFunc(() => { CoreManager.instance.PlayScenario(param.scenarioGame, ScenarioDifficulty.HARD); });
        CloseSelf();
    }

    public void ClickBack()
    {
        DoBack();
    }

    public void OnChangeMode(int value)
    {
        // value is the dropdown index, which lines up with modes as built in Refresh.
        CoreManager.instance.tempDesignMode = modes[value];
    }

    public void OnChangeFogOfWar(int value)
    {
        CoreManager.instance.tempFogOfWar = fogOfWarOptions[value];
    }

    public void OnChangeMinFixedPathLength(int value)
    {
        // Stored under the player's preferences rather than on CoreManager, so the choice outlasts
        // this window.
        PlayerPrefs.SetInt(MIN_PATH_KEY, fixedPathLengthOptions[value]);
    }

    public void OnChangeMaxFixedPathLength(int value)
    {
        PlayerPrefs.SetInt(MAX_PATH_KEY, fixedPathLengthOptions[value]);
    }

    public void ClickToggleDebugRoads()
    {
        debugRoadsGrp.SetActive(!debugRoadsGrp.activeSelf);
    }

    #endregion
}
