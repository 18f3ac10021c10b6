/*
 * Builds a list of control hints one group at a time as the tutorial advances. InitGame subscribes
 * to "tutorialSegmentAdvanced" and UnInitGame unsubscribes. Each advance appends the hints for the
 * segment just left into a StringBuilder that persists between events, so the body text grows
 * instead of being replaced. ShowFull writes all three groups in one call. The text goes through
 * ParseGameText before display, so the <hotkey> tags are handed to that step.
 */
using DarkTonic.MasterAudio;
using I2.Loc;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial1PanelUI : CorePanelUI {
  #region attributes + fields
  // components
  [Header("Header")]
  public Text titleLbl;

  [Header("Content")]
  public TextMeshProUGUI bodyLbl;
  #endregion

  public override void InitGame() {
    base.InitGame();

    GameEventAggregator.Listen<TutorialSegment, TutorialSegment>(this, "tutorialSegmentAdvanced", OnTutorialAdvanced);
    // A fresh builder is created at each game start, so hints from an earlier game do not carry
    // over.
    strBld = new StringBuilder();
  }

  public override void UnInitGame() {
    base.UnInitGame();
    GameEventAggregator.StopListening(this, "tutorialSegmentAdvanced");
  }

  private void OnTutorialAdvanced(TutorialSegment prevSegment, TutorialSegment newSegment) {
    // The first segment has no predecessor, so nothing is appended and the label is left
    // unchanged.
    if (prevSegment == null) return;

    // Hints are keyed on the segment just finished, not the new one, so a group appears once its
    // step is done. Any other dialogue id appends nothing but still re-renders the text built so
    // far.
    switch (prevSegment.dialogueId) {
      case TutorialDialogueID.T1_KeyboardControls:
        strBld.Append("<hotkey>[W]</hotkey><hotkey>[A]</hotkey><hotkey>[S]</hotkey><hotkey>[D]</hotkey> to move camera.");
        strBld.AppendLine();
        strBld.Append("<hotkey>[Q]</hotkey><hotkey>[E]</hotkey> to rotate camera.");
        strBld.AppendLine();
        strBld.Append("<hotkey>[H]</hotkey> to return to Colony Ship.");
        strBld.AppendLine();

        break;

      case TutorialDialogueID.T1_MouseControls:
        // This leading AppendLine follows the previous group's trailing one, which leaves a blank
        // line between groups.
        strBld.AppendLine();
        strBld.Append("<hotkey>Right-click</hotkey> and drag to move camera.");
        strBld.AppendLine();
        strBld.Append("<hotkey>Mouse wheel</hotkey>to zoom camera.");
        strBld.AppendLine();
        strBld.Append("<hotkey>Middle mouse button</hotkey> to tilt the camera.");
        strBld.AppendLine();

        break;

      case TutorialDialogueID.T1_SpeedControls:
        strBld.AppendLine();
        strBld.Append("<hotkey>[Z]</hotkey>/<hotkey>[X]</hotkey> to slow down/speed up.");
        strBld.AppendLine();
        strBld.Append("<hotkey>[Space]</hotkey> to pause/unpause.");

        break;
    }

    bodyLbl.text = strBld.ToString().ParseGameText();
  }

  /// <summary>
  /// Appends to whatever the builder already holds. The layout matches the three event-driven
  /// groups joined by blank lines.
  /// </summary>
  public void ShowFull() {
    strBld.Append("<hotkey>[W]</hotkey><hotkey>[A]</hotkey><hotkey>[S]</hotkey><hotkey>[D]</hotkey> to move camera.");
    strBld.AppendLine();
    strBld.Append("<hotkey>[Q]</hotkey><hotkey>[E]</hotkey> to rotate camera.");
    strBld.AppendLine();
    strBld.Append("<hotkey>[H]</hotkey> to return to Colony Ship.");
    strBld.AppendLine();
    strBld.AppendLine();
    strBld.Append("<hotkey>Right-click</hotkey> and drag to move camera.");
    strBld.AppendLine();
    strBld.Append("<hotkey>Mouse wheel</hotkey>to zoom camera.");
    strBld.AppendLine();
    strBld.Append("<hotkey>Middle mouse button</hotkey> to tilt the camera.");
    strBld.AppendLine();
    strBld.AppendLine();
    strBld.Append("<hotkey>[Z]</hotkey>/<hotkey>[X]</hotkey> to slow down/speed up.");
    strBld.AppendLine();
    strBld.Append("<hotkey>[Space]</hotkey> to pause/unpause.");

    bodyLbl.text = strBld.ToString().ParseGameText();
  }

  // UI Events
  public void ClickAddPlayer() {
    Game.instance.RecordUserCommand(new AddPlayerUserCommand(), Player.me);
  }

  #region data fields
  private StringBuilder strBld = new StringBuilder();
  #endregion
}
