/*
 * Pages through a list of tutorial texts one at a time. Init stores the list and starts at index
 * 0, and Next moves forward. Refresh swaps the Next button for Hide on the last page, and Hide
 * closes the panel.
 */
using DarkTonic.MasterAudio;
using I2.Loc;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialDialogueOverlayPanelUI : CorePanelUI {
  #region attributes + fields
  // components
  [Header("Content")]
  public Image bodyImg;
  public TextMeshProUGUI bodyLbl;
  public Button nextBtn;
  public Button hideBtn;

  [Header("Audio")]
  [SoundGroup]
  public string newSegmentSFX;
  #endregion

  public void Init(List<string> tutorialTexts) {
    this.tutorialTexts = tutorialTexts;
    curIndex = 0;

    Refresh();
    gameObject.SetActive(true);
  }

  private void Refresh() {
    bodyLbl.text = tutorialTexts[curIndex].ParseGameText();

    // With three texts, indices 0 and 1 show Next and index 2 shows Hide.
    bool isAtEnd = curIndex == (tutorialTexts.Count - 1);
    nextBtn.gameObject.SetActive(!isAtEnd);
    hideBtn.gameObject.SetActive(isAtEnd);
  }

  private void DoNext() {
    curIndex++;

    // This guard makes a Next press past the last page do nothing.
    if (curIndex >= tutorialTexts.Count) {
      return;
    }

    Refresh();
  }

  private void DoComplete() {
    Close();
  }

  // UI Events
  public void ClickNext() {
    DoNext();
  }

  public void ClickHide() {
    DoComplete();
  }

  #region data fields
  private List<string> tutorialTexts = new List<string>();

  private int curIndex;
  #endregion
}
