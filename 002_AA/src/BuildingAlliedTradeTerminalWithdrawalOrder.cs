/*
 * A withdrawal order for one item type at an allied trade terminal, in one of two modes. A ONE_OFF
 * order counts down from the requested amount as items are bought and is complete at zero. A
 * RECURRING order counts purchases up toward a target during each ship visit and is reset to zero
 * when the visit ends. Purchase counts are reported through onCurrentAmountChanged, and edits to
 * type or target through onChanged.
 */
using System;

public class BuildingAlliedTradeTerminalWithdrawalOrder : ISerialisable
{
	public enum Type
	{
		ONE_OFF,
		RECURRING
	}

	public Type type;

	public ItemID itemTypeId;

	/// <summary>
	/// For ONE_OFF, the items still to buy; for RECURRING, the items bought so far in the current
	/// ship visit.
	/// </summary>
	public int currentAmount;

	public int recurringTargetAmount;

	public event Action<BuildingAlliedTradeTerminalWithdrawalOrder> onChanged;
	public event Action<BuildingAlliedTradeTerminalWithdrawalOrder> onCurrentAmountChanged;

	/// <summary>
	/// Only the counter for the chosen mode is seeded; the other keeps its current value, which is
	/// zero on a new object.
	/// </summary>
	public void OnCreation(Type type, ItemID itemTypeId, int amount)
	{
		this.type = type;
		this.itemTypeId = itemTypeId;
		if (type == Type.ONE_OFF)
		{
			currentAmount = amount;
		}
		if (type == Type.RECURRING)
		{
			recurringTargetAmount = amount;
		}
	}

	public void OnItemPurchased()
	{
		if (type == Type.RECURRING)
		{
			currentAmount++;
			if (this.onCurrentAmountChanged != null)
			{
				this.onCurrentAmountChanged(this);
			}
		}
		else if (type == Type.ONE_OFF)
		{
			currentAmount--;
			if (this.onCurrentAmountChanged != null)
			{
				this.onCurrentAmountChanged(this);
			}
		}
	}

	public int GetAmount()
	{
		if (type != Type.ONE_OFF)
		{
			return recurringTargetAmount;
		}
		return currentAmount;
	}

	public bool IsComplete()
	{
		return type == Type.ONE_OFF && currentAmount <= 0;
	}

	public bool IsActivelyRequestingItem()
	{
		// A ONE_OFF order keeps requesting while it exists; a RECURRING order with target 5 stops
		// after 5 purchases until OnShipVisitComplete resets the count.
		return type == Type.ONE_OFF || currentAmount < recurringTargetAmount;
	}

	public void OnShipVisitComplete()
	{
		if (type == Type.RECURRING)
		{
			currentAmount = 0;
			if (this.onCurrentAmountChanged != null)
			{
				this.onCurrentAmountChanged(this);
			}
		}
	}

	/// <summary>
	/// No counter is touched, so the order continues with whatever values the new mode finds.
	/// </summary>
	public void ChangeType(Type type)
	{
		this.type = type;
		if (this.onChanged != null)
		{
			this.onChanged(this);
		}
	}

	/// <summary>
	/// Both branches clamp at 1: a one-off order at 2 changed by -5 ends at 1, so editing can never
	/// complete an order.
	/// </summary>
	public void ChangeTargetAmount(int change)
	{
		if (type == Type.RECURRING)
		{
			recurringTargetAmount += change;
			if (recurringTargetAmount < 1)
			{
				recurringTargetAmount = 1;
			}
		}
		else if (type == Type.ONE_OFF)
		{
			currentAmount += change;
			if (currentAmount < 1)
			{
				currentAmount = 1;
			}
		}
		if (this.onChanged != null)
		{
			this.onChanged(this);
		}
	}

	public void SetTargetAmount(int newAmount)
	{
		// Sets the recurring target whatever the type, with no lower clamp.
		recurringTargetAmount = newAmount;
		if (this.onChanged != null)
		{
			this.onChanged(this);
		}
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(itemTypeId, buffer, offset);
		offset = DataEncoder.Encode(recurringTargetAmount, buffer, offset);
		offset = DataEncoder.Encode(currentAmount, buffer, offset);
		offset = DataEncoder.Encode(type, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
		offset = DataEncoder.Decode(out recurringTargetAmount, buffer, offset);
		offset = DataEncoder.Decode(out currentAmount, buffer, offset);
		offset = DataEncoder.Decode(out type, buffer, offset);
		return offset;
	}
}
