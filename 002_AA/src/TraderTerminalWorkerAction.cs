/*
 * Holds one pending job for a trade terminal worker: whether it sells, purchases or loads a market
 * contract, plus the item and storage block involved. Saving writes the type, the item's uid (-1
 * when there is no item) and the storage block's reference (null when there is none). Loading
 * reads these into the pp fields, and OnPostDeserialise must then run with the owning building to
 * turn them back into live objects.
 */
using System;

// Token: 0x02000B9D RID: 2973
public class TraderTerminalWorkerAction : ISerialisable
{
	// Token: 0x02000B9E RID: 2974
	public enum Type
	{
		// Token: 0x040047AC RID: 18348
		SELL,
		// Token: 0x040047AD RID: 18349
		PURCHASE,
		// Token: 0x040047AE RID: 18350
		MARKET_CONTRACT_LOAD
	}

	// Token: 0x06005291 RID: 21137 RVA: 0x0036BAE0 File Offset: 0x00369CE0
	public void OnPostDeserialise(Building building)
	{
		// A saved uid of -1 means there was no item, so item stays null; Deserialise must have run
		// before this.
		if (this.ppItemUId > -1)
		{
			this.item = Game.instance.GetEntityByUId<Item>(this.ppItemUId);
		}
		if (this.ppStorageBlockRef != null)
		{
			this.storageBlock = building.FindStorageBlockByRef(this.ppStorageBlockRef);
		}
	}

	// Token: 0x06005292 RID: 21138 RVA: 0x00358F4D File Offset: 0x0035714D
	public override string ToString()
	{
		return string.Concat(new string[]
		{
			"[TraderTerminalWorkerAction:",
			this.type.ToString(),
			", item:",
			(this.item != null) ? this.item.ToString() : null,
			"]"
		});
	}

	// Token: 0x06005293 RID: 21139 RVA: 0x0036BB34 File Offset: 0x00369D34
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.type, buffer, offset);
		offset = DataEncoder.Encode((this.item != null) ? this.item.uid : -1, buffer, offset);
		// The field order here must match Deserialise exactly, since each call continues from the
		// offset the previous one returned.
		offset = DataEncoder.EncodeObj((this.storageBlock != null) ? this.storageBlock.GetRef() : null, buffer, offset);
		return offset;
	}

	// Token: 0x06005294 RID: 21140 RVA: 0x0036BB9C File Offset: 0x00369D9C
	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.type, buffer, offset);
		offset = DataEncoder.Decode(out this.ppItemUId, buffer, offset);
		offset = DataEncoder.DecodeObj<StorageBlockRef>(out this.ppStorageBlockRef, buffer, offset);
		return offset;
	}

	// Token: 0x040047AF RID: 18351
	public TraderTerminalWorkerAction.Type type;

	// Token: 0x040047B0 RID: 18352
	public Item item;

	// Token: 0x040047B1 RID: 18353
	public StorageBlock storageBlock;

	// Token: 0x040047B2 RID: 18354
	private int ppItemUId = -1;

	// Token: 0x040047B3 RID: 18355
	private StorageBlockRef ppStorageBlockRef;
}
