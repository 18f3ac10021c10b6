using System.Collections;
using MiroRix.UI;
using UnityEngine;

/// <summary>
/// Lists the challenge maps (frontiers) the server reports, newest first as CoreManager keeps
/// them, with a row at the end that loads the archived ones. Opening it marks the latest active
/// frontier as seen, which hides the main menu's "new" badge.
/// </summary>
public class FrontiersWindow : ProjectRomeWindow
{
    public Transform rowHolderTfm;

    protected override void Enable()
    {
        base.Enable();
        CoreManager.onServerFrontiersChanged += DrawRows;
    }

    protected override void Disable()
    {
        base.Disable();
        CoreManager.onServerFrontiersChanged -= DrawRows;
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        CoreManager.ServerFrontier latestFrontier = CoreManager.instance.GetLatestActiveFrontier();
        if (latestFrontier != null && ProjectRomeUser.me.lastSeenLatestFrontier != latestFrontier.id)
        {
            ProjectRomeUser.me.lastSeenLatestFrontier = latestFrontier.id;
            ProjectRomeUser.me.Save();
        }

        DrawRows();
        return base.ProcessOpen(parameters);
    }

    private void ClearRows()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<FrontiersWindowFrontierHeaderRowUI>();
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<FrontiersWindowLoadArchiveRowUI>();
    }

    private void DrawRows()
    {
        ClearRows();
        foreach (CoreManager.ServerFrontier serverFrontier in CoreManager.instance.serverFrontiers)
        {
            FrontiersWindowFrontierHeaderRowUI row = ResourceSingleton<AssetPoolManager>.Instance.Get<FrontiersWindowFrontierHeaderRowUI>();
            row.Init(serverFrontier);
            row.Activate(rowHolderTfm);
        }

        FrontiersWindowLoadArchiveRowUI loadArchiveRow = ResourceSingleton<AssetPoolManager>.Instance.Get<FrontiersWindowLoadArchiveRowUI>();
        loadArchiveRow.Init();
        loadArchiveRow.Activate(rowHolderTfm);
    }

    public override void FinaliseDestroy()
    {
        ClearRows();
        base.FinaliseDestroy();
    }

    protected override void OnRightClick()
    {
        ClickBack();
    }

    public void ClickBack()
    {
        WindowManager.instance.OpenWindow<MainMenuWindow>();
    }
}
