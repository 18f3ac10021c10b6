using UnityEngine;

public class DestructionSmoulderEffectRender : EffectRender
{
	public void Init(MeshRenderer meshRnd, int customAmount)
	{
		ParticleSystem.ShapeModule shape = mainParticleSystem.shape;
		shape.meshRenderer = meshRnd;

		// Callers must pass customAmount; -1 keeps the rate that was already set.
		if (customAmount > -1)
		{
			ParticleSystem.EmissionModule emission = mainParticleSystem.emission;
			emission.rateOverTime = customAmount;
		}
	}

	public override void Deactivate()
    {
		// Clears the mesh so a pooled effect does not keep its last building's renderer.
		ParticleSystem.ShapeModule shape = mainParticleSystem.shape;
		shape.meshRenderer = null;

		base.Deactivate();
    }
}
