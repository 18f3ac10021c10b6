/*
 * On Activate, makes the particle shape emit from the first MeshRenderer found on the parent or
 * its children, if there is one.
 */
using UnityEngine;

public class BuildingBlessingEffectRender : EffectRender
{
	public override void Activate()
    {
        base.Activate();
        
		MeshRenderer mr = transform.parent.GetComponentInChildren<MeshRenderer>();
		if (mr != null)
		{
			ParticleSystem.ShapeModule shape = mainParticleSystem.shape;
			shape.meshRenderer = mr;
		}
	}
}
