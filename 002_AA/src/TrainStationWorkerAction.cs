/*
 * Describes one job a docked train offers a station worker: load an item into a storage block,
 * unload it, or unload it into the transport buffer.
 */
using System;

// Token: 0x02000B30 RID: 2864
public class TrainStationWorkerAction
{
	// Token: 0x06004FEA RID: 20458 RVA: 0x00272956 File Offset: 0x00270B56
	public TrainStationWorkerAction()
	{
	}

	public TrainStationWorkerAction.Type type;

	public Item item;

	public TrainHopper trainHopper;

	public StorageBlock storageBlock;

	// Token: 0x02000B31 RID: 2865
	public enum Type
	{
		// Token: 0x04004738 RID: 18232
		LOAD,
		// Token: 0x04004739 RID: 18233
		UNLOAD,
		// Token: 0x0400473A RID: 18234
		UNLOAD_BUFFER
	}
}
