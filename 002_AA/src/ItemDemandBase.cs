/*
 * A building's wish for a number of items, placed for one purpose (the source type: construction,
 * production, storage, ...). Items that find their way to the building are counted off with
 * OnSourcedItem; once nothing is left to source the demand is completed and leaves its building.
 * ItemDemand asks for one item type, ItemCategoryDemand for any item of a category.
 */
using System;

public abstract class ItemDemandBase
{
    /// <summary>
    /// The purpose of a demand. The values are bits so that a set of purposes can be asked for at
    /// once (GetImportBuildings with ALL, or TEMPORARY_STORAGE_RULE | TEMPORARY_STORAGE).
    /// </summary>
    [Flags]
    public enum SourceType
    {
        None = 0,
        Storage = 1 << 0,
        Construction = 1 << 1,
        Upgrade = 1 << 2,
        Trade = 1 << 3,
        Expedition = 1 << 4,
        Production = 1 << 5,
        Military = 1 << 6,
        Repair = 1 << 7,
        Market_Contracts = 1 << 8,
        Research = 1 << 9,
        Residents_Active_Needs = 1 << 10,
        Fuel = 1 << 11,
        Boat_Construction = 1 << 12,
        Train_Construction = 1 << 13,
        Road_Bridge_Construction = 1 << 14,
        Team_Storage = 1 << 15,
        STORAGE_RULE = 1 << 16,
        TEMPORARY_STORAGE_RULE = 1 << 17,
        TEMPORARY_STORAGE = 1 << 18,
        DROP_OFF = 1 << 19,
        ALL = ~0,
    }

    /// <summary>
    /// What a demand asks for; also its byteTypeId.
    /// </summary>
    public enum Type : byte
    {
        None = 0,
        Item_Type = 1,
        Item_Category = 2,
    }

    /// <summary>
    /// How long (in ticks) a demand may wait unsourced before it becomes urgent.
    /// </summary>
    public const int URGENT_WAIT_TICKS = 3000;

    public Building sourcingBuilding;
    public SourceType sourceType;
    /// <summary>
    /// Items still to be sourced.
    /// </summary>
    public int amount;
    public ItemDemandUrgency urgency = ItemDemandUrgency.NORMAL;
    /// <summary>
    /// The tick the demand was placed (or last topped up).
    /// </summary>
    public int timeMark;
    bool isComplete;

    public abstract byte byteTypeId { get; }

    protected ItemDemandBase(Building sourcingBuilding, int amount, SourceType sourceType)
    {
        this.sourcingBuilding = sourcingBuilding;
        this.amount = amount;
        this.sourceType = sourceType;
        timeMark = Game.instance != null ? Game.instance.gameTick : 0;
        UpdateUrgency();
    }

    public int GetRemainingAmount()
    {
        return amount;
    }

    /// <summary>
    /// An item was sent to the building for this demand.
    /// </summary>
    public void OnSourcedItem(Item item)
    {
        if (amount > 0)
            amount--;
        timeMark = Game.instance.gameTick;
    }

    /// <summary>
    /// An item sent for this demand can no longer arrive, so it is wanted again.
    /// </summary>
    public void OnItemInvalidated(Item item)
    {
        if (item.demandSourceType == sourceType && item.demandType == (Type)byteTypeId && Matches(item))
            amount++;
    }

    public abstract bool Matches(Item item);

    /// <summary>
    /// Everything was sourced: the demand leaves its building.
    /// </summary>
    public void Complete()
    {
        if (isComplete)
            return;
        isComplete = true;
        amount = 0;
        OnComplete();
    }

    protected abstract void OnComplete();

    /// <summary>
    /// Urgent while the building is prioritised or the demand has waited long unsourced. Returns
    /// true when the urgency changed.
    /// </summary>
    public bool UpdateUrgency()
    {
        bool isUrgent = amount > 0 && sourcingBuilding != null && (sourcingBuilding.isPrioritised || (Game.instance != null && Game.instance.gameTick - timeMark >= URGENT_WAIT_TICKS));
        ItemDemandUrgency newUrgency = isUrgent ? ItemDemandUrgency.URGENT : ItemDemandUrgency.NORMAL;
        if (newUrgency == urgency)
            return false;
        urgency = newUrgency;
        return true;
    }
}
