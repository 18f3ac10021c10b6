/*
 * Up and down clicks move Unity's quality level one step at a time, set it at once, and relabel
 * the window; right click, like Back, goes to the options window.
 */
using System.Collections;
using MiroRix.UI;
using TMPro;
using UnityEngine;

/// <summary>
/// Steps the graphics quality level through QualitySettings.names; the choice is kept in
/// PlayerPrefs. Back returns to the options.
/// </summary>
public class QualitySettingsWindow : ProjectRomeWindow
{
    public const string PP_QUALITY_LEVEL = "PP_QUALITY_LEVEL";

    public TextMeshProUGUI qualityLbl;

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        // Reads the live level on each open, so the label matches any change made while the window
        // was closed.
        Refresh();
        return base.ProcessOpen(parameters);
    }

    private void Refresh()
    {
        qualityLbl.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
    }

    private void ChangeQuality(int step)
    {
        // Clamped at both ends: with six names, Up at level 5 stays 5 and Down at 0 stays 0.
        int level = Mathf.Clamp(QualitySettings.GetQualityLevel() + step, 0, QualitySettings.names.Length - 1);
        QualitySettings.SetQualityLevel(level);
        PlayerPrefs.SetInt(PP_QUALITY_LEVEL, level);
        Refresh();
    }

    public void ClickQualityDown()
    {
        ChangeQuality(-1);
    }

    public void ClickQualityUp()
    {
        ChangeQuality(1);
    }

    protected override void OnRightClick()
    {
        ClickBack();
    }

    public void ClickBack()
    {
        WindowManager.instance.OpenWindow<OptionsWindow>();
    }
}
