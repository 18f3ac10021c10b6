/*
 * Shows one item's transport rule as an icon in a flag's overlay row, with a badge object that
 * marks the rule kind. Init stores the flag, the item and the rule kind, and it must run before
 * activation. Hovering shows a localized tooltip that names the item and the rule, and a left
 * press in select mode opens the flag's rules section.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using I2.Loc;

public class InWorldFlagOverlayTransportRuleUI: InWorldEntityOverlayBaseUI {
	private Flag flag;
	private ItemID itemTypeId;
	private TransportRuleType transportRuleType;

	public Image iconImg;
	public GameObject blacklistFullImg;
	public GameObject blacklistStorageImg;
	public GameObject whitelistFullImg;
	public GameObject whitelistStorageImg;


	/// <summary>
	/// The entity is cast with as, so flag is null when a non-flag is passed. Each of the four rule
	/// kinds turns on exactly one badge, and any other value hides all four.
	/// </summary>
	public void Init(Entity entity, int priority, ItemID itemTypeId, TransportRuleType transportRuleType) {
		this.flag = entity as Flag;
		this.itemTypeId = itemTypeId;
		this.transportRuleType = transportRuleType;

		this.iconImg.sprite = IconManager.instance.GetSpriteIcon(itemTypeId);

		blacklistFullImg.SetActive(transportRuleType == TransportRuleType.BLACKLIST_FULL);
		blacklistStorageImg.SetActive(transportRuleType == TransportRuleType.BLACKLIST_EXCEPTSTORAGE);
		whitelistFullImg.SetActive(transportRuleType == TransportRuleType.WHITELIST_FULL);
		whitelistStorageImg.SetActive(transportRuleType == TransportRuleType.WHITELIST_ONLY_STORAGE);

		base.Init(entity, priority);
	}

	public override void Activate() {
		base.Activate();
	}

	public override void Deactivate() {
		this.flag = null;
		
		base.Deactivate();
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		if (!ValidatePointerInteraction(eventData)) { return; }

		// Blacklist and whitelist kinds share one tooltip format and differ only in the
		// translation key; any other rule kind shows no tooltip but still reaches the base
		// handler.
		switch (transportRuleType)
		{
			case TransportRuleType.BLACKLIST_FULL:
			case TransportRuleType.BLACKLIST_EXCEPTSTORAGE:
				GameUI.instance.uiTooltip2UI.Activate(this, CustomEnumExt.ToName(itemTypeId),
					ReusableData.FormatString(LocalizationManager.GetTranslation(transportRuleType == TransportRuleType.BLACKLIST_EXCEPTSTORAGE ? "BlacklistRuleExceptStorage" : "BlacklistRuleFull"), CustomEnumExt.ToName(itemTypeId)).ParseGameText());
				break;
			case TransportRuleType.WHITELIST_FULL:
			case TransportRuleType.WHITELIST_ONLY_STORAGE:
				GameUI.instance.uiTooltip2UI.Activate(this, CustomEnumExt.ToName(itemTypeId),
					ReusableData.FormatString(LocalizationManager.GetTranslation(transportRuleType == TransportRuleType.WHITELIST_ONLY_STORAGE ? "WhitelistRuleStorageOnly" : "WhitelistRuleFull"), CustomEnumExt.ToName(itemTypeId)).ParseGameText());
				break;
		}
		
		base.OnPointerEnter(eventData);
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		if (!ValidatePointerInteraction(eventData)) { return; }
		if (!ValidatePointerClick(eventData)) { return; }

		GameUI.instance.SelectEntity(this.flag, EntityInfo2PanelUI.Section.FLAG_RULES);
		
		base.OnPointerDown(eventData);
	}
}
