/// <summary>
/// Where one player of a generated map starts. Written by TerrainGen into
/// MapGenerationSettings.players; the same seed gives the same starts.
/// </summary>
public class TerrainGenPlayerData : ISerialisable
{
	public int playerIndex;
	public FloorIntVector2 startCoord;

	public TerrainGenPlayerData()
	{
	}

	public TerrainGenPlayerData(int playerIndex, FloorIntVector2 startCoord)
	{
		this.playerIndex = playerIndex;
		this.startCoord = startCoord;
	}

	public override string ToString()
	{
		return ReusableData.FormatString("TerrainGenPlayerData - player:{0}, start:{1}", playerIndex, startCoord);
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(playerIndex, buffer, offset);
		offset = startCoord.Serialise(buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out playerIndex, buffer, offset);
		startCoord = new FloorIntVector2();
		offset = startCoord.Deserialise(buffer, offset);
		return offset;
	}
}
