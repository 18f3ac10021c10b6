/*
 * Each time the window opens, it takes the user's sandbox settings and redraws everything from
 * them: the map label, whether Play is enabled, and which toggle in each rule group is on. A
 * toggle handler stores its value only when the player switched that toggle on; it then saves the
 * user and redraws. The isSettingToggles flag stops the redraw's own toggle writes from being
 * taken as clicks. Play checks for a map again, saves, puts the core into gameplay mode, creates
 * the game, and passes the settings and the scenario's type, file and folder to the loading
 * window.
 */
using System.Collections;
using MiroRix.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets up a sandbox game: the map (chosen in PlaySandboxChooseScenarioWindow, which writes into
/// ProjectRomeUser.me.sandboxGameSettings and comes back here) and the rules the toggles change.
/// Play starts the game through LoadingGameWindow's sandbox branch.
/// </summary>
public class PlaySandboxWindow : ProjectRomeWindow
{
    public TextMeshProUGUI scenarioLbl;
    public Button playBtn;

    [Header("AI")]
    public Toggle aiOffTgl;
    public Toggle aiCasualTgl;
    public Toggle aiNormalTgl;
    public Toggle aiHardTgl;

    [Header("Rules")]
    public Toggle techResearchNoneTgl;
    public Toggle techResearchAllTgl;
    public Toggle fogOfWarOnTgl;
    public Toggle fogOfWarOffTgl;
    public Toggle marketOnTgl;
    public Toggle marketOffTgl;
    public Toggle freeConstructionOnTgl;
    public Toggle freeConstructionOffTgl;
    public Toggle freeLandRoutesOnTgl;
    public Toggle freeLandRoutesOffTgl;

    private SandboxGameSettings settings;

    /// <summary>
    /// Set while the toggles are drawn from the settings, so their change events are not taken as
    /// the player's choices.
    /// </summary>
    private bool isSettingToggles;

    /// <summary>
    /// The settings are read on every open, so whatever another window wrote into the user's
    /// sandbox settings appears here.
    /// </summary>
    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        settings = ProjectRomeUser.me.sandboxGameSettings;
        RefreshAll();
        return base.ProcessOpen(parameters);
    }

    /// <summary>
    /// Whether a map is chosen depends on its type. A random map needs generation settings, a core
    /// scenario needs an id above ScenarioID._RANDOM, and any other type needs a non-empty file
    /// name.
    /// </summary>
    private bool HasScenario()
    {
        switch (settings.scenarioGameType)
        {
            case ScenarioGame.Type.Random:
                return settings.mapGenerationSettings != null;
            case ScenarioGame.Type.Core:
            case ScenarioGame.Type.Core_DLC1:
                return settings.scenarioId > ScenarioID._RANDOM;
            default:
                return !string.IsNullOrEmpty(settings.scenarioFilename);
        }
    }

    private void RefreshAll()
    {
        // The label uses the same split by type as HasScenario, and shows a localised prompt when
        // nothing is chosen.
        if (!HasScenario())
        {
            scenarioLbl.text = I2.Loc.LocalizationManager.GetTranslation("ChooseMap");
        }
        else if (settings.scenarioGameType == ScenarioGame.Type.Random)
        {
            scenarioLbl.text = I2.Loc.LocalizationManager.GetTranslation("RandomMap");
        }
        else if (settings.scenarioGameType == ScenarioGame.Type.Core || settings.scenarioGameType == ScenarioGame.Type.Core_DLC1)
        {
            scenarioLbl.text = Lexicon.GetName(settings.scenarioId);
        }
        else
        {
            // Other types show only the file's name: a path ending in "maps/Islands.map" shows
            // "Islands".
            scenarioLbl.text = System.IO.Path.GetFileNameWithoutExtension(settings.scenarioFilename);
        }
        playBtn.interactable = HasScenario();

        // Setting isOn raises each toggle's change event. Without this flag, every redraw would
        // store values, save and redraw again from inside itself.
        isSettingToggles = true;
        // Only the toggle that matches the stored value is switched on; every other toggle in its
        // group is switched off.
        aiOffTgl.isOn = settings.aiSetting == GameSettingAI.OFF;
        aiCasualTgl.isOn = settings.aiSetting == GameSettingAI.CASUAL;
        aiNormalTgl.isOn = settings.aiSetting == GameSettingAI.NORMAL;
        aiHardTgl.isOn = settings.aiSetting == GameSettingAI.HARD;
        techResearchNoneTgl.isOn = settings.techResearchSetting == GameSettingTechResearch.NONE;
        techResearchAllTgl.isOn = settings.techResearchSetting == GameSettingTechResearch.ALL;
        fogOfWarOnTgl.isOn = settings.fogOfWarSetting == GameSettingFogOfWar.ON;
        fogOfWarOffTgl.isOn = settings.fogOfWarSetting == GameSettingFogOfWar.OFF;
        marketOnTgl.isOn = settings.marketSetting == GameSettingMarket.ON;
        marketOffTgl.isOn = settings.marketSetting == GameSettingMarket.OFF;
        freeConstructionOnTgl.isOn = settings.freeConstructionSetting == GameSettingFreeConstruction.ON;
        freeConstructionOffTgl.isOn = settings.freeConstructionSetting == GameSettingFreeConstruction.OFF;
        freeLandRoutesOnTgl.isOn = settings.freeLandRoutesSetting == GameSettingFreeLandRoutes.ON;
        freeLandRoutesOffTgl.isOn = settings.freeLandRoutesSetting == GameSettingFreeLandRoutes.OFF;
        // Cleared before returning, so the player's later clicks are stored.
        isSettingToggles = false;
    }

    /// <summary>
    /// A toggle switched on by the player stores its value and redraws the group.
    /// </summary>
    private bool IsChosen(bool isOn)
    {
        // An event for a toggle turning off stores nothing. Going from Casual to Hard stores only
        // HARD, from the Hard toggle's own on event.
        return isOn && !isSettingToggles;
    }

    /// <summary>
    /// The user is saved right after each single change. The redraw then turns the other toggles of
    /// the group off.
    /// </summary>
    private void Changed()
    {
        ProjectRomeUser.me.Save();
        RefreshAll();
    }

    /// <summary>
    /// Each handler maps one toggle to one value of one setting and takes the toggle's new isOn
    /// state.
    /// </summary>
    public void ClickAIOff(bool isOn) { if (IsChosen(isOn)) { settings.aiSetting = GameSettingAI.OFF; Changed(); } }
    public void ClickAICasual(bool isOn) { if (IsChosen(isOn)) { settings.aiSetting = GameSettingAI.CASUAL; Changed(); } }
    public void ClickAINormal(bool isOn) { if (IsChosen(isOn)) { settings.aiSetting = GameSettingAI.NORMAL; Changed(); } }
    public void ClickAIHard(bool isOn) { if (IsChosen(isOn)) { settings.aiSetting = GameSettingAI.HARD; Changed(); } }
    public void ClickTechResearchNone(bool isOn) { if (IsChosen(isOn)) { settings.techResearchSetting = GameSettingTechResearch.NONE; Changed(); } }
    public void ClickTechResearchAll(bool isOn) { if (IsChosen(isOn)) { settings.techResearchSetting = GameSettingTechResearch.ALL; Changed(); } }
    public void ClickFogOfWarOn(bool isOn) { if (IsChosen(isOn)) { settings.fogOfWarSetting = GameSettingFogOfWar.ON; Changed(); } }
    public void ClickFogOfWarOff(bool isOn) { if (IsChosen(isOn)) { settings.fogOfWarSetting = GameSettingFogOfWar.OFF; Changed(); } }
    public void ClickMarketOn(bool isOn) { if (IsChosen(isOn)) { settings.marketSetting = GameSettingMarket.ON; Changed(); } }
    public void ClickMarketOff(bool isOn) { if (IsChosen(isOn)) { settings.marketSetting = GameSettingMarket.OFF; Changed(); } }
    public void ClickFreeConstructionOn(bool isOn) { if (IsChosen(isOn)) { settings.freeConstructionSetting = GameSettingFreeConstruction.ON; Changed(); } }
    public void ClickFreeConstructionOff(bool isOn) { if (IsChosen(isOn)) { settings.freeConstructionSetting = GameSettingFreeConstruction.OFF; Changed(); } }
    public void ClickFreeLandRoutesOn(bool isOn) { if (IsChosen(isOn)) { settings.freeLandRoutesSetting = GameSettingFreeLandRoutes.ON; Changed(); } }
    public void ClickFreeLandRoutesOff(bool isOn) { if (IsChosen(isOn)) { settings.freeLandRoutesSetting = GameSettingFreeLandRoutes.OFF; Changed(); } }

    public void ClickChooseScenario()
    {
        // The chooser receives this window's settings object through its params.
        WindowManager.instance.OpenWindow<PlaySandboxChooseScenarioWindow>(new PlaySandboxChooseScenarioWindowParams()
        {
            sandboxGameSettings = settings
        });
    }

    public void ClickPlay()
    {
        // Nothing happens when no map is chosen, even if the call comes while the button is
        // disabled.
        if (!HasScenario())
        {
            return;
        }
        ProjectRomeUser.me.Save();
        CoreManager.instance.mode = CoreManager.Mode.GAMEPLAY;
        CoreManager.instance.CreateGame();
        // Besides the settings, the loading window gets the scenario's type, file name and root
        // folder as separate values, plus the mods the user last selected.
        WindowManager.instance.OpenWindow<LoadingGameWindow>(new LoadingGameWindowParams()
        {
            sandboxGameSettings = settings,
            scenarioGameType = settings.scenarioGameType,
            scenarioGameFilename = settings.scenarioFilename,
            scenarioGameRootDirectory = settings.scenarioRootDirectory,
            activeModIds = ProjectRomeUser.me.GetLastSelectedModIds()
        });
    }

    /// <summary>
    /// A right click works like Back. No save is needed here, because each change was saved when it
    /// was made.
    /// </summary>
    protected override void OnRightClick()
    {
        ClickBack();
    }

    public void ClickBack()
    {
        WindowManager.instance.OpenWindow<MainMenuWindow>();
    }
}
