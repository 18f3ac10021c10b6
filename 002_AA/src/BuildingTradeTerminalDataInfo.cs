using TypeID = EntityDataComponent.TypeID;

/// <summary>
/// A subclass of EntityStorageDataInfo that defines trade terminal data properties.
/// Contains ship interval, landing duration, depart duration, dock duration, sales per visit, and floor position/rotation/offset information for the trade terminal component.
/// </summary>
public class BuildingTradeTerminalDataInfo : EntityStorageDataInfo
{
	/// <summary>
	/// How often the ship arrives, in seconds.
	/// </summary>
	public float shipInterval;
	
	/// <summary>
	/// Duration of the landing animation, in seconds.
	/// </summary>
	public float shipLandingDuration;
	
	/// <summary>
	/// Duration of the depart animation, in seconds.
	/// </summary>
	public float shipDepartDuration;
	
	/// <summary>
	/// The time it takes for the ship to fully load up.
	/// </summary>
	public float minShipDockDuration;
	
	/// <summary>
	/// Total number of sales per visit.
	/// </summary>
	public int maxSalesPerVisit;
	
	/// <summary>
	/// Where the ship docks.
	/// </summary>
	public FloorIntVector2 floorCoord;
	
	/// <summary>
	/// The ship's rotation when docked.
	/// </summary>
	public FloorIntVector2 floorRotation;
	
	/// <summary>
	/// Animation offset.
	/// </summary>
	public FloorVector2 floorCoordOffset;

	public BuildingTradeTerminalDataInfo()
	{
		typeId = TypeID.Building_Trade_Terminal;
	}

	/// <summary>
	/// Always writes every field. Deserialise drops the newer ones for older bundles.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(shipInterval, buffer, offset);
		offset = DataEncoder.Encode(shipLandingDuration, buffer, offset);
		offset = DataEncoder.Encode(shipDepartDuration, buffer, offset);
		offset = DataEncoder.Encode(minShipDockDuration, buffer, offset);
		offset = DataEncoder.Encode(maxSalesPerVisit, buffer, offset);
		offset = DataEncoder.Encode(floorCoord, buffer, offset);
		offset = DataEncoder.Encode(floorRotation, buffer, offset);
		offset = DataEncoder.Encode(floorCoordOffset, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out shipInterval, buffer, offset);
		offset = DataEncoder.Decode(out shipLandingDuration, buffer, offset);
		offset = DataEncoder.Decode(out shipDepartDuration, buffer, offset);
		offset = DataEncoder.Decode(out minShipDockDuration, buffer, offset);
		// maxSalesPerVisit exists from bundle version 213. Older bundles leave it at 0.
		if (Game.instance.currentBundleVersion >= 213)
		{
			offset = DataEncoder.Decode(out maxSalesPerVisit, buffer, offset);
		}
		// The docking position, rotation and animation offset were added together at version 1053.
		// Older bundles leave all three at their default values.
		if (Game.instance.currentBundleVersion >= 1053)
		{
			offset = DataEncoder.Decode(out floorCoord, buffer, offset);
			offset = DataEncoder.Decode(out floorRotation, buffer, offset);
			offset = DataEncoder.Decode(out floorCoordOffset, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}
}
