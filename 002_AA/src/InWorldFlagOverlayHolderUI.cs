/*
 * Draws the floating marker over a flag. The marker has a name label, a pointer image and a row of
 * pooled icons, one for each item transport rule, and the icons appear only when the local player
 * owns the flag. Init binds the flag and its world position. Activate subscribes to the flag's
 * rule-change and destroy events and registers with GameUI, and Deactivate reverses both and
 * returns every icon to the pool. Expand and Contract switch the name group and the pointer
 * colour, and Redraw rebuilds the icons through the static GetOverlays. A left press in select
 * mode copies the rules, pastes them or selects the flag, depending on which hotkey is held.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;

using System.Collections.Generic;
using DarkTonic.MasterAudio;

public class InWorldFlagOverlayHolderUI : InWorldOverlayUI, IPointerDownHandler {
	public Transform iconHolderTfm;
	public GameObject iconHolderBackgroundGrp;
	public GameObject nameGrp;
	public RectTransform nameGrpTfm;
	public TextMeshProUGUI nameLbl;
	public Image pointerImg;

	public Color pointerDefaultCol;
	public Color pointerFullCol;

	/// <summary>
	/// Pooled overlays parented under iconHolderTfm; each comes from AssetPoolManager.Get and goes
	/// back through ResetItem in Clear or Deactivate.
	/// </summary>
	public List<InWorldEntityOverlayBaseUI> icons { get; private set; }

	private Flag flag;
	/// <summary>
	/// While true, Contract returns early, so the holder stays expanded until
	/// ToggleForceExpand(false) runs; Deactivate resets it.
	/// </summary>
	public bool isForceExpand { get; private set; }
	/// <summary>
	/// Holds the last expanded state, so Expand and Contract call Redraw only when that state
	/// actually changes.
	/// </summary>
	private bool isExpanded;
	
	/// <summary>
	/// Name group anchor at the end of Redraw: y 76 when the icon row has entries, y 40 when it is
	/// empty.
	/// </summary>
	private static Vector2 nameGrpTfmWithIconsPos = new Vector2(30f, 76f);
	private static Vector2 nameGrpTfmWithoutIconsPos = new Vector2(30f, 40f);

	public enum FilterMode {
		NONE,
		FULL,
		FLAG_ROW
	}

	[Flags]
	public enum RefreshTypes
	{
		NONE = (1 << 0),
		_ALL = (1 << 1),
		RULES = (1 << 2)
	}

	/// <summary>
	/// Must run before Activate, because Activate dereferences flag to subscribe; the icon list
	/// starts empty and the name group starts hidden.
	/// </summary>
	public virtual void Init(Flag flag, EntityRender entityRender) {
		this.icons = new List<InWorldEntityOverlayBaseUI>();

		this.flag = flag;
		
		this.SetPosition(entityRender.GetInWorldOverlayPosition());
		
		this.nameLbl.text = flag.GetName();

		this.nameGrp.SetActive(false);
	}

	public override void Activate() {
		this.flag.onTransportRulesUpdated += this.Flag_onTransportRulesUpdated;
		this.flag.onDestroyed += this.Flag_onDestroyed;

		GameUI.instance.AddActiveInWorldOverlay(this);

		base.Activate();
	}

	public override void Deactivate() {
		this.flag.onTransportRulesUpdated -= this.Flag_onTransportRulesUpdated;
		this.flag.onDestroyed -= this.Flag_onDestroyed;

		// Icons return to the pool from the last index down before the list is emptied; the null
		// check handles a holder whose Init never ran.
		if (this.icons != null) {
			var count = this.icons.Count;

			while (count-- > 0) {
				ResourceSingleton<AssetPoolManager>.Instance.ResetItem(this.icons[count]);
			}

			this.icons.Clear();
		}

		this.flag = null;
		this.isForceExpand = false;

		GameUI.instance.RemoveActiveInWorldOverlay(this);

		base.Deactivate();
	}

	/// <summary>
	/// When the flag is destroyed, its icons go back to the pool and the holder is hidden and
	/// removed from GameUI's active overlays.
	/// </summary>
	private void Flag_onDestroyed(Entity obj) {
		this.Clear();
		this.Hide();
	}

	private void Flag_onTransportRulesUpdated(Flag obj) {
		this.Redraw(RefreshTypes.RULES);
	}

	private void Show() {
		GameUI.instance.AddActiveInWorldOverlay(this);

		this.gameObject.SetActive(true);
	}

	private void Hide() {
		GameUI.instance.RemoveActiveInWorldOverlay(this);

		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// The field is set first because, when it becomes false, Contract would otherwise still see
	/// the old true value and return early.
	/// </summary>
	public void ToggleForceExpand(bool isForceExpand) {
		this.isForceExpand = isForceExpand;

		if (isForceExpand) {
			this.Expand();
		}
		else {
			this.Contract();
		}
	}

	/// <summary>
	/// Show runs only when there are no icons or the expand is forced. The name group and pointer
	/// colour change on every call, and a FULL redraw happens only on the first call after a
	/// contract.
	/// </summary>
	public void Expand() {
		if (this.icons.Count == 0 || this.isForceExpand) {
			this.Show();
		}

		this.nameGrp.SetActive(true);

		this.pointerImg.color = this.pointerFullCol;

		if (!this.isExpanded) {
			this.isExpanded = true;

			this.Redraw(RefreshTypes._ALL);
		}
	}

	/// <summary>
	/// Does nothing while forced. A holder with no icons is hidden entirely; a holder that has
	/// icons stays visible and only its name group closes.
	/// </summary>
	public void Contract() {
		if (this.isForceExpand) {
			return;
		}

		if (this.icons.Count == 0) {
			this.Hide();
		}

		this.nameGrp.SetActive(false);

		this.pointerImg.color = this.pointerDefaultCol;

		if (this.isExpanded) {
			this.isExpanded = false;

			this.Redraw(RefreshTypes._ALL);
		}
	}

	private void Clear() {
		var count = this.icons.Count;

		while (count-- > 0) {
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem(this.icons[count]);
		}

		this.icons.Clear();
	}

	/// <summary>
	/// Rebuilds from scratch in a fixed order: release the old icons, refresh the name, collect new
	/// overlays, sort them, activate each in world mode under iconHolderTfm, then place the name
	/// group.
	/// </summary>
	public void Redraw(RefreshTypes refreshTypes) {
		this.Clear();

		this.nameLbl.text = flag.GetName();

		icons.Clear();

		GetOverlays(icons, this.flag, refreshTypes, this.isExpanded ? FilterMode.FULL : FilterMode.NONE);

		// Sorts by descending priority: full blacklist (100), except-storage blacklist (99), full
		// whitelist (98), storage-only whitelist (97). List.Sort is unstable, so icons with equal
		// priority have no guaranteed order.
		icons.Sort((o1, o2) => o2.priority.CompareTo(o1.priority));

		var count = icons.Count;

		for (var i = 0; i < count; i++) {
			icons[i].SetMode(InWorldEntityOverlayBaseUI.Mode.WORLD);
			icons[i].Activate(this.iconHolderTfm, true);
		}

		this.nameGrpTfm.anchoredPosition = count > 0 ? nameGrpTfmWithIconsPos : nameGrpTfmWithoutIconsPos;
	}

	/// <summary>
	/// Takes a pooled T and initialises it with the flag, priority, item and rule kind; the caller
	/// owns the result and must return it to the pool.
	/// </summary>
	private static InWorldEntityOverlayBaseUI AddTransportRuleOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Flag flag, ItemID itemTypeId, TransportRuleType transportRuleType, int priority) where T : InWorldFlagOverlayTransportRuleUI {
		var overlayUI = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		overlayUI.Init(flag, priority, itemTypeId, transportRuleType);

		return overlayUI;
	}

	/// <summary>
	/// Appends to matchList without clearing it, and only when the local player owns the flag.
	/// Example: two full-blacklist items and one full-whitelist item add three overlays with
	/// priorities 100, 100 and 98. Null whitelist collections are skipped.
	/// </summary>
	public static void GetOverlays(List<InWorldEntityOverlayBaseUI> matchList, Flag flag, RefreshTypes refreshTypes, FilterMode filterMode = FilterMode.NONE) {
		if (flag.ownerData.owner.IsMe()) {
			foreach (var recipeItemTypeId in flag.bannedFullItemTypeIds) {
				matchList.Add(AddTransportRuleOverlay<InWorldFlagOverlayTransportRuleUI>(InWorldEntityOverlayBaseUI.Type.FLAG_TRANSPORT_RULES, flag, recipeItemTypeId, TransportRuleType.BLACKLIST_FULL, 100));
			}

			foreach (var recipeItemTypeId in flag.bannedExceptStorageItemTypeIds) {
				matchList.Add(AddTransportRuleOverlay<InWorldFlagOverlayTransportRuleUI>(InWorldEntityOverlayBaseUI.Type.FLAG_TRANSPORT_RULES, flag, recipeItemTypeId, TransportRuleType.BLACKLIST_EXCEPTSTORAGE, 99));
			}

			if (flag.allowedFullItemTypeIds != null) {
				foreach (var recipeItemTypeId in flag.allowedFullItemTypeIds) {
					matchList.Add(AddTransportRuleOverlay<InWorldFlagOverlayTransportRuleUI>(InWorldEntityOverlayBaseUI.Type.FLAG_TRANSPORT_RULES, flag, recipeItemTypeId, TransportRuleType.WHITELIST_FULL, 98));
				}
			}

			if (flag.allowedOnlyStorageItemTypeIds != null) {
				foreach (var recipeItemTypeId in flag.allowedOnlyStorageItemTypeIds) {
					matchList.Add(AddTransportRuleOverlay<InWorldFlagOverlayTransportRuleUI>(InWorldEntityOverlayBaseUI.Type.FLAG_TRANSPORT_RULES, flag, recipeItemTypeId, TransportRuleType.WHITELIST_ONLY_STORAGE, 97));
				}
			}
		}
	}

	protected bool ValidatePointerInteraction(PointerEventData eventData)
	{
		return InputManager.instance.currentInputState.inputMode == InputManager.InputMode.SELECT;
	}

	protected bool ValidatePointerClick(PointerEventData eventData)
	{
		return eventData.button == PointerEventData.InputButton.Left;
	}

	/// <summary>
	/// Hotkeys are checked in order, so copy wins when both are held. With neither key held, the
	/// flag is selected and the info panel section is chosen automatically.
	/// </summary>
	public virtual void OnPointerDown(PointerEventData eventData)
	{
		if (!ValidatePointerInteraction(eventData)) { return; }
		if (!ValidatePointerClick(eventData)) { return; }

		if (Input.GetKey(HotKeys.hotkeyDict[HotKeyID.SelectionCopySettings]))
		{
			// All four clipboard sets are cleared first, so a copy fully replaces the previous
			// clipboard even when some of this flag's collections are null or empty.
			Player.me.clipboardBlacklistItemTypeIdHash.Clear();
			Player.me.clipboardBlacklistExcStorageItemTypeIdHash.Clear();
			Player.me.clipboardWhitelistItemTypeIdHash.Clear();
			Player.me.clipboardWhitelistStorageOnlyItemTypeIdHash.Clear();

			if (this.flag.bannedFullItemTypeIds != null)
			{
				foreach (var recipeItemTypeId in this.flag.bannedFullItemTypeIds)
				{
					Player.me.clipboardBlacklistItemTypeIdHash.Add(recipeItemTypeId);
				}
			}

			if (this.flag.bannedExceptStorageItemTypeIds != null)
			{
				foreach (var recipeItemTypeId in this.flag.bannedExceptStorageItemTypeIds)
				{
					Player.me.clipboardBlacklistExcStorageItemTypeIdHash.Add(recipeItemTypeId);
				}
			}

			if (this.flag.allowedFullItemTypeIds != null)
			{
				foreach (var recipeItemTypeId in this.flag.allowedFullItemTypeIds)
				{
					Player.me.clipboardWhitelistItemTypeIdHash.Add(recipeItemTypeId);
				}
			}

			if (this.flag.allowedOnlyStorageItemTypeIds != null)
			{
				foreach (var recipeItemTypeId in this.flag.allowedOnlyStorageItemTypeIds)
				{
					Player.me.clipboardWhitelistStorageOnlyItemTypeIdHash.Add(recipeItemTypeId);
				}
			}

			MasterAudio.PlaySoundAndForget(AudioManager.instance.copySettingsSFX);
		}
		else if (Input.GetKey(HotKeys.hotkeyDict[HotKeyID.SelectionPasteSettings]))
		{
			// A paste is recorded as a user command only for flags the local player owns; on any
			// other flag the press does nothing and plays no sound.
			if (this.flag.ownerData.owner.IsMe())
			{
				Game.instance.RecordUserCommand(new ChangeFlagSettingsUserCommand(this.flag, Player.me.clipboardBlacklistItemTypeIdHash, Player.me.clipboardBlacklistExcStorageItemTypeIdHash, Player.me.clipboardWhitelistItemTypeIdHash, Player.me.clipboardWhitelistStorageOnlyItemTypeIdHash), Player.me);
				MasterAudio.PlaySoundAndForget(AudioManager.instance.pasteSettingsSFX);
			}
		}
		else
		{
			GameUI.instance.SelectEntity(this.flag, EntityInfo2PanelUI.Section._AUTO);
		}
	}
}
