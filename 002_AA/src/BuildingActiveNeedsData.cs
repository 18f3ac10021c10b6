/*
 * Keeps a building's residents supplied with their needs. Everything runs from CustomUpdate while
 * the building is ACTIVE. StartNeeds first lines up activeNeeds with the info's needs by position.
 * It puts back each entry's info, which BuildingActiveNeed does not serialise, and adds any
 * missing entry with its first due tick and a demand. Each due need then tries to use up one
 * stored item, is rescheduled and demanded again. If any need fired, UpdateSatisfaction recounts
 * the met needs and announces only a changed state.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A building's residents' needs (its BuildingActiveNeedsInfo): each need is an item type or
/// category used up every consumptionTime seconds. The items are demanded from the owner and
/// taken from the building's incoming storage when due; how many needs were met gives the
/// satisfaction, announced on change.
/// </summary>
public class BuildingActiveNeedsData : EntityDataComponent, IBuildingEntityDataComponent
{
    public enum SatisfactionState
    {
        _NONE = 0,
        SATISFIED,
        PARTIALLY_SATISFIED,
        UNSATISFIED,
    }

    /// <summary>
    /// Starts at _NONE, so the first recount always counts as a change and fires the event.
    /// </summary>
    public SatisfactionState satisfactionState;
    public event Action<SatisfactionState> onSatisfactionChanged;

    /// <summary>
    /// The needs, in info order.
    /// </summary>
    public List<BuildingActiveNeed> activeNeeds = new List<BuildingActiveNeed>();

    Building building { get { return entity as Building; } }

    public BuildingActiveNeedsData()
    {
        typeId = TypeID.Building_Active_Needs;
    }

    public BuildingActiveNeedsInfo GetInfo()
    {
        return building.GetCompInfo<BuildingActiveNeedsInfo>(typeId);
    }

    List<BuildingActiveNeedInfo> GetNeeds()
    {
        BuildingActiveNeedsInfo info = GetInfo();
        return info != null ? info.needs : new List<BuildingActiveNeedInfo>();
    }

    void StartNeeds()
    {
        List<BuildingActiveNeedInfo> needs = GetNeeds();
        // Entries are matched to the info by position only, and this list is only grown here,
        // never shrunk.
        for (int i = 0; i < activeNeeds.Count && i < needs.Count; i++)
            activeNeeds[i].info = needs[i];
        while (activeNeeds.Count < needs.Count)
        {
            BuildingActiveNeedInfo need = needs[activeNeeds.Count];
            // Worked example: if ticksPerSecond were 10, a consumptionTime of 3.33 s gives
            // CeilToInt(33.3) = 34 ticks after the current tick.
            activeNeeds.Add(new BuildingActiveNeed { info = need, nextConsumptionTick = Game.instance.gameTick + UnityEngine.Mathf.CeilToInt(need.consumptionTime * CoreManager.ticksPerSecond) });
            DemandNeed(need);
        }
    }

    void DemandNeed(BuildingActiveNeedInfo need)
    {
        Player owner = building.ownerData.owner;
        // With no real owner nothing is demanded, but the need keeps its schedule and can still be
        // met from stock already stored.
        if (owner == null || owner == Player.noone)
            return;
        if (need.itemTypeId != ItemID._NONE)
            owner.DemandItem(building, need.itemTypeId, 1, ItemDemandBase.SourceType.Residents_Active_Needs, -1);
        else
            owner.DemandItemCategory(building, need.itemCategory, 1, ItemDemandBase.SourceType.Residents_Active_Needs);
    }

    bool TryConsume(BuildingActiveNeedInfo need)
    {
        // Uses the incoming storage when present, otherwise the production incoming storage.
        BuildingStorageData storage = building.incomingStorageData ?? building.productionIncomingStorageData;
        if (storage == null)
            return false;
        Item item;
        // A set item type takes precedence and the category is used only when the type is _NONE.
        bool found = need.itemTypeId != ItemID._NONE ? storage.TryFindStoredItem(need.itemTypeId, out item) : storage.TryFindStoredItem(need.itemCategory, out item);
        if (!found)
            return false;
        building.ConsumeItem(item);
        return true;
    }

    void UpdateSatisfaction()
    {
        int met = activeNeeds.FindAll(n => n.isMet).Count;
        // With 3 needs and 1 met the state is PARTIALLY_SATISFIED. With no needs at all it is
        // SATISFIED.
        SatisfactionState newState = activeNeeds.Count == 0 || met == activeNeeds.Count ? SatisfactionState.SATISFIED : met == 0 ? SatisfactionState.UNSATISFIED : SatisfactionState.PARTIALLY_SATISFIED;
        if (newState == satisfactionState)
            return;
        satisfactionState = newState;
        building.AddEvent(EntityEvent.Type.ResidenceSatisfactionChange, (int)newState);
        onSatisfactionChanged?.Invoke(newState);
    }

    #region IBuildingEntityDataComponent

    public void CustomUpdate()
    {
        // While inactive nothing is consumed. A need that fell due in the meantime fires once on
        // the next active update and does not catch up on missed cycles.
        if (building.state != Building.State.ACTIVE)
            return;
        StartNeeds();
        bool changed = false;
        foreach (BuildingActiveNeed need in activeNeeds)
        {
            if (Game.instance.gameTick < need.nextConsumptionTick)
                continue;
            need.isMet = TryConsume(need.info);
            // The next due tick counts from the current tick, not from the old due tick, so a late
            // update pushes later cycles back.
            need.nextConsumptionTick = Game.instance.gameTick + UnityEngine.Mathf.CeilToInt(need.info.consumptionTime * CoreManager.ticksPerSecond);
            // A fresh demand goes out every cycle, whether or not this one was met.
            DemandNeed(need.info);
            changed = true;
        }
        if (changed)
            UpdateSatisfaction();
    }

    public void OnConstructionComplete()
    {
        // Starting here lets the first demands go out as soon as the building stands.
        StartNeeds();
    }

    public bool OnIdleUtilityUnit(Unit unit)
    {
        return false;
    }

    public bool OnIdleWorkerUnit(Unit unit)
    {
        return false;
    }

    public void OnWorkerUnitReachWork(Unit unit)
    {
    }

    public void OnCompleteWorkerProcessing(Unit unit)
    {
    }

    public void OnDestructionStart()
    {
    }

    public void OnDestructionComplete()
    {
    }

    public void OnCaptured()
    {
    }

    public void OnCancelConstruction()
    {
    }

    #endregion

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode((int)satisfactionState, buffer, offset);
        offset = DataEncoder.EncodeList(activeNeeds, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        int stateInt;
        offset = DataEncoder.Decode(out stateInt, buffer, offset);
        offset = DataEncoder.DecodeList(out activeNeeds, buffer, offset);
        // The info of each decoded need stays unset until StartNeeds runs on the next update.
        satisfactionState = (SatisfactionState)stateInt;
        return base.Deserialise(buffer, offset);
    }
}
