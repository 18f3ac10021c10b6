/*
 * Tracks one sell rule at a trade terminal, working like the purchase order but driven by sales. A
 * one-off rule keeps in currentAmount how many items are still to be sold and counts down with
 * each sale. A recurring rule counts sales made during the current ship visit up towards
 * recurringTargetAmount, and the count returns to 0 when the visit completes. onChanged reports
 * edits to mode or amounts, onCurrentAmountChanged reports counting, and the item type, target,
 * count and mode are saved in that order.
 */
using System;

// Token: 0x02000B9A RID: 2970
public class BuildingTradeTerminalSellingRule : ISerialisable
{
	// Token: 0x14000042 RID: 66
	// (add) Token: 0x06005182 RID: 20866 RVA: 0x00364EC8 File Offset: 0x003630C8
	// (remove) Token: 0x06005183 RID: 20867 RVA: 0x00364F00 File Offset: 0x00363100
	public event Action<BuildingTradeTerminalSellingRule> onChanged;

	// Token: 0x14000043 RID: 67
	// (add) Token: 0x06005184 RID: 20868 RVA: 0x00364F38 File Offset: 0x00363138
	// (remove) Token: 0x06005185 RID: 20869 RVA: 0x00364F70 File Offset: 0x00363170
	public event Action<BuildingTradeTerminalSellingRule> onCurrentAmountChanged;

	// Token: 0x06005186 RID: 20870 RVA: 0x00364FAD File Offset: 0x003631AD
	public void OnCreation(BuildingTradeTerminalSellingRule.Type type, ItemID itemTypeId, int amount)
	{
		this.type = type;
		this.itemTypeId = itemTypeId;
		// For a one-off rule the amount is the number left to sell; for a recurring rule it is the
		// per-visit target. The other field keeps its default of 0.
		if (type == BuildingTradeTerminalSellingRule.Type.ONE_OFF)
		{
			this.currentAmount = amount;
		}
		if (type == BuildingTradeTerminalSellingRule.Type.RECURRING)
		{
			this.recurringTargetAmount = amount;
		}
	}

	// Token: 0x06005187 RID: 20871 RVA: 0x00364FD2 File Offset: 0x003631D2
	public void OnItemSold()
	{
		// Each sale moves the count toward the rule's goal: up toward the target for recurring,
		// down toward zero for one-off.
		if (this.type == BuildingTradeTerminalSellingRule.Type.RECURRING)
		{
			this.currentAmount++;
			Action<BuildingTradeTerminalSellingRule> action = this.onCurrentAmountChanged;
			if (action == null)
			{
				return;
			}
			action(this);
			return;
		}
		else if (this.type == BuildingTradeTerminalSellingRule.Type.ONE_OFF)
		{
			this.currentAmount--;
			Action<BuildingTradeTerminalSellingRule> action2 = this.onCurrentAmountChanged;
			if (action2 == null)
			{
				return;
			}
			action2(this);
		}
	}

	// Token: 0x06005188 RID: 20872 RVA: 0x00365010 File Offset: 0x00363210
	public bool IsComplete()
	{
		// A recurring rule never completes; a one-off rule completes once its remaining count
		// reaches 0 or below.
		return this.type == BuildingTradeTerminalSellingRule.Type.ONE_OFF && this.currentAmount <= 0;
	}

	// Token: 0x06005189 RID: 20873 RVA: 0x00365025 File Offset: 0x00363225
	public bool IsActivelyRequestingItem()
	{
		// Recurring example: with target 4 and 4 sold this visit, the rule stops asking for items
		// until OnShipVisitComplete sets the count back to 0.
		return this.type == BuildingTradeTerminalSellingRule.Type.ONE_OFF || this.currentAmount < this.recurringTargetAmount;
	}

	// Token: 0x0600518A RID: 20874 RVA: 0x00365040 File Offset: 0x00363240
	public void OnShipVisitComplete()
	{
		if (this.type == BuildingTradeTerminalSellingRule.Type.RECURRING)
		{
			this.currentAmount = 0;
			Action<BuildingTradeTerminalSellingRule> action = this.onCurrentAmountChanged;
			if (action == null)
			{
				return;
			}
			action(this);
		}
	}

	// Token: 0x0600518B RID: 20875 RVA: 0x00365064 File Offset: 0x00363264
	public void ChangeType(BuildingTradeTerminalSellingRule.Type type)
	{
		// Counts are not converted when the mode switches.
		this.type = type;
		Action<BuildingTradeTerminalSellingRule> action = this.onChanged;
		if (action == null)
		{
			return;
		}
		action(this);
	}

	// Token: 0x0600518C RID: 20876 RVA: 0x00365080 File Offset: 0x00363280
	public void ChangeTargetAmount(int change)
	{
		// Clamps the edited field to at least 1; for example, a recurring target of 2 with a
		// change of -3 becomes 1.
		if (this.type == BuildingTradeTerminalSellingRule.Type.RECURRING)
		{
			this.recurringTargetAmount += change;
			if (this.recurringTargetAmount < 1)
			{
				this.recurringTargetAmount = 1;
			}
		}
		else if (this.type == BuildingTradeTerminalSellingRule.Type.ONE_OFF)
		{
			this.currentAmount += change;
			if (this.currentAmount < 1)
			{
				this.currentAmount = 1;
			}
		}
		Action<BuildingTradeTerminalSellingRule> action = this.onChanged;
		if (action == null)
		{
			return;
		}
		action(this);
	}

	// Token: 0x0600518D RID: 20877 RVA: 0x003650DC File Offset: 0x003632DC
	public void SetTargetAmount(int newAmount)
	{
		// Sets recurringTargetAmount directly in either mode and reports it through onChanged.
		this.recurringTargetAmount = newAmount;
		Action<BuildingTradeTerminalSellingRule> action = this.onChanged;
		if (action == null)
		{
			return;
		}
		action(this);
	}

	// Token: 0x0600518E RID: 20878 RVA: 0x003650F5 File Offset: 0x003632F5
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.itemTypeId, buffer, offset);
		offset = DataEncoder.Encode(this.recurringTargetAmount, buffer, offset);
		offset = DataEncoder.Encode(this.currentAmount, buffer, offset);
		offset = DataEncoder.Encode(this.type, buffer, offset);
		return offset;
	}

	// Token: 0x0600518F RID: 20879 RVA: 0x0036512F File Offset: 0x0036332F
	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.itemTypeId, buffer, offset);
		offset = DataEncoder.Decode(out this.recurringTargetAmount, buffer, offset);
		offset = DataEncoder.Decode(out this.currentAmount, buffer, offset);
		offset = DataEncoder.Decode(out this.type, buffer, offset);
		return offset;
	}

	public BuildingTradeTerminalSellingRule.Type type;

	public ItemID itemTypeId;

	public int currentAmount;

	public int recurringTargetAmount;

	// Token: 0x02000B9B RID: 2971
	public enum Type
	{
		// Token: 0x040047A6 RID: 18342
		ONE_OFF,
		// Token: 0x040047A7 RID: 18343
		RECURRING
	}
}
