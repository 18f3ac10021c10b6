/// <summary>
/// Records which natural resource the collector carries, treating _NONE as carrying nothing, and
/// raises a raw-material toggle event on each change. Serialise writes the zzz flag and then the
/// resource id before the base data; Deserialise reads each one only from bundles new enough to
/// contain it.
/// </summary>
public class ResourceCollectorUnit : Unit
{
    bool zzz_isCarryingRawMaterial;

    NaturalResourceID carryingNaturalResourceTypeId = NaturalResourceID._NONE;

    public NaturalResourceID GetCarryingNaturalResourceTypeId()
    {
        return carryingNaturalResourceTypeId;
    }

    public bool IsCarryingRawMaterial()
    {
        return carryingNaturalResourceTypeId != NaturalResourceID._NONE;
    }
    public void ToggleCarryRawMaterial(NaturalResourceID naturalResourceTypeId, bool isOn)
    {
        // Switching on stores the given id; switching off stores the raw value 255.
        carryingNaturalResourceTypeId = isOn ? naturalResourceTypeId : (NaturalResourceID)255;
        AddEvent(EntityEvent.Type.UnitToggleRawMaterial, 0);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(zzz_isCarryingRawMaterial, buffer, offset);
        offset = DataEncoder.Encode(carryingNaturalResourceTypeId, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        if (Game.instance.currentBundleVersion >= 251)
        {
            offset = DataEncoder.Decode(out zzz_isCarryingRawMaterial, buffer, offset);
        }
        // Below version 334 the id isn't read and stays _NONE.
        if (Game.instance.currentBundleVersion >= 334) 
        {
            offset = DataEncoder.Decode(out carryingNaturalResourceTypeId, buffer, offset);
        }
        
        return base.Deserialise(buffer, offset);
    }
}
