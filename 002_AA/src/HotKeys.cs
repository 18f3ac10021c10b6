using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The keys bound to each customisable action. hotkeyDict starts as the defaults with the user's
/// own bindings (ProjectRomeUser.customHotKeys) on top; OnHotkeysChanged stores the bindings that
/// differ from the defaults and emits "hotKeysChanged" so input states re-read their keys.
/// </summary>
public static class HotKeys
{
	/// <summary>
	/// The key bindings list in display order; _SEP draws a separator row.
	/// </summary>
	public static readonly List<HotKeyID> customisableHotKeys = new List<HotKeyID>
	{
		HotKeyID.RemoveSkipWarning,
		HotKeyID.ShowGridCoord,
		HotKeyID._SEP,
		HotKeyID.SelectionUpgrade,
		HotKeyID.SelectionTogglePrioritisation,
		HotKeyID.SelectionCopySettings,
		HotKeyID.SelectionPasteSettings,
		HotKeyID.SelectionTrack,
		HotKeyID._SEP,
		HotKeyID.MapEditorChangeScale,
		HotKeyID.MapEditorChangeRotation,
		HotKeyID.MapEditorChangeBrushSize,
		HotKeyID.MapEditorChangeFlow,
		HotKeyID.MapEditorSelectPaintFlora,
		HotKeyID.MapEditorSelectPaintNaturalResources
	};

	public static readonly Dictionary<HotKeyID, KeyCode> defaultHotkeys = new Dictionary<HotKeyID, KeyCode>(HotKeyIDComparer.instance)
	{
		{ HotKeyID.RemoveSkipWarning, KeyCode.LeftShift },
		{ HotKeyID.ShowGridCoord, KeyCode.G },
		{ HotKeyID.SelectionUpgrade, KeyCode.U },
		{ HotKeyID.SelectionTogglePrioritisation, KeyCode.P },
		{ HotKeyID.SelectionCopySettings, KeyCode.C },
		{ HotKeyID.SelectionPasteSettings, KeyCode.V },
		{ HotKeyID.SelectionTrack, KeyCode.T },
		{ HotKeyID.MapEditorChangeScale, KeyCode.RightShift },
		{ HotKeyID.MapEditorChangeRotation, KeyCode.LeftControl },
		{ HotKeyID.MapEditorChangeBrushSize, KeyCode.LeftAlt },
		{ HotKeyID.MapEditorChangeFlow, KeyCode.RightControl },
		{ HotKeyID.MapEditorSelectPaintFlora, KeyCode.F },
		{ HotKeyID.MapEditorSelectPaintNaturalResources, KeyCode.N }
	};

	public static readonly Dictionary<HotKeyID, KeyCode> hotkeyDict = CreateHotkeyDict();

	private static Dictionary<HotKeyID, KeyCode> CreateHotkeyDict()
	{
		var dict = new Dictionary<HotKeyID, KeyCode>(defaultHotkeys, HotKeyIDComparer.instance);
		foreach (KeyValuePair<HotKeyID, KeyCode> e in ProjectRomeUser.me.customHotKeys)
		{
			if (defaultHotkeys.ContainsKey(e.Key))
			{
				dict[e.Key] = e.Value;
			}
		}
		return dict;
	}

	public static bool IsCustomised(HotKeyID hotKeyId, KeyCode keyCode)
	{
		return defaultHotkeys[hotKeyId] != keyCode;
	}

	/// <summary>
	/// Mouse buttons (they click), joystick buttons, None and Escape (it cancels) can't be bound.
	/// </summary>
	public static bool IsValidKeyCode(KeyCode keyCode)
	{
		return keyCode != KeyCode.None && keyCode != KeyCode.Escape && keyCode < KeyCode.Mouse0;
	}

	public static void OnHotkeysChanged()
	{
		ProjectRomeUser.me.customHotKeys.Clear();
		foreach (KeyValuePair<HotKeyID, KeyCode> e in hotkeyDict)
		{
			if (IsCustomised(e.Key, e.Value))
			{
				ProjectRomeUser.me.customHotKeys[e.Key] = e.Value;
			}
		}
		ProjectRomeUser.me.Save();
		GameEventAggregator.Emit("hotKeysChanged");
	}
}
