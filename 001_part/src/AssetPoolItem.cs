using UnityEngine;

/// <summary>
/// A prefab copy that AssetPoolManager hands out and takes back. Activate shows it, Deactivate
/// hides it; subAssetId is set for sub-asset pools.
/// </summary>
public class AssetPoolItem : MonoBehaviour {
    public int subAssetId;

    public virtual void Activate() {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Parents the item under parent, at the parent's origin, shown or hidden as visible says.
    /// </summary>
    public virtual void Activate(Transform parent, bool visible = true) {
        transform.SetParent(parent, false);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        if (visible) {
            Activate();
        } else {
            Deactivate();
        }
    }

    public virtual void Deactivate() {
        gameObject.SetActive(false);
    }
}
