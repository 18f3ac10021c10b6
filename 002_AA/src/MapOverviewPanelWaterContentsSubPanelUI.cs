/*
 * Lets the player see fishing-type water contents on the map overview. InitGame decides which
 * content types get rows and switches each one's indicator on. Open draws a row per allowed type
 * plus markers placed over the map, and Close returns them all to the asset pool.
 * indicatorStatusDict is the shared on/off state: row toggles report into it through
 * OnIndicatorToggled, and every change redraws all markers. InitGame must run before Open, because
 * the hidden-spot row reads its status from that dictionary.
 */
using System.Collections.Generic;

public class MapOverviewPanelWaterContentsSubPanelUI : MapOverviewPanelSubPanelUI
{
	[UnityEngine.Header("Rows")]
	public MapOverviewWaterContentRowUI unrevealedWaterContentSpotsRowUI;
	public UnityEngine.Transform rowHolder;


	[UnityEngine.Header("Indicator")]
	public UnityEngine.RectTransform indicatorHolderTfm;

    private List<MapOverviewWaterContentRowUI> fishingRows = new List<MapOverviewWaterContentRowUI>();
	private List<MapOverviewWaterContentIndicatorUI> fishingIndicators = new List<MapOverviewWaterContentIndicatorUI>();
	private List<MapOverviewUnknownWaterContentIndicatorUI> unknownFishingSpotIndicators = new List<MapOverviewUnknownWaterContentIndicatorUI>();
	private Dictionary<WaterContentID, bool> indicatorStatusDict = new Dictionary<WaterContentID, bool>(WaterContentIDComparer.instance);
	private List<WaterContentID> waterContentTypeIds = new List<WaterContentID>();

	private HashSet<WaterContentID> allowedMainWaterContentTypeIdHash = new HashSet<WaterContentID>(WaterContentIDComparer.instance);
	/// <summary>
	/// Main types offered only once the fishing station building is available; InitGame copies them
	/// into allowedMainWaterContentTypeIdHash.
	/// </summary>
	private HashSet<WaterContentID> fishingStationMainWaterContentTypeIdHash = new HashSet<WaterContentID>(WaterContentIDComparer.instance)
	{
		WaterContentID.DEEP_SEA_ROCK_FISH,
		WaterContentID.DEEP_SEA_LOBSTER
	};

	/// <summary>
	/// Group types allowed whether or not the building is available.
	/// </summary>
	private HashSet<WaterContentID> allowedWaterContentGroupTypeIdHash = new HashSet<WaterContentID>(WaterContentIDComparer.instance)
	{
		WaterContentID.ROCK_FISH
	};

	/// <summary>
	/// Group ids that already have an unknown-spot marker in the current draw, so a group of
	/// several contents gets only one marker.
	/// </summary>
	private HashSet<int> drawnGroupIdIndHash = new HashSet<int>();

    public override void InitGame()
	{	
		base.InitGame();

		allowedMainWaterContentTypeIdHash.Clear();
		if (CustomEnumExt.ToInfo(BuildingID.Fishing_Station).isAvailable)
		{
			foreach (var waterContentTypeId in fishingStationMainWaterContentTypeIdHash)
			{
				allowedMainWaterContentTypeIdHash.Add(waterContentTypeId);
			}
		}

		indicatorStatusDict.Clear();
		
		if (Game.instance.mode == Game.Mode.PRIVATE)
		{
			// The unrevealed-spots entry exists only in PRIVATE mode, where DrawResourceRows reads
			// it by indexer.
			indicatorStatusDict.Add(WaterContentID._HIDDEN, true); 
		}

		foreach (var waterContentInfo in Game.instance.codex.GetWaterContents())
		{
			if (allowedMainWaterContentTypeIdHash.Contains(waterContentInfo.typeId) || allowedWaterContentGroupTypeIdHash.Contains(waterContentInfo.typeId))
			{
				// Add throws on a repeated key, so each allowed type must appear only once in the
				// codex list.
				indicatorStatusDict.Add(waterContentInfo.typeId, true); 
			}
		}
	}

    public override void Open()
	{
		DrawResourceRows();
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
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<MapOverviewWaterContentRowUI>();
		fishingRows.Clear();
	}

	private void DrawResourceRows()
	{
		ClearRows();

		if (Game.instance.mode == Game.Mode.PRIVATE)
		{
			unrevealedWaterContentSpotsRowUI.Init(this, WaterContentID._HIDDEN, indicatorStatusDict[WaterContentID._HIDDEN]);
		}
		else
		{
			unrevealedWaterContentSpotsRowUI.gameObject.SetActive(false);
		}

		var waterContentInfos = Game.instance.codex.GetWaterContents();
		var waterContentInfosLength = waterContentInfos.Count;
		for (int i = 0; i < waterContentInfosLength; i++)
		{
			var waterContentInfo = waterContentInfos[i];
			if (allowedMainWaterContentTypeIdHash.Contains(waterContentInfo.typeId) || allowedWaterContentGroupTypeIdHash.Contains(waterContentInfo.typeId))
			{
				var row = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewWaterContentRowUI>();
				bool isStatusOn = false;
				// A type missing from the dictionary shows its toggle off, since TryGetValue
				// leaves false.
				indicatorStatusDict.TryGetValue(waterContentInfo.typeId, out isStatusOn);
				row.Init(this, waterContentInfo.typeId, isStatusOn);
				row.Activate(rowHolder, true);
				fishingRows.Add(row);
			}
		}
	}

	private void ClearIndicators()
	{
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<MapOverviewWaterContentIndicatorUI>();
		fishingIndicators.Clear();
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<MapOverviewUnknownWaterContentIndicatorUI>();
		unknownFishingSpotIndicators.Clear();
		drawnGroupIdIndHash.Clear();
	}

	private void DrawIndicators()
	{
		ClearIndicators();
		waterContentTypeIds.Clear();
		if (Game.instance.mode == Game.Mode.PRIVATE)
		{
			// The list takes every codex type, not just the allowed ones. Only types whose status
			// is true get drawn; absent types read as false and are skipped.
			waterContentTypeIds.Add(WaterContentID._HIDDEN);
		}
		
		foreach (var waterContentInfo in Game.instance.codex.GetWaterContents())
		{
			waterContentTypeIds.Add(waterContentInfo.typeId);
		}

		foreach (var waterContentTypeId in waterContentTypeIds)
		{
			bool isOn;
			indicatorStatusDict.TryGetValue(waterContentTypeId, out isOn);
			if (isOn)
			{
				if (waterContentTypeId == WaterContentID._HIDDEN)
				{
					foreach (var waterContent in Game.instance.GetAllWaterContents())
					{
						// For Rocks ( Team Play )
						if (Player.me.team != null)
						{
							bool isRevealed = false;
							foreach (var player in Player.me.team.players)
							{
								if (player.visibleWaterContentUIdDict[waterContent.typeId].Contains(waterContent.uid))
								{
									isRevealed = true;
									break;
								}
							}

							if (!isRevealed)
							{
								var indUI = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewUnknownWaterContentIndicatorUI>();
								indUI.Init(waterContent.occupierData.mainBaseLayer.coord, indicatorHolderTfm);
								indUI.Activate(indicatorHolderTfm, true);
								unknownFishingSpotIndicators.Add(indUI);	
							}
						}

						else
						{
							// Solo: ungrouped contents (groupId -1) are checked by uid, grouped
							// ones by group id.
							if (waterContent.groupId == -1)
							{
								if (!Player.me.visibleWaterContentUIdDict[waterContent.typeId].Contains(waterContent.uid))
								{
									var indUI = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewUnknownWaterContentIndicatorUI>();
									indUI.Init(waterContent.occupierData.mainBaseLayer.coord, indicatorHolderTfm);
									indUI.Activate(indicatorHolderTfm, true);
									unknownFishingSpotIndicators.Add(indUI);	
								}
							}

							else
							{
								// Add runs only for an unrevealed group and returns false once the
								// group is marked. So a group of three unrevealed contents gets a
								// single marker, at the first one's coordinate in
								// GetAllWaterContents order.
								if (!Player.me.visibleWaterContentGroupIdDict[waterContent.typeId].Contains(waterContent.groupId) && drawnGroupIdIndHash.Add(waterContent.groupId))
								{
									var indUI = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewUnknownWaterContentIndicatorUI>();
									indUI.Init(waterContent.occupierData.mainBaseLayer.coord, indicatorHolderTfm);
									indUI.Activate(indicatorHolderTfm, true);
									unknownFishingSpotIndicators.Add(indUI);	
								}
							}
						}
					}
				}

				else
				{
					var gameMode = Game.instance.mode;
					// For Rocks ( Team Play )
					if (gameMode == Game.Mode.PRIVATE)
					{
						if (Player.me.team != null)
						{
							// Union of all teammates' visible uids, so content seen by two players
							// gets only one marker.
							HashSet<int> wcUIdHash = new HashSet<int>();
							foreach (var player in Player.me.team.players)
							{
								HashSet<int> playerWcUIdHash;
								if (player.visibleWaterContentUIdDict.TryGetValue(waterContentTypeId, out playerWcUIdHash))
								{
									foreach (var wcUId in playerWcUIdHash)
									{
										wcUIdHash.Add(wcUId);
									}
								}
							}

							foreach (var wcUId in wcUIdHash)
							{
								// Uids that no longer resolve to a WaterContent are skipped.
								var wc = Game.instance.GetEntityByUId<WaterContent>(wcUId);
								if (wc != null)
								{
									var indUI = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewWaterContentIndicatorUI>();
									indUI.Init(wc.typeId, null, wc, wc.occupierData.mainBaseLayer.coord, indicatorHolderTfm);
									indUI.Activate(indicatorHolderTfm, true);
									fishingIndicators.Add(indUI);	
								}
							}
						}

						else
						{
							// Solo play draws each visible group once at its centre, then draws
							// ungrouped contents singly. Contents that belong to a group are
							// skipped in the second pass so they are not drawn twice.
							HashSet<int> wcGroupUIdHash;
							if (Player.me.visibleWaterContentGroupIdDict.TryGetValue(waterContentTypeId, out wcGroupUIdHash))
							{
								foreach (var wcGroupUId in wcGroupUIdHash)
								{
									WaterContentGroup wcGroup;
									if (Game.instance.waterContentGroupDict.TryGetValue(wcGroupUId, out wcGroup))
									{
										var indUI = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewWaterContentIndicatorUI>();
										indUI.Init(wcGroup.waterContentTypeId, wcGroup, null, wcGroup.GetCentreCoord(), indicatorHolderTfm); 
										indUI.Activate(indicatorHolderTfm, true);
										fishingIndicators.Add(indUI);	
									}
								}
							}

							HashSet<int> wcUIdHash;
							if (Player.me.visibleWaterContentUIdDict.TryGetValue(waterContentTypeId, out wcUIdHash))
							{
								foreach (var wcUId in wcUIdHash)
								{
									var wc = Game.instance.GetEntityByUId<WaterContent>(wcUId);
									if (wc != null && wc.groupId == -1)
									{
										var indUI = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewWaterContentIndicatorUI>();
										indUI.Init(wc.typeId, null, wc, wc.occupierData.mainBaseLayer.coord, indicatorHolderTfm);
										indUI.Activate(indicatorHolderTfm, true);
										fishingIndicators.Add(indUI);	
									}
								}
							}
						}
					}

					else if (gameMode == Game.Mode.MAP_EDITOR)
					{
						// The map editor shows every content of the type regardless of visibility.
						// Modes other than PRIVATE and MAP_EDITOR draw no markers here.
						foreach (var wc in Game.instance.GetAllWaterContents())
						{
							if (wc.typeId == waterContentTypeId)
							{
								var indUI = ResourceSingleton<AssetPoolManager>.Instance.Get<MapOverviewWaterContentIndicatorUI>();
								indUI.Init(wc.typeId, null, wc, wc.occupierData.mainBaseLayer.coord, indicatorHolderTfm);
								indUI.Activate(indicatorHolderTfm, true);
								fishingIndicators.Add(indUI);
							}
						}
					}
				}
			}
		}
	}

	public void OnIndicatorToggled(WaterContentID waterContentTypeId, bool isOn)
	{
		// The indexer adds or overwrites the entry; then all markers are cleared and redrawn, not
		// only this type's.
		indicatorStatusDict[waterContentTypeId] = isOn;
		DrawIndicators();
	}

	public void OnToggleAllIndicators()
	{
		// For example, {_HIDDEN: true, ROCK_FISH: false} gives areAllOn false, so every toggle is
		// switched on. If all are on, or the dictionary is empty, they are all switched off.
		bool areAllOn = true;
		
		foreach (var item in indicatorStatusDict)
		{
			if (!item.Value)
			{
				areAllOn = false;
				break;
			}
		}

		bool newIsOn = !areAllOn;

		// The dictionary is not written here. It changes only if the toggles' change handlers call
		// OnIndicatorToggled, which a row does only while active, so the disabled unrevealed row
		// outside PRIVATE mode reports nothing.
		foreach (var row in fishingRows)
		{
			row.indicatorTgl.isOn = newIsOn;
		}

		unrevealedWaterContentSpotsRowUI.indicatorTgl.isOn = newIsOn;
		DrawIndicators();
	}	

	void Update()
	{
		int length = fishingIndicators.Count;
		// Markers follow the camera each frame; counting down from Count visits each index once.
		while (length-- > 0)
		{	
			fishingIndicators[length].CustomUpdate();
		}

		length = unknownFishingSpotIndicators.Count;
		while (length-- > 0)
		{	
			unknownFishingSpotIndicators[length].CustomUpdate();
		}
	}

	public override void Refresh()
	{
		int rowLength = fishingRows.Count;
		while (rowLength-- > 0)
		{	
			fishingRows[rowLength].Refresh();
		}

		unrevealedWaterContentSpotsRowUI.Refresh();

		int indicatorLength = fishingIndicators.Count;
		while (indicatorLength-- > 0)
		{	
			fishingIndicators[indicatorLength].Refresh();
		}
	}

	public void ChangeResourceCat(bool isOn)
	{
	}
}
