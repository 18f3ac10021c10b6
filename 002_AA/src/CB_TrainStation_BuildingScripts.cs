using System.Collections.Generic;
using TypeID = EntityDataComponent.TypeID;

/// <summary>
/// An ISerialisable class that represents a platform group specification.
/// Contains list of floor coordinate offsets and platform direction.
/// </summary>
public class TrainStationPlatformGroupSpec : ISerialisable
{
	/// <summary>
	/// List of floor coordinate offsets for the platform group.
	/// </summary>
	public List<FloorIntVector2> offsets;
	
	/// <summary>
	/// The direction that the platforms face.
	/// </summary>
	public FloorIntVector2 platformDir;

	/// <summary>
	/// The offsets list comes before platformDir, and Deserialise reads them in the same order.
	/// </summary>
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(offsets, buffer, offset);
		offset = DataEncoder.Encode(platformDir, buffer, offset);
		return offset;
	}

	/// <summary>
	/// offsets has no initialiser, so it is only populated here or by explicit assignment.
	/// </summary>
	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out offsets, buffer, offset);
		offset = DataEncoder.Decode(out platformDir, buffer, offset);
		return offset;
	}
}

/// <summary>
/// A subclass of EntityDataComponentInfo that defines train station data properties.
/// Contains max track connections and platform group specifications for the train station component.
/// </summary>
public class BuildingTrainStationDataInfo : EntityDataComponentInfo
{
	/// <summary>
	/// Max number of tracks one can connect with this station.
	/// </summary>
	public int maxTrackConnections;
	
	/// <summary>
	/// List of platform group specifications for this train station.
	/// </summary>
	public List<TrainStationPlatformGroupSpec> platformGroupSpecs = new List<TrainStationPlatformGroupSpec>();

	public BuildingTrainStationDataInfo()
	{
		typeId = TypeID.Building_Train_Station;
	}

	/// <summary>
	/// Platform groups are written before maxTrackConnections, the reverse of the declaration
	/// order. Deserialise must follow the same sequence.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(platformGroupSpecs, buffer, offset);
		offset = DataEncoder.Encode(maxTrackConnections, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out platformGroupSpecs, buffer, offset);
		offset = DataEncoder.Decode(out maxTrackConnections, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
