/*
 * Renders a boat from its entity. It places the boat from fixed-point locomotor coordinates on the
 * floor layer it is on, or on the boatyard while it is under construction. It also swaps the
 * construction and main models and parents stored item renders and the first worker unit onto
 * holder transforms. An in-world overlay UI is taken from the asset pool when needed and returned
 * on contract or reset. InstantRefresh sets position and full rotation from scratch. CustomUpdate
 * only moves the boat and changes its yaw when the entity is flagged POSITION dirty.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

public class BoatRender : EntityRender
{
    public GameObject constructionGrp;
    public GameObject mainGrp;
    public Transform unitTransformHolder;
    public Transform itemHolder;

    /// <summary>
    /// The entity cast to Boat in OnCreation; every later method reads it.
    /// </summary>
    private Boat boat;

    private Vector3 targetUp;
    private Vector3 currentPos;
    private Vector3 lastPos;
    /// <summary>
    /// Pitch and roll are set only by InstantRefresh, so CustomUpdate keeps them until the next
    /// full refresh and changes only y.
    /// </summary>
    private Vector3 eulerRotation;

    /// <summary>
    /// This is non-null only while an overlay is taken from the pool.
    /// </summary>
    private InWorldBoatOverlayHolderUI overlayHolder;

    [Header("audio")]
    [SoundGroup]
    public string boatArrivalBellSFX;
    [SoundGroup]
    public string boatConstructionCompleteSFX;

    /// <summary>
    /// Each child is matched by the part of its name before the first underscore. For example,
    /// "Main_Hull" sets mainGrp. Children with other prefixes are ignored.
    /// </summary>
    public override void ProcessChildren()
    {
        foreach (Transform _tfm in transform)
        {
            string[] parse = _tfm.name.Split('_');
            if (parse[0] == "Main")
            {
                mainGrp = _tfm.gameObject;
            }
            else if (parse[0] == "Construction")
            {
                constructionGrp = _tfm.gameObject;
            }
            else if (parse[0] == "UnitHolder")
            {
                unitTransformHolder = _tfm.transform;
            }
            else if (parse[0] == "ResourceHolder")
            {
                itemHolder = _tfm.transform;
            }
        }
    }

    public override void OnCreation(Entity entity)
    {
        base.OnCreation(entity);
        // Items the boat already stores are placed straight away, without the live-add handling.
        boat = entity as Boat;

        if (boat.storageData != null)
        {
            ReusableData.tempItems.Clear();
            boat.storageData.GetAllStoredItems(ReusableData.tempItems);
            UpdateItems(ReusableData.tempItems);
        }

        // An empty sound group name falls back to the AudioManager default.
        if (string.IsNullOrEmpty(boatArrivalBellSFX))
        {
            boatArrivalBellSFX = AudioManager.instance.boatArrivalBellSFX;
        }

        if (string.IsNullOrEmpty(boatConstructionCompleteSFX))
        {
            boatConstructionCompleteSFX = AudioManager.instance.boatConstructionCompleteSFX;
        }

        // The full refresh runs with isOnCreate set, so the first worker unit is also attached.
        InstantRefresh(true);
    }

    public override void Reset()
    {
        if (overlayHolder != null)
        {
            // The overlay goes back to the pool before the base reset, so it is not left orphaned
            // in the UI.
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(overlayHolder);
        }
        overlayHolder = null;

        base.Reset();
    }

    private void CreateInWorldOverlayUI()
    {
        // Create the overlay holder
        overlayHolder = ResourceSingleton<AssetPoolManager>.Instance.Get<InWorldBoatOverlayHolderUI>();
        overlayHolder.Init(boat, this);
        overlayHolder.Activate(GameUI.instance.inWorldOverlayHolder, true);

        overlayHolder.Redraw(InWorldBoatOverlayHolderUI.RefreshTypes._ALL);
    }

    public void ExpandOverlayHolder()
    {
        if (overlayHolder == null)
        {
            CreateInWorldOverlayUI();
        }
        // If creation left no holder, the method stops here instead of calling Expand on null.
        if (overlayHolder == null)
        {
            return;
        }

        overlayHolder.Expand();
    }

    public void ContractOverlayHolder()
    {
        // A force-expanded overlay stays shown; otherwise it is returned to the pool.
        if (overlayHolder != null && !overlayHolder.isForceExpand)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(overlayHolder);
            overlayHolder = null;
        }
    }

    public void ToggleForceExpandOverlayHolder(bool isForceOn)
    {
        if (overlayHolder == null)
        {
            CreateInWorldOverlayUI();
        }
        overlayHolder.ToggleForceExpand(isForceOn);

        // The overlay only contracts after the force flag is cleared, because
        // ContractOverlayHolder keeps force-expanded overlays.
        if (!isForceOn)
        {
            ContractOverlayHolder();
        }
    }

    private void UpdateConstructionHeight()
    {
        // The hull sits one height step below the average upper height of the boatyard's base
        // layer and stays upright.
        currentPos.y = (boat.constructionBoatYard.occupierData.mainBaseLayer.avgUpperHeight - 1).ToWorldHeight();

        targetUp = Vector3.up;
    }

    private void UpdateHeight()
    {
        // Height and up-normal come from the layer the locomotor is on, so the hull tilts with
        // that surface.
        currentPos.y = FloorRender.GetLayerHeight(currentPos, boat.boatLocomotorData.currentLayer);

        targetUp = FloorRender.GetLayerNormal(currentPos, boat.boatLocomotorData.currentLayer);
    }

    private void InstantRefresh(bool isOnCreate = false)
    {
        UpdateConstruction(boat.state == Boat.State.UNDER_CONSTRUCTION);

        // Locomotor coordinates are fixed-point values scaled by 0.0001, so a pos2.x of 25000
        // places the boat at x = 2.5.
        currentPos.x = boat.boatLocomotorData.pos2.x * 0.0001f;
        currentPos.z = boat.boatLocomotorData.pos2.y * 0.0001f;

        if (boat.state == Boat.State.UNDER_CONSTRUCTION)
        {
            UpdateConstructionHeight();
        }
        else
        {
            UpdateHeight();
        }

        // Pitch and roll come from facing the travel direction with the surface normal as up. Yaw
        // is then replaced by the locomotor's own rotation.
        eulerRotation = Quaternion.LookRotation(boat.boatLocomotorData.direction.ToNormalisedDirection(), targetUp).eulerAngles;
        eulerRotation.y = boat.boatLocomotorData.rotation;

        transform.rotation = Quaternion.Euler(eulerRotation);

        lastPos = transform.position = currentPos;

        // Only the first worker unit is parented, at the holder's origin with no local rotation.
        // Nothing happens if it has no render.
        if (isOnCreate && boat.workerUnits.Count > 0)
        {
            EntityRender unitRender = boat.workerUnits[0]?.GetRender();
            if (unitRender != null)
            {
                unitRender.transform.SetParent(unitTransformHolder);
                unitRender.transform.localPosition = Vector3.zero;
                unitRender.transform.localRotation = Quaternion.identity;
            }
        }
    }

    private void UpdateConstruction(bool isUnderConstruction)
    {
        // A boat without a construction model only toggles its main group.
        if (constructionGrp != null)
            constructionGrp.SetActive(isUnderConstruction);

        mainGrp.SetActive(!isUnderConstruction);
    }

    public override bool ProcessEvent(EntityEvent entityEvent)
    {
        // Base handling runs first, and an event it consumes never reaches the cases below.
        if (base.ProcessEvent(entityEvent))
        {
            return true;
        }

        switch (entityEvent.type)
        {
            case EntityEvent.Type.BoatConstructionStarted:
                UpdateConstruction(true);
                return true;
            case EntityEvent.Type.BoatConstructionCompleted:
                MasterAudio.PlaySound3DAtTransformAndForget(boatConstructionCompleteSFX, transform, 1f, CoreManager.instance.GetAudioGameSpeed());
                UpdateConstruction(false);
                return true;
            case EntityEvent.Type.BoatDockAtPort:
                MasterAudio.PlaySound3DAtTransformAndForget(boatArrivalBellSFX, transform, 1f, CoreManager.instance.GetAudioGameSpeed());
                // Docking re-runs the full placement, so pitch and roll are recomputed as well.
                InstantRefresh();
                return true;
            case EntityEvent.Type.BoatAddUnit:
                // Unit additions are consumed with no visual change here.
                return true;
            case EntityEvent.Type.BoatItemAddedToStorage:
                UpdateItem((entityEvent as BoatItemAddedToStorageEvent).item, (entityEvent as BoatItemAddedToStorageEvent).itemStorageLocation, true);
                return true;
        }

        return false;
    }

    public override bool CustomUpdate()
    {
        if (base.CustomUpdate())
        {
            // Only a POSITION-dirty entity is moved. lastPos keeps the previous transform position
            // before the new one is applied.
            if ((entity.dirtyTypes & EntityDirtyType.POSITION) == EntityDirtyType.POSITION)
            {
                currentPos.x = boat.boatLocomotorData.pos2.x * 0.0001f;
                currentPos.z = boat.boatLocomotorData.pos2.y * 0.0001f;

                UpdateHeight();

                eulerRotation.y = boat.boatLocomotorData.rotation;
                transform.rotation = Quaternion.Euler(eulerRotation);

                lastPos = transform.position;
                transform.position = currentPos;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Parents an item render to the boat's item holder at the local position of its storage slot.
    /// </summary>
    public static void ResolveItem(BoatRender boatRender, EntityRender itemRender, ItemStorageLocation itemStorageLocation, bool isLiveAdd)
    {
        itemRender.transform.SetParent(boatRender.itemHolder);
        itemRender.transform.localPosition = ItemRender.GetStoragePosition(itemStorageLocation, false, Space.Self, itemRender.entity as Item);

        // Items not added live have pitch and roll cleared and yaw snapped to the nearest multiple
        // of 90. For example, 130 gives mod 40, which snaps down to 90, and 140 gives mod 50,
        // which snaps up to 180. Live adds keep their current rotation.
        if (!isLiveAdd)
        {
            Vector3 euler = itemRender.transform.localRotation.eulerAngles;
            euler.x = 0f;
            float mod = euler.y % 90;
            if (mod < 45)
            {
                euler.y -= mod;
            }
            else
            {
                euler.y += 90f - mod;
            }
            euler.z = 0f;
            itemRender.transform.localRotation = Quaternion.Euler(euler);
        }
    }

    /// <summary>
    /// Points are converted through the item holder, not the boat root, matching where ResolveItem
    /// puts items.
    /// </summary>
    public override Vector3 GetTransformPoint(Vector3 pos)
    {
        return itemHolder.TransformPoint(pos);
    }

    private void UpdateItems(List<Item> dirtyItems)
    {
        int count = dirtyItems.Count;
        for (int i = 0; i < count; i++)
        {
            UpdateItem(dirtyItems[i], dirtyItems[i].currentStorageLocation, false);
        }
    }

    private void UpdateItem(Item item, ItemStorageLocation storageLocation, bool isLiveAdd)
    {
        // A null item, or one without a render, is skipped.
        EntityRender itemRender = item?.GetRender();
        if (itemRender == null)
        {
            return;
        }

        ResolveItem(this, itemRender, storageLocation, isLiveAdd);
    }
}
