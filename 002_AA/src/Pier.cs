/// <summary>
/// Raises a pier layer one step above sea level on the chosen tile and builds on that layer
/// instead, removes that layer again on destroy if it is still a pier, and always refuses removal
/// through CanRemove.
/// </summary>
public class Pier : Structure
{
    public override void OnCreation(Player owner, Building parentBuilding, FloorTileLayer layer, FloorIntVector2 rotation)
    {
        FloorTileLayer pierLayer = layer.parentTile.AddPierLayer(FloorData.seaLevel + 1);

        base.OnCreation(owner, parentBuilding, pierLayer, rotation);
    }

    protected override void OnDestroy()
    {
        if (occupierData.mainBaseLayer.type == FloorTileLayer.Type.PIER)
            occupierData.mainBaseLayer.parentTile.RemoveLayer(null, occupierData.mainBaseLayer);

        base.OnDestroy();
    }

    public override bool CanRemove(out ValidityResultType resultType)
    {
        resultType = ValidityResultType.None;
        return false;
    }
}
