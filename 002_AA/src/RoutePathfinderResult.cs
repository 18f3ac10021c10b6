using System.Collections.Generic;

/// <summary>
/// A building an item could be sent to: the demand it would meet (null for plain storage), how
/// much that demand counts (priority, higher first; then subPriority, lower first) and the route.
/// </summary>
public class RoutePathfinderResult
{
    public Building destinationBuilding;
    public ItemDemandBase itemDemandBase;
    public int priority;
    public int subPriority;
    public int cost;
    public List<TransportConnection> solution = new List<TransportConnection>();
}
