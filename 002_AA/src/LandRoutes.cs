/*
 * Builds the default land route list: a path and a road for each of three surfaces. Both routes of
 * a surface share one speed multiplier, which rises from 0.7 for dirt to 1.05 for stone and 1.4
 * for brick. Each call returns a new list, so changes a caller makes are not seen by other
 * callers.
 */
using System.Collections.Generic;

public class LandRoutes {
    public static List<LandRouteInfo> Get() {
        List<LandRouteInfo> landRouteInfos = new List<LandRouteInfo>();

        landRouteInfos.Add(new LandRouteInfo() { typeId = LandRouteID.DIRT_PATH, routeType = LandRoute.RouteType.Path, speedMultiplier = 0.7f });
        landRouteInfos.Add(new LandRouteInfo() { typeId = LandRouteID.DIRT_ROAD, routeType = LandRoute.RouteType.Road, speedMultiplier = 0.7f });

        landRouteInfos.Add(new LandRouteInfo() { typeId = LandRouteID.STONE_PATH, routeType = LandRoute.RouteType.Path, speedMultiplier = 1.05f });
        landRouteInfos.Add(new LandRouteInfo() { typeId = LandRouteID.STONE_ROAD, routeType = LandRoute.RouteType.Road, speedMultiplier = 1.05f });
			
		landRouteInfos.Add(new LandRouteInfo() { typeId = LandRouteID.BRICK_PATH, routeType = LandRoute.RouteType.Path, speedMultiplier = 1.4f });
        landRouteInfos.Add(new LandRouteInfo() { typeId = LandRouteID.BRICK_ROAD, routeType = LandRoute.RouteType.Road, speedMultiplier = 1.4f });

        return landRouteInfos;
    }
}
