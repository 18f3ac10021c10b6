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
    /// Parents the item under parent first; isResetPosition puts it at the parent's origin.
    /// </summary>
    public virtual void Activate(Transform parent, bool isResetPosition = false) {
        transform.SetParent(parent, false);
        if (isResetPosition) {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }

        Activate();
    }

    public virtual void Deactivate() {
        gameObject.SetActive(false);
    }
}
