/*
 * Holds one rule for giving an item type to an allied trade terminal. A ONE_OFF rule counts a
 * remaining amount down as items arrive and is complete at zero. A RECURRING rule counts
 * deliveries up toward a target, stops requesting once the target is reached, and resets when a
 * ship visit completes. onCurrentAmountChanged reports delivery progress, and onChanged reports
 * edits to the rule's type or amounts.
 */
using System;

public class BuildingAlliedTradeTerminalContributionRule : ISerialisable
{
    public enum Type
    {
        ONE_OFF,
        RECURRING,
    }

    public Type type;
    public ItemID itemTypeId;
    /// <summary>
    /// For ONE_OFF this is the amount still owed. For RECURRING it is the amount delivered since
    /// the last ship visit.
    /// </summary>
    public int currentAmount;
    public int recurringTargetAmount;

    public event Action<BuildingAlliedTradeTerminalContributionRule> onChanged, onCurrentAmountChanged;

    /// <summary>
    /// Only the field that matches the type is set, so the other field keeps whatever value it
    /// already had.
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

    public void OnItemContributed()
    {
        if (type == Type.RECURRING)
        {
            currentAmount++;
            if (onCurrentAmountChanged != null)
                onCurrentAmountChanged(this);
        }
        else if (type == Type.ONE_OFF)
        {
            currentAmount--;
            if (onCurrentAmountChanged != null)
                onCurrentAmountChanged(this);
        }
    }

    public bool IsComplete()
    {
        // A RECURRING rule never counts as complete.
        return type == Type.ONE_OFF && currentAmount <= 0;
    }

    public bool IsActivelyRequestingItem()
    {
        // Example: a RECURRING rule with target 5 and 5 delivered returns false. A ONE_OFF rule
        // always returns true.
        return (type == Type.ONE_OFF || currentAmount < recurringTargetAmount);
    }

    public void OnShipVisitComplete()
    {
        if (type == Type.RECURRING)
        {
            currentAmount = 0;
            if (onCurrentAmountChanged != null)
                onCurrentAmountChanged(this);
        }
    }

    /// <summary>
    /// The amounts are left as they are, so currentAmount keeps the meaning it had under the old
    /// type.
    /// </summary>
    public void ChangeType(Type type)
    {
        this.type = type;
        if (onChanged != null)
            onChanged(this);
    }

    /// <summary>
    /// Example: a recurring target of 3 with a change of -5 gives -2, which is raised to 1.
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

        if (onChanged != null)
            onChanged(this);
    }

    /// <summary>
    /// Writes recurringTargetAmount whatever the type, with no lower bound.
    /// </summary>
    public void SetTargetAmount(int newAmount)
    {
        recurringTargetAmount = newAmount;

        if (onChanged != null)
            onChanged(this);
    }

    /// <summary>
    /// Writes the item, target, current amount and then the type. Deserialise reads them back in
    /// the same order and raises no events.
    /// </summary>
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
