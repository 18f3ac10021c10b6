/*
 * One row per hotkey in the key bindings window. Clicking edit puts the row into a listening
 * state, and Update then captures the next key press until Escape cancels or a valid key is sent
 * to the parent window, which holds the working bindings. The window sends the current key and
 * duplicate state back through RefreshHotKey.
 */
using MiroRix;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class KeyBindingsWindowBindingRowUI : AssetPoolItem
{
  public Button resetBtn;
  public GameObject editGrp;
  public GameObject editingGrp;
  public TextMeshProUGUI titleLbl;
  public TextMeshProUGUI descriptionLbl;
  public TextMeshProUGUI hotkeyLbl;
  public GameObject mainBackgroundGrp;
  [FormerlySerializedAs("mainDuplicateGrp")] public GameObject duplicateBackgroundGrp;
  public HotKeyID hotKeyId { get; private set; }

  bool isEditing;
  KeyBindingsWindow parentWindow;

  public void Init(KeyBindingsWindow parentWindow, HotKeyID hotKeyId) {
    this.parentWindow = parentWindow;
    this.hotKeyId = hotKeyId;

    titleLbl.text = Lexicon.GetName(hotKeyId);

    editGrp.SetActive(true);
    editingGrp.SetActive(false);
  }

  public override void Deactivate() {
    EndEdit();
    parentWindow = null;
    base.Deactivate();
  }

  /// <summary>
  /// tempHotKeyDict must contain this row's hotkey. The reset button only shows when
  /// HotKeys.IsCustomised reports that key as customised.
  /// </summary>
  public void RefreshHotKey(Dictionary<HotKeyID, KeyCode> tempHotKeyDict, bool isDup) {
    hotkeyLbl.text = tempHotKeyDict[hotKeyId].ToString();

    resetBtn.gameObject.SetActive(HotKeys.IsCustomised(hotKeyId, tempHotKeyDict[hotKeyId]));

    mainBackgroundGrp.SetActive(!isDup);
    duplicateBackgroundGrp.SetActive(isDup);
  }

  void DoEdit() {
    isEditing = true;
    editGrp.SetActive(false);
    editingGrp.SetActive(true);
  }

  public void ForceEndEdit() {
    EndEdit();
  }

  void EndEdit() {
    if (!isEditing) {
      return;
    }
    isEditing = false;
    editGrp.SetActive(true);
    editingGrp.SetActive(false);
  }

  void TryRegisterNewKey(KeyCode keyCode) {
    // An invalid key is ignored, and the row keeps listening for another press.
    if (!HotKeys.IsValidKeyCode(keyCode)) return;

    parentWindow.UpdateHotKey(this, keyCode);

    EndEdit();
  }

  void DoReset() {
    parentWindow.UpdateHotKey(this, HotKeys.defaultHotkeys[hotKeyId]);
  }

  void Update() {
    if (isEditing && Input.anyKeyDown) {
      // Escape is checked first, so it cancels editing and can never be bound; otherwise the first
      // pressed key in KeyCode enumeration order is taken.
      if (Input.GetKeyDown(KeyCode.Escape)) {
        EndEdit();
        return;
      }
      foreach (KeyCode kcode in EnumUtil.GetValues<KeyCode>()) {
        if (Input.GetKeyDown(kcode)) {
          TryRegisterNewKey(kcode);
          return;
        }
      }
    }
  }
  
  public void ClickEdit() {
    DoEdit();
    parentWindow.OnDoEdit(this);
  }

  public void ClickReset() {
    DoReset();
  }
}
