/*
 * Runs one scenario icon. Init works out whether the scenario is unlocked, completed and medalled
 * and sets the matching groups. OnSelect reports the icon's scenario through onSelectScenario when
 * the icon is switched on. OverrideUnlocked lets the window force an icon unlocked without losing
 * its own unlocked state.
 */
using System;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayScenario3WindowScenarioItemUI : BaseMonoBehaviour
{
    public Action<ScenarioID> onSelectScenario;

    public GameObject backgroundNormalGrp;
    public GameObject backgroundCompletedGrp;
    public Toggle mainTgl;
    public TextMeshProUGUI mainLbl;
    public GameObject enabledGrp;
    public GameObject lockedGrp;
    public GameObject completedGrp;

    public GameObject militaryEnabledGrp;
    public GameObject militaryLockedGrp;

    public Image medalImg;
    public Image tickImg;

    [Header("Audio")]
    [SoundGroup]
    public string selectScenarioSFX;

    ScenarioID scenarioId;
    bool isEnabled;
    bool isBaseUnlocked;
    bool isCurrentlyUnlocked;
    bool hasFinishedInit;

    public void Init(ScenarioID scenarioId, bool isPreselected, bool isEnabled)
    {
        this.scenarioId = scenarioId;
        this.isEnabled = isEnabled;
        // Unlocking needs both the user's unlock and a core scenario. isBaseUnlocked keeps that
        // result so that OverrideUnlocked can restore it.
        isBaseUnlocked = isCurrentlyUnlocked = ProjectRomeUser.me.IsScenarioUnlocked(scenarioId) && isEnabled;

        // In co-op preview builds, every co-op scenario except SCENARIO_MPCOOP1_A stays locked.
        if (ResourceSingleton<ProjectRomeSettings>.Instance.isMPCoop1Preview && scenarioId.GetScenarioGameType() == ScenarioGame.Type.Core_Multiplayer_Coop1 && scenarioId != ScenarioID.SCENARIO_MPCOOP1_A)
        {
            isBaseUnlocked = isCurrentlyUnlocked = false;
        }

        var isCompleted = ProjectRomeUser.me.HasCompletedScenario(scenarioId);
        mainLbl.text = ResourceSingleton<ScenarioManager>.Instance
            .GetScenarioIdNumber(scenarioId)
            .ToString();
        backgroundNormalGrp.SetActive(!isCompleted);
        backgroundCompletedGrp.SetActive(isCompleted);
        completedGrp.SetActive(isCompleted);
        militaryEnabledGrp.SetActive(ResourceSingleton<ScenarioManager>.Instance.IsMilitaryScenario(scenarioId));
        militaryLockedGrp.SetActive(ResourceSingleton<ScenarioManager>.Instance.IsMilitaryScenario(scenarioId));

        var scenarioGame = ResourceSingleton<ScenarioManager>.Instance.GetCoreScenario(scenarioId);
        medalImg.gameObject.SetActive(false);
        tickImg.gameObject.SetActive(isCompleted);
        // Completed non-military scenarios other than the UI tutorial swap the tick for a medal,
        // coloured by a positive NORMAL best time; without such a time the tick stays. This reads
        // scenarioGame, so a completed scenario needs a core scenario here.
        if (isCompleted && !scenarioGame.scenarioData.IsMilitary() && scenarioId != ScenarioID.SCENARIO_TUTORIAL_UI)
        {
            var bestTimes = ProjectRomeUser.me.GetBestTimesDict(scenarioId);
            if (bestTimes != null && bestTimes.TryGetValue(ScenarioDifficulty.NORMAL, out int time) && time > 0)
            {
                var medalType = ResourceSingleton<ScenarioManager>.Instance.GetCoreScenario(scenarioId).scenarioData.GetVictoryMedalType(ScenarioDifficulty.NORMAL, time);
                medalImg.color = ResourceSingleton<GameColours>.Instance.GetMedalColour(medalType);

                tickImg.gameObject.SetActive(false);
                medalImg.gameObject.SetActive(true);
            }
        }

        RefreshUnlockedState();

        // The sound in OnSelect depends on hasFinishedInit, which becomes true only after the
        // first Init finishes.
        mainTgl.isOn = isPreselected;
        hasFinishedInit = true;
    }

    public void OverrideUnlocked(bool overrideUnlocked)
    {
        // Disabled icons ignore the override. The override can only unlock; it never locks an icon
        // the user has unlocked.
        if (!isEnabled)
            return;

        isCurrentlyUnlocked = overrideUnlocked || isBaseUnlocked;

        RefreshUnlockedState();
    }
    void RefreshUnlockedState()
    {
        mainTgl.interactable = isCurrentlyUnlocked;
        enabledGrp.SetActive(isCurrentlyUnlocked);
        lockedGrp.SetActive(!isCurrentlyUnlocked);
    }

    public void OnSelect (bool isOn)
    {
        if (isOn)
        {
            if (hasFinishedInit)
                MasterAudio.PlaySound(selectScenarioSFX);

            // With dev tools on, holding left Shift un-completes the scenario instead of selecting
            // it.
            if (ResourceSingleton<DevTools>.Instance.isOn && Input.GetKey(KeyCode.LeftShift))
            {
                ProjectRomeUser.me.UnCompleteScenario(scenarioId);
                return;
            }

            onSelectScenario?.Invoke(scenarioId);
        }
    }
}
