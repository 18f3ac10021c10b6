/*
 * A blackout tutorial overlay with two modes. Init2 shows a dialogue with the Next button.
 * CustomInit shows it as a notice with an OK button and no image. For three overlay ids it also
 * records on Player.me that the overlay was seen. OK only hides the overlay.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialBlackoutDialogueConstructionOverlayUI : TutorialBlackoutDialogueOverlayUI {
  #region attributes + fields
  // components
  public Button okBtn;
  #endregion

  public void Init2(TutorialDialogueID tutorialDialogueId) {
    okBtn.gameObject.SetActive(false);
    nextBtn.gameObject.SetActive(true);

    bodyLbl.text = Lexicon.GetTutorialDialogue(tutorialDialogueId).ParseGameText();

    gameObject.SetActive(true);
  }

  /// <summary>
  /// Does not call the base Init, so the sibling order is left unchanged.
  /// </summary>
  public void CustomInit(TutorialDialogueID tutorialDialogueId) {
    // image
    if (bodyImg != null) bodyImg.gameObject.SetActive(false);

    // body text
    bodyLbl.text = Lexicon.GetTutorialDialogue(tutorialDialogueId).ParseGameText();

    // buttons
    okBtn.gameObject.SetActive(true);
    nextBtn.gameObject.SetActive(false);

    gameObject.SetActive(true);

    // Any other dialogue id is shown without recording anything.
    switch (tutorialDialogueId) {
      case TutorialDialogueID._Overlay_WatchtowerUpgrade:
        Player.me.RegisterWatchtowerUpgradeSeen();
        break;

      case TutorialDialogueID._Overlay_SurfaceMineUpgrade:
        Player.me.RegisterSurfaceMineUpgradeSeen();
        break;

      case TutorialDialogueID._Overlay_ShaftMineUnlock:
        Player.me.RegisterShaftMineUnlockSeen();
        break;
    }
  }

  public void Close() {
    gameObject.SetActive(false);
  }

  // UI Event
  public void ClickOk() {
    Close();
  }
}
