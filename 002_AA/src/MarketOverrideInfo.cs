/*
 * Describes a set of market overrides: a list of override items that starts empty, a clear flag
 * that defaults to true, and an isNull flag. Serialise and Deserialise move isClear and then the
 * item list, in that same order.
 */
using System.Collections.Generic;

[System.Serializable]
public class MarketOverrideInfo : ISerialisable {
    public bool isNull = false;

    public bool isClear = true;

    public List<MarketOverrideItemInfo> overrideItems = new List<MarketOverrideItemInfo>();

    //////

    public int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(this.isClear, buffer, offset);

        offset = DataEncoder.EncodeList<MarketOverrideItemInfo>(this.overrideItems, buffer, offset);

        return offset;
    }

    public int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out this.isClear, buffer, offset);

        offset = DataEncoder.DecodeList<MarketOverrideItemInfo>(out this.overrideItems, buffer, offset);

        return offset;
    }
}
