/// <summary>
/// A place the AI weighs for expanding its territory; the higher the weighting, the more it wants
/// it. AITerritoryExpansionWeightingRender sizes its debug marker from the weighting.
/// </summary>
public class AI2MilitaryExpansionTarget
{
    public FloorIntVector2 coord;
    public int weighting;

    public override string ToString()
    {
        return ReusableData.FormatString("AI2MilitaryExpansionTarget {0} weighting:{1}", coord, weighting);
    }
}
