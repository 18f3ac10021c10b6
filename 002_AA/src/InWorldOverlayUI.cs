/*
 * Base for screen-space overlays pinned to a world point. SetPosition stores the point, and
 * CustomUpdate projects it through the camera into the overlay holder's rect. Activate caches the
 * camera and the holder size, resets the vertical offset and places the overlay once.
 */
using UnityEngine;

public class InWorldOverlayUI : AssetPoolItem {
	public RectTransform mainRect;

	protected Vector3 worldPos;

	private float targetHolderWidth;
	private float targetHolderHeight;

	private Camera cam;

	protected float curYOffset;

	public void SetPosition(Vector3 worldPos) {
		this.worldPos = worldPos;
	}

	public override void Activate() {
		this.cam = CameraManager.instance.cam;

		this.targetHolderWidth = GameUI.instance.inWorldOverlayHolder.rect.width;
		this.targetHolderHeight = GameUI.instance.inWorldOverlayHolder.rect.height;

		this.curYOffset = 0f;

		this.CustomUpdate();

		base.Activate();
	}

	public override void Deactivate() {
		cam = null;

		base.Deactivate();
	}

	public virtual void CustomUpdate() {
		if (cam == null) { return; }
		
		var viewport = cam.WorldToViewportPoint(worldPos);
		
		// Viewport coordinates run from 0 to 1, so viewport (0.5, 0.25) in a 1920 by 1080 holder
		// lands at (960, 270), plus curYOffset.
		var localPosition = new Vector2(viewport.x* targetHolderWidth, viewport.y*targetHolderHeight + curYOffset);
		
		mainRect.anchoredPosition = localPosition;
	}
}
