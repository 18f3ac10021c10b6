/*
 * A tutorial overlay for the global energy steps. Based on the segment's dialogue id, it switches
 * between a plain body label and an icon layout that can show one of two extra icon groups.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialBlackoutDialogueGlobalEnergyOverlayUI : TutorialBlackoutDialogueOverlayUI {
  #region attributes + fields
  public GameObject iconGrp;
  public TextMeshProUGUI iconLbl;
  public GameObject icon2aGrp;
  public GameObject icon2bGrp;
  #endregion

  public override void Init(TutorialSegment tutorialSegment) {
    // base.Init has already filled bodyLbl and shown the overlay. Everything optional is then
    // hidden, so each step starts from the same blank state.
    base.Init(tutorialSegment);

    gameObject.SetActive(true);
    iconGrp.SetActive(false);
    icon2aGrp.SetActive(false);
    icon2bGrp.SetActive(false);
    bodyLbl.gameObject.SetActive(false);

    // Note: requires GlobalEnergy UI to be in top centre panel
    GameUI.instance.topCentreGrp.transform.SetAsLastSibling();

    // Only ExplainGlobalEnergy2 uses the body label. The three icon steps put their text in
    // iconLbl instead, and 2a and 2b each add their own extra group. Any other id leaves only what
    // base.Init set outside bodyLbl, such as the image and the Next button.
    switch (tutorialSegment.dialogueId) {
      case TutorialDialogueID.T1_ExplainGlobalEnergy2:
        bodyLbl.gameObject.SetActive(true);
        bodyLbl.text = Lexicon.GetTutorialDialogue(tutorialSegment.dialogueId).ParseGameText();
        break;

      case TutorialDialogueID.T1_ExplainGlobalEnergy2aa:
        iconGrp.SetActive(true);
        iconLbl.text = Lexicon.GetTutorialDialogue(tutorialSegment.dialogueId).ParseGameText();
        break;

      case TutorialDialogueID.T1_ExplainGlobalEnergy2a:
        iconGrp.SetActive(true);
        icon2aGrp.SetActive(true);
        iconLbl.text = Lexicon.GetTutorialDialogue(tutorialSegment.dialogueId).ParseGameText();
        break;

      case TutorialDialogueID.T1_ExplainGlobalEnergy2b:
        iconGrp.SetActive(true);
        icon2bGrp.SetActive(true);
        iconLbl.text = Lexicon.GetTutorialDialogue(tutorialSegment.dialogueId).ParseGameText();
        break;
    }
  }
}
