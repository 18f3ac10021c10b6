/*
 * Groups the platform structures of one station platform, saved as entity uids and resolved after
 * loading.
 */
using System.Collections.Generic;

// Token: 0x02000B32 RID: 2866
public class BuildingTrainStationPlatform : ISerialisable
{
	// Token: 0x06004FEC RID: 20460 RVA: 0x00361620 File Offset: 0x0035F820
	public void GetTracks(List<Track> trackList)
	{
		// Collects the first adjacent track of each structure into the caller's list and skips
		// structures that have none.
		int count = this.platformStructures.Count;
		List<Track> adjacentTracks = ReusableData.GetTrackList();
		for (int i = 0; i < count; i++)
		{
			adjacentTracks.Clear();
			this.platformStructures[i].GetAdjacentTracks(adjacentTracks, true);
			if (adjacentTracks.Count > 0)
			{
				trackList.Add(adjacentTracks[0]);
			}
		}
		ReusableData.Release(adjacentTracks);
	}

	// Token: 0x06004FED RID: 20461 RVA: 0x00361688 File Offset: 0x0035F888
	public void OnPostDeserialise()
	{
		// Adds the structures for the uids read by Deserialise to the list; nothing is added when
		// no uids were read.
		if (this.pdPlatformUIds != null)
		{
			foreach (int id in this.pdPlatformUIds)
			{
				this.platformStructures.Add(Game.instance.GetEntityByUId<TrainPlatformLayer>(id));
			}
		}
	}

	// Token: 0x06004FEE RID: 20462 RVA: 0x002BD042 File Offset: 0x002BB242
	public int Serialise(byte[] buffer, int offset)
	{
		// Only the structures' entity references are written, so OnPostDeserialise must run later
		// to rebuild the list.
		offset = DataEncoder.EncodeEntities<TrainPlatformLayer>(this.platformStructures, buffer, offset);
		return offset;
	}

	// Token: 0x06004FEF RID: 20463 RVA: 0x000A7DEC File Offset: 0x000A5FEC
	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeEntities(out this.pdPlatformUIds, buffer, offset);
		return offset;
	}

	// Token: 0x0400473D RID: 18237
	public List<TrainPlatformLayer> platformStructures = new List<TrainPlatformLayer>();

	// Token: 0x0400473E RID: 18238
	private int[] pdPlatformUIds;
}
