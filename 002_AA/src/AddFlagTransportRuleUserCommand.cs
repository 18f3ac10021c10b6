// ReSharper disable once CheckNamespace
public class AddFlagTransportRuleUserCommand : UserCommand
{
    public override byte byteTypeId { get => 19; set { } }

    /// <summary>
    /// -1 stands for no flag; the constructor stores it when given null.
    /// </summary>
    private int flagUId = -1;
    private int zzz_buildingUId = -1;
    private ItemID itemTypeId;
    private TransportRuleType transportRuleType;

    public AddFlagTransportRuleUserCommand()
    { }

    public AddFlagTransportRuleUserCommand(Flag flag, ItemID itemTypeId, TransportRuleType transportRuleType)
    {
        flagUId = (flag != null) ? flag.uid : -1;
        this.itemTypeId = itemTypeId;
        this.transportRuleType = transportRuleType;
    }

    /// <summary>
    /// Returns false only if the flag uid no longer resolves. Otherwise the rule is added with the
    /// third argument set to true, and the method returns true.
    /// </summary>
    public override bool Process()
    {
        var flag = Game.instance.GetEntityByUId<Flag>(flagUId);
        if (flag == null)
        {
            return false;
        }

        flag.AddTransportRule(itemTypeId, transportRuleType, true);

        return true;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - flagUId: {1}, itemTypeId: {2}, transportRuleType: {3}", base.ToString(), flagUId, itemTypeId, transportRuleType);
    }

    /// <summary>
    /// The second field keeps its slot in the stream between the flag uid and the item type. This
    /// gives Deserialise a fixed layout to read.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(flagUId, buffer, offset);
        offset = DataEncoder.Encode(zzz_buildingUId, buffer, offset);
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(transportRuleType, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out flagUId, buffer, offset);

        // Buffers from a bundle version below 436 have no value between the flag uid and the item
        // type. The read is skipped so the item type and rule type are taken from the right
        // offsets.
        if (CoreManager.instance.currentDeserialiseBundleVersion >= 436)
        {
            offset = DataEncoder.Decode(out zzz_buildingUId, buffer, offset);
        }

        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        offset = DataEncoder.Decode(out transportRuleType, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
