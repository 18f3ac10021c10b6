/*
 * A rail bridge: a deck layer raised over its tile, which a track piece is then laid on. A
 * supported bridge stands on a leg under each corner of its deck. Removing the bridge removes its
 * deck.
 */
using System.Collections.Generic;

/// <summary>
/// Serialises state, isSupported and height ahead of the base entity data. bridgeSupportDict is not
/// saved; it is rebuilt from isSupported and the deck each time OnCacheAndListeners runs.
/// </summary>
public class Bridge : Entity
{
    /// <summary>
    /// State is written as an int in Serialise and cast back in Deserialise, so these numeric
    /// values are part of the saved data.
    /// </summary>
    public enum State
    {
        TEMPORARY = 0,
        UNDER_CONSTRUCTION = 1,
        ACTIVE = 2,
    }

    public BridgeID typeId;
    public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (BridgeID)value; } }

    public State state;
    public bool isSupported;
    public int height;
    public EntityTemporaryOccupierData tempOccupierData;
    /// <summary>
    /// Keyed by corner index 0 to 3, matching cornerOffsets. It is empty for an unsupported bridge
    /// or one with no deck layer.
    /// </summary>
    public Dictionary<int, BridgeSupport> bridgeSupportDict = new Dictionary<int, BridgeSupport>();

    /// <summary>
    /// The four tile corners in order: 0 is (0,0), 1 is (1,0), 2 is (1,1) and 3 is (0,1). A
    /// support's position in this array is both its dictionary key and its cornerIndex.
    /// </summary>
    static readonly FloorVector2[] cornerOffsets = { new FloorVector2(0f, 0f), new FloorVector2(1f, 0f), new FloorVector2(1f, 1f), new FloorVector2(0f, 1f) };

    /// <summary>
    /// Raises the deck over the ground layer at the given height and stands on it.
    /// </summary>
    public void OnCreation(Player owner, FloorTileLayer groundLayer, int height, FloorIntVector2 rotation, bool isSupported)
    {
        this.height = height;
        this.isSupported = isSupported;
        SetOwner(owner);
        // The deck is a new BRIDGE layer at the given height on the ground layer's tile, and
        // groundLayer is passed along with it.
        FloorTileLayer deck = groundLayer.parentTile.AddNonSeaLayer(FloorTileLayer.Type.BRIDGE, height, groundLayer);
        // The deck becomes occupierData.mainBaseLayer, which OnCacheAndListeners and OnDestroy
        // later read to find the deck.
        SetOccupier(FloorTileLayer.OccupierType.ENVIRONMENT, deck, deck.coord, rotation, null);
        state = State.ACTIVE;
        // state is ACTIVE and the deck is occupied before base.OnCreation runs.
        base.OnCreation();
    }

    protected override void OnCacheAndListeners()
    {
        base.OnCacheAndListeners();
        // Cleared first, so an unsupported bridge, or one without an occupied deck, ends with no
        // supports at all.
        bridgeSupportDict.Clear();
        if (!isSupported || occupierData == null || occupierData.mainBaseLayer == null)
            return;
        FloorTileLayer deck = occupierData.mainBaseLayer;
        for (int i = 0; i < cornerOffsets.Length; i++)
            bridgeSupportDict[i] = new BridgeSupport { cornerIndex = i, layer = deck, belowLayer = deck.parentTile.GetLandLayer(), offsetPos = cornerOffsets[i] };
    }

    protected override void AssignDataComponent(EntityDataComponent dataComp)
    {
        base.AssignDataComponent(dataComp);
        if (dataComp.typeId == EntityDataComponent.TypeID.Temp_Occupier)
            tempOccupierData = (EntityTemporaryOccupierData)dataComp;
    }

    protected override void OnDestroy()
    {
        // The deck is read before base.OnDestroy runs, so it is known whatever that teardown does
        // to occupierData.
        FloorTileLayer deck = occupierData != null ? occupierData.mainBaseLayer : null;
        base.OnDestroy();
        // The deck is removed only while it is still one of its tile's layers, so a deck that has
        // already gone is not removed again.
        if (deck != null && deck.parentTile.layers.Contains(deck))
            deck.parentTile.RemoveLayer(deck);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // The field order here must match Deserialise exactly, and the base entity data follows
        // these three fields.
        offset = DataEncoder.Encode((int)state, buffer, offset);
        offset = DataEncoder.Encode(isSupported, buffer, offset);
        offset = DataEncoder.Encode(height, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        int stateInt;
        offset = DataEncoder.Decode(out stateInt, buffer, offset);
        state = (State)stateInt;
        offset = DataEncoder.Decode(out isSupported, buffer, offset);
        offset = DataEncoder.Decode(out height, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
