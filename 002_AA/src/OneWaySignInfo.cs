/*
 * Registers a one-tile One_Way_Sign structure at load with an ENVIRONMENT occupier, no placement
 * rules and no category set. Its Serialise and Deserialise add nothing of their own and defer
 * entirely to the base class.
 */
using System.Collections.Generic;
using UnityEngine;

public class OneWaySignInfo : StructureInfo
{
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		List<StructureInfo> structures = Structures.structures;
		OneWaySignInfo obj = new OneWaySignInfo
		{
			typeId = StructureID.One_Way_Sign,
			occupierType = FloorTileLayer.OccupierType.ENVIRONMENT
		};
		OneWaySignInfo oneWaySignInfo = obj;
		List<BuildingBaseOffset> list = new List<BuildingBaseOffset>();
		list.Add(new BuildingBaseOffset
		{
			coord = new FloorIntVector2(0, 0)
		});
		oneWaySignInfo.baseOffsets = list;
		structures.Add(obj);
	}

	/// <summary>
	/// This class has no fields of its own, so its encoded layout is exactly the base class's
	/// layout.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		return base.Deserialise(buffer, offset);
	}
}
