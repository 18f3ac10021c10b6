/*
 * Marks a mountain mine with the icon of its natural resource and follows the mine render two
 * units above it. The marker is registered with GameUI while active. Hovering shows a tooltip
 * about the underground deposit, and moving the pointer away closes it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InWorldMountainMineHighlighterOverlayUI : InWorldOverlayUI, IPointerEnterHandler, IPointerExitHandler {
	private MountainNaturalResourceMineRender mountainNaturalResourceMineRender;

	public Image iconImg;

	public void Init(MountainNaturalResourceMineRender mountainNaturalResourceMineRender) {
		this.mountainNaturalResourceMineRender = mountainNaturalResourceMineRender;

		this.iconImg.sprite = IconManager.instance.GetSpriteIcon(mountainNaturalResourceMineRender.mountainNaturalResourceMine.naturalResourceTypeId);
	}

	public override void Activate() {
		GameUI.instance.AddActiveInWorldOverlay(this);

		base.Activate();
	}

	public override void Deactivate() {
		this.mountainNaturalResourceMineRender = null;

		GameUI.instance.RemoveActiveInWorldOverlay(this);

		// The tooltip is closed here as well, so a marker deactivated while hovered does not leave
		// its tooltip open.
		GameUI.instance.uiTooltip2UI.Deactivate(this);

		base.Deactivate();
	}

	public override void CustomUpdate() {
		base.CustomUpdate();

		this.SetPosition(this.mountainNaturalResourceMineRender.transform.position + new Vector3(0f, 2f, 0f));
	}

	public void OnPointerEnter(PointerEventData eventData) {
		// Uses a fixed English format with the resource name filled in; the tooltip's second text
		// argument is empty.
		GameUI.instance.uiTooltip2UI.Activate(this, ReusableData.FormatString("Available underground {0} deposit", StringExt.ToNaturalResource(CustomEnumExt.ToName(this.mountainNaturalResourceMineRender.mountainNaturalResourceMine.naturalResourceTypeId))), "");
	}

	public void OnPointerExit(PointerEventData eventData) {
		GameUI.instance.uiTooltip2UI.Deactivate(this);
	}
}
