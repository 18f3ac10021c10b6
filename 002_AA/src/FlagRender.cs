/*
 * Renders a flag entity: owner-based colours on two meshes, height placement from its occupied
 * floor layer, and pooled in-world UI. The overlay holder is created on demand when expanded and
 * returned to the pool on contract unless it is force-expanded. A highlighter overlay is added and
 * removed through flag highlight events. Reset returns both UI items to the pool before the base
 * clears the entity.
 */
using UnityEngine;

public class FlagRender : EntityRender
{
	public UnitMeshRendererMaterialRef colouredMeshRendererMaterialRef;
	public MeshRenderer mainMeshRenderer;

	private InWorldFlagHighlighterOverlayUI highlighterOverlay;
	
	private Flag flag;
	private InWorldFlagOverlayHolderUI overlayHolder;
	
	public override void OnCreation(Entity entity)
	{
		// flag has to be set before UpdateColour, which reads its owner and rules.
		flag = entity as Flag;
		
		name = entity.GetInfo<EntityInfo>().GetName() + " [" + entity.uid + "]";
		
		UpdateColour(flag.HasAnyRule());

		base.OnCreation(entity);
		
		// Temporary flags are placed from tempOccupierData, and all others from occupierData.
		switch (flag.state)
		{
			case Flag.State.TEMPORARY: OnTempPositionUpdated(); break;
			default: OnPositionUpdated(); break;
		}
	}

	public override void Reset()
	{
		if (overlayHolder != null)
		{
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem<InWorldFlagOverlayHolderUI>(overlayHolder);
		}
		overlayHolder = null;

		RemoveHighlighterOverlay();

		base.Reset();
	}

	protected override void OnChangeColour()
	{
		UpdateColour(flag.HasAnyRule());
	}

	private void UpdateColour(bool hasRule = false)
	{
		// The shared block is cleared before each renderer so no earlier property leaks in. A rule
		// darkens the owner colour 40% toward black; otherwise it is lightened 30% toward white.
		// Red (255,0,0) gives about (255,77,77) without a rule and (153,0,0) with one.
		EntityRender.propertyBlock.Clear();
		Color baseColour = flag.ownerData.owner.colourId.ToColour1();
		Color setColour = flag.ownerData.owner.colourId.ToColour2();
		if (!hasRule)
		{
			EntityRender.propertyBlock.SetColor("_Color", Color32.Lerp(baseColour, Color.white, 0.3f));
		}
		else
		{
			EntityRender.propertyBlock.SetColor("_Color", Color32.Lerp(baseColour, Color.black, 0.4f));
		}
		colouredMeshRendererMaterialRef.meshRenderer.SetPropertyBlock(EntityRender.propertyBlock, colouredMeshRendererMaterialRef.materialIndex);
		
		EntityRender.propertyBlock.Clear();
		EntityRender.propertyBlock.SetColor("_Color", setColour);
		// Material 0 of the main renderer gets the owner's second colour, unblended.
		mainMeshRenderer.SetPropertyBlock(EntityRender.propertyBlock, 0);
	}
	
	public override void SetValid()
	{
	}

	public override void SetInvalid()
	{
	}
	
	public override bool ApplyDarkness(float factor)
	{
		if (!base.ApplyDarkness(factor))
			return false;

		return true;
	}
	
	///*///////////////////////////////////////////////////////////////////////
	///* Current testing functions
	///*/
	
	[ContextMenu("Is Full")]
	private void TestCheckFull()
	{
		Debug.Log(flag.storageData.HasRoom() + ", nextAvailableSlotId:" + flag.storageData.storageBlocks[0].nextAvailableSlotId);
	}
	
	private void AddHighlighterOverlay(Building building)
	{
		// Only one highlighter exists at a time; a second add is ignored.
		if (highlighterOverlay == null) //Check to avoid repeat main create
		{
			highlighterOverlay = GameUI.instance.CreateInWorldFlagHighlighter(this, building);
		}
	}
	
	private void RemoveHighlighterOverlay()
	{
		if (highlighterOverlay == null) //Check to avoid repeat main destroy
		{
			return;
		}

		ResourceSingleton<AssetPoolManager>.Instance.ResetItem<InWorldFlagHighlighterOverlayUI>(highlighterOverlay);

		highlighterOverlay = null;
	}

	private void CreateInWorldOverlayUI()
	{
		overlayHolder = ResourceSingleton<AssetPoolManager>.Instance.Get<InWorldFlagOverlayHolderUI>();
		overlayHolder.Init(flag, this);
		overlayHolder.Activate(GameUI.instance.inWorldOverlayHolder);
		overlayHolder.Redraw(InWorldFlagOverlayHolderUI.RefreshTypes._ALL);
	}
	
	public void ExpandOverlayHolder()
	{
		if (overlayHolder == null)
		{
			CreateInWorldOverlayUI();
		}
		
		overlayHolder.Expand();
	}
	
	public void ContractOverlayHolder()
	{
		if (overlayHolder == null)
			return;

		// A force-expanded holder stays out of the pool.
		if (overlayHolder.isForceExpand)
			return;
		
		ResourceSingleton<AssetPoolManager>.Instance.ResetItem<InWorldFlagOverlayHolderUI>(overlayHolder);
		overlayHolder = null;
	}
	
	public void ToggleForceExpandOverlayHolder(bool isForceOn)
	{
		if (overlayHolder == null)
		{
			CreateInWorldOverlayUI();
		}
		
		// ToggleForceExpand runs first so that the isForceExpand check in ContractOverlayHolder
		// reads the state after the toggle.
		overlayHolder.ToggleForceExpand(isForceOn);
		
		if (!isForceOn)
		{
			ContractOverlayHolder();
		}
	}
	
	///*
	///* Event triggers
	///*///////////////////////////////////////////////////////////////////////
	
	//* Active / temporary positions
	
	protected override void OnPositionUpdated()
	{
		// Without occupier data or a base layer, the flag keeps its current height.
		if (flag.occupierData == null || flag.occupierData.mainBaseLayer == null)
		{
			return;
		}

		FloorRender.SetLayerHeight(transform, flag.occupierData.mainBaseLayer);
	}
	
	protected override void OnTempPositionUpdated()
	{
		if (flag.tempOccupierData == null)
		{
			return;
		}
		
		FloorRender.SetLayerHeight(transform, flag.tempOccupierData.mainBaseLayer);
	}

	public override bool ProcessEvent(EntityEvent entityEvent)
	{
		if (!base.ProcessEvent(entityEvent))
		{
			switch (entityEvent.type)
			{
				// targetInt holds the uid of the building to highlight.
				case EntityEvent.Type.FlagToggleHighlightOn: AddHighlighterOverlay(Game.instance.GetEntityByUId<Building>(entityEvent.targetInt)); return true;
				case EntityEvent.Type.FlagToggleHighlightOff: RemoveHighlighterOverlay(); return true;
				
				case EntityEvent.Type.EntityToggleValid:
					if (entityEvent.targetInt == 1)
					{
						SetValid();
					}
					else
					{
						SetInvalid();
					}
					return true;
				
				case EntityEvent.Type.FlagHasRule:
					// A non-zero targetInt means the flag has a rule.
					UpdateColour(entityEvent.targetInt != 0);
					break;
			}
		}
		else
			return true;
		
		return false;
	}
}
