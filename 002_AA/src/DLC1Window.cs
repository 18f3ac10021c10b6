/*
 * DLC prompt that shows the store button group for the running platform; the open button asks
 * ProjectRomeUser to open the DLC link and then closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using MiroRix.UI;

public class DLC1Window : ProjectRomeWindow
{
  public GameObject steamButtonGrp;
  public GameObject epicButtonGrp;
  public GameObject gogButtonGrp;

  protected override IEnumerator ProcessOpen(WindowParams parameters)
  {
    // All three groups are hidden first so that exactly one ends up visible; any platform type
    // other than Epic or GOG, including Steam, gets the Steam group.
    steamButtonGrp.SetActive(false);
    epicButtonGrp.SetActive(false);
    gogButtonGrp.SetActive(false);
    switch (ResourceSingleton<ProjectRomeSettings>.Instance.platformType)
    {
      case ProjectRomeSettings.PlatformType.Epic:
        epicButtonGrp.SetActive(true);
        break;
      case ProjectRomeSettings.PlatformType.GOG:
        gogButtonGrp.SetActive(true);
        break;
      default:
        steamButtonGrp.SetActive(true);
        break;
    }

    return base.ProcessOpen(parameters);
  }

  private void DoClose()
  {
    CloseSelf();
  }

  protected override void OnRightClick()
  {
    DoClose();
  }

  public void ClickOpen()
  {
    ProjectRomeUser.me.OpenDLC1Link();
    DoClose();
  }

  public void ClickClose()
  {
    DoClose();
  }
}
