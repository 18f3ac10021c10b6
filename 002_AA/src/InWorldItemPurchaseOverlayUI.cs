/*
 * Rising icon with a price, shown half a unit above a world position for a purchase. The price is
 * formatted to one decimal place, so 12.345 shows as 12.3. A positive delay defers activation
 * through a CoreManager coroutine, which Deactivate stops if it has not yet run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InWorldItemPurchaseOverlayUI: InWorldRisingOverlayBaseUI {
	private float delay;
	private Coroutine activateCo;

	public Image iconImg;
	public TextMeshProUGUI priceLbl;

	public void Init(ItemID itemTypeId, float price, Vector3 position, float delay) {
		this.iconImg.sprite = IconManager.instance.GetSpriteIcon(itemTypeId);
		this.priceLbl.text = price.ToString("0.0");

		this.SetPosition(position + new Vector3(0f, 0.5f, 0f));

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
