/// <summary>
/// A place the AI weighs for expanding its territory; the higher the weighting, the more it wants
/// it. AITerritoryExpansionWeightingRender sizes its debug marker from the weighting.
/// </summary>
public class AI2MilitaryExpansionTarget
{
    public int weighting;

    public override string ToString()
    {
        return ReusableData.FormatString("AI2MilitaryExpansionTarget weighting:{0}", weighting);
    }
}
