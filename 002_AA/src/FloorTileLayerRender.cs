using UnityEngine;

/// <summary>
/// What is drawn for one floor layer, kept by FloorRender (one per layer, made with Create).
/// Refresh rebuilds the part named by the refresh type from the layer: the four corner positions
/// in world units (FLOOR), the owner's colour (OWNER) and the local player's fog (FOG_OF_WAR).
/// Nothing is drawn headless; the state is what a renderer would draw.
/// </summary>
public class FloorTileLayerRender
{
	public enum RefreshTypes
	{
		FLOOR,
		OWNER,
		FOG_OF_WAR
	}

	/// <summary>How dark fog makes what stands on a tile: by how far the local player has seen it.</summary>
	public enum OpacityType
	{
		UNEXPLORED,
		EXPLORED,
		VISIBLE
	}

	public FloorTileLayer layer;
	/// <summary>World positions of corners 0..3 (height scaled by 0.1).</summary>
	public Vector3[] cornerPositions = new Vector3[4];
	public Color ownerColour = Color.clear;
	public OpacityType opacityType = OpacityType.UNEXPLORED;
	public TerrainOverlayTypeId overlayTypeId = TerrainOverlayTypeId._None;

	public static FloorTileLayerRender Create(FloorTileLayer layer)
	{
		FloorTileLayerRender render = new FloorTileLayerRender();
		render.layer = layer;
		render.Refresh(RefreshTypes.FLOOR);
		render.Refresh(RefreshTypes.OWNER);
		render.Refresh(RefreshTypes.FOG_OF_WAR);
		return render;
	}

	public static float GetEntityOpacityValue(OpacityType opacityType)
	{
		switch (opacityType)
		{
			case OpacityType.VISIBLE:
				return 1f;
			case OpacityType.EXPLORED:
				return 0.5f;
			default:
				return 0f;
		}
	}

	public static OpacityType GetOpacityType(FloorTile.FogOfWar fogOfWar)
	{
		return (OpacityType)(int)fogOfWar;
	}

	public void Refresh(RefreshTypes refreshType)
	{
		switch (refreshType)
		{
			case RefreshTypes.FLOOR:
				for (int i = 0; i < 4; i++)
				{
					// Corner order: 0 = (x, y+1), 1 = (x+1, y+1), 2 = (x, y), 3 = (x+1, y).
					float x = layer.coord.x + (i == 1 || i == 3 ? 1f : 0f);
					float z = layer.coord.y + (i < 2 ? 1f : 0f);
					cornerPositions[i] = new FloorVector3(x, layer.renderUpperHeightData[i], z).ToWorldVector3();
				}
				break;
			case RefreshTypes.OWNER:
				Player owner = layer.parentTile.owner;
				ownerColour = owner != null ? owner.colourId.ToColour() : Color.clear;
				break;
			case RefreshTypes.FOG_OF_WAR:
				opacityType = Player.me != null ? GetOpacityType(layer.parentTile.GetFogOfWar(Player.me)) : OpacityType.VISIBLE;
				break;
		}
		layer.isRenderDirty = false;
	}

	public void SetOverlay(TerrainOverlayTypeId overlayTypeId)
	{
		this.overlayTypeId = overlayTypeId;
	}

	public void ClearOverlay()
	{
		overlayTypeId = TerrainOverlayTypeId._None;
	}
}
