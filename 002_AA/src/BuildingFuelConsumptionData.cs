using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A building that burns fuel items while it works (its BuildingFuelConsumptionDataInfo gives each
/// fuel's use per game day). Working time burns fuel from a small tank, refilled by using up a
/// stored fuel item whenever it runs dry; the building keeps about a day's worth demanded. A fuel
/// named by category takes any item of it.
/// </summary>
public class BuildingFuelConsumptionData : EntityDataComponent
{
    /// <summary>
    /// Fuel left in the tank per requirement (in info order), in items (fractions of the last item).
    /// </summary>
    public List<float> tankAmounts = new List<float>();

    Building building { get { return entity as Building; } }

    public BuildingFuelConsumptionData()
    {
        typeId = TypeID.Building_Fuel_Consumption;
    }

    public BuildingFuelConsumptionDataInfo GetInfo()
    {
        return building.GetCompInfo<BuildingFuelConsumptionDataInfo>(typeId);
    }

    List<BuildingFuelConsumptionRequirement> GetRequirements()
    {
        BuildingFuelConsumptionDataInfo info = GetInfo();
        return info != null ? info.fuelRequirements : new List<BuildingFuelConsumptionRequirement>();
    }

    BuildingStorageData GetStorage()
    {
        return building.productionIncomingStorageData ?? building.incomingStorageData;
    }

    static bool Matches(BuildingFuelConsumptionRequirement requirement, Item item)
    {
        return requirement.itemCategory != Item.Category._NONE ? item.category == requirement.itemCategory : item.typeId == requirement.itemTypeId;
    }

    /// <summary>
    /// True for a fuel item while fewer than two of its fuel are in, or on their way to, the storage it burns from.
    /// </summary>
    public bool IsFuelWanted(Item item)
    {
        BuildingStorageData storage = GetStorage();
        foreach (BuildingFuelConsumptionRequirement requirement in GetRequirements())
        {
            if (Matches(requirement, item))
                return storage != null && (requirement.itemCategory != Item.Category._NONE ? storage.GetAmountOfItem(requirement.itemCategory) : storage.GetAmountOfItem(requirement.itemTypeId)) < 2;
        }
        return false;
    }

    int GetStoredAmount(BuildingFuelConsumptionRequirement requirement)
    {
        BuildingStorageData storage = GetStorage();
        if (storage == null)
            return 0;
        return requirement.itemCategory != Item.Category._NONE ? storage.GetStoredAmountOfItem(requirement.itemCategory) : storage.GetStoredAmountOfItem(requirement.itemTypeId);
    }

    bool TryFindStored(BuildingFuelConsumptionRequirement requirement, out Item item)
    {
        item = null;
        BuildingStorageData storage = GetStorage();
        if (storage == null)
            return false;
        return requirement.itemCategory != Item.Category._NONE ? storage.TryFindStoredItem(requirement.itemCategory, out item) : storage.TryFindStoredItem(requirement.itemTypeId, out item);
    }

    float GetTank(int index)
    {
        while (tankAmounts.Count <= index)
            tankAmounts.Add(0f);
        return tankAmounts[index];
    }

    /// <summary>
    /// True when every fuel is in the tank or in storage.
    /// </summary>
    public bool HasFuel()
    {
        List<BuildingFuelConsumptionRequirement> requirements = GetRequirements();
        for (int i = 0; i < requirements.Count; i++)
        {
            if (GetTank(i) <= 0f && GetStoredAmount(requirements[i]) == 0)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Burns the fuel for the given working time; a dry tank takes in a stored item.
    /// </summary>
    public void Burn(float seconds)
    {
        float days = seconds.ToGameDaysFromSeconds();
        List<BuildingFuelConsumptionRequirement> requirements = GetRequirements();
        for (int i = 0; i < requirements.Count; i++)
        {
            float need = requirements[i].usageRatePerDay * days;
            float tank = GetTank(i);
            while (tank < need && TryFindStored(requirements[i], out Item item))
            {
                building.ConsumeItem(item);
                tank += 1f;
            }
            tankAmounts[i] = Mathf.Max(0f, tank - need);
        }
        DemandFuel();
    }

    /// <summary>
    /// Fuel in hand compared with a day's use: above 1 is more than a day's worth.
    /// </summary>
    public float GetCurrentPercentage()
    {
        float lowest = float.MaxValue;
        List<BuildingFuelConsumptionRequirement> requirements = GetRequirements();
        for (int i = 0; i < requirements.Count; i++)
        {
            float held = GetTank(i) + GetStoredAmount(requirements[i]);
            lowest = Mathf.Min(lowest, held / Mathf.Max(0.01f, requirements[i].usageRatePerDay));
        }
        return lowest == float.MaxValue ? 0f : lowest;
    }

    /// <summary>
    /// Keeps a day's use of each fuel (at least one item) stored or on its way.
    /// </summary>
    public void DemandFuel()
    {
        Player owner = building.ownerData.owner;
        BuildingStorageData storage = GetStorage();
        if (storage == null || owner == null || owner == Player.noone || building.IsUnderConstruction())
            return;
        foreach (BuildingFuelConsumptionRequirement requirement in GetRequirements())
        {
            int wanted = Mathf.Max(1, Mathf.CeilToInt(requirement.usageRatePerDay));
            bool isCategory = requirement.itemCategory != Item.Category._NONE;
            int demanded = 0;
            if (isCategory && building.itemCategoryDemandDict.TryGetValue(requirement.itemCategory, out Dictionary<ItemDemandBase.SourceType, ItemCategoryDemand> byCategorySource))
            {
                foreach (ItemCategoryDemand demand in byCategorySource.Values)
                    demanded += demand.GetRemainingAmount();
            }
            else if (!isCategory && building.itemTypeDemandDict.TryGetValue(requirement.itemTypeId, out Dictionary<ItemDemandBase.SourceType, ItemDemand> bySource))
            {
                foreach (ItemDemand demand in bySource.Values)
                    demanded += demand.GetRemainingAmount();
            }
            int missing = wanted - building.CountHeldItems(item => Matches(requirement, item)) - demanded;
            if (missing <= 0)
                continue;
            if (isCategory)
                owner.DemandItemCategory(building, requirement.itemCategory, missing, ItemDemandBase.SourceType.Production);
            else
                owner.DemandItem(building, requirement.itemTypeId, missing, ItemDemandBase.SourceType.Production, -1);
        }
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(tankAmounts.ToArray(), buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        float[] tanks;
        offset = DataEncoder.Decode(out tanks, buffer, offset);
        tankAmounts = new List<float>(tanks);
        return base.Deserialise(buffer, offset);
    }
}
