/*
 * Highlight marker that follows a building render. It is registered with GameUI while active and
 * takes its position from the render on each CustomUpdate, so Init must set the render before
 * Activate.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InWorldReligousHighlighterOverlayUI : InWorldOverlayUI {
	private BuildingRender buildingRender;

	public void Init(BuildingRender buildingRender) {
		this.buildingRender = buildingRender;
	}

	public override void Activate() {
		GameUI.instance.AddActiveInWorldOverlay(this);

		base.Activate();
	}

	public override void Deactivate() {
		buildingRender = null;

		GameUI.instance.RemoveActiveInWorldOverlay(this);

		base.Deactivate();
	}

	public override void CustomUpdate() {
		base.CustomUpdate();

		this.SetPosition(this.buildingRender.GetInWorldOverlayPosition());
	}
}
