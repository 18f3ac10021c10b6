/*
 * Builds the natural-resource view of the map overview: one toggle row per resource type, plus map
 * markers for every deposit the toggles allow. InitGame seeds the on/off state per type, Open
 * draws the rows and then the markers, and each toggle change redraws every marker from scratch
 * through DrawIndicators. Rows and markers come from the shared asset pool and are tracked in
 * local lists, so Close and each redraw hand them back before new ones are taken. In NATIVE mode a
 * player sees deposits known to any team member, and the _HIDDEN type marks the deposits nobody on
 * the team has seen; in MAP_EDITOR mode every deposit is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapOverviewPanelNaturalResourcesSubPanelUI : MapOverviewPanelSubPanelUI
{
    [Header("Rows")]
    public MapOverviewNaturalResourceRowUI unrevealedNaturalResourceRowUI;

    public Transform rowHolder;

    [Header("Indicator")]
    public RectTransform indicatorHolderTfm;

    /// <summary>
    /// Rows taken from the pool by DrawResources, kept so Refresh and OnToggleAllIndicators can
    /// reach them until ClearRows empties the list.
    /// </summary>
    private List<MapOverviewNaturalResourceRowUI> naturalResourceRows = new List<MapOverviewNaturalResourceRowUI>();

    private List<MapOverviewNaturalResourceIndicatorUI> resourceIndicators = new List<MapOverviewNaturalResourceIndicatorUI>();

    private List<MapOverviewUnknownNaturalResourceIndicatorUI> unknownResourceIndicators = new List<MapOverviewUnknownNaturalResourceIndicatorUI>();

    /// <summary>
    /// On/off state per resource type, including _HIDDEN; it lasts from InitGame across every Open
    /// and Close, so the player's choices are kept while the panel is shut.
    /// </summary>
    private Dictionary<NaturalResourceID, bool> indicatorStatusDict = new Dictionary<NaturalResourceID, bool>(NaturalResourceIDComparer.instance);

    /// <summary>
    /// Scratch list rebuilt on each DrawIndicators call with the types to consider, in drawing
    /// order.
    /// </summary>
    private List<NaturalResourceID> naturalResourceTypeIds = new List<NaturalResourceID>();

    public override void InitGame()
	{
		base.InitGame();
		// Add throws on a repeated key, so the codex ids must be distinct and must not include
		// _HIDDEN. Example: with codex ids STONE and IRON the dictionary ends as _HIDDEN on, STONE
		// on, IRON off.
		indicatorStatusDict.Clear();
		indicatorStatusDict.Add(NaturalResourceID._HIDDEN, true);
		foreach (NaturalResourceID naturalResourceTypeId in Game.instance.codex.GetNaturalResourceTypeIds())
		{
			indicatorStatusDict.Add(naturalResourceTypeId, naturalResourceTypeId == NaturalResourceID.STONE);
		}
	}

	public override void Open()
	{
		// Rows and markers are drawn before base.Open activates the object, so the panel never
		// shows empty for a frame.
		DrawResources();
		DrawIndicators();
		base.Open();
	}

	public override void Close()
	{
		ClearRows();
		ClearIndicators();
		base.Close();
	}

	private void ClearRows()
	{
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<MapOverviewNaturalResourceRowUI>();
		naturalResourceRows.Clear();
	}

	/// <summary>
	/// Rebuilds the row list. A type missing from indicatorStatusDict gets false from TryGetValue,
	/// so its row starts switched off.
	/// </summary>
	private void DrawResources()
	{
		ClearRows();
		// The fixed row for unrevealed deposits is used only in NATIVE mode, which matches
		// DrawIndicators adding _HIDDEN only in that mode.
		if (Game.instance.mode == Game.Mode.NATIVE)
		{
			unrevealedNaturalResourceRowUI.Init(this, NaturalResourceID._HIDDEN, isIndicatorsOn: indicatorStatusDict[NaturalResourceID._HIDDEN]);
		}
		else
		{
			unrevealedNaturalResourceRowUI.gameObject.SetActive(value: false);
		}
		List<NaturalResourceInfo> naturalResources = Game.instance.codex.GetNaturalResources();
		int count = naturalResources.Count;
		for (int i = 0; i < count; i++)
		{
			MapOverviewNaturalResourceRowUI item = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewNaturalResourceRowUI>();
			indicatorStatusDict.TryGetValue(naturalResources[i].typeId, out var value);
			item.Init(this, naturalResources[i].typeId, value);
			item.Activate(rowHolder, visible: true);
			naturalResourceRows.Add(item);
		}
	}

	private void ClearIndicators()
	{
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<MapOverviewNaturalResourceIndicatorUI>();
		resourceIndicators.Clear();
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<MapOverviewUnknownNaturalResourceIndicatorUI>();
		unknownResourceIndicators.Clear();
	}

    /// <summary>
    /// Throws away every marker and redraws all of them from indicatorStatusDict and the current
    /// visibility sets. It runs on Open and on every toggle change, so its cost grows with the
    /// number of deposits on the map.
    /// </summary>
    private void DrawIndicators()
	{
		ClearIndicators();
		naturalResourceTypeIds.Clear();
		if (Game.instance.mode == Game.Mode.NATIVE)
		{
			naturalResourceTypeIds.Add(NaturalResourceID._HIDDEN);
		}
		// _HIDDEN goes first, so unknown markers are created before the markers for known types.
		foreach (NaturalResourceInfo naturalResource in Game.instance.codex.GetNaturalResources())
		{
			naturalResourceTypeIds.Add(naturalResource.typeId);
		}
		foreach (NaturalResourceID naturalResourceTypeId in naturalResourceTypeIds)
		{
			indicatorStatusDict.TryGetValue(naturalResourceTypeId, out var value);
			if (!value)
			{
				continue;
			}
			// The _HIDDEN pass puts an unknown marker on every mine and group that is not yet
			// seen. With a team, a deposit counts as seen if any teammate has its id in the
			// visibility set for its type. Without a team, only Player.me's sets are checked.
			if (naturalResourceTypeId == NaturalResourceID._HIDDEN)
			{
				foreach (MountainNaturalResourceMine mountainNaturalResourceMine in Game.instance.mountainNaturalResourceMines)
				{
					if (Player.me.team != null)
					{
						bool flag = false;
						foreach (Player player in Player.me.team.players)
						{
							if (player.visibleMountainNaturalResourceMineUIdDict[mountainNaturalResourceMine.naturalResourceTypeId].Contains(mountainNaturalResourceMine.uid))
							{
								flag = true;
								break;
							}
						}
						if (flag)
						{
							continue;
						}
						MapOverviewUnknownNaturalResourceIndicatorUI item = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewUnknownNaturalResourceIndicatorUI>();
						item.Init(mountainNaturalResourceMine.occupierData.mainBaseLayer.coord, indicatorHolderTfm);
						item.Activate(indicatorHolderTfm, visible: true);
						unknownResourceIndicators.Add(item);
					}
					else if (!Player.me.visibleMountainNaturalResourceMineUIdDict[mountainNaturalResourceMine.naturalResourceTypeId].Contains(mountainNaturalResourceMine.uid))
					{
						MapOverviewUnknownNaturalResourceIndicatorUI item2 = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewUnknownNaturalResourceIndicatorUI>();
						item2.Init(mountainNaturalResourceMine.occupierData.mainBaseLayer.coord, indicatorHolderTfm);
						item2.Activate(indicatorHolderTfm, visible: true);
						unknownResourceIndicators.Add(item2);
					}
				}
				{
					// Groups are keyed by id in naturalResourceGroupDict, and that id is what the
					// players' visibility sets store, so item3.Key is the value looked up.
					foreach (KeyValuePair<int, NaturalResourceGroup> item3 in Game.instance.naturalResourceGroupDict)
					{
						if (Player.me.team != null)
						{
							bool flag2 = false;
							foreach (Player player2 in Player.me.team.players)
							{
								if (player2.visibleNaturalResourceGroupIdDict[item3.Value.naturalResourceTypeId].Contains(item3.Key))
								{
									flag2 = true;
									break;
								}
							}
							if (flag2)
							{
								continue;
							}
							MapOverviewUnknownNaturalResourceIndicatorUI item4 = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewUnknownNaturalResourceIndicatorUI>();
							item4.Init(item3.Value.GetCentreCoord(), indicatorHolderTfm);
							item4.Activate(indicatorHolderTfm, visible: true);
							unknownResourceIndicators.Add(item4);
						}
						else if (!Player.me.visibleNaturalResourceGroupIdDict[item3.Value.naturalResourceTypeId].Contains(item3.Key))
						{
							MapOverviewUnknownNaturalResourceIndicatorUI item5 = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewUnknownNaturalResourceIndicatorUI>();
							item5.Init(item3.Value.GetCentreCoord(), indicatorHolderTfm);
							item5.Activate(indicatorHolderTfm, visible: true);
							unknownResourceIndicators.Add(item5);
						}
					}
					// After the unknown markers the loop moves on, because _HIDDEN has no known
					// deposits of its own.
					continue;
				}
			}
			if (Game.instance.mode == Game.Mode.NATIVE)
			{
				// Joins the teammates' visibility sets into HashSets, so a deposit seen by several
				// players gets only one marker. Example: A sees groups {3,5} and B sees {5,8},
				// which gives {3,5,8} and three markers.
				if (Player.me.team != null)
				{
					HashSet<int> hashSet = new HashSet<int>();
					HashSet<int> hashSet2 = new HashSet<int>();
					foreach (Player player3 in Player.me.team.players)
					{
						if (player3.visibleNaturalResourceGroupIdDict.TryGetValue(naturalResourceTypeId, out var value2))
						{
							foreach (int item6 in value2)
							{
								hashSet.Add(item6);
							}
						}
						if (!player3.visibleMountainNaturalResourceMineUIdDict.TryGetValue(naturalResourceTypeId, out var value3))
						{
							continue;
						}
						foreach (int item7 in value3)
						{
							hashSet2.Add(item7);
						}
					}
					foreach (int item8 in hashSet)
					{
						// Visible ids that no longer resolve to a group or mine entity are
						// skipped, so no marker is drawn without a position.
						if (Game.instance.naturalResourceGroupDict.TryGetValue(item8, out var value4))
						{
							MapOverviewNaturalResourceIndicatorUI item9 = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewNaturalResourceIndicatorUI>();
							item9.Init(value4.naturalResourceTypeId, value4, null, value4.GetCentreCoord(), indicatorHolderTfm);
							item9.Activate(indicatorHolderTfm, visible: true);
							resourceIndicators.Add(item9);
						}
					}
					foreach (int item10 in hashSet2)
					{
						MountainNaturalResourceMine entityByUId = Game.instance.GetEntityByUId<MountainNaturalResourceMine>(item10);
						if (entityByUId != null)
						{
							MapOverviewNaturalResourceIndicatorUI item11 = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewNaturalResourceIndicatorUI>();
							item11.Init(entityByUId.naturalResourceTypeId, null, entityByUId, entityByUId.occupierData.mainBaseLayer.coord, indicatorHolderTfm);
							item11.Activate(indicatorHolderTfm, visible: true);
							resourceIndicators.Add(item11);
						}
					}
					continue;
				}
				// Solo path: the same two passes as the team branch, over Player.me's own sets
				// only. A type with no entry in either set draws nothing.
				if (Player.me.visibleNaturalResourceGroupIdDict.TryGetValue(naturalResourceTypeId, out var value5))
				{
					foreach (int item12 in value5)
					{
						if (Game.instance.naturalResourceGroupDict.TryGetValue(item12, out var value6))
						{
							MapOverviewNaturalResourceIndicatorUI item13 = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewNaturalResourceIndicatorUI>();
							item13.Init(value6.naturalResourceTypeId, value6, null, value6.GetCentreCoord(), indicatorHolderTfm);
							item13.Activate(indicatorHolderTfm, visible: true);
							resourceIndicators.Add(item13);
						}
					}
				}
				if (!Player.me.visibleMountainNaturalResourceMineUIdDict.TryGetValue(naturalResourceTypeId, out var value7))
				{
					continue;
				}
				foreach (int item14 in value7)
				{
					MountainNaturalResourceMine entityByUId2 = Game.instance.GetEntityByUId<MountainNaturalResourceMine>(item14);
					if (entityByUId2 != null)
					{
						MapOverviewNaturalResourceIndicatorUI item15 = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewNaturalResourceIndicatorUI>();
						item15.Init(entityByUId2.naturalResourceTypeId, null, entityByUId2, entityByUId2.occupierData.mainBaseLayer.coord, indicatorHolderTfm);
						item15.Activate(indicatorHolderTfm, visible: true);
						resourceIndicators.Add(item15);
					}
				}
			}
			else
			{
				// In modes other than NATIVE and MAP_EDITOR, known types draw no markers at all.
				if (Game.instance.mode != Game.Mode.MAP_EDITOR)
				{
					continue;
				}
				{
					// The map editor ignores visibility and marks every group and mine of the
					// current type.
					foreach (NaturalResourceGroup naturalResourceGroup in Game.instance.naturalResourceGroups)
					{
						if (naturalResourceGroup.naturalResourceTypeId == naturalResourceTypeId)
						{
							MapOverviewNaturalResourceIndicatorUI item16 = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewNaturalResourceIndicatorUI>();
							item16.Init(naturalResourceGroup.naturalResourceTypeId, naturalResourceGroup, null, naturalResourceGroup.GetCentreCoord(), indicatorHolderTfm);
							item16.Activate(indicatorHolderTfm, visible: true);
							resourceIndicators.Add(item16);
						}
					}
					foreach (MountainNaturalResourceMine mountainNaturalResourceMine2 in Game.instance.mountainNaturalResourceMines)
					{
						if (mountainNaturalResourceMine2.naturalResourceTypeId == naturalResourceTypeId)
						{
							MapOverviewNaturalResourceIndicatorUI item17 = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewNaturalResourceIndicatorUI>();
							item17.Init(mountainNaturalResourceMine2.naturalResourceTypeId, null, mountainNaturalResourceMine2, mountainNaturalResourceMine2.occupierData.mainBaseLayer.coord, indicatorHolderTfm);
							item17.Activate(indicatorHolderTfm, visible: true);
							resourceIndicators.Add(item17);
						}
					}
					continue;
				}
			}
		}
	}

	/// <summary>
	/// The row calls this back with its type. The indexer adds the key if it is missing, then every
	/// marker is redrawn.
	/// </summary>
	public void OnIndicatorToggled(NaturalResourceID naturalResourceTypeId, bool isOn)
	{
		indicatorStatusDict[naturalResourceTypeId] = isOn;
		DrawIndicators();
	}

	/// <summary>
	/// Turns everything off if every stored state is on, and otherwise turns everything on.
	/// Example: _HIDDEN on, STONE on and IRON off gives flag false, so all toggles are set on.
	/// Within this class the dictionary is written only by InitGame and OnIndicatorToggled, not in
	/// this method.
	/// </summary>
	public void OnToggleAllIndicators()
	{
		bool flag = true;
		foreach (KeyValuePair<NaturalResourceID, bool> indicatorStatus in indicatorStatusDict)
		{
			if (!indicatorStatus.Value)
			{
				flag = false;
				break;
			}
		}
		bool flag2 = !flag;
		foreach (MapOverviewNaturalResourceRowUI naturalResourceRow in naturalResourceRows)
		{
			naturalResourceRow.indicatorTgl.isOn = flag2;
		}
		unrevealedNaturalResourceRowUI.indicatorTgl.isOn = flag2;
		DrawIndicators();
	}

	/// <summary>
	/// Each frame, every marker gets its CustomUpdate. Unknown markers are updated here but are not
	/// refreshed in Refresh.
	/// </summary>
	private void Update()
	{
		int num = resourceIndicators.Count;
		while (num-- > 0)
		{
			resourceIndicators[num].CustomUpdate();
		}
		num = unknownResourceIndicators.Count;
		while (num-- > 0)
		{
			unknownResourceIndicators[num].CustomUpdate();
		}
	}

	/// <summary>
	/// Called by the parent panel's CustomRefresh after the map camera renders. It refreshes rows,
	/// the unrevealed row and the known-resource markers.
	/// </summary>
	public override void Refresh()
	{
		int num = naturalResourceRows.Count;
		while (num-- > 0)
		{
			naturalResourceRows[num].Refresh();
		}
		unrevealedNaturalResourceRowUI.Refresh();
		num = resourceIndicators.Count;
		while (num-- > 0)
		{
			resourceIndicators[num].Refresh();
		}
	}

	public void ChangeResourceCat(bool isOn)
	{
	}
}
