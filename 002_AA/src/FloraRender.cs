using UnityEngine;

/// <summary>
/// View of a tree, rock or other flora: it stands on its layer at the flora's sub position and
/// turn, and mainSubTfm (the model, when set) takes the flora's scale.
/// </summary>
public class FloraRender : EntityRender
{
    public Transform mainSubTfm;

    protected Flora flora;

    public override void OnCreation(Entity entity)
    {
        flora = entity as Flora;
        base.OnCreation(entity);
        OnPositionUpdated();
    }

    public override void Reset()
    {
        flora = null;
        base.Reset();
    }

    /// <summary>
    /// A tree just planted (growing from its creation) shows the planting effect, the snow one on
    /// snow.
    /// </summary>
    protected override void OnEventCreation()
    {
        if (flora.state != Flora.State.GROWING)
            return;
        EffectRender effect = flora.occupierData.mainBaseLayer.fullTerrainCategory == TerrainCategory.Snow
            ? ResourceSingleton<AssetPoolManager>.Instance.Get<ForesterPlantTreeSnowEffectRender>()
            : ResourceSingleton<AssetPoolManager>.Instance.Get<ForesterPlantTreeEffectRender>();
        effect.Activate();
        effect.transform.position = transform.position;
        effect.AutoPlayAndDestroy();
    }

    protected override void OnPositionUpdated()
    {
        if (flora.occupierData == null || flora.occupierData.mainBaseLayer == null)
            return;
        Vector3 ground = GameRender.instance.floorRender.GetGroundLocation(flora.occupierData.mainBaseLayer);
        transform.position = new Vector3(ground.x + flora.subPosition.x, ground.y, ground.z + flora.subPosition.y);
        transform.rotation = Quaternion.Euler(0f, flora.occupierData.rotation.ConvertToDegrees() + flora.subRotation, 0f);
        if (mainSubTfm != null && flora.scale > 0f)
            mainSubTfm.localScale = Vector3.one * flora.scale;
    }
}
