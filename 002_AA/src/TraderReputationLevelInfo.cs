using System;

/// <summary>
/// One trader reputation level: the reputation points needed to reach it (amount), how many more
/// trade terminals it allows, and the lexicon term describing its reward.
/// </summary>
[Serializable]
public class TraderReputationLevelInfo : ISerialisable
{
    public TraderReputation reputation;
    public int amount;
    public int tradeTerminalAllowanceIncrease;
    public string benefitDescrStr;

    public override string ToString()
    {
        return ReusableData.FormatString("TraderReputationLevel[{0}, amount:{1}]", reputation, amount);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(reputation, buffer, offset);
        offset = DataEncoder.Encode(amount, buffer, offset);
        offset = DataEncoder.Encode(tradeTerminalAllowanceIncrease, buffer, offset);
        offset = DataEncoder.Encode(benefitDescrStr, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out reputation, buffer, offset);
        offset = DataEncoder.Decode(out amount, buffer, offset);
        offset = DataEncoder.Decode(out tradeTerminalAllowanceIncrease, buffer, offset);
        offset = DataEncoder.Decode(out benefitDescrStr, buffer, offset);
        return offset;
    }
}
