/*
 * Announces an update by showing the previous and new version strings passed in
 * NewVersionWindowParams. It shows exactly one patch-notes button: the wiki one for STEAM builds
 * and the Discord one for every other build type. Closing asks CoreManager to open the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using MiroRix.UI;
using MiroRix;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class NewVersionWindowParams : WindowParams
{
    public string newVersion;
    public string previousVersion;
}

public class NewVersionWindow : ProjectRomeWindow
{
    public TextMeshProUGUI previousVersionLbl;
    public TextMeshProUGUI newVersionLbl;

    public GameObject patchNotesBtn;
    public GameObject discordPatchNotesBtn;

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        // The cast requires the caller to pass NewVersionWindowParams; any other WindowParams type
        // throws InvalidCastException.
        var newVersionWindowParams = (NewVersionWindowParams)parameters;

        previousVersionLbl.text = newVersionWindowParams.previousVersion;
        newVersionLbl.text = newVersionWindowParams.newVersion;

        patchNotesBtn.gameObject.SetActive(ResourceSingleton<ProjectRomeSettings>.Instance.buildType == ProjectRomeSettings.BuildType.STEAM);
        discordPatchNotesBtn.gameObject.SetActive(!(ResourceSingleton<ProjectRomeSettings>.Instance.buildType == ProjectRomeSettings.BuildType.STEAM));

        return base.ProcessOpen(parameters);
    }

    public void ClickClose()
    {        
        CoreManager.instance.TryOpenMainMenuWindow();
    }

    public void ClickTrello()
    {
        Application.OpenURL("https://studio.example/wiki/index.php/Patch_Notes");        
    }

    public void ClickDiscord()
    {
        Application.OpenURL("https://discord.gg/example");
    }
}
