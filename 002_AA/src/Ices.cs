/*
 * Defines the ice entity info type, an equality comparer for IceID that compares and hashes by
 * integer value, and a factory that returns a new list holding a single DEFAULT entry on each
 * call.
 */
using System.Collections.Generic;

public class IceIDComparer : IEqualityComparer<IceID> {
    public static IceIDComparer instance = new IceIDComparer();

    //////

    public bool Equals(IceID x, IceID y) {
        return x == y;
    }

    public int GetHashCode(IceID x) {
        return (int)x;
    }
}

public class IceInfo : EntityInfo {
    public IceID typeId;

    //////

    public override byte byteTypeId {
        // The type ID passes through a single byte here, so only IDs that fit in a byte round-trip
        // unchanged.
        get { return (byte)this.typeId; }
        set { this.typeId = (IceID)value; }
    }

    /// <summary>
    /// Adds no fields of its own, so the encoding is exactly the base entity's.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset) {
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        return base.Deserialise(buffer, offset);
    }
}

public class Ices {
    public static List<IceInfo> Get() {
        return new List<IceInfo>() {
            new IceInfo() { typeId = IceID.DEFAULT }
        };
    }
}
