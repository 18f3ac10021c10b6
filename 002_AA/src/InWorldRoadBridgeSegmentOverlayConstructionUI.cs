/*
 * Construction progress badge for a road bridge in an entity overlay row. It fills by the bridge's
 * construction progress and always shows the active group, never the paused one. Activation starts
 * a quick refresh cycle. Hovering shows an under-construction tooltip, and a left press in select
 * mode opens the bridge's construction section.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using I2.Loc;

public class InWorldRoadBridgeSegmentOverlayConstructionUI : InWorldEntityOverlayBaseUI {
	public Image bgFillImg;
	public Image fillImg;
	public Image fillInsideImg;

	public GameObject activeGrp;
	public GameObject pausedGrp;

	private RoadBridge roadBridge;

	public override void Init(Entity entity, int priority) {
		// Cast with as, so roadBridge is null when a different entity is passed.
		this.roadBridge = entity as RoadBridge;

		base.Init(entity, priority);
	}

	public override void Activate() {
		base.Activate();

		this.StartRefresh(GameUI.RefreshType.QUICK);
	}

	public override void Deactivate() {
		this.roadBridge = null;

		base.Deactivate();
	}

	public override void Refresh() {
		var constructionProgress = this.roadBridge.GetConstructionProgress();

		// The foreground bars fill by progress and the background by the remainder, so at 0.3
		// progress they fill 0.3 and 0.7.
		this.fillImg.fillAmount = this.fillInsideImg.fillAmount = constructionProgress;
		this.bgFillImg.fillAmount = 1f - constructionProgress;

		this.activeGrp.SetActive(true);
		this.pausedGrp.SetActive(false);
	}

	public override void OnPointerEnter(PointerEventData eventData) {
		if (!ValidatePointerInteraction(eventData)) { return; }

		GameUI.instance.uiTooltip2UI.Activate(this, LocalizationManager.GetTranslation("Under construction"), "");

		base.OnPointerEnter(eventData);
	}

	public override void OnPointerDown(PointerEventData eventData) {
		if (!ValidatePointerInteraction(eventData)) { return; }
		if (!ValidatePointerClick(eventData)) { return; }

		GameUI.instance.SelectEntity(this.roadBridge, EntityInfo2PanelUI.Section.BUILDING_CONSTRUCTION);
		
		base.OnPointerDown(eventData);
	}
}
