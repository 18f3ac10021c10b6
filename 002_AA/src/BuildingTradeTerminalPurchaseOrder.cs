/*
 * Tracks one buy order at a trade terminal, in one of two modes. A one-off order keeps in
 * currentAmount how many items are still wanted and counts down as items are bought. A recurring
 * order counts up in currentAmount how many were bought during the current ship visit, against
 * recurringTargetAmount, and OnShipVisitComplete resets that count. Setting changes raise
 * onChanged, count changes raise onCurrentAmountChanged, and the item type, target, count and mode
 * are saved in a fixed order.
 */
using System;

// Token: 0x02000B9C RID: 2972
public class BuildingTradeTerminalPurchaseOrder : ISerialisable
{
	// Token: 0x14000100 RID: 256
	// (add) Token: 0x060051A2 RID: 20898 RVA: 0x00365378 File Offset: 0x00363578
	// (remove) Token: 0x060051A3 RID: 20899 RVA: 0x003653B0 File Offset: 0x003635B0
	public event Action<BuildingTradeTerminalPurchaseOrder> onChanged;

	// Token: 0x14000101 RID: 257
	// (add) Token: 0x060051A4 RID: 20900 RVA: 0x003653E8 File Offset: 0x003635E8
	// (remove) Token: 0x060051A5 RID: 20901 RVA: 0x00365420 File Offset: 0x00363620
	public event Action<BuildingTradeTerminalPurchaseOrder> onCurrentAmountChanged;

	// Token: 0x060051A6 RID: 20902 RVA: 0x00365455 File Offset: 0x00363655
	public void OnCreation(BuildingTradeTerminalPurchaseOrder.Type type, ItemID itemTypeId, int amount)
	{
		this.type = type;
		this.itemTypeId = itemTypeId;
		// The amount lands in a different field per mode: the remaining count for a one-off order,
		// the per-visit target for a recurring one.
		if (type == BuildingTradeTerminalPurchaseOrder.Type.ONE_OFF)
		{
			this.currentAmount = amount;
		}
		if (type == BuildingTradeTerminalPurchaseOrder.Type.RECURRING)
		{
			this.recurringTargetAmount = amount;
		}
	}

	// Token: 0x060051A7 RID: 20903 RVA: 0x0036547A File Offset: 0x0036367A
	public void OnItemPurchased()
	{
		if (this.type == BuildingTradeTerminalPurchaseOrder.Type.RECURRING)
		{
			this.currentAmount++;
			Action<BuildingTradeTerminalPurchaseOrder> action = this.onCurrentAmountChanged;
			if (action == null)
			{
				return;
			}
			action(this);
			return;
		}
		else if (this.type == BuildingTradeTerminalPurchaseOrder.Type.ONE_OFF)
		{
			this.currentAmount--;
			Action<BuildingTradeTerminalPurchaseOrder> action2 = this.onCurrentAmountChanged;
			if (action2 == null)
			{
				return;
			}
			action2(this);
		}
	}

	// Token: 0x060051A8 RID: 20904 RVA: 0x003654B8 File Offset: 0x003636B8
	public bool IsComplete()
	{
		// Only one-off orders finish, and a recurring order is never complete. Example: a one-off
		// order of 3 reaches currentAmount 0 after three purchases, so this returns true.
		return this.type == BuildingTradeTerminalPurchaseOrder.Type.ONE_OFF && this.currentAmount <= 0;
	}

	// Token: 0x060051A9 RID: 20905 RVA: 0x003654CD File Offset: 0x003636CD
	public bool IsActivelyRequestingItem()
	{
		// A one-off order always requests. A recurring one requests while this visit's count is
		// below target; for example, target 5 with 5 bought stops requesting until the visit
		// resets the count.
		return this.type == BuildingTradeTerminalPurchaseOrder.Type.ONE_OFF || this.currentAmount < this.recurringTargetAmount;
	}

	// Token: 0x060051AA RID: 20906 RVA: 0x003654E8 File Offset: 0x003636E8
	public void OnShipVisitComplete()
	{
		if (this.type == BuildingTradeTerminalPurchaseOrder.Type.RECURRING)
		{
			this.currentAmount = 0;
			Action<BuildingTradeTerminalPurchaseOrder> action = this.onCurrentAmountChanged;
			if (action == null)
			{
				return;
			}
			action(this);
		}
	}

	// Token: 0x060051AB RID: 20907 RVA: 0x0036550C File Offset: 0x0036370C
	public void ChangeType(BuildingTradeTerminalPurchaseOrder.Type type)
	{
		// Only the mode changes and currentAmount keeps its value, so its meaning switches between
		// items remaining and items bought this visit.
		this.type = type;
		Action<BuildingTradeTerminalPurchaseOrder> action = this.onChanged;
		if (action == null)
		{
			return;
		}
		action(this);
	}

	// Token: 0x060051AC RID: 20908 RVA: 0x00365528 File Offset: 0x00363728
	public void ChangeTargetAmount(int change)
	{
		// Adjusts whichever field holds the order's size for its mode and clamps it to at least 1.
		// For example, a one-off order with 3 left and a change of -5 ends at 1, not -2.
		if (this.type == BuildingTradeTerminalPurchaseOrder.Type.RECURRING)
		{
			this.recurringTargetAmount += change;
			if (this.recurringTargetAmount < 1)
			{
				this.recurringTargetAmount = 1;
			}
		}
		else if (this.type == BuildingTradeTerminalPurchaseOrder.Type.ONE_OFF)
		{
			this.currentAmount += change;
			if (this.currentAmount < 1)
			{
				this.currentAmount = 1;
			}
		}
		Action<BuildingTradeTerminalPurchaseOrder> action = this.onChanged;
		if (action == null)
		{
			return;
		}
		action(this);
	}

	// Token: 0x060051AD RID: 20909 RVA: 0x00365584 File Offset: 0x00363784
	public void SetTargetAmount(int newAmount)
	{
		// Overwrites recurringTargetAmount whatever the mode, then raises onChanged.
		this.recurringTargetAmount = newAmount;
		Action<BuildingTradeTerminalPurchaseOrder> action = this.onChanged;
		if (action == null)
		{
			return;
		}
		action(this);
	}

	// Token: 0x060051AE RID: 20910 RVA: 0x0036559D File Offset: 0x0036379D
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.itemTypeId, buffer, offset);
		offset = DataEncoder.Encode(this.recurringTargetAmount, buffer, offset);
		offset = DataEncoder.Encode(this.currentAmount, buffer, offset);
		offset = DataEncoder.Encode(this.type, buffer, offset);
		return offset;
	}

	// Token: 0x060051AF RID: 20911 RVA: 0x003655D7 File Offset: 0x003637D7
	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.itemTypeId, buffer, offset);
		offset = DataEncoder.Decode(out this.recurringTargetAmount, buffer, offset);
		offset = DataEncoder.Decode(out this.currentAmount, buffer, offset);
		offset = DataEncoder.Decode(out this.type, buffer, offset);
		return offset;
	}

	public BuildingTradeTerminalPurchaseOrder.Type type;

	public ItemID itemTypeId;

	public int amount;

	public int currentAmount;

	public int recurringTargetAmount;

	// Token: 0x02000B9D RID: 2973
	public enum Type
	{
		// Token: 0x040047B5 RID: 18357
		ONE_OFF,
		// Token: 0x040047B6 RID: 18358
		RECURRING
	}
}
