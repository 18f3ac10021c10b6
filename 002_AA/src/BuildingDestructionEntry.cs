/*
 * Ties one mesh renderer to pooled smoke and flame effects and a burning sound used while a
 * building is destroyed, and groups such entries as a serializable list. Activate records every
 * effect it takes from the pool so that Deactivate, which Reset calls, can deactivate each one and
 * fade the sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Properly sets up an entry that is destroyed in the destruction phase in the BuildingRender
[Serializable]
public class BuildingDestructionEntry
{
	[SerializeField] public MeshRenderer targetMeshRnd;

	public int customAmount = -1;

	string buildingBurningSFX = "building_damage_burning";
	/// <summary>
	/// Accumulates across repeated Activate calls, so Deactivate stops every effect added since the
	/// last clear.
	/// </summary>
	List<EffectRender> effectRenders = new List<EffectRender>();

	// Particles
	public void Activate()
	{
		// Smoke prt
		var effect = ResourceSingleton<AssetPoolManager>.Instance.Get<DestructionSmokeEffectRender>();
		effect.Init(targetMeshRnd, customAmount);
		effect.Activate(targetMeshRnd.transform, true);
		effect.AutoPlaySimulate();
		this.effectRenders.Add(effect);

		// Fire prt
		var fireEffect = ResourceSingleton<AssetPoolManager>.Instance.Get<DestructionFlamesEffectRender>();
		fireEffect.Init(targetMeshRnd, customAmount);
		fireEffect.Activate(targetMeshRnd.transform, true);
		fireEffect.AutoPlaySimulate();
		this.effectRenders.Add(fireEffect);

		DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget(buildingBurningSFX, targetMeshRnd.transform);
	}

	public void Deactivate()
	{
		foreach (EffectRender effectRender in effectRenders)
		{
			effectRender.Deactivate();
		}
		this.effectRenders.Clear();
		// The fade targets the same transform and sound group that Activate played on, over 1.5
		// seconds.
		DarkTonic.MasterAudio.MasterAudio.FadeOutSoundGroupOfTransform(targetMeshRnd.transform, this.buildingBurningSFX, 1.5f);
	}

	public void Reset()
	{
		Deactivate();
	}
}

[Serializable]
public class BuildingDestructionGroup
{
	[SerializeField] public List<BuildingDestructionEntry> entries = new List<BuildingDestructionEntry>();
}
