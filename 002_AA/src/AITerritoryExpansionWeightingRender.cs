/*
 * Pooled marker whose sphere grows with an expansion target's weighting. Clicking it logs the
 * target, and Deactivate drops the reference.
 */
using UnityEngine;

public class AITerritoryExpansionWeightingRender : AssetPoolItem
{
    AI2MilitaryExpansionTarget weighting;
    public Transform sphere;

    Vector3 startSize = Vector3.one * 0.3f;

    public override void Deactivate()
    {
        base.Deactivate();
        weighting = null;
    }

    public void Init(AI2MilitaryExpansionTarget weighting)
    {
        this.weighting = weighting;

        // Growth is weighting / 80, capped at 3. A weighting of 120 gives 0.3 + 1.5 = 1.8 per
        // axis; 240 or more gives 3.3.
        sphere.localScale = startSize + Vector3.one * Mathf.Min(weighting.weighting / 80f, 3f);
    }

    private void OnMouseDown()
    {
        Debug.Log("___" + weighting);
    }
}
