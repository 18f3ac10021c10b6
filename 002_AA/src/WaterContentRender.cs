/*
 * Renders a water content entity with a looping animation registered with GameRender. It sits on
 * its floor layer and is hidden while a boat is actively fishing it. Events drive a pooled
 * selectable indicator, a hover outline and the fishing state.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class WaterContentRender : EntityRender
{
	[FormerlySerializedAs("mainContent")]
	public GameObject mainContentGrp;
	public Animation anim;
	public AnimationClip animClip;

	private InWorldSelectableIndicatorOverlayUI selectableIndicatorOverlayUI;

	public override void OnCreation(Entity entity)
	{
		base.OnCreation(entity);
		
		GameRender.instance.RegisterAnimatingEntityRender(this);
		
		// Seeding with the uid gives each entity the same rotation and animation phase every time
		// it is created, while different entities vary.
		GameRender.instance.xxHash.SetSeed(entity.uid);
		transform.rotation = Quaternion.Euler(new Vector3(0f, GameRender.instance.xxHash.Range(0, 360), 0f));
		anim[animClip.name].normalizedTime = GameRender.instance.xxHash.Range(0f, 1f);
		
		OnPositionUpdated();
		OnUpdateGameSpeed(CoreManager.instance.GetGameSpeed());

		SetActiveFishingState();
	}

	public override void Reset()
	{
		base.Reset();
		
		GameRender.instance.DeregisterAnimatingEntityRender(this);
	}
	
	public override void OnUpdateGameSpeed(int gameSpeed)
	{
		// The clip speed follows game speed directly: 2 plays twice as fast and 0 freezes the
		// clip.
		anim[animClip.name].speed = gameSpeed;
	}
	
	protected override void OnPositionUpdated()
	{
		FloorRender.SetLayerHeight(transform, entity.occupierData.mainBaseLayer);
	}
	
	protected override void OnSelectableUpdated(int infoInt)
	{
		// Any positive value shows one indicator and passes whether the value equals 2; zero or
		// less returns the indicator to the pool.
		if (infoInt > 0)
		{
			if (selectableIndicatorOverlayUI == null)
			{
				selectableIndicatorOverlayUI = GameUI.instance.CreateInWorldSelectableIndicator(GetInWorldOverlayPosition(), infoInt == 2);
			}
		}
		else
		{
			if (selectableIndicatorOverlayUI != null)
			{
				ResourceSingleton<AssetPoolManager>.Instance.ResetItem<InWorldSelectableIndicatorOverlayUI>(selectableIndicatorOverlayUI);
				selectableIndicatorOverlayUI = null;
			}
		}
	}
	
	protected override void OnSelectableHover(bool isHover)
	{
		if (selectableIndicatorOverlayUI != null)
		{
			selectableIndicatorOverlayUI.ChangeHover(isHover);
		}
		ToggleOutline(isHover, OutlineMode.GAME_SELECT_HOVER);
	}

	private void SetActiveFishingState()
	{
		// Missing fishProviderData counts as no active boat, so the content shows.
		mainContentGrp.SetActive((entity as WaterContent).fishProviderData?.activeBoat == null);
	}

	public override bool ProcessEvent(EntityEvent entityEvent)
	{
		if (!base.ProcessEvent(entityEvent))
		{
			switch(entityEvent.type)
			{
				case EntityEvent.Type.WaterContentActiveFishingChanged: SetActiveFishingState(); break;
			}
		}
		else
			return true;
		return false;
	}
}
