/*
 * Adds no tech at startup and saves and loads only the base TechInfo data, having no fields of its
 * own.
 */
using UnityEngine;

public class RoadBridgeTechInfo : TechInfo {

    [RuntimeInitializeOnLoadMethod]
    private static void OnInit() {
    }

    public override int Serialise(byte[] buffer, int offset) {
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        return base.Deserialise(buffer, offset);
    }
}
