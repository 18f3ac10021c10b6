/*
 * The floor layers an entity stands on: the main base layer, the other base layers and the
 * entrance layers, with the rotation (and mirroring) it was placed with. SetLayers registers the
 * entity on every base layer; destroying the component takes it off them again. Layers are saved
 * as layer refs and looked up again after loading.
 */
using System.Collections.Generic;

public class EntityOccupierData : EntityDataComponent
{
    public FloorTileLayer.OccupierType occupierType;
    public FloorTileLayer mainBaseLayer;
    public FloorIntVector2 mainBaseCoord;
    public FloorIntVector2 rotation = FloorIntVector2.DEFAULT_ROTATION;
    public bool isFlipped;
    public List<FloorTileLayer> additionalBaseLayers = new List<FloorTileLayer>();
    public List<FloorTileLayer> entranceLayers = new List<FloorTileLayer>();
    public bool isPreparedDestroy { get; private set; }

    FloorTileLayerRef ppMainBaseLayerRef;
    List<FloorTileLayerRef> ppAdditionalBaseLayerRefs = new List<FloorTileLayerRef>();
    List<FloorTileLayerRef> ppEntranceLayerRefs = new List<FloorTileLayerRef>();

    public EntityOccupierData()
    {
        typeId = TypeID.Occupier;
    }

    public void SetLayers(FloorTileLayer.OccupierType occupierType, FloorTileLayer mainBaseLayer, FloorIntVector2 mainBaseCoord, FloorIntVector2 rotation, List<FloorTileLayer> additionalBaseLayers, List<FloorTileLayer> entranceLayers)
    {
        Unregister();
        this.occupierType = occupierType;
        this.mainBaseLayer = mainBaseLayer;
        this.mainBaseCoord = mainBaseCoord;
        this.rotation = rotation;
        this.additionalBaseLayers = additionalBaseLayers != null ? new List<FloorTileLayer>(additionalBaseLayers) : new List<FloorTileLayer>();
        this.entranceLayers = entranceLayers != null ? new List<FloorTileLayer>(entranceLayers) : new List<FloorTileLayer>();
        Register();
    }

    /// <summary>
    /// The first entrance layer, or null when the entity has none.
    /// </summary>
    public FloorTileLayer GetMainEntranceLayer()
    {
        return entranceLayers.Count > 0 ? entranceLayers[0] : null;
    }

    /// <summary>
    /// The base layer at an offset given in the info's unrotated frame: the offset is mirrored when
    /// the entity is flipped, rotated with it and added to the main coord.
    /// </summary>
    public FloorTileLayer GetAdditionalLayerByOffset(FloorIntVector2 offset)
    {
        FloorIntVector2 local = isFlipped ? FloorIntVector2.Flip(offset) : offset;
        FloorIntVector2 coord = mainBaseCoord + FloorIntVector2.Rotate(local, rotation);
        for (int i = 0; i < additionalBaseLayers.Count; i++)
        {
            if (additionalBaseLayers[i].coord == coord)
                return additionalBaseLayers[i];
        }
        if (mainBaseLayer != null && mainBaseLayer.coord == coord)
            return mainBaseLayer;
        return null;
    }

    public bool IsAdditionalLayer(FloorTileLayer layer)
    {
        return additionalBaseLayers.Contains(layer);
    }

    /// <summary>
    /// Whether one of the additional base layers lies at the coord.
    /// </summary>
    public bool IsAdditionalLayer(FloorIntVector2 coord)
    {
        foreach (FloorTileLayer layer in additionalBaseLayers)
        {
            if (layer.coord == coord)
                return true;
        }
        return false;
    }

    public void SetPreparedDestroy()
    {
        isPreparedDestroy = true;
    }

    /// <summary>
    /// Redraws the floor under the entity.
    /// </summary>
    public void RefreshFloor()
    {
        foreach (FloorTileLayer layer in GetAllLayers())
            layer.OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR, false);
    }

    /// <summary>
    /// Registers the entity on its layers afresh and redraws them (after their look was changed).
    /// </summary>
    public void ResetLayers()
    {
        Unregister();
        Register();
        RefreshFloor();
    }

    IEnumerable<FloorTileLayer> GetAllLayers()
    {
        if (mainBaseLayer != null)
            yield return mainBaseLayer;
        foreach (FloorTileLayer layer in additionalBaseLayers)
        {
            if (layer != null && layer != mainBaseLayer)
                yield return layer;
        }
    }

    void Register()
    {
        foreach (FloorTileLayer layer in GetAllLayers())
            layer.AddOccupier(entity, occupierType);
    }

    void Unregister()
    {
        foreach (FloorTileLayer layer in GetAllLayers())
            layer.RemoveOccupier(entity);
    }

    public override void OnDestroy()
    {
        Unregister();
        base.OnDestroy();
    }

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);
        mainBaseLayer = ppMainBaseLayerRef?.GetLayer();
        additionalBaseLayers = ResolveLayers(ppAdditionalBaseLayerRefs);
        entranceLayers = ResolveLayers(ppEntranceLayerRefs);
        Register();
    }

    static List<FloorTileLayer> ResolveLayers(List<FloorTileLayerRef> refs)
    {
        List<FloorTileLayer> layers = new List<FloorTileLayer>(refs.Count);
        foreach (FloorTileLayerRef layerRef in refs)
        {
            FloorTileLayer layer = layerRef.GetLayer();
            if (layer != null)
                layers.Add(layer);
        }
        return layers;
    }

    static List<FloorTileLayerRef> ToRefs(List<FloorTileLayer> layers)
    {
        List<FloorTileLayerRef> refs = new List<FloorTileLayerRef>(layers.Count);
        foreach (FloorTileLayer layer in layers)
            refs.Add(layer.GetRef());
        return refs;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode((int)occupierType, buffer, offset);
        offset = DataEncoder.Encode(mainBaseLayer != null, buffer, offset);
        if (mainBaseLayer != null)
            offset = mainBaseLayer.GetRef().Serialise(buffer, offset);
        offset = mainBaseCoord.Serialise(buffer, offset);
        offset = rotation.Serialise(buffer, offset);
        offset = DataEncoder.Encode(isFlipped, buffer, offset);
        offset = DataEncoder.EncodeList(ToRefs(additionalBaseLayers), buffer, offset);
        offset = DataEncoder.EncodeList(ToRefs(entranceLayers), buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        int occupierTypeInt;
        offset = DataEncoder.Decode(out occupierTypeInt, buffer, offset);
        occupierType = (FloorTileLayer.OccupierType)occupierTypeInt;
        bool hasMainBaseLayer;
        offset = DataEncoder.Decode(out hasMainBaseLayer, buffer, offset);
        if (hasMainBaseLayer)
        {
            ppMainBaseLayerRef = new FloorTileLayerRef();
            offset = ppMainBaseLayerRef.Deserialise(buffer, offset);
        }
        offset = mainBaseCoord.Deserialise(buffer, offset);
        offset = rotation.Deserialise(buffer, offset);
        offset = DataEncoder.Decode(out isFlipped, buffer, offset);
        offset = DataEncoder.DecodeList(out ppAdditionalBaseLayerRefs, buffer, offset);
        offset = DataEncoder.DecodeList(out ppEntranceLayerRefs, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
