/*
 * Lets the map editor choose which mods the edited scenario requires, using two lists. Active rows
 * come from the scenario's requiredModIds, and available rows list workshop mods, then local mods,
 * that are not yet required. Selecting a row fills modPanelUI, and workshop details are queried
 * when none are cached. Changes to the panel's state redraw both lists. While the window is
 * enabled, a finished search redraws the available list at once, subscribe events defer that
 * redraw to the next Update, and publish results refresh only the panel.
 */
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using Steamworks;
using TMPro;
using UnityEngine;

public class MapEditorModManagerWindow : ProjectRomeWindow
{
	public Transform manageAvailableRowHolderTfm;
	public Transform manageActiveRowHolderTfm;
	public TextMeshProUGUI emptyLbl;
	public TextMeshProUGUI loadingLbl;
	public GameObject availableModsEmptyGrp;
	public GameObject activeModsEmptyGrp;
	public MapEditorModManagerModPanelUI modPanelUI;

	private List<ModBrowserManageRowUI> availableRowUIs = new List<ModBrowserManageRowUI>();
	private List<ModBrowserManageRowUI> activeRowUIs = new List<ModBrowserManageRowUI>();
	private ModBrowserManageRowUI selectedManageRowUI;
	private int maxPlayerCount = 2;
	/// <summary>
	/// Holds the workshop id whose details the panel awaits, or 0 when none; query results for any
	/// other id are ignored.
	/// </summary>
	private ulong queryingWorkshopPublishedFileId;
	private int currentPlayerCount;
	private int resultsCount;
	/// <summary>
	/// Set by subscribe events and consumed in Update, so several events in one frame cause one
	/// redraw.
	/// </summary>
	private bool refreshNextFrame;

	private void ClearActiveMods()
	{
		for (int i = activeRowUIs.Count - 1; i >= 0; i--)
		{
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem<ModBrowserManageRowUI>(activeRowUIs[i]);
		}
		activeRowUIs.Clear();
	}

	private void DrawActiveMods()
	{
		ClearActiveMods();

		activeModsEmptyGrp.SetActive(false);

		// Each required id encodes a mod type and an id, and the type picks the workshop or the
		// local lookup.
		foreach (string modId in Game.instance.editorCurrentScenarioGame.scenarioData.requiredModIds)
		{
			Debug.LogFormat("MOD ACTIVE: {0}", modId);
			ModEntry modEntry;
			if (ModEntry.GetTypeFromScenarioDataUniqueId(modId) == ModEntry.Type.Workshop)
			{
				modEntry = ResourceSingleton<ModManager>.Instance.GetWorkshopMod(ModEntry.GetIdFromScenarioDataUniqueId(modId));
			}
			else
			{
				modEntry = ResourceSingleton<ModManager>.Instance.GetLocalMod(ModEntry.GetIdFromScenarioDataUniqueId(modId));
			}

			var rowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<ModBrowserManageRowUI>();
			rowUI.Init(modEntry, true, false, null);
			rowUI.onSelect += RowOnonSelect;
			rowUI.Activate(manageActiveRowHolderTfm, true);
			activeRowUIs.Add(rowUI);
		}
	}

	private void ClearAvailableMods()
	{
		for (int i = availableRowUIs.Count - 1; i >= 0; i--)
		{
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem<ModBrowserManageRowUI>(availableRowUIs[i]);
		}
		availableRowUIs.Clear();
		// The selection is dropped with the rows, since it may refer to a row just returned to the
		// pool.
		selectedManageRowUI = null;
	}

	private void DrawAvailableMods()
	{
		ClearAvailableMods();
		availableModsEmptyGrp.SetActive(false);

		var workshopMods = ResourceSingleton<ModManager>.Instance.GetWorkshopMods();
		Debug.LogFormat("  workshopMods: {0}", workshopMods.PrintList());
		loadingLbl.gameObject.SetActive(false);
		for (int i = 0; i < workshopMods.Count; i++)
		{
			var modEntry = workshopMods[i];
			// The id is built with the same encoding as requiredModIds, so a mod the scenario
			// already requires is left out of this list.
			string scenarioId = ModEntry.GetScenarioDataUniqueId(modEntry.id, ModEntry.Type.Workshop);
			if(Game.instance.editorCurrentScenarioGame.scenarioData.requiredModIds.Contains(scenarioId))
				continue;

			var rowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<ModBrowserManageRowUI>();
			rowUI.Init(modEntry, true, false, null);
			rowUI.onSelect += RowOnonSelect;
			rowUI.Activate(manageAvailableRowHolderTfm, true);
			availableRowUIs.Add(rowUI);
		}

		var mods = ResourceSingleton<ModManager>.Instance.GetMods();
		Debug.LogFormat("  mods: {0}", mods.PrintList());
		loadingLbl.gameObject.SetActive(false);
		for (int i = 0; i < mods.Count; i++)
		{
			var modEntry = mods[i];
			string scenarioId = ModEntry.GetScenarioDataUniqueId(modEntry.id, ModEntry.Type.Local);
			if (Game.instance.editorCurrentScenarioGame.scenarioData.requiredModIds.Contains(scenarioId))
				continue;

			var rowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<ModBrowserManageRowUI>();
			rowUI.Init(modEntry, true, false, null);
			rowUI.onSelect += RowOnonSelect;
			rowUI.Activate(manageAvailableRowHolderTfm, true);
			availableRowUIs.Add(rowUI);
		}
	}

	private void RowOnonSelect(ModBrowserManageRowUI rowUI)
	{
		Debug.LogFormat("RowOnonSelect - rowUI: {0}", rowUI.modEntry.id);
		// Selection is exclusive, so the previous row is unselected first.
		if (selectedManageRowUI != null)
		{
			selectedManageRowUI.Unselect();
		}

		selectedManageRowUI = rowUI;

		// Resetting to 0 makes any late query result for an earlier selection be ignored.
		queryingWorkshopPublishedFileId = 0;
		if (rowUI.modEntry.type == ModEntry.Type.Local)
		{
			modPanelUI.gameObject.SetActive(true);
			modPanelUI.Init(rowUI.modEntry);
		}
		else if (rowUI.modEntry.type == ModEntry.Type.Workshop)
		{
			modPanelUI.gameObject.SetActive(true);
			// Cached details show at once; otherwise the panel stays open and is filled when the
			// matching query completes.
			if (ResourceSingleton<WorkshopManager>.Instance.TryGetDetails(rowUI.modEntry.workshopPublishedFileId, out var details))
			{
				modPanelUI.gameObject.SetActive(true);
				modPanelUI.Init(details);
			}
			else
			{
				queryingWorkshopPublishedFileId = rowUI.modEntry.workshopPublishedFileId;
				ResourceSingleton<WorkshopManager>.Instance.QueryItem(rowUI.modEntry.workshopPublishedFileId);
			}
		}
	}

	protected override void Enable()
	{
		base.Enable();

		WorkshopManager.onSearchCompleted += OnSearchCompleted;
		WorkshopManager.onQueryItemCompleted += WorkshopManagerOnonQueryItemCompleted;
		WorkshopManager.onSubscribeEvent += OnSubscribeEvent;
		// Subscribe and unsubscribe share one handler, and both only flag a redraw.
		WorkshopManager.onUnsubscribeEvent += OnSubscribeEvent;
		WorkshopManager.onModPublishComplete += WorkshopManagerOnonModPublishComplete;
		WorkshopManager.onModUnpublishComplete += WorkshopManagerOnonModUnpublishComplete;
		modPanelUI.onStateChanged += ModPanelUIOnonStateChanged;
		modPanelUI.Enable();
	}

	protected override void Disable()
	{
		base.Disable();

		WorkshopManager.onSearchCompleted -= OnSearchCompleted;
		WorkshopManager.onQueryItemCompleted -= WorkshopManagerOnonQueryItemCompleted;
		WorkshopManager.onSubscribeEvent -= OnSubscribeEvent;
		WorkshopManager.onUnsubscribeEvent -= OnSubscribeEvent;
		WorkshopManager.onModPublishComplete -= WorkshopManagerOnonModPublishComplete;
		WorkshopManager.onModUnpublishComplete -= WorkshopManagerOnonModUnpublishComplete;
		modPanelUI.onStateChanged -= ModPanelUIOnonStateChanged;
		modPanelUI.Disable();

		// The selection is forgotten on disable, so the next enable starts with none.
		selectedManageRowUI = null;

	}

	/// <summary>
	/// A panel state change may move a mod between lists, so both lists are rebuilt.
	/// </summary>
	private void ModPanelUIOnonStateChanged(string obj)
	{
		DrawActiveMods();
		DrawAvailableMods();
	}

	protected override void Update()
	{
		base.Update();

		if (refreshNextFrame)
		{
			DrawAvailableMods();

			refreshNextFrame = false;
		}
	}

	private void WorkshopManagerOnonQueryItemCompleted(ulong id)
	{
		// Drops results for any id other than the awaited one, including every result after a
		// local row was selected.
		if (queryingWorkshopPublishedFileId != id)
			return;

		modPanelUI.gameObject.SetActive(true);
		modPanelUI.Init(ResourceSingleton<WorkshopManager>.Instance.GetDetails(id));
	}

	private void WorkshopManagerOnonModUnpublishComplete(ModEntry arg1, ulong arg2, EResult arg3)
	{
		modPanelUI.Refresh();
	}

	private void WorkshopManagerOnonModPublishComplete(ModEntry arg1, ulong arg2, EResult arg3, bool arg4)
	{
		modPanelUI.Refresh();
	}

	private void OnSearchCompleted()
	{
		Debug.LogFormat("ModBrowserWindow.OnSearchCompleted");
		DrawAvailableMods();
	}

	private void OnSubscribeEvent(ulong id)
	{
		refreshNextFrame = true;
	}

	public override void FinaliseDestroy()
	{
		ClearAvailableMods();
		ClearActiveMods();
		base.FinaliseDestroy();
	}

	protected override IEnumerator ProcessOpen(WindowParams parameters)
	{
		// Before the first draw, the loading label shows and the panel stays hidden until a row is
		// selected; DrawAvailableMods hides the label again.
		emptyLbl.gameObject.SetActive(false);
		loadingLbl.gameObject.SetActive(true);
		modPanelUI.gameObject.SetActive(false);

		return base.ProcessOpen(parameters);
	}

	protected override void OnOpenComplete()
	{
		base.OnOpenComplete();

		// Both lists are drawn only once opening completes.
		DrawAvailableMods();
		DrawActiveMods();
	}

	private void DoClose()
	{
		CloseSelf();
	}


	protected override void OnRightClick()
	{
		DoClose();
	}

	//button presses

	public void ClickClose()
	{
		DoClose();
	}
}
