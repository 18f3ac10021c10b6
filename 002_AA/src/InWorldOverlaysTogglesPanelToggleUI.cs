/*
 * Pairs a UI toggle with the in-world overlay type it controls.
 */
using UnityEngine;
using UnityEngine.UI;

public class InWorldOverlaysTogglesPanelToggleUI : BaseMonoBehaviour {
	public Toggle mainTgl;
	public InWorldEntityOverlayBaseUI.Type overlayType;
}
