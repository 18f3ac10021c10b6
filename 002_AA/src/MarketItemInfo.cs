/// <summary>
/// Holds one item's market starting price and whether it can be bought, sold or both, and encodes
/// the float price followed by the availability. Deserialise also reads an older layout: below
/// bundle version 213 it reads an integer price, copies it into the float, and then reads an
/// integer purchase price. Availability is read only from version 1151 on; for older bundles it
/// stays Buy_Sell, the enum's zero value.
/// </summary>
public class MarketItemInfo : ISerialisable {
    public enum AvailabilityType {
        Buy_Sell,
        Buy_Only,
        Sell_Only,
    }

    public float startingPrice;

    public int zzz_startingPrice;

    public int zzz_purchasePrice;

    public AvailabilityType availabilityType;

    //////

    public bool ShouldSerializezzz_startingPrice() {
        // Json.NET calls a ShouldSerialize method named after a member before writing that member,
        // so returning false keeps these legacy integer fields out of JSON.
        return false;
    }

    public bool ShouldSerializezzz_purchasePrice() {
        return false;
    }

    //////

    public int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(this.startingPrice, buffer, offset);

        offset = DataEncoder.Encode(this.availabilityType, buffer, offset);

        return offset;
    }

    public int Deserialise(byte[] buffer, int offset) {
        if (Game.instance.currentBundleVersion < 213) {
            offset = DataEncoder.Decode(out this.zzz_startingPrice, buffer, offset);
            this.startingPrice = this.zzz_startingPrice;

            offset = DataEncoder.Decode(out this.zzz_purchasePrice, buffer, offset);
        }
        else {
            offset = DataEncoder.Decode(out this.startingPrice, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 1151) {
            offset = DataEncoder.Decode(out this.availabilityType, buffer, offset);
        }

        return offset;
    }
}
