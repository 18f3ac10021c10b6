/*
 * A tutorial overlay that raises the entity info panel above the blackout and stops that panel
 * from being closed while this overlay is enabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Note: Required for this to work: the EntityInfoPanel2UI must have its parent GroupRootTfm
// status as the second to last sibling (before this UI)
public class TutorialBlackoutDialogueEntityInfoOverlayUI : TutorialBlackoutDialogueOverlayUI {
  public override void Init(TutorialSegment tutorialSegment) {
    base.Init(tutorialSegment);

    // Runs after base.Init has made this overlay the last sibling, so the panel ends up drawn
    // above it.
    GameUI.instance.entityInfoPanel2UI.transform.SetAsLastSibling();
  }

  #region events handling
  void OnEnable() {
    GameUI.instance.entityInfoPanel2UI.SetCloseable(false);
  }

  void OnDisable() {
    GameUI.instance.entityInfoPanel2UI.SetCloseable(true);
  }
  #endregion
}
