/*
 * Places a point inside a floor tile layer as an offset from the tile centre, with a reverse flag
 * and a Y rotation. Instances come from and return to ReusableData's pool: Clone draws one and
 * copies the fields into it, and Release zeroes every field before handing the object back to the
 * base cache item. Deserialise reads only a layer reference; OnPostDeserialise resolves it, clears
 * it and passes the object to ReusableData.SetLayerSubLocationPool.
 */
using UnityEngine;

public class FloorTileLayerSubLocation : ObjectCacheItem, ISerialisable
{
    public FloorTileLayer layer;

    public float subX;
    public float subY;

    public bool isReverse;

    public float rotationY;

    /// <summary>
    /// Set only between Deserialise and OnPostDeserialise; Copy does not carry it over.
    /// </summary>
    private FloorTileLayerRef ppLayerRef;

    #region Data Serialisation

    public void OnPostDeserialise()
    {
        // A null reference leaves layer as it was.
        if (this.ppLayerRef != null)
        {
            layer = Game.instance.floorData.GetFloorTileLayerByRef(ppLayerRef);
        }
        ppLayerRef = null;

        ReusableData.SetLayerSubLocationPool(this);
    }

    #endregion

    public override void Release()
    {
        this.layer = null;
        this.ppLayerRef = null;
        this.subX = 0;
        this.subY = 0;
        this.isReverse = false;
        this.rotationY = 0;

        base.Release();
    }

    public FloorTileLayerSubLocation Clone()
    {
        FloorTileLayerSubLocation newSubLocation = ReusableData.GetLayerSubLocation();
        newSubLocation.Copy(this);

        return newSubLocation;
    }

    public void Copy(FloorTileLayerSubLocation otherSubLocation)
    {
        this.layer = otherSubLocation.layer;
        this.subX = otherSubLocation.subX;
        this.subY = otherSubLocation.subY;
        this.isReverse = otherSubLocation.isReverse;
        this.rotationY = otherSubLocation.rotationY;
    }

    /// <summary>
    /// Example: coord (3, 7) with subX 0.25 and subY -0.1 gives (3.75, 7.4), scaled by 10000 and
    /// rounded to (37500, 74000); the 0.5 puts a zero offset at the tile centre.
    /// </summary>
    public FloorIntVector2 GetWorldFloorIntVector2()
    {
        return new FloorIntVector2(Mathf.RoundToInt((layer.coord.x + 0.5f + subX) * 10000), Mathf.RoundToInt((layer.coord.y + 0.5f + subY) * 10000));
    }

    public FloorVector2 GetWorldFloorVector2()
    {
        return new FloorVector2((layer.coord.x + 0.5f + subX) * 10000, (layer.coord.y + 0.5f + subY) * 10000);
    }

    /// <summary>
    /// Same position as the two world methods but unscaled, for example (3.75, 7.4) in the case
    /// above.
    /// </summary>
    public FloorVector2 GetFloorVector2()
    {
        return new FloorVector2(layer.coord.x + 0.5f + subX, layer.coord.y + 0.5f + subY);
    }
    
    public override string ToString()
    {
        // The placeholders are out of order: {4} is this object's hash, {2}:{3} the sub offsets,
        // and {0}:{1} the layer text and the layer's hash.
        return ReusableData.FormatString("FTLSub[{4}] ({2}:{3}) [({0}:{1})", layer.ToString(), layer.GetHashCode(), subX, subY, GetHashCode());
    }

    #region Data Serialisation

    /// <summary>
    /// Always writes all five fields, rotationY included; Deserialise must read them in this same
    /// order.
    /// </summary>
    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeFloorTileLayer(layer, buffer, offset);
        offset = DataEncoder.Encode(this.subX, buffer, offset);
        offset = DataEncoder.Encode(this.subY, buffer, offset);
        offset = DataEncoder.Encode(this.isReverse, buffer, offset);
        offset = DataEncoder.Encode(this.rotationY, buffer, offset);

        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        // When currentBundleVersion is below 267, the reference is read with DecodeObj instead of
        // DecodeFloorTileLayer.
        if (Game.instance.currentBundleVersion >= 267)
        {
            offset = DataEncoder.DecodeFloorTileLayer(out this.ppLayerRef, buffer, offset);
        }
        else
        {
            offset = DataEncoder.DecodeObj(out this.ppLayerRef, buffer, offset);
        }
        offset = DataEncoder.Decode(out this.subX, buffer, offset);
        offset = DataEncoder.Decode(out this.subY, buffer, offset);
        offset = DataEncoder.Decode(out this.isReverse, buffer, offset);

        // rotationY is read only from bundles at 487 or above; otherwise it keeps its current
        // value.
        if(Game.instance.currentBundleVersion >= 487)
        {
            offset = DataEncoder.Decode(out this.rotationY, buffer, offset);
        }

        return offset;
    }

    #endregion
}
