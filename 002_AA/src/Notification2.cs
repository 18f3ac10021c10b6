/*
 * Base type for the current notification scheme. Each record stores an id, an optional entity uid,
 * a focus coordinate, and creation and expiry times. Subclasses supply a fixed type code plus
 * their own icon, text and extra saved fields. Titles and messages come from Lexicon templates for
 * the type, and subclasses fill in their placeholders. GoToTarget looks the entity up by uid on
 * every call, so a missing entity just moves nothing, and then falls back to the focus coordinate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Notification2 : IExtSerialisable
{
    public int id;
    /// <summary>
    /// -1 means no entity, and GoToTarget skips the lookup in that case.
    /// </summary>
    public int entityUId = -1;
    public byte playerId;

    /// <summary>
    /// The base returns 255, the _NONE value; each subclass overrides the getter with its own Type
    /// code, and the setter discards writes.
    /// </summary>
    public virtual byte byteTypeId
    {
        get => 255;
        set { }
    }
    public Type type
    {
        get => (Type)this.byteTypeId;
    }

    /// <summary>
    /// FloorIntVector2.ZERO means no coordinate; GoToTarget centres on focusCoord only when it
    /// differs from ZERO.
    /// </summary>
    private FloorIntVector2 focusCoord;

    // zzz_ variables are zombie variables, no longer in use but still present in code in order to perform backwards saveload compatibility
    private FloorTileLayerRef zzz_ppFocusLayerRef;

    private bool isPinned = false;

    public int creationTime;
    public int expiryTime;

    public event Action onChanged;


    public enum Type
    {
        BUILDING_CONSTRUCTION_COMPLETE,
        TECH_RESEARCH_COMPLETE,

        BUILDING_UPGRADE_COMPLETE,

        BOAT_CONSTRUCTION_COMPLETE,
        COLONY_BOAT_PROVISIONS_READY,
        COLONY_BOAT_PROVISIONS_LOADED,

        WATCHTOWER_ATTACKED,

        zzz_MILITARY_DECLARED_WAR_UPON,
        zzz_MILITARY_PEACE_BROKEN_OUT,

        MILITARY_TARGET_BUILDING_DESTROYED,
        MILITARY_OWN_BUILDING_DESTROYED,
        MILITARY_BUILDING_OCCUPIED,

        zzz_AGE_ADVANCED,

        TRADE_CONTRACT_NEW,
        TRADE_CONTRACT_COMPLETE,

        MOUNTAIN_NATURAL_RESOURCE_MINE_VISIBLE,
        MOUNTAIN_NATURAL_RESOURCE_MINE_AVAILABLE,

        NATURAL_RESOURCE_GROUP_VISIBLE,
        NATURAL_RESOURCE_GROUP_AVAILABLE,

        PLAYER_HOSTILE_DISCOVERED,
        PLAYER_FRIENDLY_DISCOVERED,
        PLAYER_WAR_DECLARED,
        PLAYER_PEACE_DECLARED,
        LAND_MASS_DISCOVERED,
        FIRST_RESOURCE_GENERATED,
        TERRITORY_LOST,
        WATCHTOWER_CAPTURED,
        WATCHTOWER_LOST,
        TRADER_REPUTATION_INCREASED,
        BUILDING_DISMANTLED,
        ROAD_BRIDGE_COMPLETED,
        TEAM_STORAGE_CONTRIBUTION,
        RECOVERED_CRASHED_COLONY_SHIP,

        WATER_CONTENT_VISIBLE,
        WATER_CONTENT_GROUP_VISIBLE,
        PLAYER_GAINED_RUNESTONE,

        _NONE = 255
    }

    /// <summary>
    /// playerId is stored here but is not written by Serialise.
    /// </summary>
    public void OnCreation(int id, byte playerId, int entityUId, int creationTime, int expiryTime)
    {
        this.id = id;
        this.playerId = playerId;
        this.entityUId = entityUId;
        this.creationTime = creationTime;
        this.expiryTime = expiryTime;
    }

    /// <summary>
    /// Empty in the base; subclasses call it first and then resolve their own saved uids.
    /// </summary>
    public virtual void OnPostDeserialise()
    {
    }

    public void SetCoord(FloorIntVector2 coord)
    {
        this.focusCoord = coord;
    }

    public virtual string GetTitle()
    {
        return Lexicon.GetTitle(this.type);
    }
    public virtual string GetMessage()
    {
        return Lexicon.GetDescription(this.type);
    }

    protected void OnChanged()
    {
        if (this.onChanged != null)
            this.onChanged();
    }

    /// <summary>
    /// Falls back to Unknown when the uid resolves to no entity, so message placeholders always get
    /// some text.
    /// </summary>
    protected virtual string GetEntityName()
    {
        var entity = this.GetEntity();
        if (entity == null)
            return "Unknown";
        else
            return entity.GetName();
    }
    public virtual Sprite GetIcon()
    {
        return null;
    }

    protected virtual Entity GetEntity()
    {
        return Game.instance.GetEntityByUId<Entity>(this.entityUId);
    }

    /// <summary>
    /// Branches by entity kind. An occupier is centred on its main base layer and selected, and the
    /// method returns. A unit is centred on its current layer without being selected. A boat is
    /// centred on its locomotor coordinate and selected. A road bridge is centred on its middle
    /// segment. Every path except the occupier one continues to the focusCoord check, which makes a
    /// second centre call when a coordinate is set.
    /// </summary>
    public virtual void GoToTarget()
    {
        if (this.entityUId > -1)
        {
            var entity = Game.instance.GetEntityByUId<Entity>(this.entityUId);
            if (entity != null)
            {
                if (entity.occupierData != null)
                {
                    CameraManager.instance.CentreOnFloorPosition(GameRender.instance.floorRender.GetGroundLocation(entity.occupierData.mainBaseLayer), 0.35f);
                    GameUI.instance.SelectEntity(entity);
                    return;
                }
                else if (entity.type == EntityInfo.Type.UNIT)
                {
                    CameraManager.instance.CentreOnFloorPosition(GameRender.instance.floorRender.GetGroundLocation(entity.locomotorData.currentLayer), 0.35f);
                }
                else if (entity.type == EntityInfo.Type.BOAT)
                {
                    CameraManager.instance.CentreOnFloorPosition((entity as Boat).boatLocomotorData.currentLayer.coord);
                    GameUI.instance.SelectEntity(entity);
                }
                else if (entity.type == EntityInfo.Type.ROAD_BRIDGE)
                {
                    var bridge = entity as RoadBridge;
                    if (bridge.segments.Count > 0)
                    {
                        // Picks the middle segment: 5 segments give floor(2.5) = 2, and 4 segments
                        // give index 2; a bridge with no segments moves nothing.
                        var segment = bridge.segments[Mathf.FloorToInt(bridge.segments.Count / 2f)];                        
                        CameraManager.instance.CentreOnFloorPosition(GameRender.instance.floorRender.GetGroundLocation(segment.occupierData.mainBaseLayer), 0.35f);
                    }
                }
            }
        }
        if(this.focusCoord != FloorIntVector2.ZERO)
        {
            CameraManager.instance.CentreOnFloorPosition(this.focusCoord);
        }
    }

    /// <summary>
    /// Subclasses write their extra fields before calling this, and Deserialise reads them in the
    /// same order; the type code and playerId are not written here.
    /// </summary>
    public virtual int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(this.id, buffer, offset);
        offset = DataEncoder.Encode(this.entityUId, buffer, offset);
        offset = DataEncoder.Encode(this.focusCoord, buffer, offset);
        offset = DataEncoder.Encode(this.creationTime, buffer, offset);
        offset = DataEncoder.Encode(this.expiryTime, buffer, offset);
        offset = DataEncoder.Encode(this.isPinned, buffer, offset);

        return offset;
    }
    public virtual int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out this.id, buffer, offset);
        offset = DataEncoder.Decode(out this.entityUId, buffer, offset);
        // Saves before bundle version 228 held a floor layer reference instead of a coordinate; it
        // is decoded into the zzz_ field to keep the offset aligned, and focusCoord is not read.
        if (Game.instance.currentBundleVersion < 228)
            offset = DataEncoder.DecodeFloorTileLayer(out this.zzz_ppFocusLayerRef, buffer, offset);
        else
            offset = DataEncoder.Decode(out this.focusCoord, buffer, offset);
        offset = DataEncoder.Decode(out this.creationTime, buffer, offset);
        offset = DataEncoder.Decode(out this.expiryTime, buffer, offset);
        offset = DataEncoder.Decode(out this.isPinned, buffer, offset);

        return offset;
    }
}

/// <summary>
/// Compares and hashes Type values by their integer code, so a dictionary given this comparer
/// matches Type keys by value.
/// </summary>
public class NotificationTypeComparer : IEqualityComparer<Notification2.Type>
{
    public static NotificationTypeComparer instance = new NotificationTypeComparer();

    public bool Equals(Notification2.Type x, Notification2.Type y)
    {
        return x == y;
    }

    public int GetHashCode(Notification2.Type x)
    {
        return (int)x;
    }
}
