/// <summary>
/// Stores a carry flag and writes it ahead of the base Unit data, reading it back only from bundles
/// at version 251 or later.
/// </summary>
public class CocoaFarmPickerUnit : Unit
{
    bool zzz_isCarryingRawMaterial;

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(zzz_isCarryingRawMaterial, buffer, offset);
        
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        if(Game.instance.currentBundleVersion >= 251)
        {
            offset = DataEncoder.Decode(out zzz_isCarryingRawMaterial, buffer, offset);
        }
        return base.Deserialise(buffer, offset);
    }
}
