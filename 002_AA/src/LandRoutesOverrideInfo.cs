/*
 * Holds a list of land routes that starts empty rather than null.
 */
using System.Collections.Generic;

public class LandRoutesOverrideInfo {
    public List<LandRouteInfo> landRoutes = new List<LandRouteInfo>();
}
