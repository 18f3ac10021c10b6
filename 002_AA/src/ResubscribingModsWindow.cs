/*
 * Resubscribes a list of workshop items one at a time while showing an animated message. Each
 * subscribe event removes that id from the list and requests the head of the list; an empty list
 * closes the window, which also ends the dot animation loop.
 */
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using I2.Loc;
using TMPro;
using UnityEngine;

public class ResubscribingModsWindow : ProjectRomeWindow {

	public TextMeshProUGUI messageLbl;
	
	Params param;
	int dotIndex = 0;
	float dotTimer;

	#region Messages

	protected override void Enable() {
		base.Enable();
		WorkshopManager.onSubscribeEvent += WorkshopManagerOnonSubscribeEvent;
	}
	
	protected override void Disable() {
		base.Disable();
		WorkshopManager.onSubscribeEvent -= WorkshopManagerOnonSubscribeEvent;
	}

	/// <summary>
	/// List.Remove does nothing for an id not in the list, in which case the same head id is
	/// requested again.
	/// </summary>
	void WorkshopManagerOnonSubscribeEvent(ulong id) {
		param.workshopIds.Remove(id);
		ResubscribeNextMod();
	}

	void ResubscribeNextMod() {
		if (param.workshopIds.Count > 0) {
			ResourceSingleton<WorkshopManager>.Instance.SubscribeItem(param.workshopIds[0]);
		}
		else {
			CloseSelf();
		}
	}

	#endregion
	
	IEnumerator ResubscribeMods() {
		// initial wait so the window opens/draws correctly
		yield return new WaitForSeconds(0.1f);

		while (param.workshopIds.Count > 0) {
			dotTimer += Time.unscaledDeltaTime;
			// Dots step every 0.4 unscaled seconds through 0, 1, 2, 3 and back to 0, so a paused
			// game does not stop the animation.
			if (dotTimer > 0.4f) {
				dotIndex++;
				if (dotIndex > 3) {
					dotIndex = 0;
				}

				dotTimer = 0;
			}

			string str = LocalizationManager.GetTranslation("ResubscribingModsMessage");
			for (int x = 0; x < dotIndex; x++) {
				str += ".";
			}

			messageLbl.text = str;

			yield return null;
		}
	}
	
	protected override IEnumerator ProcessOpen(WindowParams parameters) {
		param = parameters as Params;

		messageLbl.text = LocalizationManager.GetTranslation("ResubscribingModsMessage");
		dotIndex = 0;
		dotTimer = 0;
		
		return base.ProcessOpen(parameters);
	}

	protected override void OnOpenComplete() {
		base.OnOpenComplete();
		StartCoroutine(ResubscribeMods());
		ResubscribeNextMod();
	}

	public class Params : WindowParams {
		public List<ulong> workshopIds;
	}

	public void ClickOK() {
		CloseSelf();
	}
}
