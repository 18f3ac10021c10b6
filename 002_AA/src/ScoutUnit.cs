/// <summary>
/// Overrides ReachDestination with an empty body, replacing the base arrival handling.
/// </summary>
public class ScoutUnit : Unit
{
    public override void ReachDestination()
    {
    }
}
