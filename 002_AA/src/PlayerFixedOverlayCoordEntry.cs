/*
 * Describes a debug overlay marker on one floor coordinate, with a display style and one of seven
 * colours that GetColour turns into a Unity Color; only the display type, colour type and
 * coordinate are saved, in that order.
 */
using UnityEngine;

public class PlayerFixedOverlayCoordEntry : ISerialisable 
{
	public enum ColourType
	{
		Black,
		White,
		Red,
		Green,
		Blue,
		Yellow,
		Purple
	}
	public enum DisplayType
	{
		Coord,
		Number1,
		Number2,
		Number3,
		Number4,
		Number5,
		Number6,
		Number7,
		Number8,
		Number9,
	}
	public DisplayType displayType;
	public ColourType colourType;
	public FloorIntVector2 coord;
	public int[] heightData;

	public Color GetColour()
	{
		switch(colourType)
		{
			// Any value outside the enum also falls through to black.
			default:
			case ColourType.Black:
				return Color.black;
			case ColourType.White:
				return Color.white;
			case ColourType.Red:
				return Color.red;
			case ColourType.Green:
				return Color.green;
			case ColourType.Blue:
				return Color.blue;
			case ColourType.Yellow:
				return Color.yellow;
			case ColourType.Purple:
				// Unity has no built-in purple constant, so this colour is built from RGB 0.7, 0,
				// 1.
				return new Color(0.7f, 0, 1f);
		}
	}
	
	public int Serialise(byte[] buffer, int offset)
	{
		offset=DataEncoder.Encode(this.displayType,buffer,offset);
		offset=DataEncoder.Encode(this.colourType,buffer,offset);
		offset=DataEncoder.Encode(this.coord,buffer,offset);
		return offset;
	}
	
	public int Deserialise(byte[] buffer, int offset)
	{
		offset=DataEncoder.Decode(out this.displayType,buffer,offset);
		offset=DataEncoder.Decode(out this.colourType,buffer,offset);
		offset=DataEncoder.Decode(out this.coord,buffer,offset);
		return offset;
	}
}
