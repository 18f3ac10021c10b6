/*
 * Modal that makes sure every child workshop item of a published file is subscribed and installed
 * before it reports back. After the window opens, one coroutine animates the message until
 * checksComplete, and another runs the first check after one second. CheckCurrentItem then works
 * through childrenFileIds one id at a time. It asks WorkshopManager to subscribe or download, and
 * resumes when a subscribe or install event reports that id. When the list runs out the window
 * closes itself, and FinaliseDestroy passes wasSuccessful to completeFunc.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using MiroRix.UI;
using Steamworks;

public class DownloadingWorkshopItemChildrenWindowParams : WindowParams
{
  public ulong publishedFileId;
  public List<ulong> childrenFileIds;
  public Action<bool> completeFunc;
}

public class DownloadingWorkshopItemChildrenWindow : ProjectRomeWindow
{
  public TextMeshProUGUI messageLbl;
  public GameObject errorGrp;

  private bool wasSuccessful = false;
  private DownloadingWorkshopItemChildrenWindowParams param;
  private bool checksComplete = false;
  private EResult result;
  private bool doesNeedAgreement = false;
  /// <summary>
  /// Zero means no item is in progress, so the next check takes a new id from the list.
  /// </summary>
  private ulong currentDownloadFileId = 0;
  private int dotIndex = 0;
  private float dotTimer = 0;

  protected override void Enable()
  {
    base.Enable();

    WorkshopManager.onSubscribeEvent += WorkshopManagerOnonSubscribeEvent;
    WorkshopManager.onInstallEvent += WorkshopManagerOnonInstallEvent;
  }

  protected override void Disable()
  {
    base.Disable();

    WorkshopManager.onSubscribeEvent -= WorkshopManagerOnonSubscribeEvent;
    WorkshopManager.onInstallEvent -= WorkshopManagerOnonInstallEvent;
  }

  private void WorkshopManagerOnonInstallEvent(ulong id)
  {
    if (id != currentDownloadFileId)
    {
      return;
    }

    CheckCurrentItem();
  }

  private void WorkshopManagerOnonSubscribeEvent(ulong id)
  {
    if (id != currentDownloadFileId)
    {
      return;
    }

    CheckCurrentItem();
  }

  private void CheckCurrentItem()
  {
    if (currentDownloadFileId == 0)
    {
      if (param.childrenFileIds.Count == 0)
      {
        checksComplete = true;
        wasSuccessful = true;
        return;
      }
      else
      {
        // The id is removed from the params' own list, so that list shrinks as items are taken.
        currentDownloadFileId = param.childrenFileIds[0];
        param.childrenFileIds.RemoveAt(0);
      }
    }

    bool isSubscribed = ResourceSingleton<WorkshopManager>.Instance.CheckItemState(currentDownloadFileId, EItemState.k_EItemStateSubscribed);
    Debug.LogFormat("CheckCurrentItem[{0}] isSubscribed: {1}", currentDownloadFileId, isSubscribed);
    // Each step that hands work to WorkshopManager returns here and waits until the matching event
    // for this id calls back in.
    if (!isSubscribed)
    {
      ResourceSingleton<WorkshopManager>.Instance.SubscribeItem(currentDownloadFileId);
      return;
    }

    bool isInstalled = ResourceSingleton<WorkshopManager>.Instance.CheckItemState(currentDownloadFileId, EItemState.k_EItemStateInstalled);
    bool needsUpdate = ResourceSingleton<WorkshopManager>.Instance.CheckItemState(currentDownloadFileId, EItemState.k_EItemStateNeedsUpdate);
    Debug.LogFormat("CheckCurrentItem[{0}] isInstalled: {1}, doesNeedUpdate: {2}", currentDownloadFileId, isInstalled, needsUpdate);
    if (!isInstalled || needsUpdate)
    {
      ResourceSingleton<WorkshopManager>.Instance.StartDownload(currentDownloadFileId);
      return;
    }

    // An item that is subscribed, installed and up to date is finished, so the next one is checked
    // at once; a run of ready items recurses once per item.
    currentDownloadFileId = 0;
    CheckCurrentItem();
  }

  private IEnumerator CheckCurrentItemCo()
  {
    yield return new WaitForSeconds(1);

    CheckCurrentItem();
  }

  private IEnumerator DownloadChildrenCo()
  {
    while (!checksComplete)
    {
      dotTimer += Time.unscaledDeltaTime;
      // Unscaled time keeps the dots moving even when the time scale is zero. dotIndex steps every
      // 0.4 s through 0, 1, 2 and 3 and then wraps, giving zero to three trailing dots.
      if (dotTimer > 0.40f)
      {
        dotIndex++;
        if (dotIndex > 3)
        {
          dotIndex = 0;
        }

        dotTimer = 0;
      }

      string msg = LocalizationManager.GetTranslation("DownloadingMapDep");
      for (int i = 0; i < dotIndex; i++)
      {
        msg += ".";
      }

      messageLbl.text = msg;
      yield return null;
    }

    if (wasSuccessful)
    {
      CloseSelf();
    }
    else
    {
      errorGrp.SetActive(true);
    }
  }

  public override void FinaliseDestroy()
  {
    base.FinaliseDestroy();

    // completeFunc is optional; the flag is true only after CheckCurrentItem has emptied the list.
    param.completeFunc?.Invoke(wasSuccessful);
  }

  private void RefreshContent()
  {
    messageLbl.gameObject.SetActive(result == EResult.k_EResultNone);
  }

  protected override IEnumerator ProcessOpen(WindowParams parameters)
  {
    param = parameters as DownloadingWorkshopItemChildrenWindowParams;
    messageLbl.text = LocalizationManager.GetTranslation("DownloadingMapDep");
    errorGrp.SetActive(false);

    checksComplete = false;
    dotIndex = 0;
    dotTimer = 0;

    return base.ProcessOpen(parameters);
  }

  protected override void OnOpenComplete()
  {
    base.OnOpenComplete();

    StartCoroutine(DownloadChildrenCo());
    StartCoroutine(CheckCurrentItemCo());
  }

  public void ClickOK()
  {
    CloseSelf();
  }
}
