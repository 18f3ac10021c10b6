/*
 * Lets the player pick sandbox rules for a test run of a user map. The window opens either from
 * the main menu with a scenario filename or from the map editor. On open it takes the user's
 * stored test settings, forces two rules off, and pushes each value onto its paired On/Off toggles
 * through the Refresh methods. Toggle events reach the Click handlers, which call Change methods
 * to write a setting. Some changes cascade: AI can lock territory, territory off forces fog off,
 * and market off disables space ports. Play saves user data and starts the test, saving the
 * editor's map first in editor mode.
 */
using MiroRix;
using MiroRix.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TestScenarioSandboxWindow : ProjectRomeWindow
{
    /// <summary>
    /// Records which screen opened the window, which decides where Back goes and whether Play saves
    /// the editor map before launching.
    /// </summary>
    public enum Mode
    {
        MainMenu,
        MapEditor
    }

    /// <summary>
    /// Open arguments for the window; scenarioFilename is read only in MainMenu mode, where it
    /// names the user scenario to inspect and to launch.
    /// </summary>
    public class Param : WindowParams
    {
        public Mode mode;
        public string scenarioFilename;
    }

    //----------------------------------------------------------------------------
    [Header("AI Players")]
    public GameObject aiGrp;
    public Toggle aiOffTgl;
    public Toggle aiCasualTgl;
    public Toggle aiNormalTgl;
    public Toggle aiHardTgl;

    [Header("Fog Of War")]
    public Toggle fogOfWarOnTgl;
    public Toggle fogOfWarOffTgl;

    [Header("Territory")]
    public Toggle territoryOnTgl;
    public Toggle territoryOffTgl;

    [Header("Market")]
    public Toggle marketOnTgl;
    public Toggle marketOffTgl;

    [Header("Tech Research")]
    public Toggle techResearchNoneTgl;
    public Toggle techResearchAllTgl;

    [Header("Free Construction")]
    public Toggle freeConstructionOnTgl;
    public Toggle freeConstructionOffTgl;

    [Header("Free Land Routes")]
    public Toggle freeLandRoutesOnTgl;
    public Toggle freeLandRoutesOffTgl;

    [Header("Unlimited Space Ports")]
    public TextMeshProUGUI unlimitedSpacePortsLbl;
    public TextMeshProUGUI unlimitedSpacePortsToggleOnLbl;
    public TextMeshProUGUI unlimitedSpacePortsToggleOffLbl;
    public Toggle unlimitedSpacePortsOnTgl;
    public Toggle unlimitedSpacePortsOffTgl;

    [Header("Unlimited Monuments")]
    public Toggle unlimitedMonumentsOnTgl;
    public Toggle unlimitedMonumentsOffTgl;

    [Header("Unrestricted Elevated Rail")]
    public Toggle unrestrictedElevatedRailOnTgl;
    public Toggle unrestrictedElevatedRailOffTgl;

    [Header("Free Resource Creation")]
    public Toggle freeResourceCreationOnTgl;
    public Toggle freeResourceCreationOffTgl;

    /// <summary>
    /// Colour given to the three space-port labels while the market setting is OFF; white is used
    /// when it is ON.
    /// </summary>
    public Color disabledLabelCol;
    //----------------------------------------------------------------------------
    private SandboxGameSettings sandboxGameSettings;
    /// <summary>
    /// Set in ProcessOpen and read by nearly every method, so none of them may run before the
    /// window has been opened.
    /// </summary>
    private Param param;

    /*-----------------------------------------------------------------------------------------*/
    void DoBack()
    {
        // MainMenu mode returns to the scenario manager and MapEditor mode returns to the scenario
        // menu.
        switch (param.mode)
        {
            case Mode.MainMenu:
                WindowManager.instance.OpenWindow<ScenarioManagerWindow>();
                break;
            case Mode.MapEditor:
                WindowManager.instance.OpenWindow<ScenarioMenuWindow>();
                break;
        }
    }

    /*-----------------------------------------------------------------------------------------*/
    protected override void OnRightClick()
    {
        // Right-click behaves like the close button and goes back without starting a game.
        DoBack();

    }

    /*-----------------------------------------------------------------------------------------*/
    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        // This is a hard cast, so opening with any other WindowParams type throws here.
        param = (Param)parameters;
        ProjectRomeUser.me.VerifyLastSelectedMods();
        // Every Change method writes into this object, and PlayTestSandbox later receives it, so
        // it holds the player's choices until launch.
        sandboxGameSettings = ProjectRomeUser.me.testScenarioSandboxGameSettings;
        // IsMilitary reads the map from these, so they name the map under test: the user file in
        // MainMenu mode, the editor's map otherwise.
        sandboxGameSettings.scenarioGameType = ScenarioGame.Type.User;
        sandboxGameSettings.loadedScenario = param.mode == Mode.MainMenu ? ResourceSingleton<ScenarioManager>.Instance.GetUserScenario(param.scenarioFilename) : Game.instance.editorCurrentScenarioGame;
        // Elevated rail and monuments are reset to OFF on every open, whatever an earlier test
        // stored, before the toggles are drawn.
        sandboxGameSettings.unrestrictedElevatedRail = GameSettingUnrestrictedElevatedRail.OFF;
        sandboxGameSettings.unlimitedMonumentsSetting = GameSettingUnlimitedMonuments.OFF;
        // Runs before the base opening, so the toggles already show the stored values when the
        // window appears.
        RefreshAll();
        return base.ProcessOpen(parameters);
    }

    protected override void OnOpenComplete()
    {
        base.OnOpenComplete();
        // The guard starts true in its declaration so that toggle events fired during setup are
        // ignored; from here on, player clicks are treated as choices.
        isSettingToggles = false;
    }

    public override void FinaliseDestroy()
    {
        // Flushes Unity's PlayerPrefs to disk as the window is torn down.
        PlayerPrefs.Save();
        base.FinaliseDestroy();
    }

    /*-----------------------------------------------------------------------------------------*/

    private void PlayGame()
    {
        // Save settings
        ProjectRomeUser.me.Save();

        // Both launch paths run a user scenario, so the stored type is set to match before the
        // settings are handed over.
        sandboxGameSettings.scenarioGameType = ScenarioGame.Type.User;
        if (param.mode == Mode.MainMenu)
        {

            // The launch runs as the close callback after this window closes, and any exception is
            // logged instead of propagating out of the callback.
            SetCloseFunc(() =>
            {
                try
                {
                    // Difficulty is derived from the chosen AI option through ToDifficulty, while
                    // the full settings object carries every other rule.
                    CoreManager.instance.PlayTestSandbox(param.scenarioFilename, ScenarioGame.Type.User, sandboxGameSettings.aiSetting.ToDifficulty(), sandboxGameSettings);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            });
            CloseSelf();
        }
        else if (param.mode == Mode.MapEditor)
        {
            // In editor mode the current map is saved under the fixed name _last_tested, and the
            // launch is passed as the saving window's close callback, so it plays that same file
            // name.
            WindowManager.instance.OpenWindow<SavingScenarioWindow>(new SavingScenarioWindowParams()
            {
                scenarioType = ScenarioGame.Type.User,
                scenarioFilename = "_last_tested",
                closeFunc = () =>
                {
                    try
                    {
                        CoreManager.instance.PlayTestSandbox("_last_tested" + ScenarioManager.EXTENSION, ScenarioGame.Type.User, sandboxGameSettings.aiSetting.ToDifficulty(), sandboxGameSettings);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            });
        }
    }

    //----------------------------------------------------------------------------

    private void RefreshAll()
    {
        // Draws every rule from sandboxGameSettings onto the toggles; RefreshMarket also
        // recomputes whether the space-port options are available, and RefreshTerritoryEnabled
        // applies the stored AI level's territory lock.
        RefreshAI();
        RefreshTechResearch();
        RefreshFogOfWar();
        RefreshTerritory();
        RefreshTerritoryEnabled();
        RefreshMarket();
        RefreshFreeConstruction();
        RefreshFreeLandRoutes();
        RefreshUnlimitedSpacePorts();
        RefreshUnlimitedMonuments();
        RefreshUnrestrictedElevatedRail();
        RefreshFreeResourceCreation();
    }

    //----------------------------------------------------------------------------

    private void ChangeAI(GameSettingAI gameSettingAI)
    {
        // Stores the AI level, then re-evaluates the territory lock, since AI opponents on a
        // military map require the default territory rule.
        sandboxGameSettings.aiSetting = gameSettingAI;

        RefreshTerritoryEnabled();
    }

    private void RefreshAI()
    {
        // Hides the AI row for maps with a single player: a map with 1 player hides it and a map
        // with 2 shows it. MainMenu mode looks the map up by filename, while editor mode uses the
        // scenario currently open in the editor.
        if (param.mode == Mode.MainMenu)
        {
            var scenarioGame = ResourceSingleton<ScenarioManager>.Instance.GetUserScenario(param.scenarioFilename);
            aiGrp.SetActive(scenarioGame.scenarioData.players.Count > 1);
        }
        else if (param.mode == Mode.MapEditor)
        {
            aiGrp.SetActive(Game.instance.editorCurrentScenarioGame.scenarioData.players.Count > 1);
        }
        // Raised so that the value-changed events fired by these isOn writes are ignored by the
        // Click handlers instead of being taken as player choices.
        isSettingToggles = true;
        // Only the toggle that matches the stored level is switched on; the other three are
        // switched off.
        aiOffTgl.isOn = sandboxGameSettings.aiSetting == GameSettingAI.OFF;
        aiCasualTgl.isOn = sandboxGameSettings.aiSetting == GameSettingAI.CASUAL;
        aiNormalTgl.isOn = sandboxGameSettings.aiSetting == GameSettingAI.NORMAL;
        aiHardTgl.isOn = sandboxGameSettings.aiSetting == GameSettingAI.HARD;
        isSettingToggles = false;
    }

    //----------------------------------------------------------------------------

    private void ChangeTechResearch(GameSettingTechResearch gameSettingTechResearch)
    {
        sandboxGameSettings.techResearchSetting = gameSettingTechResearch;
    }

    private void RefreshTechResearch()
    {
        isSettingToggles = true;
        techResearchNoneTgl.isOn = sandboxGameSettings.techResearchSetting == GameSettingTechResearch.NONE;
        techResearchAllTgl.isOn = sandboxGameSettings.techResearchSetting == GameSettingTechResearch.ALL;
        isSettingToggles = false;
    }
    //----------------------------------------------------------------------------

    private void ChangeFogOfWar(GameSettingFogOfWar newFogOfWarSetting)
    {
        sandboxGameSettings.fogOfWarSetting = newFogOfWarSetting;
    }

    private void RefreshFogOfWar()
    {
        isSettingToggles = true;
        fogOfWarOnTgl.isOn = sandboxGameSettings.fogOfWarSetting == GameSettingFogOfWar.ON;
        fogOfWarOffTgl.isOn = sandboxGameSettings.fogOfWarSetting == GameSettingFogOfWar.OFF;
        isSettingToggles = false;
    }

    //----------------------------------------------------------------------------
    private bool IsMilitary()
    {
        // Predefined scenarios are classified by ScenarioManager from scenarioId. User maps count
        // as military when they define more than one player, so 2 players gives true.
        if (sandboxGameSettings.scenarioGameType == ScenarioGame.Type.Core)
        {
            return ResourceSingleton<ScenarioManager>.Instance.IsMilitaryScenario(sandboxGameSettings.scenarioId);
        }
        else
        {
            return sandboxGameSettings.loadedScenario.scenarioData.players.Count > 1;
        }
    }
    /// <summary>
    /// With AI active on a military map, territory is forced to DEFAULT, redrawn, and both of its
    /// toggles are locked. Otherwise both toggles are unlocked and the current territory value is
    /// kept. For example, 3 players with HARD gives DEFAULT and locked, and switching AI to OFF
    /// unlocks them.
    /// </summary>
    private void RefreshTerritoryEnabled()
    {
        if (IsMilitary() && sandboxGameSettings.aiSetting != GameSettingAI.OFF)
        {
            ChangeTerritory(GameSettingTerritory.DEFAULT);
            // ChangeTerritory only stores the value, so the toggles must be redrawn to show
            // DEFAULT.
            RefreshTerritory();
            territoryOnTgl.interactable = territoryOffTgl.interactable = false;
        }
        else
        {
            territoryOnTgl.interactable = territoryOffTgl.interactable = true;
        }
    }

    private void ChangeTerritory(GameSettingTerritory newTerritorySetting)
    {
        
        sandboxGameSettings.territorySetting = newTerritorySetting;
        // Turning territory off also checks the Fog Off toggle; only the toggle state is set here,
        // and fogOfWarSetting itself is not written by this method.
        if (newTerritorySetting == GameSettingTerritory.OFF)
        {
            fogOfWarOffTgl.isOn = true; // default to Fog Off as well
        }

        // Fog On can be picked only while territory is DEFAULT, so with territory OFF the player
        // is left with fog off.
        fogOfWarOnTgl.interactable = sandboxGameSettings.territorySetting == GameSettingTerritory.DEFAULT;
    }

    private void RefreshTerritory()
    {
        isSettingToggles = true;
        territoryOnTgl.isOn = sandboxGameSettings.territorySetting == GameSettingTerritory.DEFAULT;
        territoryOffTgl.isOn = sandboxGameSettings.territorySetting == GameSettingTerritory.OFF;
        isSettingToggles = false;
        // Repeats the fog rule from ChangeTerritory, so a plain redraw, as on open, applies it as
        // well.
        fogOfWarOnTgl.interactable = sandboxGameSettings.territorySetting == GameSettingTerritory.DEFAULT;
    }

    //----------------------------------------------------------------------------
    private void ChangeMarket(GameSettingMarket newMarketSetting)
    {
        sandboxGameSettings.marketSetting = newMarketSetting;
        // The market setting gates the space-port option, so its availability is recomputed at
        // once.
        RefreshUnlimitedSpacePortsAvailable();
    }

    private void RefreshMarket()
    {
        isSettingToggles = true;
        marketOnTgl.isOn = sandboxGameSettings.marketSetting == GameSettingMarket.ON;
        marketOffTgl.isOn = sandboxGameSettings.marketSetting == GameSettingMarket.OFF;
        isSettingToggles = false;
        RefreshUnlimitedSpacePortsAvailable();
    }

    private void RefreshUnlimitedSpacePortsAvailable()
    {
        // Both toggles are interactable only while the market is ON; market OFF blocks them and
        // greys all three labels with disabledLabelCol.
        unlimitedSpacePortsOnTgl.interactable = unlimitedSpacePortsOffTgl.interactable = sandboxGameSettings.marketSetting == GameSettingMarket.ON;
        var col = unlimitedSpacePortsToggleOnLbl.color = unlimitedSpacePortsToggleOffLbl.color = unlimitedSpacePortsLbl.color = sandboxGameSettings.marketSetting == GameSettingMarket.ON ? Color.white : disabledLabelCol;
        // With market OFF both space-port toggles are unchecked while unlimitedSpacePortsSetting
        // keeps its value; the handlers then receive false and change nothing.
        if (sandboxGameSettings.marketSetting == GameSettingMarket.OFF)
        {
            unlimitedSpacePortsOnTgl.isOn = false;
            unlimitedSpacePortsOffTgl.isOn = false;
        }
        else
        {
            // With market ON the toggles are redrawn from the kept setting, which restores the
            // player's earlier choice.
            RefreshUnlimitedSpacePorts();
        }
    }

    //----------------------------------------------------------------------------
    private void ChangeFreeConstruction(GameSettingFreeConstruction newFreeConstructionSetting)
    {
        sandboxGameSettings.freeConstructionSetting = newFreeConstructionSetting;
    }

    private void RefreshFreeConstruction()
    {
        isSettingToggles = true;
        freeConstructionOnTgl.isOn = sandboxGameSettings.freeConstructionSetting == GameSettingFreeConstruction.ON;
        freeConstructionOffTgl.isOn = sandboxGameSettings.freeConstructionSetting == GameSettingFreeConstruction.OFF;
        isSettingToggles = false;
    }
    //----------------------------------------------------------------------------
    private void ChangeFreeLandRoutes(GameSettingFreeLandRoutes newFreeLandRoutesSetting)
    {
        sandboxGameSettings.freeLandRoutesSetting = newFreeLandRoutesSetting;
    }

    private void RefreshFreeLandRoutes()
    {
        isSettingToggles = true;
        freeLandRoutesOnTgl.isOn = sandboxGameSettings.freeLandRoutesSetting == GameSettingFreeLandRoutes.ON;
        freeLandRoutesOffTgl.isOn = sandboxGameSettings.freeLandRoutesSetting == GameSettingFreeLandRoutes.OFF;
        isSettingToggles = false;
    }
    //----------------------------------------------------------------------------
    private void ChangeUnlimitedSpacePorts(GameSettingUnlimitedSpacePorts newUnlimitedSpacePortsSetting)
    {
        sandboxGameSettings.unlimitedSpacePortsSetting = newUnlimitedSpacePortsSetting;
    }

    private void RefreshUnlimitedSpacePorts()
    {
        // Skipped while the market is OFF, so the toggles cleared by the availability step are not
        // checked again.
        if (sandboxGameSettings.marketSetting == GameSettingMarket.OFF)
        {
            return;
        }
        isSettingToggles = true;
        unlimitedSpacePortsOnTgl.isOn = sandboxGameSettings.unlimitedSpacePortsSetting == GameSettingUnlimitedSpacePorts.ON;
        unlimitedSpacePortsOffTgl.isOn = sandboxGameSettings.unlimitedSpacePortsSetting == GameSettingUnlimitedSpacePorts.OFF;
        isSettingToggles = false;
    }


    //----------------------------------------------------------------------------
    private void ChangeUnlimitedMonuments(GameSettingUnlimitedMonuments newUnlimitedMonumentsSetting)
    {
        sandboxGameSettings.unlimitedMonumentsSetting = newUnlimitedMonumentsSetting;
    }

    private void RefreshUnlimitedMonuments()
    {
        isSettingToggles = true;
        unlimitedMonumentsOnTgl.isOn = sandboxGameSettings.unlimitedMonumentsSetting == GameSettingUnlimitedMonuments.ON;
        unlimitedMonumentsOffTgl.isOn = sandboxGameSettings.unlimitedMonumentsSetting == GameSettingUnlimitedMonuments.OFF;
        isSettingToggles = false;
    }

    //----------------------------------------------------------------------------
    private void ChangeUnrestrictedElevatedRail(GameSettingUnrestrictedElevatedRail newUnrestrictedElevatedRailSetting)
    {
        sandboxGameSettings.unrestrictedElevatedRail = newUnrestrictedElevatedRailSetting;
    }

    private void RefreshUnrestrictedElevatedRail()
    {
        isSettingToggles = true;
        unrestrictedElevatedRailOnTgl.isOn = sandboxGameSettings.unrestrictedElevatedRail == GameSettingUnrestrictedElevatedRail.ON;
        unrestrictedElevatedRailOffTgl.isOn = sandboxGameSettings.unrestrictedElevatedRail == GameSettingUnrestrictedElevatedRail.OFF;
        isSettingToggles = false;
    }
    //----------------------------------------------------------------------------
    private void ChangeFreeResourceCreation(GameSettingFreeResourceCreation newFreeResourceCreationSetting)
    {
        sandboxGameSettings.freeResourceCreation = newFreeResourceCreationSetting;
    }

    private void RefreshFreeResourceCreation()
    {
        isSettingToggles = true;
        freeResourceCreationOnTgl.isOn = sandboxGameSettings.freeResourceCreation == GameSettingFreeResourceCreation.ON;
        freeResourceCreationOffTgl.isOn = sandboxGameSettings.freeResourceCreation == GameSettingFreeResourceCreation.OFF;
        isSettingToggles = false;
    }

    //----------------------------------------------------------------------------

    public void ClickClose()
    {
        // Close does not close the window directly; it goes back in the same way as right-click.
        DoBack();
    }


    //----------------------------------------------------------------------------
    private bool isSettingToggles = true;
    /// <summary>
    /// Every handler ignores events raised by programmatic writes and events with isOn false, so
    /// only the toggle being turned on writes its value.
    /// </summary>
    public void ClickAIOff(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeAI(GameSettingAI.OFF);
    }

    public void ClickAICasual(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeAI(GameSettingAI.CASUAL);
    }

    public void ClickAINormal(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeAI(GameSettingAI.NORMAL);
    }

    public void ClickAIHard(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeAI(GameSettingAI.HARD);
    }

    //----------------------------------------------------------------------------
    public void ClickTechResearchNone(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeTechResearch(GameSettingTechResearch.NONE);
    }

    public void ClickTechResearchAll(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeTechResearch(GameSettingTechResearch.ALL);
    }

    //----------------------------------------------------------------------------
    public void ClickFogOfWarOn(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeFogOfWar(GameSettingFogOfWar.ON);
    }

    public void ClickFogOfWarOff(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeFogOfWar(GameSettingFogOfWar.OFF);
    }

    //----------------------------------------------------------------------------
    public void ClickTerritoryOn(bool isOn)
    {
        // Goes through ChangeTerritory, so the fog rules apply even when the player sets territory
        // directly.
        if (isSettingToggles) return;
        if (isOn)
            ChangeTerritory(GameSettingTerritory.DEFAULT);
    }

    public void ClickTerritoryOff(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeTerritory(GameSettingTerritory.OFF);
    }

    //----------------------------------------------------------------------------
    public void ClickMarketOn(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeMarket(GameSettingMarket.ON);
    }

    public void ClickMarketOff(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeMarket(GameSettingMarket.OFF);
    }

    //----------------------------------------------------------------------------
    public void ClickFreeConstructionOn(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeFreeConstruction(GameSettingFreeConstruction.ON);
    }

    public void ClickFreeConstructionOff(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeFreeConstruction(GameSettingFreeConstruction.OFF);
    }
    //----------------------------------------------------------------------------
    public void ClickFreeLandRoutesOn(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeFreeLandRoutes(GameSettingFreeLandRoutes.ON);
    }

    public void ClickFreeLandRoutesOff(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeFreeLandRoutes(GameSettingFreeLandRoutes.OFF);
    }
    //----------------------------------------------------------------------------
    public void ClickUnlimitedSpacePortsOn(bool isOn)
    {
        // Can be reached only while the market is ON, since the toggles are not interactable
        // otherwise.
        if (isSettingToggles) return;
        if (isOn)
            ChangeUnlimitedSpacePorts(GameSettingUnlimitedSpacePorts.ON);
    }

    public void ClickUnlimitedSpacePortsOff(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeUnlimitedSpacePorts(GameSettingUnlimitedSpacePorts.OFF);
    }
    //----------------------------------------------------------------------------
    public void ClickUnlimitedMonumentsOn(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeUnlimitedMonuments(GameSettingUnlimitedMonuments.ON);
    }

    public void ClickUnlimitedMonumentsOff(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeUnlimitedMonuments(GameSettingUnlimitedMonuments.OFF);
    }
    //----------------------------------------------------------------------------
    public void ClickUnrestrictedElevatedRailOn(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeUnrestrictedElevatedRail(GameSettingUnrestrictedElevatedRail.ON);
    }

    public void ClickUnrestrictedElevatedRailOff(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeUnrestrictedElevatedRail(GameSettingUnrestrictedElevatedRail.OFF);
    }

    public void ClickFreeResourceCreationOn(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeFreeResourceCreation(GameSettingFreeResourceCreation.ON);
    }

    public void ClickFreeResourceCreationOff(bool isOn)
    {
        if (isSettingToggles) return;
        if (isOn)
            ChangeFreeResourceCreation(GameSettingFreeResourceCreation.OFF);
    }

    //----------------------------------------------------------------------------
    public void ClickPlay()
    {
        // Launches with whatever the toggles have written into sandboxGameSettings so far.
        PlayGame();
    }

    public void ClickDLC1StoreLink()
    {
        // Opens the DLC1 window as an overlay rather than through OpenWindow.
        WindowManager.instance.OpenWindowOverlay<DLC1Window>();
    }
}
