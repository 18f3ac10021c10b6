/*
 * Pooled row that shows one screen mode's name and passes that mode to onClick subscribers;
 * Deactivate drops the subscribers, so a reused row never calls old handlers.
 */
using MiroRix;
using TMPro;
using UnityEngine;

public class FullScreenModeRowUI : AssetPoolItem
{
  public TMP_Text mainLbl;

  public event System.Action<FullScreenMode> onClick;
  public FullScreenMode fullScreenMode { get; private set; }

  public void Init(FullScreenMode fullScreenMode) {
    this.fullScreenMode = fullScreenMode;
    Refresh();
  }

  public void Refresh() {
    mainLbl.text = Lexicon.GetName(fullScreenMode);
  }

  public override void Deactivate() {
    onClick = null;
    base.Deactivate();
  }

  public void Click() {
    onClick?.Invoke(fullScreenMode);
  }
}
