/*
 * Renders a cliff entity by assembling pooled cliff-face pieces around its tile. On every event
 * state change, it releases the previous pieces and compares this tile with its four neighbouring
 * land layers. Each side where the neighbour's facing edge rises above this tile gets one piece,
 * sized by height and rotated toward that side. The pieces are held in cliffItems, which both
 * Reset and the rebuild hand back to the asset pool. ApplyDarkness pushes its light factor into
 * the pieces' mesh renderers.
 */
using System.Collections.Generic;
using UnityEngine;

public class CliffRender : EntityRender
{
    public List<MeshRenderer> meshRenderers;

    /// <summary>
    /// Cliff-face pieces taken from the asset pool and parented here. Each is handed back through
    /// ResetItem before the list is cleared, in Reset and on every rebuild.
    /// </summary>
    List<AssetPoolItem> cliffItems = new List<AssetPoolItem>();
    Cliff cliff;

    public override void OnCreation(Entity entity)
    {
        // Stored before base setup, because the explicit OnEventStateChange call that follows
        // reads cliff's occupier data.
        cliff = entity as Cliff;

        base.OnCreation(entity);

		OnEventStateChange();
    }

    public override void Reset()
    {
        // Return every piece to the pool and drop the references before the base reset.
        for (int j = cliffItems.Count; j-- > 0;)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(cliffItems[j]);
        }
        cliffItems.Clear();

        base.Reset();
    }

    public override bool ApplyDarkness(float factor)
    {
        // If the base declines to apply darkness, the pieces are left unchanged and false is
        // passed up.
        if (!base.ApplyDarkness(factor))
            return false;

        // One block holding _LightFactor is shared by every child renderer of every piece.
        // SetPropertyBlock replaces whatever block each renderer had before.
        MaterialPropertyBlock props = new MaterialPropertyBlock();
        props.SetFloat("_LightFactor", factor);
        for (int j = cliffItems.Count; j-- > 0;)
        {
            MeshRenderer[] meshRenderers = cliffItems[j].GetComponentsInChildren<MeshRenderer>();
            for (int k = meshRenderers.Length; k-- > 0;)
            {
                meshRenderers[k].SetPropertyBlock(props);
            }
        }
        return true;
    }

    protected override void OnPositionUpdated()
    {
        // No placement happens until the occupier data and its main base layer exist.
        if (entity.occupierData == null || entity.occupierData.mainBaseLayer == null) return;

        // Sits at the tile's low height and turns about Y by the occupier rotation.
        GameRender.instance.floorRender.SetGroundLocationDirect(transform, entity.occupierData.mainBaseLayer, entity.occupierData.mainBaseLayer.lowHeight);
        transform.rotation = Quaternion.Euler(new Vector3(0, (float)entity.occupierData.rotation.ConvertToDegrees(), 0));
    }

    protected override void OnEventStateChange()
    {
        base.OnEventStateChange();

        // Every state change rebuilds from scratch; old pieces are released first so faces never
        // pile up.
        for (int j = cliffItems.Count; j-- > 0;)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(cliffItems[j]);
        }
        cliffItems.Clear();

        // Each side compares the neighbour's edge that faces this tile with this tile's matching
        // edge. The pairings treat corners 0,1 as the NORTH edge, 2,3 as SOUTH, 0,2 as WEST and
        // 1,3 as EAST. A side gets at most one piece, at 0, 90, 270 or 180 degrees, when the
        // neighbour is higher at either corner. Example: own [0]=4 and [1]=4, with north neighbour
        // [2]=10 and [3]=8, gives tMin 6 and a piece at 0 degrees.
        FloorTileLayer tileLayer = Game.instance.floorData.GetFloorTile(cliff.occupierData.mainBaseLayer.coord + FloorIntVector2.NORTH).GetLandLayer();
        int tMin = tileLayer.renderUpperHeightData[2] - cliff.occupierData.mainBaseLayer.renderUpperHeightData[0];
        int tMax = tileLayer.renderUpperHeightData[3] - cliff.occupierData.mainBaseLayer.renderUpperHeightData[1];
        if (tMin > 0 || tMax > 0)
            ChooseItem(tileLayer.renderUpperHeightData[2], tileLayer.renderUpperHeightData[3], 0);

        tileLayer = Game.instance.floorData.GetFloorTile(cliff.occupierData.mainBaseLayer.coord + FloorIntVector2.EAST).GetLandLayer();
        int rMin = tileLayer.renderUpperHeightData[0] - cliff.occupierData.mainBaseLayer.renderUpperHeightData[1];
        int rMax = tileLayer.renderUpperHeightData[2] - cliff.occupierData.mainBaseLayer.renderUpperHeightData[3];
        if (rMin > 0 || rMax > 0)
            ChooseItem(tileLayer.renderUpperHeightData[0], tileLayer.renderUpperHeightData[2], 90);

        tileLayer = Game.instance.floorData.GetFloorTile(cliff.occupierData.mainBaseLayer.coord + FloorIntVector2.WEST).GetLandLayer();
        int lMin = tileLayer.renderUpperHeightData[1] - cliff.occupierData.mainBaseLayer.renderUpperHeightData[0];
        int lMax = tileLayer.renderUpperHeightData[3] - cliff.occupierData.mainBaseLayer.renderUpperHeightData[2];
        if (lMin > 0 || lMax > 0)
            ChooseItem(tileLayer.renderUpperHeightData[1], tileLayer.renderUpperHeightData[3], 270);

        tileLayer = Game.instance.floorData.GetFloorTile(cliff.occupierData.mainBaseLayer.coord + FloorIntVector2.SOUTH).GetLandLayer();
        int bMin = tileLayer.renderUpperHeightData[0] - cliff.occupierData.mainBaseLayer.renderUpperHeightData[2];
        int bMax = tileLayer.renderUpperHeightData[1] - cliff.occupierData.mainBaseLayer.renderUpperHeightData[3];
        if (bMin > 0 || bMax > 0)
            ChooseItem(tileLayer.renderUpperHeightData[0], tileLayer.renderUpperHeightData[1], 180);
    }

    /// <summary>
    /// Picks the smallest even-sized piece that covers the taller neighbour corner, measured from
    /// this tile's lowHeight; anything above 18 gets Cliff20. Example: corners 10 and 8 with
    /// lowHeight 3 give 7, so Cliff8. Results of zero or below fall into Cliff2.
    /// </summary>
    void ChooseItem(int neighbourHeight1, int neighbourHeight2, float angle)
    {
        AssetPoolItem item = null;

        int cliffHeightMax = Mathf.Max(neighbourHeight1, neighbourHeight2) - cliff.occupierData.mainBaseLayer.lowHeight;

        if (cliffHeightMax <= 2)
            item = ResourceSingleton<AssetPoolManager>.Instance.Get<Cliff2Render>();
        else if (cliffHeightMax <= 4)
            item = ResourceSingleton<AssetPoolManager>.Instance.Get<Cliff4Render>();
        else if (cliffHeightMax <= 6)
            item = ResourceSingleton<AssetPoolManager>.Instance.Get<Cliff6Render>();
        else if (cliffHeightMax <= 8)
            item = ResourceSingleton<AssetPoolManager>.Instance.Get<Cliff8Render>();
        else if (cliffHeightMax <= 10)
            item = ResourceSingleton<AssetPoolManager>.Instance.Get<Cliff10Render>();
        else if (cliffHeightMax <= 12)
            item = ResourceSingleton<AssetPoolManager>.Instance.Get<Cliff12Render>();
        else if (cliffHeightMax <= 14)
            item = ResourceSingleton<AssetPoolManager>.Instance.Get<Cliff14Render>();
        else if (cliffHeightMax <= 16)
            item = ResourceSingleton<AssetPoolManager>.Instance.Get<Cliff16Render>();
        else if (cliffHeightMax <= 18)
            item = ResourceSingleton<AssetPoolManager>.Instance.Get<Cliff18Render>();
        else
            item = ResourceSingleton<AssetPoolManager>.Instance.Get<Cliff20Render>();

        // Parented under this render and rotated locally to face its side, then tracked so Reset
        // and rebuilds can release it.
        item.Activate(transform, true);
        item.transform.localRotation = Quaternion.Euler(new Vector3(0, angle, 0));
        cliffItems.Add(item);
    }
}
