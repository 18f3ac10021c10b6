/*
 * Holds a snapshot of one floor tile layer's computed values, kept so they can be saved and
 * printed for debugging. It stores the coordinate and type, two four-element height arrays,
 * derived heights and leeways, slopes, and references to the layers above, below and beside it.
 * ToString packs everything into one line. Serialise and Deserialise must walk the fields in
 * exactly the same order, because each call returns the offset where the next field starts.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerDebugFloorTileLayerEntry : ISerialisable 
{
	public FloorIntVector2 coord;
	public FloorTileLayer.Type type;
	/// <summary>
	/// Both arrays are preallocated with four entries, but Deserialise replaces them with whatever
	/// was decoded.
	/// </summary>
	public int[] upperHeightData = new int[4];
	public int[] lowerHeightData = new int[4];
	public int topHeight;
	public int lowHeight;
	public int avgUpperHeight;
	public int heightOccupation;
	public int upperHeightLeeway;
	public int lowerHeightLeeway;
	public float slopeWE;
	public float slopeNS;
	public FloorTileLayerRef layerAboveRef;
	public FloorTileLayerRef layerBelowRef;
	/// <summary>
	/// Saved and loaded with the nullable list encoder, unlike the other fields.
	/// </summary>
	public List<FloorTileLayerRef> neighbourRefs;
	public override string ToString()
	{
		// Groups related values into sub-strings so the eight placeholders cover every field:
		// heights as top, low, avgUpper, then occupation and leeways, then both slopes.
		return string.Format("PlayerDebugFloorTileLayerEntry coord: {0}, type: {1}, uHD: {2}, lHD: {3}, top-low-avgU:{4}, {5}, slope:{6}, neighbours:{7}", 
			coord,
			type, 
			upperHeightData.PrintInlineList(),
			lowerHeightData.PrintInlineList(),
			$"{topHeight},{lowHeight},{avgUpperHeight}",
			$"hO:{heightOccupation}, uHL{upperHeightLeeway}, lHL:{lowerHeightLeeway}",
			$"WE: {slopeWE}, NS: {slopeNS}",
			neighbourRefs.PrintInlineList());
	}
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.coord,buffer,offset);
		offset = DataEncoder.Encode(this.type,buffer,offset);
		offset = DataEncoder.Encode(this.upperHeightData,buffer,offset);
		offset = DataEncoder.Encode(this.lowerHeightData,buffer,offset);
		offset = DataEncoder.Encode(this.topHeight,buffer,offset);
		offset = DataEncoder.Encode(this.lowHeight,buffer,offset);
		offset = DataEncoder.Encode(this.avgUpperHeight,buffer,offset);
		offset = DataEncoder.Encode(this.heightOccupation,buffer,offset);
		offset = DataEncoder.Encode(this.upperHeightLeeway,buffer,offset);
		offset = DataEncoder.Encode(this.lowerHeightLeeway,buffer,offset);
		offset = DataEncoder.Encode(this.slopeWE,buffer,offset);
		offset = DataEncoder.Encode(this.slopeNS,buffer,offset);
		// The single layer references go through the object encoder and must be read back with
		// DecodeObj of the same type.
		offset = DataEncoder.EncodeObj(this.layerAboveRef,buffer,offset);
		offset = DataEncoder.EncodeObj(this.layerBelowRef,buffer,offset);
		offset = DataEncoder.EncodeNullableList<FloorTileLayerRef>(neighbourRefs,buffer,offset);
		return offset;
	}
	
	/// <summary>
	/// Mirrors Serialise step for step; changing the order, or adding a field on one side only,
	/// shifts every later read.
	/// </summary>
	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.coord,buffer,offset);
		offset = DataEncoder.Decode(out this.type,buffer,offset);
		offset = DataEncoder.Decode(out this.upperHeightData,buffer,offset);
		offset = DataEncoder.Decode(out this.lowerHeightData,buffer,offset);
		offset = DataEncoder.Decode(out this.topHeight,buffer,offset);
		offset = DataEncoder.Decode(out this.lowHeight,buffer,offset);
		offset = DataEncoder.Decode(out this.avgUpperHeight,buffer,offset);
		offset = DataEncoder.Decode(out this.heightOccupation,buffer,offset);
		offset = DataEncoder.Decode(out this.upperHeightLeeway,buffer,offset);
		offset = DataEncoder.Decode(out this.lowerHeightLeeway,buffer,offset);
		offset = DataEncoder.Decode(out this.slopeWE,buffer,offset);
		offset = DataEncoder.Decode(out this.slopeNS,buffer,offset);
		offset = DataEncoder.DecodeObj<FloorTileLayerRef>(out this.layerAboveRef,buffer,offset);
		offset = DataEncoder.DecodeObj<FloorTileLayerRef>(out this.layerBelowRef,buffer,offset);
		offset = DataEncoder.DecodeNullableList<FloorTileLayerRef>(out neighbourRefs,buffer,offset);
		return offset;
	}
}
