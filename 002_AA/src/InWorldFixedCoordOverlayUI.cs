using TMPro;

/// <summary>
/// Label over a fixed overlay coord: the coord itself or a number 1-9, in the entry's colour,
/// standing on the coord's land layer.
/// </summary>
public class InWorldFixedCoordOverlayUI : InWorldOverlayUI
{
    public TextMeshProUGUI valueLbl;

    private FloorIntVector2 coord;

    public void Init(PlayerFixedOverlayCoordEntry entry)
    {
        coord = entry.coord;
        valueLbl.text = entry.displayType == PlayerFixedOverlayCoordEntry.DisplayType.Coord
            ? coord.ToString()
            : ((int)entry.displayType).ToString();
        valueLbl.color = entry.GetColour();
        RefreshPosition();
    }

    public void RefreshPosition()
    {
        SetPosition(GameRender.instance.floorRender.GetGroundLocation(Game.instance.floorData.GetLandLayer(coord)));
    }

    public override void Activate()
    {
        GameUI.instance.AddActiveInWorldOverlay(this);
        base.Activate();
    }

    public override void Deactivate()
    {
        GameUI.instance.RemoveActiveInWorldOverlay(this);
        base.Deactivate();
    }
}
