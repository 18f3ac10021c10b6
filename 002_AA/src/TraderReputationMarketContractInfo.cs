/*
 * Holds the ranges from which a reputation market contract is drawn: item types, difficulty,
 * amount and length bounds, plus a reward factor. It turns them into bytes and back. Serialise and
 * Deserialise walk the fields in one fixed order, and each call returns the offset just past what
 * it handled. The two field lists must therefore stay in step.
 */
using System.Collections.Generic;
using UnityEngine;

public class TraderReputationMarketContractInfo : ISerialisable
{
    /// <summary>
    /// This field has no initializer, so it stays null until it is assigned or decoded.
    /// </summary>
    public List<ItemID> itemTypeIds;
    public int minDifficulty;
    public int maxDifficulty;
    public int minAmount;
    public int maxAmount;
    public int minLength;
    public int maxLength;
    public int reputationRewardFactor;

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(itemTypeIds, buffer, offset);
        offset = DataEncoder.Encode(minDifficulty, buffer, offset);
        offset = DataEncoder.Encode(maxDifficulty, buffer, offset);
        offset = DataEncoder.Encode(minAmount, buffer, offset);
        offset = DataEncoder.Encode(maxAmount, buffer, offset);
        offset = DataEncoder.Encode(minLength, buffer, offset);
        offset = DataEncoder.Encode(maxLength, buffer, offset);
        offset = DataEncoder.Encode(reputationRewardFactor, buffer, offset);

        return offset;
    }

    /// <summary>
    /// No bundle-version checks happen here, so a new field must go in the same place in both
    /// methods.
    /// </summary>
    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out itemTypeIds, buffer, offset);
        offset = DataEncoder.Decode(out minDifficulty, buffer, offset);
        offset = DataEncoder.Decode(out maxDifficulty, buffer, offset);
        offset = DataEncoder.Decode(out minAmount, buffer, offset);
        offset = DataEncoder.Decode(out maxAmount, buffer, offset);
        offset = DataEncoder.Decode(out minLength, buffer, offset);
        offset = DataEncoder.Decode(out maxLength, buffer, offset);
        offset = DataEncoder.Decode(out reputationRewardFactor, buffer, offset);

        return offset;
    }
}
