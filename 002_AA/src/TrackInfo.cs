/*
 * The shape of a rail track piece, in the piece's own frame (NORTH = the way it runs, its SOUTH end
 * at the main cell): the cells it covers, the cell just past its NORTH end and the turn made there,
 * its far cell, its climb, and its length along the rail. The pieces are fixed, so they are kept
 * here rather than in the codex.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class TrackInfo : EntityInfo
{
    public TrackID typeId;
    [JsonIgnore]
    public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (TrackID)value; } }

    public List<TrackBaseOffset> baseOffsets = new List<TrackBaseOffset>();
    /// <summary>
    /// The cell just past the NORTH end, where the next piece starts.
    /// </summary>
    public FloorIntVector2 endOffset = FloorIntVector2.NORTH;
    /// <summary>
    /// Quarter turns (clockwise) the rail makes between its ends: 0 straight, 1 right, 3 left.
    /// </summary>
    public int endRotation;
    /// <summary>
    /// The piece's far cell (its NORTH end's cell).
    /// </summary>
    public FloorIntVector2 sizeOffset = FloorIntVector2.ZERO;
    /// <summary>
    /// Height units the NORTH end lies above the SOUTH end.
    /// </summary>
    public int endHeightChange;
    /// <summary>
    /// Length along the rail, in tiles.
    /// </summary>
    public float trackLength = 1f;

    /// <summary>
    /// Radius of the quarter circle the curved pieces follow.
    /// </summary>
    public const float CURVE_RADIUS = 1.5f;

    static Dictionary<TrackID, TrackInfo> infoDict;

    public static TrackInfo Get(TrackID typeId)
    {
        if (infoDict == null)
        {
            infoDict = new Dictionary<TrackID, TrackInfo>();
            Add(TrackID.STANDARD, 0, 0, new FloorIntVector2(0, 0));
            Add(TrackID.CURVE_RIGHT, 1, 0, new FloorIntVector2(0, 0), new FloorIntVector2(0, 1), new FloorIntVector2(1, 1));
            Add(TrackID.CURVE_LEFT, 3, 0, new FloorIntVector2(0, 0), new FloorIntVector2(0, 1), new FloorIntVector2(-1, 1));
            Add(TrackID.SLOPE_UP_CURVE_RIGHT, 1, 1, new FloorIntVector2(0, 0), new FloorIntVector2(0, 1), new FloorIntVector2(1, 1));
            Add(TrackID.SLOPE_UP_CURVE_LEFT, 3, 1, new FloorIntVector2(0, 0), new FloorIntVector2(0, 1), new FloorIntVector2(-1, 1));
        }
        TrackInfo info;
        return infoDict.TryGetValue(typeId, out info) ? info : null;
    }

    static void Add(TrackID typeId, int endRotation, int endHeightChange, params FloorIntVector2[] cells)
    {
        TrackInfo info = new TrackInfo { typeId = typeId, type = EntityInfo.Type.TRACK, endRotation = endRotation, endHeightChange = endHeightChange };
        foreach (FloorIntVector2 cell in cells)
            info.baseOffsets.Add(new TrackBaseOffset { coord = cell });
        info.sizeOffset = cells[cells.Length - 1];
        info.endOffset = info.sizeOffset + FloorIntVector2.Rotate(FloorIntVector2.NORTH, endRotation);
        info.trackLength = endRotation == 0 ? cells.Length : CURVE_RADIUS * UnityEngine.Mathf.PI * 0.5f;
        infoDict[typeId] = info;
    }

    public bool IsCurve()
    {
        return endRotation == 1 || endRotation == 3;
    }

    /// <summary>
    /// A point on the rail and the way it runs there, in the piece's frame relative to the main
    /// cell's centre, for a fraction of the way from the SOUTH end (0) to the NORTH end (1).
    /// </summary>
    public void GetLocalPoint(float progress, out float x, out float y, out float headingX, out float headingY)
    {
        if (!IsCurve())
        {
            x = 0f;
            y = -0.5f + progress * trackLength;
            headingX = 0f;
            headingY = 1f;
            return;
        }
        float sign = endRotation == 1 ? 1f : -1f;
        // A right curve turns clockwise about (1.5, -0.5), a left one anticlockwise about (-1.5, -0.5).
        float angle = (endRotation == 1 ? 180f - 90f * progress : 90f * progress) * UnityEngine.Mathf.Deg2Rad;
        x = sign * CURVE_RADIUS + CURVE_RADIUS * UnityEngine.Mathf.Cos(angle);
        y = -0.5f + CURVE_RADIUS * UnityEngine.Mathf.Sin(angle);
        headingX = sign * UnityEngine.Mathf.Sin(angle);
        headingY = -sign * UnityEngine.Mathf.Cos(angle);
    }
}
