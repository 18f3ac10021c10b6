using UnityEngine;

/// <summary>
/// The game's boot class: the first scene's object. It creates the managers the program runs on
/// and starts the platform's store check; the program starts in MAIN_MENU mode.
/// </summary>
public class CoreManager : MonoBehaviour
{
    public enum Mode
    {
        MAIN_MENU,
        GAMEPLAY,
        SCENARIO_EDITOR
    }

    public static CoreManager instance;

    public Mode mode = Mode.MAIN_MENU;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        ResourceSingleton<AssetPoolManager>.Instance.CreateCache();

        if (ResourceSingleton<ProjectRomeSettings>.Instance.platformType == ProjectRomeSettings.PlatformType.Epic)
        {
            StartCoroutine(ResourceSingleton<EpicStoreManager>.Instance.InitCo());
        }
    }
}
