/*
 * Runs the full-screen map overview. Activate turns off normal camera control, switches global
 * assets into map mode and opens the sub-panel for the current category; Close reverses each of
 * these steps. Only one sub-panel is open at a time, held in currentSubPanelUI. Each frame the
 * zoom slider follows the camera's zoom factor, except while the player is dragging it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MapOverviewPanelUI : CorePanelUI
{
    /// <summary>
    /// Boat_Routes has no sub-panel of its own and opens the natural-resource one with no top bar.
    /// </summary>
    public enum Category
	{
		Natural_Resources,
		Boat_Routes,
		Fish
	}

	[Header("Header")]
    public GameObject naturalResourcesTopBarGrp;
	public GameObject waterContentsTopBarGrp;

	[Header("Panels")]
    public MapOverviewPanelNaturalResourcesSubPanelUI naturalResourceSubPanelUI;
    public MapOverviewPanelWaterContentsSubPanelUI waterContentsSubPanelUI;

    [Header("Map")]
	public MapOverviewMapHolderUI mapHolderUI;
    public Slider zoomSld;
	public RectTransform indicatorHolderTfm;
	public RectTransform testTfm;

	[Header("Islands")]
    public TextMeshProUGUI currentDiscoveredIslandsLbl;
    public TextMeshProUGUI totalIslandsLbl;

    [Header("Map")]
    public HelpPanelUI helpPanelUI;

	/// <summary>
	/// Defaults to Natural_Resources, the first enum value, and is kept between activations.
	/// </summary>
	private MapOverviewPanelUI.Category currentCategory;

	private MapOverviewPanelSubPanelUI currentSubPanelUI;

	private bool isManuallyChangingZoomSlider;

	public override void InitGame()
	{
		mapHolderUI.InitCam();
		naturalResourceSubPanelUI.InitGame();
		waterContentsSubPanelUI.InitGame();
		naturalResourceSubPanelUI.gameObject.SetActive(value: false);
		waterContentsSubPanelUI.gameObject.SetActive(value: false);
	}

    public override void Activate(float customRefreshDelay = -1f)
	{
		// ChangeCategory opens the chosen sub-panel before base.Activate runs.
		ChangeCategory(currentCategory);
		CameraManager.instance.SetEnabled(isOn: false);
		OnUpdateIslands();
		ResourceSingleton<GlobalAssetManager>.Instance.ChangeMapMode(isOn: true);
		helpPanelUI.gameObject.SetActive(value: false);
		// The help panel opens only the first time the map is opened, and the map is then recorded
		// as seen.
		if (!ProjectRomeUser.me.hasCheckedMap)
		{
			OpenHelp();
			Player.me.RegisterSeenMap();
		}
		base.Activate(1f);
	}

	private void ChangeCategory(Category newCategory)
	{
		currentCategory = newCategory;
		// The previous sub-panel is closed first so that its pooled rows and markers are released.
		// The null check covers the first call.
		currentSubPanelUI?.Close();
		naturalResourcesTopBarGrp.SetActive(value: false);
		waterContentsTopBarGrp.SetActive(value: false);
		switch (newCategory)
		{
		case Category.Natural_Resources:
			naturalResourcesTopBarGrp.SetActive(value: true);
			currentSubPanelUI = naturalResourceSubPanelUI;
			break;
		case Category.Fish:
			waterContentsTopBarGrp.SetActive(value: true);
			currentSubPanelUI = waterContentsSubPanelUI;
			break;
		case Category.Boat_Routes:
			currentSubPanelUI = naturalResourceSubPanelUI;
			break;
		}
		currentSubPanelUI.Open();
	}

	private void OnUpdateIslands()
	{
		// Example: 4 discovered land masses out of 12 shows "4" and "12".
		currentDiscoveredIslandsLbl.text = Player.me.discoveredLandMasses.Count.ToString();
		totalIslandsLbl.text = Game.instance.floorData.landMasses.Count.ToString();
	}

    protected override void CustomRefresh()
	{
		CameraManager.instance.mapCam.Render();
		currentSubPanelUI.Refresh();
	}

	public override void Close()
	{
		CameraManager.instance.SetEnabled(isOn: true);
		if (currentSubPanelUI != null)
		{
			currentSubPanelUI.Close();
		}
		ResourceSingleton<GlobalAssetManager>.Instance.ChangeMapMode(isOn: false);
		base.Close();
		GameUI.instance.CloseMapOverviewPanel(false);
	}

	private void Update()
	{
		CameraManager.instance.CustomMapCameraUpdate();
		Vector3 posForWorldObj = CameraManager.instance.GetPosForWorldObj(Player.me.headquarters.occupierData.mainBaseLayer.coord);
		// Reads posForWorldObj x and y as fractions of the indicator holder. Example: x 0.25 on an
		// 800-wide holder gives a 200 inset from the left edge with zero size.
		testTfm.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, posForWorldObj.x * indicatorHolderTfm.rect.width, 0f);
		testTfm.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, posForWorldObj.y * indicatorHolderTfm.rect.height, 0f);
		// While the player drags, the slider is not overwritten, so it does not jump back under
		// the pointer.
		if (!isManuallyChangingZoomSlider)
		{
			zoomSld.value = CameraManager.instance.GetZoomFactor();
		}
	}

    protected override void OpenHelp()
	{
		helpPanelUI.Init(Lexicon.HelpType.MapPanel, null);
	}

	/// <summary>
	/// Acts only when the toggle turns on, so the call made when a toggle turns off is ignored.
	/// </summary>
	public void ClickResourceCat(bool isOn)
	{
		if (isOn)
		{
			ChangeCategory(Category.Natural_Resources);
		}
	}

	public void ClickFishCat(bool isOn)
	{
		if (isOn)
		{
			ChangeCategory(Category.Fish);
		}
	}

	public void ClickBoatRoutesCat(bool isOn)
	{
		if (isOn)
		{
			ChangeCategory(Category.Boat_Routes);
		}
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
	/// Applied only during a drag, so the value set in Update is never sent back to the camera.
	/// </summary>
	public void ChangeZoomSliderValue(float val)
	{
		if (isManuallyChangingZoomSlider)
		{
			CameraManager.instance.SetZoomFactor(val);
		}
	}

	public void ClickVisHeader()
	{
		if (currentSubPanelUI == naturalResourceSubPanelUI)
		{
			naturalResourceSubPanelUI.OnToggleAllIndicators();
		}
		else if (currentSubPanelUI == waterContentsSubPanelUI)
		{
			waterContentsSubPanelUI.OnToggleAllIndicators();
		}
	}
}
