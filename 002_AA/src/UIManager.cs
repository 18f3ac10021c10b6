using TMPro;
using UnityEngine;

/// <summary>
/// Owns the UI camera and the debug label (build and platform, shown while dev tools are on). Each
/// frame it lets ProjectRomeUser notice installations (DLC) that changed.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    public Camera mainCamera;
    public TextMeshProUGUI debugLbl;

    void Awake()
    {
        instance = this;
        DevTools.onToggled += DevTools_onToggled;
    }

    void OnDestroy()
    {
        DevTools.onToggled -= DevTools_onToggled;
    }

    void Update()
    {
        ProjectRomeUser.me.CheckInstallations();
    }

    private void DevTools_onToggled(bool isOn)
    {
        OnUpdateDebug();
    }

    public void OnUpdateDebug()
    {
        debugLbl.gameObject.SetActive(ResourceSingleton<DevTools>.Instance.isOn);
        debugLbl.text = "DEV " + Application.version + " " + ResourceSingleton<ProjectRomeSettings>.Instance.platformType;
    }
}
