/*
 * Replaces the load button group with a loading group once archived challenges are requested from
 * CoreManager; Init brings the button back.
 */
using MiroRix;
using UnityEngine;

public class FrontiersWindowLoadArchiveRowUI : AssetPoolItem
{
  public GameObject loadGrp;
  public GameObject loadingGrp;

  public void Init() {
    loadGrp.SetActive(true);
    loadingGrp.SetActive(false);
  }

  void DoLoad() {
    CoreManager.instance.LoadArchivedFrontiers();
    loadGrp.SetActive(false);
    loadingGrp.SetActive(true);
  }
  
  public void ClickLoad() {
    DoLoad();
  }
}
