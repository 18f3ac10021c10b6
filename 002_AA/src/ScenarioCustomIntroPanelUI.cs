/*
 * Shows a scenario intro with a title and body set by Init, which also makes the panel visible.
 * The OK button hides the panel again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using I2.Loc;

public class ScenarioCustomIntroPanelUI : CorePanelUI {
  #region attributes + fields
  // components
  public TextMeshProUGUI titleLbl;
  public TextMeshProUGUI bodyLbl;
  #endregion

  public void Init(string title, string message) {
    titleLbl.text = title;
    bodyLbl.text = message;

    gameObject.SetActive(true);
  }

  private void DoOK() {
    gameObject.SetActive(false);
  }

  // UI Events
  public void ClickOK() {
    DoOK();
  }
}
