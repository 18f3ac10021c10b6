/*
 * A trade contract offered by the market: deliver the listed items before the expiration tick to
 * earn trader reputation and cash. Trade terminals engaged in it deliver items one by one
 * (DeliverItem); once every running cost is met the contract is complete.
 */
using System;
using System.Collections.Generic;

public class MarketContract : ISerialisable
{
    public enum Status
    {
        ACTIVE = 0,
        COMPLETE = 1,
        EXPIRED = 2,
    }

    public int uid;
    public string title;
    public List<RunningCost> runningCosts = new List<RunningCost>();
    public int reputationReward;
    public int cashMoneyReward;
    public int expirationTick;
    public Status status;

    public event Action<MarketContract> onAmountChanged;

    public void OnCreation(int uid, string title, List<Cost> costs, int reputationReward, int cashMoneyReward, int expirationTick)
    {
        this.uid = uid;
        this.title = title;
        runningCosts = Cost.CreateRunningCosts(costs);
        this.reputationReward = reputationReward;
        this.cashMoneyReward = cashMoneyReward;
        this.expirationTick = expirationTick;
        status = Status.ACTIVE;
    }

    public bool IsActive()
    {
        return status == Status.ACTIVE;
    }

    /// <summary>
    /// Runs out: true when the contract was still active (and is now expired).
    /// </summary>
    public bool Expire()
    {
        if (status != Status.ACTIVE)
            return false;
        status = Status.EXPIRED;
        return true;
    }

    /// <summary>
    /// One item of the type was delivered. Returns true when this delivery completed the contract.
    /// </summary>
    public bool DeliverItem(ItemID itemTypeId)
    {
        if (status != Status.ACTIVE)
            return false;
        RunningCost runningCost = runningCosts.Find(rc => rc.cost.itemTypeId == itemTypeId && !rc.IsComplete());
        if (runningCost == null)
            return false;
        runningCost.currentAmount++;
        onAmountChanged?.Invoke(this);
        if (runningCosts.Exists(rc => !rc.IsComplete()))
            return false;
        status = Status.COMPLETE;
        return true;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("MarketContract[{0}] {1} {2} reward:{3}/{4} expires:{5}", uid, status, RunningCost.GetTextForTotals(runningCosts), reputationReward, cashMoneyReward, expirationTick);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(uid, buffer, offset);
        offset = DataEncoder.Encode(title, buffer, offset);
        offset = DataEncoder.EncodeList(runningCosts, buffer, offset);
        offset = DataEncoder.Encode(reputationReward, buffer, offset);
        offset = DataEncoder.Encode(cashMoneyReward, buffer, offset);
        offset = DataEncoder.Encode(expirationTick, buffer, offset);
        offset = DataEncoder.Encode((int)status, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        int statusInt;
        offset = DataEncoder.Decode(out uid, buffer, offset);
        offset = DataEncoder.Decode(out title, buffer, offset);
        offset = DataEncoder.DecodeList(out runningCosts, buffer, offset);
        offset = DataEncoder.Decode(out reputationReward, buffer, offset);
        offset = DataEncoder.Decode(out cashMoneyReward, buffer, offset);
        offset = DataEncoder.Decode(out expirationTick, buffer, offset);
        offset = DataEncoder.Decode(out statusInt, buffer, offset);
        status = (Status)statusInt;
        return offset;
    }
}
