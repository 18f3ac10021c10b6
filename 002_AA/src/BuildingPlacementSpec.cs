/*
 * A value type that says where and how a building is laid down: its main coordinate, a rotation
 * held as a FloorIntVector2, and whether it is mirrored. Serialise and Deserialise move the three
 * fields in the same order.
 */
using UnityEngine;

/// <summary>
/// As a struct, it is copied on assignment, so changing a copy leaves the original untouched.
/// </summary>
public struct BuildingPlacementSpec : ISerialisable {
    public FloorIntVector2 mainCoord;
    public FloorIntVector2 rotation;
    public bool isFlipped;
    public override string ToString() {
        return string.Format("AIBuildingLayoutSpec [{0}],r:{1},isF:{2}", this.mainCoord.ToString(), this.rotation, this.isFlipped);
    }

    public int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(this.mainCoord, buffer, offset);
        offset = DataEncoder.Encode(this.rotation, buffer, offset);
        offset = DataEncoder.Encode(this.isFlipped, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out this.mainCoord, buffer, offset);
        offset = DataEncoder.Decode(out this.rotation, buffer, offset);
        offset = DataEncoder.Decode(out this.isFlipped, buffer, offset);
        return offset;
    }
}
