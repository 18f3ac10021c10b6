/*
 * Mirrors the user's stored control preferences from ProjectRomeUser.me into toggles, sliders and
 * labels when the window opens, then writes each user change back through a ProjectRomeUser.me
 * Change method and refreshes the labels that depend on it. Most settings use an on/off pair of
 * toggles, and each handler acts only when its own toggle turns on, so the partner switching off
 * is ignored. The isSettingToggles flag keeps events fired by the window's own toggle updates from
 * being treated as user changes. Campaign unlock and reset run only after confirmation in an
 * AlertWindow overlay, and closing or right-clicking returns to OptionsWindow.
 */
using System.Collections;
using MiroRix.UI;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameControlsWindow : ProjectRomeWindow
{
    [Header("Free Road Post Placement")]
    public Toggle freeRoadPostPlacementOnTgl;
    public Toggle freeRoadPostPlacementOffTgl;

    [Header("Eight Speed")]
    public Toggle eightSpeedOnTgl;
    public Toggle eightSpeedOffTgl;

    [Header("Edge Pan")]
    public Toggle edgePanOnTgl;
    public Toggle edgePanOffTgl;
    public Slider edgePanSensitivitySld;
    public TextMeshProUGUI edgePanSensitivityValueLbl;
    public TextMeshProUGUI edgePanSensitivityTitleLbl;

    [Header("Middle Mouse")]
    public Toggle mousePanRotateSwappedTgl;
    public Toggle middleMouseInvertXOnTgl;
    public Toggle middleMouseInvertXOffTgl;
    public Toggle middleMouseInvertYOnTgl;
    public Toggle middleMouseInvertYOffTgl;

    [Header("Zoom")]
    public Toggle zoomInvertOnTgl;
    public Toggle zoomInvertOffTgl;
    public Slider zoomSensitivitySld;
    public TextMeshProUGUI zoomSensitivityLbl;

    [Header("UI Text Scale")]
    public Toggle uiTextScaleNormalTgl;
    public Toggle uiTextScaleLargeTgl;

    [Header("UI Aspect Lock")]
    public Toggle uiAspectLockWidthTgl;
    public Toggle uiAspectLockHeightTgl;

    public Toggle tickDisplayedOnTgl;
    public Toggle tickDisplayedOffTgl;

    [Header("Auto-Save")]
    public Button autoSaveIntervalDecBtn;
    public TextMeshProUGUI autoSaveIntervalValueLbl;
    public Button autoSaveIntervalIncBtn;
    public Button autoSaveCountDecBtn;
    public TextMeshProUGUI autoSaveCountValueLbl;
    public Button autoSaveCountIncBtn;

    [Header("Username")]
    public GameObject usernameGrp;
    public TextMeshProUGUI usernameLbl;

    /// <summary>
    /// Starts true so handlers ignore events while ProcessOpen fills the controls. ProcessOpen
    /// clears it at its end, and the refresh methods raise it again around their isOn assignments,
    /// because those assignments fire onValueChanged.
    /// </summary>
    bool isSettingToggles = true;

    /// <summary>
    /// The close button and right-click both end here, going back to OptionsWindow.
    /// </summary>
    void DoBack()
    {
        WindowManager.instance.OpenWindow<OptionsWindow>();
    }

    protected override void OnRightClick()
    {
        DoBack();
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        // SetIsOnWithoutNotify loads the stored value without firing handlers, and each pair gets
        // complementary values so exactly one toggle of the pair is on.
        freeRoadPostPlacementOnTgl.SetIsOnWithoutNotify(ProjectRomeUser.me.hasFreeRoadPostPlacement);
        freeRoadPostPlacementOffTgl.SetIsOnWithoutNotify(!ProjectRomeUser.me.hasFreeRoadPostPlacement);

        eightSpeedOnTgl.SetIsOnWithoutNotify(ProjectRomeUser.me.hasEightSpeed);
        eightSpeedOffTgl.SetIsOnWithoutNotify(!ProjectRomeUser.me.hasEightSpeed);

        edgePanOnTgl.SetIsOnWithoutNotify(ProjectRomeUser.me.isEdgePanEnabled);
        edgePanOffTgl.SetIsOnWithoutNotify(!ProjectRomeUser.me.isEdgePanEnabled);
        // Unlike the toggles, assigning Slider.value raises onValueChanged when the value differs,
        // which sends the loaded factor back through ChangeEdgePanSensitivityFactor. The label is
        // refreshed explicitly because an unchanged value raises no event.
        edgePanSensitivitySld.value = ProjectRomeUser.me.edgePanSensitivityFactor;
        OnRefreshEdgePan();

        middleMouseInvertXOnTgl.SetIsOnWithoutNotify(ProjectRomeUser.me.isMiddleMouseInvertedX);
        middleMouseInvertXOffTgl.SetIsOnWithoutNotify(!ProjectRomeUser.me.isMiddleMouseInvertedX);
        middleMouseInvertYOnTgl.SetIsOnWithoutNotify(ProjectRomeUser.me.isMiddleMouseInvertedY);
        middleMouseInvertYOffTgl.SetIsOnWithoutNotify(!ProjectRomeUser.me.isMiddleMouseInvertedY);

        zoomInvertOnTgl.SetIsOnWithoutNotify(ProjectRomeUser.me.isZoomInverted);
        zoomInvertOffTgl.SetIsOnWithoutNotify(!ProjectRomeUser.me.isZoomInverted);
        zoomSensitivitySld.value = ProjectRomeUser.me.zoomSensitivityFactor;
        OnRefreshZoom();

        // Text scale and aspect lock go through their refresh methods, which assign isOn with
        // notification under the isSettingToggles guard.
        OnRefreshUITextScaleToggles();
        OnRefreshAspectLockToggles();

        tickDisplayedOnTgl.SetIsOnWithoutNotify(ProjectRomeUser.me.isTickDisplayed);
        tickDisplayedOffTgl.SetIsOnWithoutNotify(!ProjectRomeUser.me.isTickDisplayed);

        OnRefreshAutoSaveInterval();
        OnRefreshAutoSaveCount();
        OnRefreshUsername();

        // From here on, only user interaction reaches the guarded handlers.
        isSettingToggles = false;

        return base.ProcessOpen(parameters);
    }

    public override void FinaliseDestroy()
    {
        base.FinaliseDestroy();
    }

    void OnRefreshEdgePan()
    {
        // Title and value grey out while edge pan is off, but the slider stays usable. The value
        // shows one decimal, so a factor of 2 reads "x2.0".
        edgePanSensitivityTitleLbl.color = ProjectRomeUser.me.isEdgePanEnabled ? Color.white : Color.gray;
        edgePanSensitivityValueLbl.color = ProjectRomeUser.me.isEdgePanEnabled ? Color.white : Color.gray;
        edgePanSensitivityValueLbl.text = "x" + edgePanSensitivitySld.value.ToString("0.0");
    }

    void OnRefreshZoom()
    {
        zoomSensitivityLbl.text = "x" + zoomSensitivitySld.value.ToString("0.0");
    }

    /// <summary>
    /// Stores the choice, then re-syncs both toggles from the stored flag, so the pair shows what
    /// ChangeUITextScale actually kept.
    /// </summary>
    void UpdateUITextScale(bool isLarge)
    {
        ProjectRomeUser.me.ChangeUITextScale(isLarge);
        OnRefreshUITextScaleToggles();
    }

    void OnRefreshUITextScaleToggles()
    {
        // Raised because assigning isOn fires onValueChanged, which would otherwise call
        // UpdateUITextScale again.
        isSettingToggles = true;

        uiTextScaleNormalTgl.isOn = !ProjectRomeUser.me.isUITextScaleLarge;
        uiTextScaleLargeTgl.isOn = ProjectRomeUser.me.isUITextScaleLarge;

        isSettingToggles = false;
    }

    /// <summary>
    /// Forwards the width-toggle choice to ChangeUIAspectLockHeight, then re-reads
    /// isUIAspectMatchWidth to set both toggles, so the toggles show whatever flag that call
    /// leaves.
    /// </summary>
    void UpdateUIAspectLockWidth(bool isOn)
    {
        ProjectRomeUser.me.ChangeUIAspectLockHeight(isOn);
        OnRefreshAspectLockToggles();
    }

    void OnRefreshAspectLockToggles()
    {
        isSettingToggles = true;

        // The width toggle follows isUIAspectMatchWidth and the height toggle gets the opposite.
        uiAspectLockWidthTgl.isOn = ProjectRomeUser.me.isUIAspectMatchWidth;
        uiAspectLockHeightTgl.isOn = !ProjectRomeUser.me.isUIAspectMatchWidth;

        isSettingToggles = false;
    }

    void OnRefreshAutoSaveInterval()
    {
        // int.MaxValue marks auto-save as disabled and is shown as the localized "Off". Any other
        // value is inserted into the AutoSaveLength template; for example, 5 becomes that template
        // filled with "5".
        if (ProjectRomeUser.me.autoSaveInterval == int.MaxValue) {
            autoSaveIntervalValueLbl.text = LocalizationManager.GetTranslation("Off");
        } else {
            autoSaveIntervalValueLbl.text = ReusableData.FormatString(LocalizationManager.GetTranslation("AutoSaveLength"), ProjectRomeUser.me.autoSaveInterval.ToString());
        }
    }

    void OnRefreshAutoSaveCount()
    {
        autoSaveCountValueLbl.text = ProjectRomeUser.me.autoSaveCount.ToString();
    }

    void OnRefreshUsername()
    {
        // The username row is hidden on the Itch platform, and its label is only filled when the
        // row is shown.
        bool isEnabled = ResourceSingleton<ProjectRomeSettings>.Instance.platformType != ProjectRomeSettings.PlatformType.Itch;
        usernameGrp.SetActive(isEnabled);

        if (isEnabled) {
            usernameLbl.text = ProjectRomeUser.me.name;
        }
    }

    /// <summary>
    /// After the stored flag changes, the sensitivity labels are refreshed so their colour matches
    /// the new state.
    /// </summary>
    void ChangeEdgePan(bool isOn)
    {
        ProjectRomeUser.me.ChangeEdgePan(isOn);
        OnRefreshEdgePan();
    }

    /// <summary>
    /// Invert X, invert Y and zoom invert only store the value, since no other control on this
    /// screen depends on them.
    /// </summary>
    void ChangeMiddleMouseInvertX(bool isOn)
    {
        ProjectRomeUser.me.ChangeMiddleMouseInvertedX(isOn);
    }

    void ChangeMiddleMouseInvertY(bool isOn)
    {
        ProjectRomeUser.me.ChangeMiddleMouseInvertedY(isOn);
    }

    void ChangeZoomInvert(bool isOn)
    {
        ProjectRomeUser.me.ChangeZoomInverted(isOn);
    }

    #region Public Methods
    public void ClickClose()
    {
        DoBack();
    }

    /// <summary>
    /// Every paired handler has the same shape: events for a toggle turning off and events from the
    /// window's own updates are dropped. The "On" toggle stores true and the "Off" toggle stores
    /// false.
    /// </summary>
    public void OnEightSpeedOnChanged(bool isOn)
    {
        if (isOn && !isSettingToggles) {
            ProjectRomeUser.me.ChangeEightSpeed(true);
        }
    }

    public void OnEightSpeedOffChanged(bool isOn)
    {
        if (isOn && !isSettingToggles) {
            ProjectRomeUser.me.ChangeEightSpeed(false);
        }
    }

    public void OnFreeRoadPostPlacementOnChanged(bool isOn)
    {
        if (isOn && !isSettingToggles) {
            ProjectRomeUser.me.ChangeFreeRoadPostPlacement(true);
        }
    }

    public void OnFreeRoadPostPlacementOffChanged(bool isOn)
    {
        if (isOn && !isSettingToggles) {
            ProjectRomeUser.me.ChangeFreeRoadPostPlacement(false);
        }
    }

    public void OnEdgePanOnChanged(bool isOn)
    {
        if (isOn && !isSettingToggles) {
            ChangeEdgePan(true);
        }
    }

    public void OnEdgePanOffChanged(bool isOn)
    {
        if (isOn && !isSettingToggles) {
            ChangeEdgePan(false);
        }
    }

    /// <summary>
    /// Slider handlers have no isSettingToggles guard, so they also run when ProcessOpen assigns
    /// the slider values.
    /// </summary>
    public void OnEdgeSensitivityFactorChanged(float val)
    {
        ProjectRomeUser.me.ChangeEdgePanSensitivityFactor(val);
        OnRefreshEdgePan();
    }

    public void OnMiddleMouseInvertedXOnChanged(bool isOn)
    {
        if (isOn && !isSettingToggles) {
            ChangeMiddleMouseInvertX(true);
        }
    }

    public void OnMiddleMouseInvertedXOffChanged(bool isOn)
    {
        if (isOn && !isSettingToggles) {
            ChangeMiddleMouseInvertX(false);
        }
    }

    public void OnMiddleMouseInvertedYOnChanged(bool isOn)
    {
        if (isOn && !isSettingToggles) {
            ChangeMiddleMouseInvertY(true);
        }
    }

    public void OnMiddleMouseInvertedYOffChanged(bool isOn)
    {
        if (isOn && !isSettingToggles) {
            ChangeMiddleMouseInvertY(false);
        }
    }

    public void OnZoomInvertOnChanged(bool isOn)
    {
        if (isOn && !isSettingToggles) {
            ChangeZoomInvert(true);
        }
    }

    public void OnZoomInvertOffChanged(bool isOn)
    {
        if (isOn && !isSettingToggles) {
            ChangeZoomInvert(false);
        }
    }

    public void OnZoomSensitivityFactorChanged(float val)
    {
        ProjectRomeUser.me.ChangeZoomSensitivityFactor(val);
        OnRefreshZoom();
    }

    public void OnUITextScaleNormalToggled(bool isOn)
    {
        if (!isSettingToggles && isOn) {
            UpdateUITextScale(false);
        }
    }

    public void OnUITextScaleLargeToggled(bool isOn)
    {
        if (!isSettingToggles && isOn) {
            UpdateUITextScale(true);
        }
    }

    public void OnUIAspectLockWidthToggled(bool isOn)
    {
        if (!isSettingToggles && isOn) {
            UpdateUIAspectLockWidth(true);
        }
    }

    public void OnUIAspectLockHeightToggled(bool isOn)
    {
        if (!isSettingToggles && isOn) {
            UpdateUIAspectLockWidth(false);
        }
    }

    public void OnTickDisplayedOnToggled(bool isOn)
    {
        if (isOn && !isSettingToggles) {
            ProjectRomeUser.me.ChangeTickDisplayed(true);
        }
    }

    public void OnTickDisplayedOffToggled(bool isOn)
    {
        if (isOn && !isSettingToggles) {
            ProjectRomeUser.me.ChangeTickDisplayed(false);
        }
    }

    /// <summary>
    /// ChangeAutoSaveInterval and ChangeAutoSaveCount receive a signed step of -1 or +1. Any limit,
    /// or any switch to the Off value, is decided inside them, and the label then re-reads the
    /// stored value.
    /// </summary>
    public void OnAutoSaveIntervalDecreased()
    {
        ProjectRomeUser.me.ChangeAutoSaveInterval(-1);

        OnRefreshAutoSaveInterval();
    }

    public void OnAutoSaveIntervalIncreased()
    {
        ProjectRomeUser.me.ChangeAutoSaveInterval(1);

        OnRefreshAutoSaveInterval();
    }

    public void OnAutoSaveCountDecreased()
    {
        ProjectRomeUser.me.ChangeAutoSaveCount(-1);

        OnRefreshAutoSaveCount();
    }

    public void OnAutoSaveCountIncreased()
    {
        ProjectRomeUser.me.ChangeAutoSaveCount(1);

        OnRefreshAutoSaveCount();
    }

    /// <summary>
    /// Opens the username window tagged with the Options source type.
    /// </summary>
    public void OnChangeUsername()
    {
        WindowManager.instance.OpenWindow<SetUsernameWindow>(new SetUsernameWindowParams { sourceType = SetUsernameWindow.SourceType.Options });
    }

    /// <summary>
    /// The unlock runs only if the user confirms the overlay; the yesAction lambda makes the call.
    /// </summary>
    public void ClickCampaignUnlockAll()
    {
        WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams {
            showBackgroundFade = true,
            message = LocalizationManager.GetTranslation("GameControls_UnlockAllWarning"),
            yesAction = () => {
                ProjectRomeUser.me.UnlockAll();
            }
        });
    }

    public void ClickCampaignResetProgress()
    {
        WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams {
            showBackgroundFade = true,
            message = LocalizationManager.GetTranslation("GameControls_ResetWarning"),
            yesAction = () => {
                ProjectRomeUser.me.ClearCampaignProgress();
            }
        });
    }

    /// <summary>
    /// Shows its own DLC1 warning text, but the confirmed action is the same UnlockAll call used by
    /// ClickCampaignUnlockAll.
    /// </summary>
    public void ClickDLC1UnlockAll()
    {
        WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams {
            showBackgroundFade = true,
            message = LocalizationManager.GetTranslation("GameControls_UnlockAllDLC1Warning"),
            yesAction = () => {
                ProjectRomeUser.me.UnlockAll();
            }
        });
    }

    /// <summary>
    /// Shows its own DLC1 warning text, but the confirmed action is the same ClearCampaignProgress
    /// call used by ClickCampaignResetProgress.
    /// </summary>
    public void ClickDLC1ResetProgress()
    {
        WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams {
            showBackgroundFade = true,
            message = LocalizationManager.GetTranslation("GameControls_ResetDLC1Warning"),
            yesAction = () => {
                ProjectRomeUser.me.ClearCampaignProgress();
            }
        });
    }
    #endregion
}
