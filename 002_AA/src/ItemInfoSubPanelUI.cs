/*
 * Base for item info sub-panels: Open and Close show or hide the object, and Refresh does nothing
 * unless overridden.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ItemInfoSubPanelUI : BaseMonoBehaviour {
    public virtual void Open() {
        gameObject.SetActive(true);
    }

    public virtual void Close() {
        gameObject.SetActive(false);
    }

    public virtual void Refresh() {
    }
}
