/// <summary>
/// A candidate route through the transport network, compared by its total cost.
/// </summary>
public class RoutePathfinderTransportRouteSolution
{
    public int cost;
}
