using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class loads ALL the prefabs into RAM at the start of every game regardless of whether they will be used or not.
/// </summary>
public class AssetPoolManager : ResourceSingleton<AssetPoolManager> {
    [Header("Main UI")]
    public List<AssetListItem> uiItems;

    [Header("Multiplayer UI")]
    public List<AssetListItem> multiplayerUiItems;

    [Header("Scenario UI")]
    public List<AssetListItem> scenarioUiItems;
       
    [Header("Projectiles")]
    public List<AssetListItem> projectileItems;

    [Header("Structural")]
    public List<AssetListItem> structuralItems;

    [Header("Natural Resources")]
    public List<AssetListItem> naturalResourceItems;

    [Header("Top Left Panels")]
    public List<AssetListItem> topLeftPanelItems;

    [Header("Entity Info Panels")]
    public List<AssetListItem> entityInfoPanelItems;

    [Header("Info item Panels")]
    public List<AssetListItem> itemInfoPanelItems;

    [Header("Cliffs")]
    public List<AssetListItem> cliffItems;

    [Header("In World Overlays")]
    public List<AssetListItem> inWorldOverlayItems;

    [Header("Effects")]
    public List<AssetListItem> effectsItems;

    [Header("Unit Wire Renders")]
    public List<AssetListItem> unitWireRenderItems;

    [Header("Miscellaneous")]
    public List<AssetListItem> items;

    [Header("Mod Items")]
    public List<AssetListItem> modItems;

    /// <summary>
    /// Stays null until CreateCache runs. The reset methods check it so they do nothing if called
    /// earlier.
    /// </summary>
    public Dictionary<Type, AssetItemPool<AssetPoolItem>> poolDict;
    public Dictionary<Type, AssetPoolItem> prefabDict = new();

    // New dictionary for subasset functionality
    public Dictionary<int, AssetItemPool<AssetPoolItem>> subAssetPoolDict;
    public Dictionary<int, AssetPoolItem> subAssetPrefabDict = new();
    // another "overflow" list for custom items i.e. maps/scenarios, madeby3rd party creators
    public Dictionary<int, AssetItemPool<AssetPoolItem>> customSubAssetPoolDict;
    public Dictionary<int, AssetPoolItem> customSubAssetPrefabDict = new();

    /// <summary>
    /// Runs once per game. A second call throws. Every sub-asset registration and every Get needs
    /// the dictionaries created here, so they all depend on this having run first.
    /// </summary>
    public void CreateCache() {
        if (poolDict != null) {
            throw new Exception("Cache has already been created");
        }

        // We instantiate an initial amount of item in each list
        poolDict = new Dictionary<Type, AssetItemPool<AssetPoolItem>>();
        subAssetPoolDict = new(); // Initialize the new dictionary
        customSubAssetPoolDict = new();

        SetupItems(uiItems);
        SetupItems(multiplayerUiItems);
        SetupItems(scenarioUiItems);
        SetupItems(projectileItems);
        SetupItems(structuralItems);
        SetupItems(naturalResourceItems);
        SetupItems(topLeftPanelItems);
        SetupItems(entityInfoPanelItems);
        SetupItems(itemInfoPanelItems);
        SetupItems(cliffItems);
        SetupItems(inWorldOverlayItems);
        SetupItems(effectsItems);
        SetupItems(unitWireRenderItems);
        SetupItems(items);
        SetupItems(modItems);
    }

    /// <summary>
    /// Pools are keyed by the prefab's runtime type, across all the lists. Two entries whose
    /// prefabs share a type make Add throw, and then the lists after it are not set up.
    /// </summary>
    void SetupItems(List<AssetListItem> items) {
        var listCount = items.Count;

        for (var l = 0; l < listCount; l++) {
            var item = items[l];
            var type = item.prefab.GetType();

            var assetItemPool = new AssetItemPool<AssetPoolItem>();

            // The editor preloads nothing, so its pools start empty and Get grows them one copy at
            // a time.
            var count = Application.isEditor ? 0 : item.initialCount;
            for (var i = 0; i < count; i++) {
                // Passing false deactivates the prefab itself before cloning, so every copy starts
                // inactive and the prefab stays inactive afterwards.
                var obj = MonoBehaviourExt.CustomInstantiate(this, item.prefab, false);
                obj.transform.SetParent(transform); // maintain heirarchy?
                assetItemPool.availablePool.Enqueue(obj);
            }

            prefabDict.Add(type, item.prefab);
            poolDict.Add(type, assetItemPool);
        }
    }


    [Serializable]
    public class AssetListItem {
        public AssetPoolItem prefab;
        public int initialCount;
    }

    /// <summary>
    /// A pooled item is in either availablePool or takenPool, never both. Get moves it to takenPool
    /// and the reset methods move it back.
    /// </summary>
    [Serializable]
    public class AssetItemPool<T> where T : AssetPoolItem {
        public T prefab;
        public int initialCount;
        public Queue<T> availablePool = new Queue<T>();
        public HashSet<T> takenPool = new HashSet<T>();
    }

    /// <summary>
    /// Only enqueues the new copy. Get dequeues it straight after.
    /// </summary>
    private T AddItem<T>() where T : AssetPoolItem {
        var prefab = prefabDict[typeof(T)];
        T item = MonoBehaviourExt.CustomInstantiate(this, (T)prefab, false);
        item.gameObject.transform.SetParent(transform); // maintain heirarchy?
        poolDict[typeof(T)].availablePool.Enqueue(item);
        return item;
    }

    /// <summary>
    /// T must be the exact runtime type of a registered prefab. A base or derived type throws
    /// KeyNotFoundException. An empty pool grows with no upper limit.
    /// </summary>
    public T Get<T>() where T : AssetPoolItem {
        var pool = poolDict[typeof(T)];

        if (pool.availablePool.Count == 0) {
            AddItem<T>();
        }

        var item = (T)pool.availablePool.Dequeue();
        pool.takenPool.Add(item);

        return item;
    }

    /// <summary>
    /// The item is always deactivated and reparented, but it is only enqueued if it was taken. A
    /// second reset of the same item does not queue it twice.
    /// </summary>
    public void ResetItem<T>(T item) where T : AssetPoolItem {
        if (poolDict == null) {
            return;
        }

        if (poolDict.TryGetValue(item.GetType(), out var pool)) {
            DeactivateItem(item);

            if (pool.takenPool.Remove(item)) {
                pool.availablePool.Enqueue(item);
            }
        }


    }

    /// <summary>
    /// Custom pools are checked first. A custom registration with the same id takes over from the
    /// built-in one.
    /// </summary>
    public void ResetSubAssetItem<T>(T item) where T : AssetPoolItem {
        if (poolDict == null) {
            return;
        }

        var id = item.subAssetId;

        if (customSubAssetPoolDict.TryGetValue(id, out var pool)) {
            DeactivateItem(item);

            if (pool.takenPool.Remove(item)) {
                pool.availablePool.Enqueue(item);
            }

            return;
        }

        if (subAssetPoolDict.TryGetValue(id, out pool)) {
            DeactivateItem(item);

            if (pool.takenPool.Remove(item)) {
                pool.availablePool.Enqueue(item);
            }
        }


    }

    /// <summary>
    /// Enumerates takenPool and clears it afterwards, because removing entries inside the foreach
    /// would throw.
    /// </summary>
    public void ResetItems<T>() where T : AssetPoolItem {
        if (poolDict == null) {
            return;
        }

        var pool = poolDict[typeof(T)];

        foreach (var item in pool.takenPool) {
            DeactivateItem(item);
            pool.availablePool.Enqueue(item);
        }

        pool.takenPool.Clear();
    }

    public void ResetSubAssetItems(int catId, int subCatId) {
        if (subAssetPoolDict == null) {
            return;
        }

        // Example: catId 2 with subCatId 5 gives 2*255+5 = 515. Ids stay unique only while
        // subCatId is below 255.
        var id = (catId * 255) + subCatId;

        if (customSubAssetPoolDict.TryGetValue(id, out var pool)) {
            foreach (var item in pool.takenPool) {
                DeactivateItem(item);
                pool.availablePool.Enqueue(item);
            }

            pool.takenPool.Clear();

            return;
        }

        if (subAssetPoolDict.TryGetValue(id, out pool)) {
            foreach (var item in pool.takenPool) {
                DeactivateItem(item);
                pool.availablePool.Enqueue(item);
            }

            pool.takenPool.Clear();
        }
    }

    private void DeactivateItem(AssetPoolItem item) {
        item.Deactivate();
        item.transform.SetParent(transform); // maintain heirarchy?
    }

    /// <summary>
    /// Must run after CreateCache, because the three dictionaries are used here without a null
    /// check.
    /// </summary>
    public void ResetEverything() {
        foreach (var keyPair in poolDict) {
            foreach (var item in keyPair.Value.takenPool) {
                DeactivateItem(item);
                keyPair.Value.availablePool.Enqueue(item);
            }

            keyPair.Value.takenPool.Clear();
        }
        foreach (var keyPair in subAssetPoolDict) {
            foreach (var item in keyPair.Value.takenPool) {
                DeactivateItem(item);
                keyPair.Value.availablePool.Enqueue(item);
            }

            keyPair.Value.takenPool.Clear();
        }
        foreach (var keyPair in customSubAssetPoolDict) {
            foreach (var item in keyPair.Value.takenPool) {
                DeactivateItem(item);
                keyPair.Value.availablePool.Enqueue(item);
            }

            keyPair.Value.takenPool.Clear();
        }
    }

    
    /// <summary>
    /// One copy is preloaded. Registering the same id again replaces both the prefab and the pool
    /// entry.
    /// </summary>
    public void RegisterSubAssetItem<T>(T prefab, int catId, int subCatId) where T : AssetPoolItem {
        Debug.LogFormat("RegisterSubAssetItem - typeOf: {0}, catId: {1}, subCatId: {2}", prefab.GetType(), catId, subCatId);
        var id = (catId * 255) + subCatId;

        var assetItemPool = new AssetItemPool<AssetPoolItem>();

        // instantiate one, then kill it to initialise
        var obj = MonoBehaviourExt.CustomInstantiate(this, prefab, false);
        obj.transform.SetParent(transform); // maintain heirarchy?
        // The id is stamped on the prefab as well. AddSubAssetItem copies it from there to later
        // clones, and ResetSubAssetItem finds the pool by it.
        obj.subAssetId = prefab.subAssetId = id;
        assetItemPool.availablePool.Enqueue(obj);

        subAssetPrefabDict[id] = prefab;
        subAssetPoolDict[id] = assetItemPool;
    }

    /// <summary>
    /// The first registration for an id wins. Later calls with that id are ignored until
    /// ClearCustomSubAssets.
    /// </summary>
    public void RegisterCustomSubAssetItem<T>(T prefab, int catId, int subCatId) where T : AssetPoolItem {
        Debug.LogFormat("RegisterCustomSubAssetItem - typeOf: {0}, catId: {1}, subCatId: {2}", prefab.GetType(), catId, subCatId);
        var id = (catId * 255) + subCatId;

        if (customSubAssetPrefabDict.ContainsKey(id)) {
            return;
        }

        var assetItemPool = new AssetItemPool<AssetPoolItem>();

        // instantiate one, then kill it to initialise
        var obj = MonoBehaviourExt.CustomInstantiate(this, prefab, false);
        obj.transform.SetParent(transform); // maintain heirarchy?
        assetItemPool.availablePool.Enqueue(obj);

        obj.subAssetId = prefab.subAssetId = id;

        customSubAssetPrefabDict[id] = prefab;
        customSubAssetPoolDict[id] = assetItemPool;
    }

    private T AddSubAssetItem<T>(int id, Dictionary<int, AssetPoolItem> prefabDict, AssetItemPool<AssetPoolItem> pool)
        where T : AssetPoolItem {
        var prefab = prefabDict[id];
        T item = MonoBehaviourExt.CustomInstantiate(this, (T)prefab, false);
        item.subAssetId = prefab.subAssetId;
        item.gameObject.transform.SetParent(transform); // maintain heirarchy?
        pool.availablePool.Enqueue(item);
        return item;
    }

    /// <summary>
    /// Returns null when neither registry has the id. Otherwise it behaves like Get, growing the
    /// matching pool on demand.
    /// </summary>
    public T GetSubAssetItem<T>(int catId, int subCatId) where T : AssetPoolItem {
        var id = (catId * 255) + subCatId;
        var isCustom = true;

        // firstly we check the custom subassets
        if (!customSubAssetPoolDict.TryGetValue(id, out var pool)) {
            isCustom = false;
            if (!subAssetPoolDict.TryGetValue(id, out pool)) {
                return null;
            }
        }

        if (pool.availablePool.Count == 0) {
            AddSubAssetItem<T>(id, isCustom ? customSubAssetPrefabDict : subAssetPrefabDict, pool);
        }

        var item = (T)pool.availablePool.Dequeue();
        pool.takenPool.Add(item);

        return item;
    }

    /// <summary>
    /// Destroys the registered custom prefabs and their pooled copies. After this, ids that also have a built-in
    /// registration resolve to the built-in pool.
    /// </summary>
    public void ClearCustomSubAssets() {
        foreach (var one in customSubAssetPrefabDict.Values) {
            Destroy(one.gameObject);
        }

        if (customSubAssetPoolDict != null) {
            foreach (var pool in customSubAssetPoolDict.Values) {
                foreach (var item in pool.availablePool) {
                    if (item) Destroy(item.gameObject);
                }
                foreach (var item in pool.takenPool) {
                    if (item) Destroy(item.gameObject);
                }
            }
        }

        customSubAssetPrefabDict.Clear();
        customSubAssetPoolDict?.Clear();
    }
}
