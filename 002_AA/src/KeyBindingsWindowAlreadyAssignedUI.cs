/*
 * Shows a temporary notice that a key already belongs to another hotkey and hides it after
 * showTime seconds. The timer coroutine runs on CoreManager, so it can start while this object is
 * still inactive. A new Init restarts the timer, and Hide cancels it.
 */
using MiroRix;
using TMPro;
using UnityEngine;

public class KeyBindingsWindowAlreadyAssignedUI : MonoBehaviour
{
  public TextMeshProUGUI mainLbl;
  public float showTime;

  private Coroutine showCo;

  public void Init(KeyCode keyCode, HotKeyID hotKeyId) {
    mainLbl.text = "{0} already assigned to <hotkey>{1}</hotkey>".FormatString(keyCode.ToString(), Lexicon.GetName(hotKeyId)).ParseGameText();
    if (showCo != null) {
      CoreManager.instance.StopCoroutine(showCo);
    }
    showCo = CoreManager.instance.StartCoroutine(ShowCo());

    gameObject.SetActive(true);
  }

  public void Hide() {
    if (showCo != null) {
      CoreManager.instance.StopCoroutine(showCo);
    }
    showCo = null;
    gameObject.SetActive(false);
  }

  System.Collections.IEnumerator ShowCo() {
    yield return new WaitForSeconds(showTime);
    if (this == null) {
      yield break;
    }
    gameObject.SetActive(false);
  }
}
