/*
 * Summary section of the entity info panel. Init decides which of the dismantle and destroy
 * controls show, builds structure highlights for buildings, fetches two overlay groups for
 * territory, then opens. Refresh rebuilds the description text for the entity's type on every
 * call, and draws territory highlights only on the first Refresh after Init. Structure highlights
 * are kept in a dictionary of overlay groups and updated whenever the building's structures
 * change. Dismantle and destroy clicks pass a tutorial check and an optional confirmation before a
 * command is recorded for the local player.
 */
using System.Collections.Generic;
using System.Text;
using TMPro;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class EntitySummaryUI : EntitySubInfoUI
{
	#region Properties

	public TextMeshProUGUI infoLbl;

	public GameObject deconstructGrp;
	public Button     destroyBtn;

	Entity        entity;
	StringBuilder strBuilder;

	bool shouldRefreshHighlights;

	HighlightOverlayGroup main1OverlayGroup;
	HighlightOverlayGroup main2OverlayGroup;

	int previousStructureCount;

	string mainFormat               = "";
	string mainNaturalResourceFormat = "F";

	#endregion


	#region General

	public void Init( Entity entity )
	{
		this.entity    = entity;

		// Format strings are read from localization on each Init, so they follow the current
		// language.
		mainFormat = LocalizationManager.GetTranslation( "SummaryUI_Yield" );
		mainNaturalResourceFormat = LocalizationManager.GetTranslation( "SummaryUI_YieldNatRes" );
		// Dismantling is offered only when the entity allows it and has not started already.
		deconstructGrp.SetActive( entity.CanDeconstruct() && !entity.IsDeconstructing() );

		destroyBtn.gameObject.SetActive( entity.type == EntityInfo.Type.RESOURCE
		                              || entity.type == EntityInfo.Type.BOAT
		                              || entity.type == EntityInfo.Type.BUILDING );

		// A building whose type id casts to 0 gets neither control, overriding both settings
		// above.
		if ( entity.type == EntityInfo.Type.BUILDING && ((int)(entity as Building).typeId) == 0 )
		{
			deconstructGrp.SetActive( false );
			destroyBtn.gameObject.SetActive( false );
		}

		if ( entity.type == EntityInfo.Type.BUILDING && (entity as Building).structuresData != null )
		{
			UpdateStructureOverlays( (entity as Building).structuresData );
		}

		// The groups are fetched only when missing; Close releases and nulls them, so the next
		// Init fetches fresh ones.
		if ( main1OverlayGroup == null )
		{
			main1OverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup( 0 );
		}

		if ( main2OverlayGroup == null )
		{
			main2OverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup( 0 );
		}
		// Territory drawing is deferred to the next Refresh.
		shouldRefreshHighlights = true;

		Open();
	}


	public override void Close()
	{
		// The territory groups are released before the fields are nulled, then the structure
		// groups are released, then base Close unhooks the listeners while entity is still set.
		GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup( main1OverlayGroup );
		GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup( main2OverlayGroup );
		main1OverlayGroup = null;
		main2OverlayGroup = null;

		ClearStructureOverlays();

		base.Close();

		entity = null;
	}


	protected override void AddListeners()
	{
		base.AddListeners();

		if ( entity.type == EntityInfo.Type.BUILDING && (entity as Building).structuresData != null )
		{
			(entity as Building).structuresData.onStructuresChanged += StructuresDataOnonStructuresChanged;
		}
	}


	protected override void RemoveListeners()
	{
		base.RemoveListeners();

		// The null check lets this run when no entity is bound.
		if ( entity != null && entity.type == EntityInfo.Type.BUILDING && (entity as Building).structuresData != null )
		{
			(entity as Building).structuresData.onStructuresChanged -= StructuresDataOnonStructuresChanged;
		}
	}


	private void StructuresDataOnonStructuresChanged()
	{
		UpdateStructureOverlays( (entity as Building).structuresData );
	}


	public override void Refresh()
	{
		// A new builder is made on each call, so no text carries over between refreshes.
		strBuilder = new StringBuilder();

		switch ( entity.type )
		{
			case EntityInfo.Type.BUILDING:
				Building s = entity as Building;
				strBuilder.Append( Lexicon.GetDescription( s.typeId ) );

				infoLbl.text = strBuilder.ToString().ParseGameText();
				break;

			case EntityInfo.Type.NATURAL_RESOURCE:
				NaturalResource naturalResource = entity as NaturalResource;
				ItemID itemId = Game.instance.codex.GetItemByNaturalResourceId( naturalResource.typeId );
				NaturalResourceGroup naturalResourceGroup = Game.instance.naturalResourceGroupDict[naturalResource.groupId];
				// Fills the format with the resource name, the group's amount visible to the local
				// player and the item the resource yields, then adds a blank line before the
				// description.
				strBuilder.AppendFormat( ReusableData.FormatString<string, int, string>( mainNaturalResourceFormat, naturalResource.typeId.ToName(), naturalResourceGroup.GetVisibleAmount( Player.me ), itemId.ToName() ) );
				strBuilder.AppendLine();
				strBuilder.AppendLine();

				strBuilder.AppendFormat( Lexicon.GetDescription( naturalResource.typeId ) );

				if ( ResourceSingleton<DevTools>.Instance.isOn )
				{
					strBuilder.AppendLine();
					strBuilder.AppendLine();
					// With developer tools on, the resource's group id is appended after a blank
					// line.
					strBuilder.Append( ReusableData.FormatString<int>( "Group: {0}", naturalResource.groupId ) );
				}

				infoLbl.text = strBuilder.ToString().ParseGameText();
				break;

			case EntityInfo.Type.UNIT:

				Unit u = entity as Unit;
				// The unit's age is the current game tick minus its birth tick, formatted as
				// rounded words.
				strBuilder.AppendFormat( LocalizationManager.GetTranslation( "BotPrintedAge" ), u.GetName(), (Game.instance.gameTick-u.lifetimeStatsData.birthTick).FormatGameTimeRoundedWordy() );

				infoLbl.text = strBuilder.ToString().ParseGameText();
				break;

			case EntityInfo.Type.FLORA:

				Flora f = entity as Flora;

				infoLbl.text = f.GetDescription().ParseGameText();
				break;

			case EntityInfo.Type.RESOURCE:

				// For items the description is parsed before it is appended, so the final text is
				// assigned without a second parse.
				strBuilder.AppendFormat( Lexicon.GetFullDescription( (entity as Item).typeId ).ParseGameText() );

				if ( ResourceSingleton<DevTools>.Instance.isOn )
				{
					strBuilder.AppendLine();
					strBuilder.AppendLine();
					// Shows the ticks elapsed since the item's storage was last set.
					strBuilder.Append( ReusableData.FormatString<string>( "Here since: {0}", (Game.instance.gameTick-(entity as Item).lastCurrentStorageSetTick).FormatGameTimeShort() ) );
				}

				infoLbl.text = strBuilder.ToString();
				break;

			// Flags leave the label unchanged.
			case EntityInfo.Type.FLAG:

				break;
		}

		// The flag is cleared after one pass, so later refreshes skip the highlight work until the
		// next Init.
		if ( shouldRefreshHighlights )
		{
			RefreshHighlights();
			shouldRefreshHighlights = false;
		}
	}


	void RefreshHighlights()
	{
		// With territory disabled, the groups keep whatever they held and nothing is cleared.
		if ( !Game.instance.isTerritoryEnabled ) return;

		main1OverlayGroup.Clear();
		main2OverlayGroup.Clear();

		// Only military buildings get territory highlights; for anything else both groups stay
		// cleared.
		if ( entity.type == EntityInfo.Type.BUILDING && (entity as Building).IsMilitaryBuilding() )
		{
			Building building = entity as Building;

			// A building under construction has its would-be territory estimated from the
			// ownership range around its core layer.
			if ( building.IsUnderConstruction() )
			{
				int range = building.militaryData.GetInfo().ownershipRange;

				// Scans a square of (2·range+1)² coordinates centred on the core; a range of 3
				// gives 49 coordinates.
				for ( int z=-range;z<=range;z++ )
				{
					for ( int x=-range;x<=range;x++ )
					{
						FloorIntVector2 coord = building.militaryData.coreLayer.coord + new FloorIntVector2( z, x );
						FloorTile       tile  = Game.instance.floorData.GetFloorTile( coord );

						// Coordinates with no tile are skipped, and tiles already held by the
						// building's owner are not highlighted.
						if ( tile != null && tile.owner != building.ownerData.owner )
						{
							float distance = FloorIntVector2.Distance( building.militaryData.coreLayer.coord, coord );

							// Tiles under the building's own additional layers count as distance
							// 0, so they always pass.
							if ( building.occupierData.IsAdditionalLayer( coord ) )
							{
								distance = 0;
							}

							// percent is 1 minus the squared ratio of distance to range. With a
							// range of 4, a distance of 2 gives 1 − 0.25 = 0.75 and is
							// highlighted, while a distance of 4 gives 0 and is not, so only tiles
							// strictly inside the radius show.
							float percent = 1.0f - distance / range * (distance / range);

							if ( percent > 0.0f )
							{
								main1OverlayGroup.Add( tile.GetTopSolidLayer(), TerrainOverlayTypeId.MilitaryRangeSoloOwner );
							}
						}
					}
				}
			}
			else
			{
				Player owner = building.ownerData.owner;

				// A finished building highlights the tiles it owns, split by whether it is their
				// only owner. Tiles it owns alone go into the first group, and shared tiles go
				// into the second with the joint-owner overlay.
				foreach ( FloorIntVector2 coord in building.ownedTilesCoordHash )
				{
					FloorTile tile = Game.instance.floorData.GetFloorTile( coord );

					// Tiles whose current owner differs from the building's owner are skipped.
					if ( tile != null && tile.owner == owner )
					{
						bool isCurrentOwnerSole = tile.IsOnlyOwner( building );

						FloorTileLayer overlayTileLayer = tile.GetTopCoreLayer();

						if ( isCurrentOwnerSole )
						{
							main1OverlayGroup.Add( overlayTileLayer, TerrainOverlayTypeId.MilitaryRangeSoloOwner );
						}
						else
						{
							main2OverlayGroup.Add( overlayTileLayer, TerrainOverlayTypeId.MilitaryRangeJointOwner );
						}
					}
				}
			}
		}
	}


	void DoDestroy()
	{
		// Only boats, buildings and items are destroyed, the same types for which Init shows the
		// button; any other type does nothing.
		switch ( entity.type )
		{
			case EntityInfo.Type.BOAT:
				Game.instance.RecordUserCommand( new DestroyBoatUserCommand( entity as Boat ), Player.me );
				break;

			case EntityInfo.Type.BUILDING:
				Game.instance.RecordUserCommand( new DestroyBuildingUserCommand( entity as Building ), Player.me );
				break;

			case EntityInfo.Type.RESOURCE:
				Game.instance.RecordUserCommand( new DestroyItemUserCommand( entity as Item ), Player.me );
				break;

			default:
				break;
		}
	}


	void DoDeconstruct()
	{
		// If the building has export buildings, the player is asked first. The first callback also
		// clears its export rules, and the second only starts dismantling.
		HashSet<Building> importBuildings = (entity as Building).GetExportBuildings();

		if ( importBuildings != null && importBuildings.Count > 0 )
		{
			GameUI.instance.alertPanelUI.Init( ReusableData.FormatString<string>( LocalizationManager.GetTranslation( "Dismantle_ExportRulesWarning" ), entity.GetName() ), delegate () { DoDeconstruct2( true ); }, delegate () { DoDeconstruct2( false ); } );
		}
		else
		{
			DoDeconstruct2( false );
		}
	}


	void DoDeconstruct2( bool shouldClearExportRules )
	{
		if ( shouldClearExportRules )
		{
			Game.instance.RecordUserCommand( new ClearBuildingExportRulesUserCommand( entity as Building ), Player.me );
		}

		// When export rules are cleared, that command is recorded before dismantling starts.
		Game.instance.RecordUserCommand( new StartBuildingDeconstructionUserCommand( entity as Building ), Player.me );

		// If the info panel is open, it switches to the deconstruction section for this entity.
		if ( GameUI.instance.entityInfoPanel2UI.gameObject.activeSelf )
		{
			GameUI.instance.entityInfoPanel2UI.Activate( entity, EntityInfo2PanelUI.Section.BUILDING_DECONSTRUCTION );
		}
	}

	private bool ValidateDeconstruct()
	{
		// The tutorial scenario forbids dismantling; the alert explains why and the click is
		// ignored.
		if ( Game.instance.scenarioData != null && Game.instance.scenarioData.scenarioId == ScenarioID.TUTORIAL )
		{
			GameUI.instance.alertPanelUI.Init( LocalizationManager.GetTranslation( "DismantlingDisabledTutorial" ), null );

			return false;
		}

		return true;
	}

	private bool ValidateDestroy()
	{
		// The tutorial scenario also forbids destruction, with its own alert text.
		if ( Game.instance.scenarioData != null && Game.instance.scenarioData.scenarioId == ScenarioID.TUTORIAL )
		{
			GameUI.instance.alertPanelUI.Init( LocalizationManager.GetTranslation( "DestructionDisabledTutorial" ), null );

			return false;
		}

		return true;
	}

	/// <summary>
	/// Scratch set reused by UpdateStructureOverlays to find groups that are no longer needed.
	/// </summary>
	HashSet<HighlightOverlayGroup> tempRemainingOverlayHash = new HashSet<HighlightOverlayGroup>();
	/// <summary>
	/// Overlay groups keyed by uid: the building's own uid in field mode, each structure's uid
	/// otherwise.
	/// </summary>
	Dictionary<int, HighlightOverlayGroup> existingStructureOverlayGroupDict = new Dictionary<int, HighlightOverlayGroup>();

	/// <summary>
	/// Every existing group starts as a candidate for release. Each group that is reused is removed
	/// from the candidates, and whatever remains is released at the end.
	/// </summary>
	void UpdateStructureOverlays( BuildingStructuresData structuresData )
	{
		tempRemainingOverlayHash.Clear();

		foreach ( HighlightOverlayGroup g in existingStructureOverlayGroupDict.Values )
		{
			tempRemainingOverlayHash.Add( g );
		}

		// With no structure allowances the building is treated as a field; otherwise the first
		// allowance's category decides.
		bool isField = true;
		if ( structuresData.GetInfo().structureAllowances.Count > 0 )
		{
			isField = structuresData.GetInfo().structureAllowances[0].structureTypeId.ToInfo().category == Structure.Category.Custom_Field;
		}

		// Field mode uses one group for all structures and re-adds every structure's layers on
		// each call.
		if ( isField )
		{
			HighlightOverlayGroup overlay;

			if ( !existingStructureOverlayGroupDict.TryGetValue( entity.uid, out overlay ) )
			{
				overlay = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup( 0 );

				existingStructureOverlayGroupDict.Add( entity.uid, overlay );
			}
			else
			{
				tempRemainingOverlayHash.Remove( overlay );
				overlay.Clear();
			}

			foreach ( Structure structure in structuresData.structures )
			{
				foreach ( FloorTileLayer tileLayer in structure.occupierData.additionalBaseLayers )
				{
					overlay.Add( tileLayer, TerrainOverlayTypeId.StructureExisting );
				}
			}
		}
		else
		{
			// Otherwise each structure has its own group, filled only when it is first created; an
			// existing group is kept as it is.
			foreach ( Structure structure in structuresData.structures )
			{
				HighlightOverlayGroup overlay;

				if ( !existingStructureOverlayGroupDict.TryGetValue( structure.uid, out overlay ) )
				{
					overlay = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup( 0 );

					foreach ( FloorTileLayer tileLayer in structure.occupierData.additionalBaseLayers )
					{
						overlay.Add( tileLayer, TerrainOverlayTypeId.StructureExisting );
					}

					existingStructureOverlayGroupDict.Add( structure.uid, overlay );
				}
				else
				{
					tempRemainingOverlayHash.Remove( overlay );
				}
			}
		}

		List<int> releasedKeys = new List<int>();
		foreach ( KeyValuePair<int, HighlightOverlayGroup> pair in existingStructureOverlayGroupDict )
		{
			if ( tempRemainingOverlayHash.Contains( pair.Value ) )
			{
				releasedKeys.Add( pair.Key );
			}
		}

		foreach ( int key in releasedKeys )
		{
			existingStructureOverlayGroupDict.Remove( key );
		}

		foreach ( HighlightOverlayGroup g in tempRemainingOverlayHash )
		{
			GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup( g );
		}

		tempRemainingOverlayHash.Clear();
	}

	void ClearStructureOverlays()
	{
		// Releases every structure group and empties the dictionary; Close calls this.
		foreach ( HighlightOverlayGroup overlayGroup in existingStructureOverlayGroupDict.Values )
		{
			GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup( overlayGroup );
		}

		existingStructureOverlayGroupDict.Clear();
	}

	#endregion


	#region Events

	public void ClickDeconstruct()
	{
		if ( !ValidateDeconstruct() )
		{
			return;
		}


		// Holding the skip-warning hotkey dismantles at once. Otherwise a confirmation naming the
		// entity and that hotkey appears, and DoDeconstruct runs on confirm.
		if ( !Input.GetKey( HotKeys.hotkeyDict[HotKeyID.RemoveSkipWarning] ) )
		{
			GameUI.instance.alertPanelUI.Init( ReusableData.FormatString<string, string>( LocalizationManager.GetTranslation( "Dismantle_Warning" ), entity.GetName(), HotKeys.hotkeyDict[HotKeyID.RemoveSkipWarning].ToName() ), DoDeconstruct );
		}
		else
		{
			DoDeconstruct();
		}
	}


	public void ClickShowDeconstructionHelp()
	{
		GameUI.instance.entityInfoPanel2UI.OpenHelpPanel( Lexicon.HelpType.EntityInfoPanel_BuildingDeconstruction );
	}


	public void ClickDestroy()
	{
		if ( !ValidateDestroy() )
		{
			return;
		}

		if ( !Input.GetKey( HotKeys.hotkeyDict[HotKeyID.RemoveSkipWarning] ) )
		{
			// Items get a resource-specific warning that names only the hotkey; other entities get
			// a confirmation that names the entity too.
			GameUI.instance.alertPanelUI.Init( entity.type == EntityInfo.Type.RESOURCE ? ReusableData.FormatString<string>( LocalizationManager.GetTranslation( "DestroyResourceWarning" ), HotKeys.hotkeyDict[HotKeyID.RemoveSkipWarning].ToName() ) : ReusableData.FormatString<string, string>( LocalizationManager.GetTranslation( "DestroyConfirm" ), entity.GetName(), HotKeys.hotkeyDict[HotKeyID.RemoveSkipWarning].ToName() ), DoDestroy );
		}
		else
		{
			DoDestroy();
		}
	}

	#endregion

}
