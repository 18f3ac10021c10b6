/// <summary>
/// Holds an allied trade terminal's ship interval, landing, departure and minimum dock durations, a
/// cap on sales per visit, and a floor coordinate, rotation and sub-tile offset, on top of the
/// storage data from its base class. Serialise writes the eight fields in declaration order and
/// then the base data. Deserialise reads them back in exactly that order with no version checks, so
/// adding, removing or reordering a field changes the byte layout for both methods, and data
/// encoded with the earlier layout would no longer line up.
/// </summary>
public class BuildingAlliedTradeTerminalDataInfo : EntityStorageDataInfo
{
	public float shipInterval;

	public float shipLandingDuration;

	public float shipDepartDuration;

	public float minShipDockDuration;

	public int maxSalesPerVisit;

	public FloorIntVector2 floorCoord;

	public FloorIntVector2 floorRotation;

	public FloorVector2 floorCoordOffset;

	public BuildingAlliedTradeTerminalDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Allied_Trade_Terminal;
	}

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
		offset = DataEncoder.Decode(out maxSalesPerVisit, buffer, offset);
		offset = DataEncoder.Decode(out floorCoord, buffer, offset);
		offset = DataEncoder.Decode(out floorRotation, buffer, offset);
		offset = DataEncoder.Decode(out floorCoordOffset, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
