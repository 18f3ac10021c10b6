using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// The in-game UI root. In-world overlays (markers that follow a world point) live under
/// inWorldOverlayHolder; the active ones are moved every frame.
/// </summary>
public class GameUI : MonoBehaviour
{
    /// <summary>
    /// How often an in-world overlay refreshes its content: QUICK for ones that change fast.
    /// </summary>
    public enum RefreshType
    {
        QUICK,
        NORMAL
    }

    /// <summary>
    /// The panels the top-left buttons open.
    /// </summary>
    public enum TopLeftPanelType
    {
        _NONE,
        MARKET,
        MAP_OVERVIEW
    }

    public static GameUI instance;

    public RectTransform inWorldOverlayHolder;
    public GameObject topCentreGrp;
    public EntityInfo2PanelUI entityInfoPanel2UI;
    public MapOverviewPanelUI mapOverviewPanelUI;
    public InfoToast infoToast;
    public ConstructionPanelUI constructionPanelUI;
    public UITooltip2UI uiTooltip2UI;
    /// <summary>
    /// The game's panels and widgets; hidden in screenshot mode.
    /// </summary>
    public GameObject mainGrp;
    public MarketPanel marketPanel;
    /// <summary>
    /// The one help box that top-left panels open about themselves, shown in the panel's holder.
    /// </summary>
    public HelpPanelUI topLeftHelpPanelUI;
    /// <summary>
    /// The confirmation box panels ask through (e.g. before dismantling).
    /// </summary>
    public AlertPanelUI alertPanelUI;
    public TechResearchOverview2PanelUI techResearchOverview2PanelUI;

    [Header("HUD")]
    public GameSpeedWidgetUI gameSpeedWidgetUI;
    public GameSpeedWidgetMultiplayerSpeedRequestsUI gameSpeedWidgetMultiplayerSpeedRequestsUI;
    public GameTimeWidgetUI gameTimeWidgetUI;
    public List<GameTopLeftButton> topLeftButtons = new List<GameTopLeftButton>();
    public GameTopLeftTechAlertUI topLeftTechAlertUI;
    public GameScenarioPanelUI gameScenarioPanelUI;
    public GameTaskListPanelUI gameTaskListPanelUI;
    public Tutorial1PanelUI tutorial1PanelUI;
    public TutorialDialogueOverlayPanelUI tutorialDialogueOverlayPanelUI;
    /// <summary>
    /// The running tutorial's dialogue: the current segment's text, Next where it has no objectives.
    /// </summary>
    public TutorialBlackoutDialogueOverlayUI tutorialBlackoutDialogueOverlayUI;
    public ScenarioCustomIntroPanelUI scenarioCustomIntroPanelUI;
    /// <summary>
    /// The tooltip that follows the pointer over the map.
    /// </summary>
    public Tooltip2UI tooltip2UI;
    public InfoPanelUI infoPanelUI;
    /// <summary>
    /// Dev tools: the map's detail texture shown over the game.
    /// </summary>
    public UnityEngine.UI.RawImage debugMainDetailTextureImg;

    public bool isScreenshotMode { get; private set; }
    public bool isGameInited { get; private set; }
    /// <summary>
    /// The panel the top-left buttons have open; _NONE when none.
    /// </summary>
    public TopLeftPanelType currentTopLeftPanelType { get; private set; }

    private readonly List<InWorldOverlayUI> activeInWorldOverlays = new List<InWorldOverlayUI>();
    private readonly List<InWorldOverlayUI> updatingOverlays = new List<InWorldOverlayUI>();

    void Awake()
    {
        instance = this;
        // The map overview starts closed, as in the scene.
        mapOverviewPanelUI.gameObject.SetActive(false);
        techResearchOverview2PanelUI.gameObject.SetActive(false);
        // So do the panels opened on demand.
        gameScenarioPanelUI.gameObject.SetActive(false);
        gameTaskListPanelUI.gameObject.SetActive(false);
        infoPanelUI.gameObject.SetActive(false);
        tutorial1PanelUI.gameObject.SetActive(false);
        tutorialDialogueOverlayPanelUI.gameObject.SetActive(false);
        scenarioCustomIntroPanelUI.gameObject.SetActive(false);
        tutorialBlackoutDialogueOverlayUI.gameObject.SetActive(false);
        GameEventAggregator.Listen(this, "meGameCompleteRegistered", OpenGameCompleteWindow);
        GameEventAggregator.Listen<Player>(this, "playerDefeated", player =>
        {
            // A networked game is over for the defeated (or conceding) player too.
            if (player == Player.me && Game.instance.networkMode == Game.NetworkMode.NETWORKED)
                MiroRix.UI.WindowManager.instance.OpenWindow<GameCompleteMultiplayerWindow>();
            else if (player == Player.me)
                MiroRix.UI.WindowManager.instance.OpenWindow<GameFailedWindow>();
        });
    }

    /// <summary>
    /// The finished game is recorded on the profile; one with a leaderboard sends its score first
    /// (unless the complete window must ask for a name), and the submitting window then opens the
    /// game complete window.
    /// </summary>
    void OpenGameCompleteWindow()
    {
        if (Game.instance.networkMode == Game.NetworkMode.NETWORKED)
        {
            MiroRix.UI.WindowManager.instance.OpenWindow<GameCompleteMultiplayerWindow>();
            return;
        }
        string mapId = ProjectRomeUser.me.RecordGameComplete(Game.instance, Player.me, out int score);
        bool isNamed = ProjectRomeUser.me.HasValidName() || Game.instance.isFrontierValid || ResourceSingleton<ProjectRomeSettings>.Instance.platformType == ProjectRomeSettings.PlatformType.Steam;
        if (mapId != null && isNamed)
        {
            ResourceSingleton<HighScoreManager>.Instance.QueueSubmitHighScore(mapId, score, "", "", "", null);
            MiroRix.UI.WindowManager.instance.OpenWindow<SubmittingHighScoreWindow>();
            return;
        }
        MiroRix.UI.WindowManager.instance.OpenWindow<GameCompleteWindow>();
    }

    void OnDestroy()
    {
        GameEventAggregator.StopListening(this, "meGameCompleteRegistered");
        GameEventAggregator.StopListening(this, "playerDefeated");
    }

    /// <summary>
    /// Quitting in a game: the HUD lets go of the game's events while everything still stands.
    /// </summary>
    void OnApplicationQuit()
    {
        UnInitGame();
    }

    /// <summary>
    /// The HUD for a game that has just started: widgets, top-left buttons, panels.
    /// </summary>
    public void InitGame()
    {
        gameSpeedWidgetUI.InitGame();
        gameSpeedWidgetMultiplayerSpeedRequestsUI.InitGame();
        gameTimeWidgetUI.InitGame();
        topLeftTechAlertUI.InitGame();
        foreach (GameTopLeftButton button in topLeftButtons)
        {
            button.SetSelected(false);
        }
        currentTopLeftPanelType = TopLeftPanelType._NONE;
        gameScenarioPanelUI.InitGame();
        gameTaskListPanelUI.InitGame();
        tutorial1PanelUI.InitGame();
        tutorialDialogueOverlayPanelUI.InitGame();
        scenarioCustomIntroPanelUI.InitGame();
        infoPanelUI.InitGame();
        marketPanel.InitGame();
        mapOverviewPanelUI.InitGame();
        GameEventAggregator.Listen<Notification2>(this, "meNotificationAdded", OnNotificationAdded);
        GameEventAggregator.Listen<TutorialSegment, TutorialSegment>(this, "tutorialSegmentAdvanced", OnTutorialSegmentAdvanced);
        if (Game.instance.tutorialManager2 != null)
        {
            tutorial1PanelUI.Activate();
            tutorialBlackoutDialogueOverlayUI.Init(Game.instance.tutorialManager2.currentSegment);
        }
        isGameInited = true;
    }

    public void UnInitGame()
    {
        if (!isGameInited)
        {
            return;
        }
        isGameInited = false;
        GameEventAggregator.StopListening(this, "meNotificationAdded");
        GameEventAggregator.StopListening(this, "tutorialSegmentAdvanced");
        gameSpeedWidgetUI.UnInitGame();
        gameSpeedWidgetMultiplayerSpeedRequestsUI.UnInitGame();
        GameEventAggregator.StopListening(gameTimeWidgetUI, "TICK_DISPLAYED_CHANGED");
        gameScenarioPanelUI.UnInitGame();
        gameTaskListPanelUI.UnInitGame();
        tutorial1PanelUI.UnInitGame();
        tutorialDialogueOverlayPanelUI.UnInitGame();
        scenarioCustomIntroPanelUI.UnInitGame();
        infoPanelUI.UnInitGame();
        marketPanel.UnInitGame();
        mapOverviewPanelUI.UnInitGame();
        techResearchOverview2PanelUI.UnInitGame();
    }

    /// <summary>
    /// A top-left button opens its panel, or closes it when it is the one open.
    /// </summary>
    public void ClickTopLeftButton(GameTopLeftButton button)
    {
        TopLeftPanelType panelType = button.panelType == currentTopLeftPanelType ? TopLeftPanelType._NONE : button.panelType;
        CloseTopLeftPanel(currentTopLeftPanelType);
        switch (panelType)
        {
            case TopLeftPanelType.MARKET:
                ClickOpenMarketPanel();
                break;
            case TopLeftPanelType.MAP_OVERVIEW:
                mapOverviewPanelUI.Activate();
                break;
        }
        currentTopLeftPanelType = panelType;
        foreach (GameTopLeftButton topLeftButton in topLeftButtons)
        {
            topLeftButton.SetSelected(topLeftButton.panelType == panelType && panelType != TopLeftPanelType._NONE);
        }
    }

    private void CloseTopLeftPanel(TopLeftPanelType panelType)
    {
        switch (panelType)
        {
            case TopLeftPanelType.MARKET:
                marketPanel.Close();
                break;
            case TopLeftPanelType.MAP_OVERVIEW:
                if (mapOverviewPanelUI.gameObject.activeSelf)
                {
                    mapOverviewPanelUI.Close();
                }
                break;
        }
    }

    /// <summary>
    /// This machine's player's notifications show in the info toast.
    /// </summary>
    private void OnNotificationAdded(Notification2 notification)
    {
        ActivateInfoToast(InfoToast.Type.INFO, notification.GetTitle(), notification.GetMessage());
    }

    /// <summary>
    /// A tutorial's first segment opens its panel; each segment shows in the dialogue overlay.
    /// </summary>
    private void OnTutorialSegmentAdvanced(TutorialSegment prevSegment, TutorialSegment newSegment)
    {
        if (prevSegment == null)
        {
            tutorial1PanelUI.Activate();
        }
        tutorialBlackoutDialogueOverlayUI.Init(newSegment);
    }

    public void SetDebugMainDetailTexture(Texture2D tex)
    {
        debugMainDetailTextureImg.texture = tex;
    }

    public void SetDebugMainDetailTextureVis(bool isOn)
    {
        debugMainDetailTextureImg.gameObject.SetActive(isOn);
    }

    public void AddActiveInWorldOverlay(InWorldOverlayUI overlay)
    {
        if (!activeInWorldOverlays.Contains(overlay))
        {
            activeInWorldOverlays.Add(overlay);
        }
    }

    public void RemoveActiveInWorldOverlay(InWorldOverlayUI overlay)
    {
        activeInWorldOverlays.Remove(overlay);
    }

    public InWorldFlagHighlighterOverlayUI CreateInWorldFlagHighlighter(FlagRender flagRender, Building building)
    {
        InWorldFlagHighlighterOverlayUI overlay = ResourceSingleton<AssetPoolManager>.Instance.Get<InWorldFlagHighlighterOverlayUI>();
        overlay.Init(flagRender, building);
        overlay.Activate(inWorldOverlayHolder);
        return overlay;
    }

    public InWorldSelectableIndicatorOverlayUI CreateInWorldSelectableIndicator(Vector3 worldPos, bool isAlternate)
    {
        InWorldSelectableIndicatorOverlayUI overlay = ResourceSingleton<AssetPoolManager>.Instance.Get<InWorldSelectableIndicatorOverlayUI>();
        overlay.Init(worldPos, isAlternate);
        overlay.Activate(inWorldOverlayHolder);
        return overlay;
    }

    /// <summary>
    /// Rising price notice for an item bought at position; it appears after delay seconds.
    /// </summary>
    public InWorldItemPurchaseOverlayUI CreateInWorldItemPurchaseOverlay(ItemID itemTypeId, float price, Vector3 position, float delay)
    {
        InWorldItemPurchaseOverlayUI overlay = ResourceSingleton<AssetPoolManager>.Instance.Get<InWorldItemPurchaseOverlayUI>();
        overlay.Init(itemTypeId, price, position, delay);
        overlay.Activate(inWorldOverlayHolder);
        return overlay;
    }

    /// <summary>
    /// Rising price notice for an item sold at position; it appears after delay seconds.
    /// </summary>
    public InWorldItemSaleOverlayUI CreateInWorldItemSaleOverlay(ItemID itemTypeId, float price, Vector3 position, float delay)
    {
        InWorldItemSaleOverlayUI overlay = ResourceSingleton<AssetPoolManager>.Instance.Get<InWorldItemSaleOverlayUI>();
        overlay.Init(itemTypeId, price, position, delay);
        overlay.Activate(inWorldOverlayHolder);
        return overlay;
    }

    public InWorldDamageTakenOverlayUI CreateInWorldDamageTakenOverlay(int amount, Vector3 position)
    {
        InWorldDamageTakenOverlayUI overlay = ResourceSingleton<AssetPoolManager>.Instance.Get<InWorldDamageTakenOverlayUI>();
        overlay.Init(amount, position);
        overlay.Activate(inWorldOverlayHolder);
        return overlay;
    }

    /// <summary>
    /// Opens the info panel on the entity, at the given section (_AUTO: the one its state calls for).
    /// </summary>
    public void SelectEntity(Entity entity, EntityInfo2PanelUI.Section section = EntityInfo2PanelUI.Section._AUTO)
    {
        MasterAudio.PlaySoundAndForget(AudioManager.instance.selectEntitySFX);
        entityInfoPanel2UI.Activate(entity, section);
    }

    /// <summary>
    /// Ends the map overview: isClosingPanel when the overview asks to be closed (a double click
    /// on the map), false when the panel has already closed itself.
    /// </summary>
    public void CloseMapOverviewPanel(bool isClosingPanel)
    {
        if (isClosingPanel && mapOverviewPanelUI.gameObject.activeSelf)
        {
            mapOverviewPanelUI.Close();
        }
    }

    /// <summary>
    /// The tech tree, with the given research building (or none) selected.
    /// </summary>
    public void OpenTechResearchOverviewPanel(Building workshop)
    {
        techResearchOverview2PanelUI.Open(workshop);
    }

    public void CloseTechResearchOverviewPanel(bool isClosingPanel)
    {
        if (isClosingPanel && techResearchOverview2PanelUI.gameObject.activeSelf)
        {
            techResearchOverview2PanelUI.Close();
        }
        // A research started there shows at once in the open info panel.
        if (entityInfoPanel2UI.gameObject.activeSelf && entityInfoPanel2UI.entity != null)
        {
            entityInfoPanel2UI.GoToSection(entityInfoPanel2UI.currentSection);
        }
    }

    public void ClickOpenMarketPanel()
    {
        marketPanel.Activate();
    }

    public void OpenTopLeftHelpPanel(Transform holderTfm, Lexicon.HelpType helpType)
    {
        topLeftHelpPanelUI.transform.SetParent(holderTfm, false);
        topLeftHelpPanelUI.Init(helpType, null);
    }

    public void CloseTopLeftHelpPanel()
    {
        topLeftHelpPanelUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// A fixed overlay coord of the edited map changed its display or colour type.
    /// </summary>
    public void UpdateFixedCoordOverlay(PlayerFixedOverlayCoordEntry entry)
    {
        MapEditorUI.instance.UpdateFixedCoordOverlay(entry);
    }

    public void ActivateInfoToast(InfoToast.Type type, string title, string message)
    {
        infoToast.Activate(type, title, message);
    }

    /// <summary>
    /// Screenshot (postcard) mode hides the game UI to leave the bare map; Escape or a right click
    /// brings it back.
    /// </summary>
    public void SetScreenshotMode(bool isOn)
    {
        isScreenshotMode = isOn;
        mainGrp.SetActive(!isOn);
    }

    /// <summary>
    /// Back to the normal game UI after a screen that replaced it (game complete, screenshot mode).
    /// </summary>
    public void RevertToGameUI()
    {
        SetScreenshotMode(false);
    }

    void Update()
    {
        if (isGameInited && Game.instance != null)
        {
            gameTimeWidgetUI.Refresh();
            gameTimeWidgetUI.RefreshTick();
            topLeftTechAlertUI.Refresh();
        }
        if (isScreenshotMode && (Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(1)))
        {
            RevertToGameUI();
        }
    }

    void LateUpdate()
    {
        // A copy, so an overlay may remove itself while being updated.
        updatingOverlays.AddRange(activeInWorldOverlays);
        foreach (InWorldOverlayUI overlay in updatingOverlays)
        {
            overlay.CustomUpdate();
        }
        updatingOverlays.Clear();
    }
}
