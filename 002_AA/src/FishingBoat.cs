/*
 * A pier's fishing boat. It sails to a fishing water content (waiting at one of the spot's queueing
 * places while another boat fishes there), fishes for a while, sails home to its pier and hands
 * its catch over (the pier's production data unloads it). The trip stage is its target mode.
 */
using System.Collections.Generic;
using AA;

public class FishingBoat : Boat
{
    /// <summary>
    /// Trip stages, saved as their int values by Serialise, so renumbering them would change how
    /// older saves load. None is set after docking at the harbour, or when the boat has no home to
    /// sail to.
    /// </summary>
    public enum TargetMode
    {
        None = 0,
        WaterContent_PreQueue = 1,
        WaterContent_Queue = 2,
        WaterContent = 3,
        Harbour = 4,
    }

    public TargetMode targetMode { get; private set; }
    public WaterContent targetWaterContent { get; private set; }
    public Building parentBuilding { get; private set; }

    /// <summary>
    /// Filled by CompleteFishing and emptied by ClearCatchResources. GetTargetCatchItemTypeId reads
    /// its first stack while it has any.
    /// </summary>
    List<ItemStack> catchResources = new List<ItemStack>();
    bool isFishing;
    /// <summary>
    /// Absolute game tick at which CustomUpdate ends the current fishing.
    /// </summary>
    int fishingCompleteTick;
    /// <summary>
    /// Set by StartUnload and reset to 0 by CompleteUnload. While both unload ticks are 0,
    /// GetUnloadProgress reports 0.
    /// </summary>
    int startedUnloadingTick;
    int completeUnloadingTick;
    /// <summary>
    /// These hold saved uids from Deserialise until OnPostDeserialise can look the entities up; -1
    /// means none.
    /// </summary>
    int ppTargetWaterContentUId = -1;
    int ppParentBuildingUId = -1;

    public new DeepSeaFishingBoatInfo GetInfo()
    {
        return GetInfo<DeepSeaFishingBoatInfo>();
    }

    /// <summary>
    /// A fishing boat is made with its captain aboard; its pier takes him on as its worker.
    /// </summary>
    public override void OnCreation(Player owner, FloorTileLayer layer, FloorIntVector2 direction, State initialState = State.UNDER_CONSTRUCTION)
    {
        base.OnCreation(owner, layer, direction, initialState);
        AddWorkerUnit(Game.instance.CreateUnit(UnitID.FISHING_BOAT_CAPTAIN, layer, owner, null));
    }

    public void SetParentBuilding(Building building)
    {
        parentBuilding = building;
    }

    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();
        // Entities are resolved here rather than in Deserialise because only their uids are read
        // there.
        targetWaterContent = Game.instance.GetEntityByUId<WaterContent>(ppTargetWaterContentUId);
        parentBuilding = Game.instance.GetEntityByUId<Building>(ppParentBuildingUId);
    }

    public bool IsFishing()
    {
        return isFishing;
    }

    public List<ItemStack> GetCatchResourceStacks()
    {
        return catchResources;
    }

    public void ClearCatchResources()
    {
        catchResources.Clear();
        // Value 0 marks the catch as gone; CompleteFishing raises the same event with 1.
        AddEvent(EntityEvent.Type.FishingBoatToggleCatch, 0);
    }

    /// <summary>
    /// The item the boat fishes for (the first of its target's catch), or _NONE.
    /// </summary>
    public ItemID GetTargetCatchItemTypeId()
    {
        if (catchResources.Count > 0)
            return catchResources[0].itemTypeId;
        // With no catch aboard, the answer comes from the target spot's first generated resource.
        // For example, a spot generating [fish x5] gives fish, while a missing target or an empty
        // list gives _NONE.
        List<ItemStack> generated = targetWaterContent != null && targetWaterContent.fishProviderData != null ? targetWaterContent.fishProviderData.GetInfo().resourcesGenerated : null;
        return generated != null && generated.Count > 0 ? generated[0].itemTypeId : ItemID._NONE;
    }

    #region TRIP

    /// <summary>
    /// Sails along the route towards a fishing spot, to queue for it or go straight to it.
    /// </summary>
    public void HeadToWaterContentPreQueue(WaterContent waterContent, List<FloorTileLayer> route)
    {
        targetWaterContent = waterContent;
        targetMode = TargetMode.WaterContent_PreQueue;
        // The choice between queueing and fishing is made on arrival, in the PreQueue case of
        // ReachDestination.
        SetNavigateTo(route);
    }

    /// <summary>
    /// The spot is free for this boat: sail onto it.
    /// </summary>
    public void HeadToFish()
    {
        targetMode = TargetMode.WaterContent;
        FloorTileLayer spotLayer = GetSpotLayer();
        // When TryNavigateTo fails, ReachDestination is called directly, so the WaterContent case
        // still docks the boat and starts fishing.
        if (!TryNavigateTo(spotLayer))
            ReachDestination();
    }

    FloorTileLayer GetSpotLayer()
    {
        // The fishing tile is the spot's main base coordinate shifted by the provider's
        // processOffset. If that tile has no top water layer, for instance when it is off the map,
        // the spot's own base layer is used.
        FloorIntVector2 coord = targetWaterContent.occupierData.mainBaseLayer.coord + targetWaterContent.fishProviderData.GetInfo().processOffset;
        return Game.instance.floorData.GetTopWaterLayer(coord) ?? targetWaterContent.occupierData.mainBaseLayer;
    }

    void HeadHome()
    {
        targetMode = TargetMode.Harbour;
        // Going home needs a parent that still exists, has pier data and accepts the boat through
        // ExpectBoat. Otherwise the boat idles with mode None and keeps any catch it holds.
        if (parentBuilding == null || parentBuilding.isDestroyed || parentBuilding.pierData == null || !parentBuilding.pierData.ExpectBoat(this))
        {
            targetMode = TargetMode.None;
            SetState(State.IDLE);
            return;
        }
        if (!TryNavigateTo(targetMainDockingLayer))
            ReachDestination();
    }

    public override void ReachDestination()
    {
        base.ReachDestination();
        // The provider is null when the target is missing or destroyed, and every sailing stage
        // then turns home.
        WaterContentFishProviderData provider = targetWaterContent != null && !targetWaterContent.isDestroyed ? targetWaterContent.fishProviderData : null;
        switch (targetMode)
        {
            // Checks run in order: a free spot sends the boat through the provider's
            // OnBoatGoToSpot; otherwise a free queueing place seen from the boat's current tile is
            // joined; otherwise the boat goes home.
            case TargetMode.WaterContent_PreQueue:
                if (provider == null)
                {
                    HeadHome();
                }
                else if (provider.IsFreeToFish())
                {
                    provider.OnBoatGoToSpot(this);
                }
                else if (provider.GetAvailableQueueingLocation(boatLocomotorData.currentLayer.coord) != null)
                {
                    WaterContentFishProviderQueueingLocation location = provider.AddBoatToAvailableQueueingLocation(this);
                    targetMode = TargetMode.WaterContent_Queue;
                    // If the queue tile cannot be navigated to, the boat counts as arrived at the
                    // queue at once.
                    if (!TryNavigateTo(Game.instance.floorData.GetTopWaterLayer(location.coord)))
                        provider.OnBoatArrivedToQueue(this);
                }
                else
                {
                    HeadHome();
                }
                break;
            case TargetMode.WaterContent_Queue:
                if (provider != null)
                    provider.OnBoatArrivedToQueue(this);
                else
                    HeadHome();
                break;
            case TargetMode.WaterContent:
                if (provider == null)
                {
                    HeadHome();
                    break;
                }
                // Docking is reported before fishing starts.
                provider.OnBoatDock(this);
                StartFishing(provider);
                break;
            case TargetMode.Harbour:
                // Mode None marks the trip as finished. From here the pier's production data
                // handles the unloading.
                targetMode = TargetMode.None;
                BuildingProductionFishingBoatData production = parentBuilding != null ? parentBuilding.productionData as BuildingProductionFishingBoatData : null;
                if (production != null)
                    production.OnBoatDockAtHarbour();
                break;
        }
    }

    void StartFishing(WaterContentFishProviderData provider)
    {
        isFishing = true;
        WaterContentFishProviderDataInfo spot = provider.GetInfo();
        // The duration comes from processTicks when positive, otherwise from processTime in
        // seconds rounded up to whole ticks. For example, 2.55 seconds at 10 ticks per second
        // gives 26 ticks.
        int ticks = spot.processTicks > 0 ? spot.processTicks : UnityEngine.Mathf.CeilToInt(spot.processTime * CoreManager.ticksPerSecond);
        fishingCompleteTick = Game.instance.gameTick + ticks;
        AddEvent(EntityEvent.Type.FishingBoatProcessChange, 1);
    }

    /// <summary>
    /// The catch: the spot's resources, as many as the boat can bring back.
    /// </summary>
    void CompleteFishing()
    {
        isFishing = false;
        WaterContentFishProviderData provider = targetWaterContent != null ? targetWaterContent.fishProviderData : null;
        if (provider != null)
        {
            DeepSeaFishingBoatInfo info = GetInfo();
            // The capacity caps each stack on its own, not the total, and a missing info or a
            // capacity of 0 means no cap. For example, capacity 4 with [A x6, B x3] gives [A x4, B
            // x3].
            int capacity = info != null && info.fishCapacity > 0 ? info.fishCapacity : int.MaxValue;
            foreach (ItemStack stack in provider.GetInfo().resourcesGenerated)
                catchResources.Add(new ItemStack { itemTypeId = stack.itemTypeId, quantity = System.Math.Min(stack.quantity, capacity) });
            // Undocking happens only when a provider exists, but the events and the trip home
            // below run either way.
            provider.OnBoatUndock(this);
        }
        AddEvent(EntityEvent.Type.FishingBoatProcessChange, 0);
        AddEvent(EntityEvent.Type.FishingBoatToggleCatch, 1);
        // If HeadHome finds no pier, the boat idles with the catch still aboard.
        HeadHome();
    }

    public override void CustomUpdate()
    {
        base.CustomUpdate();
        // Using >= means fishing still completes when the exact tick passes between updates.
        if (isFishing && Game.instance.gameTick >= fishingCompleteTick)
            CompleteFishing();
    }

    #endregion

    #region UNLOAD

    public void StartUnload(int startedUnloadingTick, int completeUnloadingTick)
    {
        this.startedUnloadingTick = startedUnloadingTick;
        this.completeUnloadingTick = completeUnloadingTick;
        // The animation dirty flag stays set until CompleteUnload clears it.
        SetDirty(EntityDirtyType.ANIMATION);
    }

    public void CompleteUnload()
    {
        startedUnloadingTick = 0;
        completeUnloadingTick = 0;
        UnsetDirty(EntityDirtyType.ANIMATION);
    }

    public float GetUnloadProgress()
    {
        // This guard covers the reset state, where both ticks are 0, and avoids dividing by zero.
        if (completeUnloadingTick <= startedUnloadingTick)
            return 0f;
        // For example, with a start of 100, an end of 140 and the current tick at 120, the result
        // is 20/40 = 0.5. Ticks outside that window clamp to 0 or 1.
        return UnityEngine.Mathf.Clamp01((Game.instance.gameTick - startedUnloadingTick) / (float)(completeUnloadingTick - startedUnloadingTick));
    }

    #endregion

    public override string ToString()
    {
        return ReusableData.FormatString("[FishingBoat({0}) {1}]", uid, targetMode);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Fields must be written in exactly the order Deserialise reads them, with the base Boat
        // data after the boat's own.
        offset = DataEncoder.Encode((int)targetMode, buffer, offset);
        // Linked entities are stored as uids, with -1 for none, and are resolved again in
        // OnPostDeserialise.
        offset = DataEncoder.Encode(targetWaterContent != null ? targetWaterContent.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(parentBuilding != null ? parentBuilding.uid : -1, buffer, offset);
        offset = DataEncoder.EncodeList(catchResources, buffer, offset);
        offset = DataEncoder.Encode(isFishing, buffer, offset);
        offset = DataEncoder.Encode(fishingCompleteTick, buffer, offset);
        offset = DataEncoder.Encode(startedUnloadingTick, buffer, offset);
        offset = DataEncoder.Encode(completeUnloadingTick, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        int targetModeInt;
        offset = DataEncoder.Decode(out targetModeInt, buffer, offset);
        targetMode = (TargetMode)targetModeInt;
        offset = DataEncoder.Decode(out ppTargetWaterContentUId, buffer, offset);
        offset = DataEncoder.Decode(out ppParentBuildingUId, buffer, offset);
        // The decoded list replaces the catch list instead of adding to it.
        offset = DataEncoder.DecodeList(out catchResources, buffer, offset);
        offset = DataEncoder.Decode(out isFishing, buffer, offset);
        offset = DataEncoder.Decode(out fishingCompleteTick, buffer, offset);
        offset = DataEncoder.Decode(out startedUnloadingTick, buffer, offset);
        offset = DataEncoder.Decode(out completeUnloadingTick, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
