/// <summary>
/// Victory measurement types.
/// </summary>
public enum ScenarioVictoryMeasurementId
{
    Cash_Money
}
