/*
 * Runs the map overview panel. Activate opens the natural resources sub-panel, shows the
 * discovered and total island counts, disables the normal camera and switches the game into map
 * mode; Close reverses these steps. While the panel is open, Update drives the map camera each
 * frame and keeps the zoom slider matched to the camera zoom. The slider's begin and end hooks set
 * isManuallyChangingZoomSlider, so the slider and the camera zoom never write to each other at the
 * same time. InitGame must run before first use so that the map holder has its UI camera.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

public class MapEditorMapOverviewPanelUI : DraggablePanel
{
	public enum Category
	{
        Natural_Resources
	}

	[Header("Header")]
	public TextMeshProUGUI headerLbl;

    [Header("Panels")]
    public MapOverviewPanelNaturalResourcesSubPanelUI naturalResourceSubPanelUI;

    [Header("Map")]
    public MapOverviewMapHolderUI mapHolderUI;
    public Slider zoomSld;
    public RectTransform indicatorHolderTfm;
    public RectTransform testTfm;

    [Header("Islands")]
    public TextMeshProUGUI currentDiscoveredIslandsLbl;
    public TextMeshProUGUI totalIslandsLbl;

    /// <summary>
    /// True only between StartZoomChangeSlider and StopZoomChangeSlider; while set, the camera
    /// follows the slider rather than the slider following the camera.
    /// </summary>
    private bool isManuallyChangingZoomSlider;

    /// <summary>
    /// Set by ChangeCategory. Close checks it for null, so calling Close before any Activate is
    /// allowed.
    /// </summary>
    private MapOverviewPanelSubPanelUI currentSubPanelUI;

    public void InitGame()
    {
        mapHolderUI.InitCam();
        naturalResourceSubPanelUI.InitGame();
    }

    public void Activate()
    {
        ChangeCategory(Category.Natural_Resources);

        CameraManager.instance.SetEnabled(false);
        OnUpdateIslands();
        ResourceSingleton<GlobalAssetManager>.Instance.ChangeMapMode(true);
        gameObject.SetActive(true);
    }

    private void ChangeCategory(Category newCategory)
    {
        switch (newCategory)
        {
            case Category.Natural_Resources: currentSubPanelUI = naturalResourceSubPanelUI; break;                        
        }

        // The header always uses the Natural Resources key, since that is the only category.
        headerLbl.text = LocalizationManager.GetTranslation("Natural Resources");
        currentSubPanelUI.Open();
    }

    private void OnUpdateIslands()
    {
        // The map editor has no player: every island of the map counts as discovered.
        currentDiscoveredIslandsLbl.text = (Player.me != null ? Player.me.discoveredLandMasses.Count : Game.instance.floorData.landMasses.Count).ToString();
        totalIslandsLbl.text = Game.instance.floorData.landMasses.Count.ToString();
    }

    /// <summary>
    /// Forces an immediate render of the map camera, then refreshes the current sub-panel; this
    /// relies on Activate having set currentSubPanelUI.
    /// </summary>
    public void CustomRefresh()
    {
        CameraManager.instance.mapCam.Render();
        currentSubPanelUI.Refresh();
    }

    public override void Close()
    {
        CameraManager.instance.SetEnabled(true);
        if (currentSubPanelUI != null)
        {
            currentSubPanelUI.Close();
        }

        ResourceSingleton<GlobalAssetManager>.Instance.ChangeMapMode(false);
        gameObject.SetActive(false);
    }

    private void Update()
    {
        CameraManager.instance.CustomMapCameraUpdate();

        Vector3 test = new Vector3(0f, 0f, 0f);
        testTfm.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, test.x * indicatorHolderTfm.rect.width, 0f);
        testTfm.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, test.y * indicatorHolderTfm.rect.height, 0f);

        // Skipped while the user drags the slider so this write does not override their input.
        if (!isManuallyChangingZoomSlider)
        {
            zoomSld.value = CameraManager.instance.GetZoomFactor();
        }
    }

    public void ChangeResourceCat(bool isOn)
    {
    }

    public void StartZoomChangeSlider()
    {
        isManuallyChangingZoomSlider = true;
    }

    public void StopZoomChangeSlider()
    {
        isManuallyChangingZoomSlider = false;
    }

    /// <summary>
    /// Value changes caused by Update setting zoomSld.value arrive while the flag is false and are
    /// ignored here, so the camera is never re-set from its own zoom.
    /// </summary>
    public void ChangeZoomSliderValue(float val)
    {
        if (isManuallyChangingZoomSlider)
        {
            CameraManager.instance.SetZoomFactor(val);
        }
    }

    /// <summary>
    /// Toggles every indicator in the natural resources sub-panel, whatever the current category.
    /// </summary>
    public void ClickVisHeader()
    {
        naturalResourceSubPanelUI.OnToggleAllIndicators();
    }
}
