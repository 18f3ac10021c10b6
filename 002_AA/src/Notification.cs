/*
 * Represents a notification from the older scheme: a typed message tied to an optional entity,
 * focus floor layer and focus player, with creation and expiry times. Loading happens in two
 * phases. Deserialise stores the entity uid, layer reference and player game id in the pp fields,
 * and OnPostDeserialise must run afterwards to turn them into objects. GoToTarget moves the camera
 * to the entity or, failing that, to the focus layer.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Notification : ISerialisable
{
    public Type type;
    public int id;
    public string message;
    public Player player;
    public Entity entity;
    public Player focusPlayer;
    public TechID techTypeId;

    /// <summary>
    /// These hold raw saved references between Deserialise and OnPostDeserialise; 254 means no
    /// focus player and -1 means no entity, matching the values Serialise writes for null.
    /// </summary>
    private byte ppFocusPlayerGameId = 254;
    private FloorTileLayer focusLayer;
    private FloorTileLayerRef ppFocusLayerRef;
    private int ppEntityUId;
    bool isPinned = false;

    public int creationTime;
    public int expiryTime;

    public enum Type
    {
        CONSTRUCTION_COMPLETE,
        RESEARCH_COMPLETE,

        UPGRADE_COMPLETE,

        BOAT_CONSTRUCTION_COMPLETE,
        COLONY_SHIP_PROVISIONS_READY,
        COLONY_SHIP_PROVISIONS_LOADED,

        MILITARY_FIRED_UPON,

        MILITARY_DECLARED_WAR_UPON,
        MILITARY_PEACE_BROKEN_OUT,

        MILITARY_TARGET_BUILDING_DESTROYED,
        MILITARY_OWN_BUILDING_DESTROYED,
        MILITARY_BUILDING_OCCUPIED,

        AGE_ADVANCED,
    }

    /// <summary>
    /// The optional focus arguments default to null; a notification with neither an occupying
    /// entity nor a focus layer makes GoToTarget do nothing.
    /// </summary>
    public void OnCreation(int id, Type type, string message, Player player, Entity entity, int creationTime, int expiryTime, FloorTileLayer focusLayer = null, Player focusPlayer = null, TechID techTypeId = TechID._NONE)
    {
        this.id = id;
        this.type = type;
        this.message = message;
        this.player = player;
        this.entity = entity;
        this.focusLayer = focusLayer;
        this.focusPlayer = focusPlayer;
        this.techTypeId = techTypeId;
        this.creationTime = creationTime;
        this.expiryTime = expiryTime;
    }

    /// <summary>
    /// Must run after entities and players are loaded; it replaces entity, focusLayer and
    /// focusPlayer only when the saved value marks one as present.
    /// </summary>
    public void OnPostDeserialise()
    {
        if (this.ppEntityUId > -1)
            this.entity = Game.instance.GetEntityByUId<Entity>(this.ppEntityUId);
        if (this.ppFocusLayerRef != null)
            this.focusLayer = this.ppFocusLayerRef.GetLayer();
        if (this.ppFocusPlayerGameId != 254)
            this.focusPlayer = Game.instance.playerManager.GetPlayerByGameId(this.ppFocusPlayerGameId);
    }


    /// <summary>
    /// An entity that occupies tiles wins: the camera centres on its main base layer and the entity
    /// is selected. Otherwise the focus layer, if any, is centred without selecting anything.
    /// </summary>
    public void GoToTarget()
    {
        if (this.entity != null && this.entity.occupierData != null)
        {
            CameraManager.instance.CentreOnFloorPosition(GameRender.instance.floorRender.GetGroundLocation(this.entity.occupierData.mainBaseLayer), 0.35f);
            GameUI.instance.SelectEntity(this.entity);
        }
        else
        {
            if (this.focusLayer != null)
                CameraManager.instance.CentreOnFloorPosition(GameRender.instance.floorRender.GetGroundLocation(this.focusLayer), 0.35f);
        }
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(this.id, buffer, offset);
        offset = DataEncoder.Encode(this.type, buffer, offset);
        offset = DataEncoder.Encode(this.message, buffer, offset);
        // Null references are written as marker values (uid -1, game id 254) so that
        // OnPostDeserialise can tell absence from a real reference.
        offset = DataEncoder.Encode(this.entity != null ? this.entity.uid : -1, buffer, offset);
        offset = DataEncoder.EncodeFloorTileLayer(this.focusLayer, buffer, offset);
        offset = DataEncoder.Encode(this.focusPlayer != null ? this.focusPlayer.gameId : (byte)254, buffer, offset);
        offset = DataEncoder.Encode(this.creationTime, buffer, offset);
        offset = DataEncoder.Encode(this.expiryTime, buffer, offset);
        offset = DataEncoder.Encode(this.isPinned, buffer, offset);

        return offset;
    }
    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out this.id, buffer, offset);
        offset = DataEncoder.Decode(out this.type, buffer, offset);
        offset = DataEncoder.Decode(out this.message, buffer, offset);
        offset = DataEncoder.Decode(out this.ppEntityUId, buffer, offset);
        // Saves before bundle version 87 carry no focus layer or focus player, so both reads are
        // skipped and the pp fields keep their defaults.
        if (Game.instance.currentBundleVersion >= 87)
            offset = DataEncoder.DecodeFloorTileLayer(out this.ppFocusLayerRef, buffer, offset);
        if (Game.instance.currentBundleVersion >= 87)
            offset = DataEncoder.Decode(out this.ppFocusPlayerGameId, buffer, offset);
        offset = DataEncoder.Decode(out this.creationTime, buffer, offset);
        offset = DataEncoder.Decode(out this.expiryTime, buffer, offset);
        offset = DataEncoder.Decode(out this.isPinned, buffer, offset);

        return offset;
    }
}
