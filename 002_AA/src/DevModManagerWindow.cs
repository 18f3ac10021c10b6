/*
 * Developer window that lists installed mods as pooled ModRowUI rows and offers a one-shot export
 * of the base codex to JSON. Rows are redrawn on open and whenever ModManager raises onModsChanged
 * while the window is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using MiroRix.UI;

public class DevModManagerWindow : ProjectRomeWindow
{
  public Transform contents;
  public GameObject emptyGrp;
  public GameObject exportGrp;
  public GameObject exportedGrp;

  protected override void Enable()
  {
    base.Enable();

    ModManager.onModsChanged += Instance_onModsChanged;
  }

  protected override void Disable()
  {
    base.Disable();

    ModManager.onModsChanged -= Instance_onModsChanged;
  }

  private void Instance_onModsChanged()
  {
    DrawMods();
  }

  private void DoClose()
  {
    WindowManager.instance.OpenWindow<MainMenuWindow>();
  }

  private void ClearRows()
  {
    ResourceSingleton<AssetPoolManager>.Instance.ResetItems<ModRowUI>();
  }

  private void DrawMods()
  {
    // Every ModRowUI is returned to the pool first, so rows do not pile up across redraws.
    ClearRows();

    List<ModEntry> mods = ResourceSingleton<ModManager>.Instance.GetMods();

    emptyGrp.SetActive(mods.Count == 0);

    for (int i = 0; i < mods.Count; i++)
    {
      ModEntry modEntry = mods[i];

      ModRowUI row = ResourceSingleton<AssetPoolManager>.Instance.Get<ModRowUI>();
      row.Init(modEntry);
      row.Activate(contents, true);
    }
  }

  protected override IEnumerator ProcessOpen(WindowParams parameters)
  {
    DrawMods();

    // Each open resets the window to the not-yet-exported state.
    exportGrp.SetActive(true);
    exportedGrp.SetActive(false);

    return base.ProcessOpen(parameters);
  }

  public override void FinaliseDestroy()
  {
    // Returns the rows to the pool before the window is destroyed.
    ClearRows();

    base.FinaliseDestroy();
  }

  protected override void OnRightClick()
  {
    DoClose();
  }

  private void DoExportBaseCodex()
  {
    // A new Codex is built and initialised only for the export, and then the export group is
    // swapped for the exported group.
    Codex codex = new Codex();
    codex.Init();
    codex.ExportDefaultToJson();

    exportGrp.SetActive(false);
    exportedGrp.SetActive(true);
  }

  public void ClickClose()
  {
    DoClose();
  }

  public void ClickExportBaseCodex()
  {
    DoExportBaseCodex();
  }
}
