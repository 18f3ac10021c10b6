/*
 * Lets the player edit the customisable hotkeys on a working copy, and writes them to the live
 * bindings only on confirm. Opening copies the live bindings into tempHotKeyDict and draws one
 * pooled row per hotkey, with a separator row for each _SEP entry. Every edit goes through
 * UpdateHotKey, which rebuilds the duplicate set and then calls RefreshAll, so row highlights, the
 * confirm button and the three status groups all come from the same state. Leaving with
 * unconfirmed edits asks the player first, and destroying the window saves the user and returns
 * rows to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class KeyBindingsWindow : ProjectRomeWindow
{

    [Header("Confirm Group")]
    [SerializeField] private Button confirmBtn;
    [SerializeField] private GameObject confirmNoChangesGrp;
    [SerializeField] private GameObject confirmDuplicatesGrp;
    [SerializeField] private GameObject confirmValidChangesGrp;
    [SerializeField] private Button resetAllToDefaultBtn;
    public Transform rowHolderTfm;

    private List<KeyBindingsWindowBindingRowUI> rows = new List<KeyBindingsWindowBindingRowUI>();
    /// <summary>
    /// Working copy keyed by hotkey, holding every customisable hotkey except _SEP; the live
    /// HotKeys.hotkeyDict stays untouched until DoConfirm.
    /// </summary>
    public Dictionary<HotKeyID, KeyCode> tempHotKeyDict = new Dictionary<HotKeyID, KeyCode>(HotKeyIDComparer.instance);
    /// <summary>
    /// Key codes that two or more hotkeys share in the working copy; ProcessHotKeyDuplicates
    /// rebuilds it from scratch.
    /// </summary>
    private readonly HashSet<KeyCode> duplicateKeyCodeHash = new HashSet<KeyCode>(KeyCodeComparer.instance);
    /// <summary>
    /// Scratch set, used only while finding duplicates.
    /// </summary>
    private readonly HashSet<KeyCode> tempUsedHotKeyHash = new HashSet<KeyCode>(KeyCodeComparer.instance);

    private void DoBack()
    {
        // HasChanged compares against the live bindings, so right after DoConfirm this is false
        // and the window closes without the warning.
        if (HasChanged())
        {
            WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams()
            {
                message = LocalizationManager.GetTranslation("KeyBindings_CancelWarning"),
                yesAction = () => WindowManager.instance.OpenWindow<OptionsWindow>(),
            });
            return;
        }

        WindowManager.instance.OpenWindow<OptionsWindow>();
    }

    protected override void OnRightClick()
    {
        DoBack();
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        // _SEP entries are layout separators with no key of their own, so they are left out of the
        // working copy.
        foreach (var chk in HotKeys.customisableHotKeys)
        {
            if (chk != HotKeyID._SEP)
                tempHotKeyDict[chk] = HotKeys.hotkeyDict[chk];
        }

        DrawRows();
        RefreshAll();
        return base.ProcessOpen(parameters);
    }

    public override void FinaliseDestroy()
    {
        // The user is saved on every destroy, whether or not anything was confirmed.
        ProjectRomeUser.me.Save();
        ClearRows();
        base.FinaliseDestroy();
    }

    private void ClearRows()
    {
        // Both row types come from the pool and go back to it here, but rows only tracks the
        // editable rows.
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<KeyBindingsWindowBindingSepRowUI>();
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<KeyBindingsWindowBindingRowUI>();
        rows.Clear();
    }

    private void DrawRows()
    {
        ClearRows();
        foreach (var e in HotKeys.customisableHotKeys)
        {
            // Separator rows get no Init and are not added to rows, so RefreshAll never touches
            // them.
            if (e == HotKeyID._SEP)
            {
                var row = ResourceSingleton<AssetPoolManager>.Instance.Get<KeyBindingsWindowBindingSepRowUI>();
                row.Activate(rowHolderTfm, true);
            }
            else
            {
                var row = ResourceSingleton<AssetPoolManager>.Instance.Get<KeyBindingsWindowBindingRowUI>();
                row.Init(this, e);
                row.RefreshHotKey(tempHotKeyDict, duplicateKeyCodeHash.Contains(tempHotKeyDict[e]));
                row.Activate(rowHolderTfm, true);
                rows.Add(row);
            }
        }
    }

    public void OnDoEdit(KeyBindingsWindowBindingRowUI editingRowUI)
    {
        // Ends editing on every other row, so only one row waits for a key at a time.
        foreach (var e in rows)
        {
            if (e != editingRowUI)
                e.ForceEndEdit();
        }
    }

    public void UpdateHotKey(KeyBindingsWindowBindingRowUI editingRowUI, KeyCode keyCode)
    {
        Debug.Log("---UpdateHotKey() - editingRowUI.hotkeyId:" + editingRowUI + ", keyCode:" + keyCode);
        // Only the working copy changes here; the duplicate set has to be rebuilt before
        // RefreshAll reads it.
        tempHotKeyDict[editingRowUI.hotKeyId] = keyCode;
        ProcessHotKeyDuplicates();
        RefreshAll();
    }

    private void ProcessHotKeyDuplicates()
    {
        duplicateKeyCodeHash.Clear();
        tempUsedHotKeyHash.Clear();
        // HashSet.Add returns false for a key code already seen. Example: A→Q, B→W, C→Q gives used
        // {Q, W} and duplicates {Q}, so rows A and C are both flagged.
        foreach (var e in tempHotKeyDict)
        {
            if (!tempUsedHotKeyHash.Add(e.Value))
                duplicateKeyCodeHash.Add(e.Value);
        }
    }

    private void RefreshAll()
    {
        foreach (var e in rows)
        {
            e.RefreshHotKey(tempHotKeyDict, duplicateKeyCodeHash.Contains(tempHotKeyDict[e.hotKeyId]));
        }

        Debug.Log("---duplicateKeyCodeHash:" + duplicateKeyCodeHash.PrintList());
        var hasChanged = HasChanged();
        // Confirm is allowed only when something differs from the live bindings and no key code is
        // shared; a changed set with one duplicate leaves it disabled and shows the duplicates
        // group.
        confirmBtn.interactable = hasChanged && duplicateKeyCodeHash.Count == 0;

        // All three groups are hidden first, so exactly one ends up visible.
        confirmDuplicatesGrp.SetActive(false);
        confirmNoChangesGrp.SetActive(false);
        confirmValidChangesGrp.SetActive(false);
		
        Debug.Log("---hasChanged:" + hasChanged);
        if (hasChanged)
        {
            confirmDuplicatesGrp.SetActive(duplicateKeyCodeHash.Count > 0);
            confirmValidChangesGrp.SetActive(duplicateKeyCodeHash.Count == 0);
        }
        else
        {
            confirmNoChangesGrp.SetActive(true);
        }
		
        // Reset is disabled once every working binding already equals its default.
        resetAllToDefaultBtn.interactable = !IsDefault();
    }

    private bool HasChanged()
    {
        foreach (var e in tempHotKeyDict)
        {
            // Returns on the first hotkey whose working key differs from the live one; an empty
            // working copy counts as unchanged.
            if (HotKeys.hotkeyDict[e.Key] != e.Value)
                return true;
        }

        return false;
    }

    private bool IsDefault()
    {
        foreach (var e in tempHotKeyDict)
        {
            if (HotKeys.defaultHotkeys[e.Key] != e.Value)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Copying before OnHotkeysChanged means listeners see the new bindings; DoBack then finds no
    /// difference and goes straight back to the options window.
    /// </summary>
    private void DoConfirm()
    {
        foreach (var e in tempHotKeyDict)
        {
            HotKeys.hotkeyDict[e.Key] = e.Value;
        }

        HotKeys.OnHotkeysChanged();
        DoBack();
    }

    public void ClickClose()
    {
        DoBack();
    }

    public void ClickConfirm()
    {
        DoConfirm();
    }
	
    public void ClickResetToDefaults()
    {
        // Resets only the working copy; the player still has to confirm for the defaults to take
        // effect.
        foreach (var e in HotKeys.customisableHotKeys)
        {
            if (e != HotKeyID._SEP)
                tempHotKeyDict[e] = HotKeys.defaultHotkeys[e];
        }

        ProcessHotKeyDuplicates();
        RefreshAll();
    }
}
