/*
 * Holds the boost an entity receives from nearby monuments. Monuments add and remove themselves as
 * sources, and every change recalculates the value. The value is the strongest source boost, not
 * the sum.
 */
using System.Collections.Generic;

/// <summary>
/// The boost an entity (a building or a road) gets from the monuments near it: the strongest of
/// their boosts. A boosted building works faster; a boosted road's carrier walks faster.
/// </summary>
public class BuildingProximityBoostTargetData : EntityDataComponent
{
    /// <summary>
    /// Source monuments, saved as uids and resolved in OnPostDeserialise.
    /// </summary>
    public List<Building> sourceBuildings = new List<Building>();
    public float boost;
    int[] ppSourceUIds = new int[0];

    public BuildingProximityBoostTargetData()
    {
        typeId = TypeID.Building_Proximity_Boost_Target;
    }

    public void AddSource(Building source)
    {
        // A monument is listed at most once.
        if (!sourceBuildings.Contains(source))
            sourceBuildings.Add(source);
        RecalculateBoost();
    }

    public void RemoveSource(Building source)
    {
        sourceBuildings.Remove(source);
        RecalculateBoost();
    }

    public void RecalculateBoost()
    {
        float best = 0f;
        // Destroyed or missing sources are pruned before the maximum is taken.
        sourceBuildings.RemoveAll(b => b == null || b.isDestroyed);
        foreach (Building source in sourceBuildings)
        {
            BuildingProximityBoostData sourceData = source.GetDataComponent<BuildingProximityBoostData>(TypeID.Building_Proximity_Boost);
            // Example: sources giving 0.2 and 0.3 leave 0.3.
            if (sourceData != null && sourceData.GetBoost() > best)
                best = sourceData.GetBoost();
        }
        // Zero when no source remains.
        boost = best;
    }

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);
        sourceBuildings.Clear();
        foreach (int sourceUId in ppSourceUIds)
        {
            Building source = Game.instance.GetEntityByUId<Building>(sourceUId);
            if (source != null)
                sourceBuildings.Add(source);
        }
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(sourceBuildings.ConvertAll(b => b.uid).ToArray(), buffer, offset);
        // The saved boost stays in effect after loading until the next recalculation.
        offset = DataEncoder.Encode(boost, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppSourceUIds, buffer, offset);
        offset = DataEncoder.Decode(out boost, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
