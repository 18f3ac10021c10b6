/*
 * After the base activation, particles are emitted from the first MeshRenderer found under the
 * parent, so the effect needs a parent.
 */
using UnityEngine;

public class UnitBlessingEffectRender : EffectRender
{
	public override void Activate()
	{
		base.Activate();

		MeshRenderer parentMeshRenderer = transform.parent.GetComponentInChildren<MeshRenderer>();

		if (parentMeshRenderer != null)
		{
			ParticleSystem.ShapeModule mainShape = mainParticleSystem.shape;
			mainShape.meshRenderer = parentMeshRenderer;

		}
	}
}
