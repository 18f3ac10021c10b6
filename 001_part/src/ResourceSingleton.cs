using UnityEngine;

/// <summary>
/// A singleton made from the prefab at Resources/&lt;type name&gt;. The first read of Instance loads
/// and instantiates it and keeps it across scene loads; once destroyed, the next read makes it again.
/// </summary>
public class ResourceSingleton<T> : MonoBehaviour where T : ResourceSingleton<T> {
    private static T instance;

    public static T Instance {
        get {
            if (instance == null) {
                instance = Instantiate(Resources.Load<T>(typeof(T).Name));
                instance.name = typeof(T).Name;
                DontDestroyOnLoad(instance.gameObject);
            }

            return instance;
        }
    }

    protected virtual void OnDestroy() {
        if (instance == this) {
            instance = null;
        }
    }
}
