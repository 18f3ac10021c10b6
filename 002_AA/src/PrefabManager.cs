using UnityEngine;

/// <summary>
/// Holds the prefabs made at run time for the current game (from a map's or mod's content). They
/// are kept as inactive children of this manager and destroyed when the game is unloaded.
/// </summary>
public class PrefabManager : MonoBehaviour
{
    public static PrefabManager instance;

    void Awake()
    {
        instance = this;
    }

    public void UnloadCustomPrefabs()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }
}
