/*
 * Groups the reservation entries placed on one floor coordinate and caches whether any of them
 * blocks a road path. AddEntry appends an entry and then rescans the whole list to set the cached
 * flag. The flag is saved and loaded as it is, not recomputed on load. After Deserialise,
 * OnPostDeserialise must run so that each entry can look up its entity again.
 */
using System.Collections.Generic;
public class AI2CoordReservation : ISerialisable {
    public FloorIntVector2 coord;
    public List<AI2CoordReservationEntry> entries = new List<AI2CoordReservationEntry>();
    public bool isRoadPathBlocked;

    public void OnCreation(FloorIntVector2 coord) {
        this.coord = coord;
    }

    public void OnPostDeserialise() {
        foreach (AI2CoordReservationEntry entry in entries) {
            entry.OnPostDeserialise();
        }
    }

    public void AddEntry(AI2CoordReservationEntry entry) {
        this.entries.Add(entry);
        this.RefreshRoadPathBlocked();
    }

    /// <summary>
    /// Recomputes the flag from scratch instead of OR-ing in the new entry, and stops at the first
    /// blocked entry. An empty list leaves the flag false.
    /// </summary>
    void RefreshRoadPathBlocked() {
        this.isRoadPathBlocked = false;
        foreach (AI2CoordReservationEntry entry in this.entries) {
            if (entry.isRoadPathBlocked) {
                this.isRoadPathBlocked = true;
                break;
            }
        }
    }

    /// <summary>
    /// Read order in Deserialise must match this write order.
    /// </summary>
    public int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(this.coord, buffer, offset);
        offset = DataEncoder.EncodeList<AI2CoordReservationEntry>(this.entries, buffer, offset);
        offset = DataEncoder.Encode(this.isRoadPathBlocked, buffer, offset);
        return offset;
    }
    
    public int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out this.coord, buffer, offset);
        offset = DataEncoder.DecodeList<AI2CoordReservationEntry>(out this.entries, buffer, offset);
        offset = DataEncoder.Decode(out this.isRoadPathBlocked, buffer, offset);
        return offset;
    }
}
