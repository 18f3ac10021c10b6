/*
 * Asks the market data to remove a finished contract identified by uid, and writes that single uid
 * to and from a byte buffer ahead of the base command fields.
 */
using UnityEngine;
using System.CodeDom.Compiler;

public class RemoveFinishedMarketContractUserCommand : UserCommand
{
    #region Overriden from UserCommand <RemoveFinishedMarketContractUserCommand>
    public override byte byteTypeId { get => 95; set { } }

    #endregion
    int marketContractUId;

    public RemoveFinishedMarketContractUserCommand() { }
    public RemoveFinishedMarketContractUserCommand(int marketContractUId)
    {
        this.marketContractUId = marketContractUId;
    }

    public override bool Process()
    {
        // The result is whatever RemoveFinishedContract reports, so the lookup and any refusal
        // happen inside market data.
        return Game.instance.marketData.RemoveFinishedContract(marketContractUId);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(marketContractUId, buffer, offset);

        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out marketContractUId, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
