// Token: 0x02000D7A RID: 3450
public class FlagItemExport : ObjectCacheItem, ISerialisable
{
	// Token: 0x06005FEC RID: 24556 RVA: 0x00272956 File Offset: 0x00270B56
	public FlagItemExport()
	{
	}

	// Token: 0x06005FED RID: 24557 RVA: 0x00431954 File Offset: 0x0042FB54
	public void OnPostDeserialise(Building building)
	{
		// The item is resolved from its saved uid unconditionally, while flag and building are
		// looked up only when their saved uid is not -1.
		this.item = Game.instance.GetEntityByUId<Item>(this.ppItemUId);
		if (this.ppFlagUId > -1)
		{
			this.flag = Game.instance.GetEntityByUId<Flag>(this.ppFlagUId);
		}
		if (this.ppBuildingUId > -1)
		{
			this.building = Game.instance.GetEntityByUId<Building>(this.ppBuildingUId);
		}
		// Once the references are live, the instance is handed to
		// ReusableData.SetFlagItemExportPool.
		ReusableData.SetFlagItemExportPool(this);
	}

	// Token: 0x06005FEE RID: 24558 RVA: 0x004319C1 File Offset: 0x0042FBC1
	public override void Release()
	{
		// References are dropped before the object goes back through the base Release.
		this.item = null;
		this.flag = null;
		this.building = null;
		base.Release();
	}

	// Token: 0x06005FEF RID: 24559 RVA: 0x004319DF File Offset: 0x0042FBDF
	public override string ToString()
	{
		// A missing flag or building prints as "-", while the item and its demand source type are
		// always printed.
		return ReusableData.FormatString<string, string, string, string>("FlagItemExport - item:{0}, flag:{1}, building:{2}, dem:{3}", this.item.ToString(), (this.flag != null) ? this.flag.ToString() : "-", (this.building != null) ? this.building.ToString() : "-", this.item.demandSourceType.ToString());
	}

	// Token: 0x06005FF0 RID: 24560 RVA: 0x00431A20 File Offset: 0x0042FC20
	public int Serialise(byte[] buffer, int offset)
	{
		// Writes the item, flag and building uids in that order, using -1 for an absent flag or
		// building so OnPostDeserialise can skip them.
		offset = DataEncoder.Encode(this.item.uid, buffer, offset);
		offset = DataEncoder.Encode((this.flag != null) ? this.flag.uid : -1, buffer, offset);
		offset = DataEncoder.Encode((this.building != null) ? this.building.uid : -1, buffer, offset);
		return offset;
	}

	// Token: 0x06005FF1 RID: 24561 RVA: 0x00431A88 File Offset: 0x0042FC88
	public int Deserialise(byte[] buffer, int offset)
	{
		// Reads back into the pp fields only; the entity fields stay unset until OnPostDeserialise
		// runs.
		offset = DataEncoder.Decode(out this.ppItemUId, buffer, offset);
		offset = DataEncoder.Decode(out this.ppFlagUId, buffer, offset);
		offset = DataEncoder.Decode(out this.ppBuildingUId, buffer, offset);
		return offset;
	}

	// Token: 0x04005D5F RID: 23903
	public Item item;

	// Token: 0x04005D61 RID: 23905
	private int ppItemUId;

	// Token: 0x04005D6A RID: 23914
	public Flag flag;

	// Token: 0x04005D6E RID: 23918
	public Building building;

	// Token: 0x04005D71 RID: 23921
	private int ppFlagUId = -1;

	// Token: 0x04005D72 RID: 23922
	private int ppBuildingUId = -1;
}
