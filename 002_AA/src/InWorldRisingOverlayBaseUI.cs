/*
 * Base for overlays that float upward and fade out over a set number of game ticks, then return
 * themselves to the pool. Activate resets the counters and alpha and starts counting from the
 * current tick.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InWorldRisingOverlayBaseUI: InWorldOverlayUI {
	public CanvasGroup canvasGrp;

	float offsetAmount = 1f;
	int targetTickCount = 120;
	int endFadeTickCount = 10;
	
	Item item;
	
	float curOffsetAmount;
	int count;
	int lastTick;

	protected void SetDurationTicks(int newTargetTickCount) {
		this.targetTickCount = newTargetTickCount;
	}

	public override void Activate() {
		GameUI.instance.AddActiveInWorldOverlay(this);

		this.count = 0;
		curOffsetAmount = offsetAmount;
		canvasGrp.alpha = 1f;

		this.lastTick = Game.instance.gameTick;

		base.Activate();
	}

	public override void Deactivate()
	{
		GameUI.instance.RemoveActiveInWorldOverlay(this);

		base.Deactivate();
	}

	public override void CustomUpdate() {
		base.CustomUpdate();
		// Catches up on every game tick since the last update. Each tick raises the offset by a
		// step that shrinks by 2 percent: 1, then 0.98, then 0.9604.
		while (this.lastTick < Game.instance.gameTick) {
			this.curYOffset += curOffsetAmount;

			curOffsetAmount *= 0.98f;

			this.count++;

			this.lastTick++;
		}

		// With the defaults of 120 ticks and 10 fade ticks, alpha starts falling after tick 110,
		// reads 0.5 at tick 115, and the overlay is pooled once it reaches 120.
		if (this.count > targetTickCount - endFadeTickCount) {
			this.canvasGrp.alpha = (float)(targetTickCount - count) / (float)endFadeTickCount;

			if (this.count >= targetTickCount) {
				ResourceSingleton<AssetPoolManager>.Instance.ResetItem(this);
			}
		}
	}
}
