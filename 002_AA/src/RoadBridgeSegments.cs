/*
 * Get returns a new list on each call, holding one segment definition: Default.
 */
using System.Collections.Generic;

public class RoadBridgeSegments
{
	public static List<RoadBridgeSegmentInfo> Get()
	{
		List<RoadBridgeSegmentInfo> list = new List<RoadBridgeSegmentInfo>();
		list.Add(new RoadBridgeSegmentInfo
		{
			typeId = RoadBridgeSegmentID.Default
		});
		return list;
	}
}
