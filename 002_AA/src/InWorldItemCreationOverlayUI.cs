/*
 * Rising icon shown one unit above a unit's render when an item is created. A positive delay makes
 * Activate start a CoreManager coroutine that activates after that many seconds; otherwise
 * activation happens at once. Deactivate stops the coroutine if it is still pending.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InWorldItemCreationOverlayUI: InWorldRisingOverlayBaseUI {
	private float delay;
	private Coroutine activateCo;

	public Image iconImg;

	public void Init(Item item, EntityRender unitRender, float delay) {
		this.iconImg.sprite = IconManager.instance.GetSpriteIcon(item.typeId);

		this.SetPosition(unitRender.transform.position + new Vector3(0f, 1f, 0f));

		this.delay = delay;
	}

	public override void Activate() {
		if (this.delay > 0f) {
			this.activateCo = CoreManager.instance.StartCoroutine(this.DelayCo(delay));
		}
		else {
			base.Activate();
		}
	}

	public override void Deactivate() {
		if (this.activateCo != null) {
			CoreManager.instance.StopCoroutine(this.activateCo);
		}
		this.activateCo = null;

		base.Deactivate();
	}

	private IEnumerator DelayCo(float delay) {
		yield return new WaitForSeconds(delay);
		base.Activate();
	}
}
