using UnityEngine;

public class DestructionSmokeEffectRender : EffectRender
{
	public void Init(MeshRenderer meshRnd, int customAmount = -1)
	{
        ParticleSystem.ShapeModule shape = mainParticleSystem.shape;
        shape.meshRenderer = meshRnd;

		// A customAmount of -1 keeps the emission rate that was already set.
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
