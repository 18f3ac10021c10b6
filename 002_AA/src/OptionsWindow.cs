/*
 * Acts as a hub that opens one settings or information window per button through
 * WindowManager.OpenWindow. Closing, by button or by right click, returns to the menu that matches
 * where the player is.
 */
using UnityEngine;
using UnityEngine.UI;
using MiroRix.UI;
using MiroRix;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class OptionsWindow : ProjectRomeWindow
{
    void DoVisualSettings()
    {
        MiroRix.UI.WindowManager.instance.OpenWindow<VisualSettingsWindow>();
    }

    void DoQualitySettings()
    {
        MiroRix.UI.WindowManager.instance.OpenWindow<QualitySettingsWindow>();
    }

    void DoAudioSettings()
    {
        MiroRix.UI.WindowManager.instance.OpenWindow<AudioSettingsWindow>();
    }

    void DoGameControls()
    {
        MiroRix.UI.WindowManager.instance.OpenWindow<GameControlsWindow>();
    }

    void DoKeyBindings()
    {
        MiroRix.UI.WindowManager.instance.OpenWindow<KeyBindingsWindow>();
    }

    void DoChooseLanguage()
    {
        MiroRix.UI.WindowManager.instance.OpenWindow<ChooseLanguageWindow>();
    }

    void DoFeedback()
    {
        MiroRix.UI.WindowManager.instance.OpenWindow<FeedbackWindow>();
    }

    void DoCredits()
    {
        MiroRix.UI.WindowManager.instance.OpenWindow<CreditsWindow>();
    }

    /// <summary>
    /// Checks in-game first, then the scenario editor, and falls back to the main menu, so the game
    /// menu wins if both checks are true; each branch returns right after opening its window.
    /// </summary>
    void DoClose()
    {
        if (CoreManager.instance.IsInGame())
        {
            MiroRix.UI.WindowManager.instance.OpenWindow<GameMenuWindow>();
            return;
        }

        if (CoreManager.instance.IsInScenarioEditor())
        {
            MiroRix.UI.WindowManager.instance.OpenWindow<ScenarioMenuWindow>();
            return;
        }

        MiroRix.UI.WindowManager.instance.OpenWindow<MainMenuWindow>();
    }

    /// <summary>
    /// Adds nothing to the base opening step, and no state is prepared before the window opens.
    /// </summary>
    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        return base.ProcessOpen(parameters);
    }

    /// <summary>
    /// Right click closes the window the same way the close button does.
    /// </summary>
    protected override void OnRightClick()
    {
        DoClose();
    }

    public void ClickClose()
    {
        DoClose();
    }

    public void ClickAudioSettings()
    {
        DoAudioSettings();
    }

    public void ClickVisualSettings()
    {
        DoVisualSettings();
    }

    public void ClickQualitySettings()
    {
        DoQualitySettings();
    }

    public void ClickGameControlsSettings()
    {
        DoGameControls();
    }

    public void ClickKeyBindingsSettings()
    {
        DoKeyBindings();
    }

    public void ClickChooseLanguage()
    {
        DoChooseLanguage();
    }

    public void ClickFeedback()
    {
        DoFeedback();
    }

    public void ClickCredits()
    {
        DoCredits();
    }
}
