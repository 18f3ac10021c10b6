/*
 * Registers the crashed colony ship as special scenery when the game starts. It appends a
 * fixed-scale, non-rotating flora definition that occupies the ground as a hard obstacle to the
 * shared flora list.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrashedColonyShipInfo : FloraInfo
{
	#region General
	/// <summary>
	/// Unity calls this static method by itself after the first scene loads. No instance of the
	/// class is needed.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static void OnInit()
	{
		// Writes into the shared Floras.floras list, so code that reads the list before this runs
		// will not see the ship.
		List<FloraInfo> floras = Floras.floras;

		// The footprint is twelve tiles: x from -1 to 1 and y from -1 to 2. That is a 3 by 3 block
		// around the origin plus one extra row on the positive y side.
		floras.Add(new FloraInfo()
		{
			typeId = FloraID.Crashed_Colony_Ship,
			category = Flora.Category.Special,
			minScale = 1,
			maxScale = 1,
			can360Rotate = false,
			occupierType = FloorTileLayer.OccupierType.HARD,
			baseOffsets = new List<BuildingBaseOffset>()
			{
				new BuildingBaseOffset() { coord = new FloorIntVector2(-1, -1) },
				new BuildingBaseOffset() { coord = new FloorIntVector2(0, -1) },
				new BuildingBaseOffset() { coord = new FloorIntVector2(1, -1) },
				new BuildingBaseOffset() { coord = new FloorIntVector2(-1, 0) },
				new BuildingBaseOffset() { coord = new FloorIntVector2(0, 0) },
				new BuildingBaseOffset() { coord = new FloorIntVector2(1, 0) },
				new BuildingBaseOffset() { coord = new FloorIntVector2(-1, 1) },
				new BuildingBaseOffset() { coord = new FloorIntVector2(0, 1) },
				new BuildingBaseOffset() { coord = new FloorIntVector2(1, 1) },
				new BuildingBaseOffset() { coord = new FloorIntVector2(-1, 2) },
				new BuildingBaseOffset() { coord = new FloorIntVector2(0, 2) },
				new BuildingBaseOffset() { coord = new FloorIntVector2(1, 2) },
			},
		});
	}
	#endregion
}
