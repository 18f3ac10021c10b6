/*
 * Holds one unit action of road or building kind, with its item, unit, building and a priority
 * override, and can format itself as text.
 */
using UnityEngine;
public class FlagUnitAction : ObjectCacheItem
{
    public enum Type
    {
        ROAD,
        BUILDING
    }

    public Type type;
    public Item item;
    public Unit unit;
    public Building building;
    public int overridePriority;

    public override void Release()
    {
        // Clears the references before base release so a released instance no longer keeps these
        // objects reachable.
        item = null;
        unit = null;
        building = null;

        base.Release();
    }

    public override string ToString()
    {
        return ReusableData.FormatString("FlagUnitAction - type:{0}, item:{1}, unit:{2}, overridePriority:{3}, dest: {4}",
            type.ToString(),
            item,
            unit != null ? unit.uid.ToString() : "-",
            overridePriority,
            item != null && item.destinationBuilding != null ? ReusableData.FormatString("{0}[isP:{1}]", item.destinationBuilding, item.destinationBuilding.isPrioritised) : "-");
    }
}
