/// <summary>
/// Fish stock component of a floor tile layer that tracks a current amount for one water content
/// type. FinaliseInitialAmount copies the current amount into initialAmount, and that value then
/// caps Replenish, so it has to run before any replenishing. AddAmount caps at 1 instead, and
/// Deplete never goes below 0.
/// </summary>
public class FishStockData : FloorTileLayerDataComponent
{
    public WaterContentID waterContentTypeID;
    public float amount;
    public float initialAmount;

    public FishStockData()
    {
        typeId = TypeID.FISH_STOCK;
    }

    public void SetType(WaterContentID waterContentTypeID)
    {
        this.waterContentTypeID = waterContentTypeID;
    }

    public void FinaliseInitialAmount()
    {
        initialAmount = amount;
    }

    public void AddAmount(float inc)
    {
        amount += inc;

        if (amount > 1)
        {
            amount = 1;
        }
    }

    /// <summary>
    /// With initialAmount 0.6 and amount 0.5, Replenish(0.3) gives 0.6 rather than 0.8.
    /// </summary>
    public void Replenish(float inc)
    {
        amount += inc;

        if (amount > initialAmount)
        {
            amount = initialAmount;
        }
    }

    public void Deplete(float dec)
    {
        amount -= dec;

        if (amount < 0)
        {
            amount = 0;
        }
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(waterContentTypeID, buffer, offset);
        offset = DataEncoder.Encode(amount, buffer, offset);
        offset = DataEncoder.Encode(initialAmount, buffer, offset);
        return offset;
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        // Saves before bundle version 129 hold no type id, so the type keeps its default and the
        // amount is read first.
        if (Game.instance.currentBundleVersion >= 129)
        {
            offset = DataEncoder.Decode(out waterContentTypeID, buffer, offset);
        }

        offset = DataEncoder.Decode(out amount, buffer, offset);
        offset = DataEncoder.Decode(out initialAmount, buffer, offset);
        return offset;
    }
}
