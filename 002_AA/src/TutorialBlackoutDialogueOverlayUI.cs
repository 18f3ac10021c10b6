/*
 * The base tutorial overlay. Init brings it in front of its siblings, shows an icon for the
 * segment's focus item or resource, and sets the dialogue text. It offers Next only when the
 * segment has no objectives, and Next asks tutorialManager2 to advance.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialBlackoutDialogueOverlayUI : BaseMonoBehaviour {
  #region attributes + fields
  // components
  [Header("Content")]
  public Image bodyImg;
  public TextMeshProUGUI bodyLbl;
  public Button nextBtn;
  #endregion

  public virtual void Init(TutorialSegment tutorialSegment) {
    transform.SetAsLastSibling();

    // image
    if (tutorialSegment.focusItemTypeId != ItemID._NONE) {
      bodyImg.sprite = IconManager.instance.GetSpriteIcon(tutorialSegment.focusItemTypeId);
      bodyImg.gameObject.SetActive(true);
    } else if (tutorialSegment.focusNaturalResourceTypeId != NaturalResourceID._NONE) {
      bodyImg.sprite = IconManager.instance.GetSpriteIcon(tutorialSegment.focusNaturalResourceTypeId);
      bodyImg.gameObject.SetActive(true);
    } else {
      bodyImg.gameObject.SetActive(false);
    }

    gameObject.SetActive(true);

    // body text
    bodyLbl.text = Lexicon.GetTutorialDialogue(tutorialSegment.dialogueId).ParseGameText();

    // buttons
    nextBtn.gameObject.SetActive(tutorialSegment.objectives.Count == 0);
  }

  // UI Event
  public void ClickNext() {
    Game.instance.tutorialManager2.Advance();
  }
}
