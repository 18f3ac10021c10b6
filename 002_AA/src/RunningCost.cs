/// <summary>
/// A cost being paid off bit by bit (construction, research, a trade contract): the cost and how
/// much of it has come in so far.
/// </summary>
public class RunningCost : ISerialisable
{
    public Cost cost;
    public int currentAmount;

    /// <summary>
    /// What is still missing.
    /// </summary>
    public int amountNeeded
    {
        get { return System.Math.Max(0, cost.quantity - currentAmount); }
    }

    public bool IsComplete()
    {
        return currentAmount >= cost.quantity;
    }

    /// <summary>
    /// "3x Wood, 2x Stone": the full quantities of the costs.
    /// </summary>
    public static string GetTextForTotals(System.Collections.Generic.List<RunningCost> runningCosts)
    {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        for (int i = 0; i < runningCosts.Count; i++)
        {
            if (i > 0)
                text.Append(", ");
            text.Append(runningCosts[i].cost.quantity).Append("x ").Append(runningCosts[i].cost.itemTypeId.ToName());
        }
        return text.ToString();
    }

    public override string ToString()
    {
        return ReusableData.FormatString("RunningCost[{0} {1}/{2}]", cost.itemTypeId, currentAmount, cost.quantity);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeObj(cost, buffer, offset);
        offset = DataEncoder.Encode(currentAmount, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.DecodeObj(out cost, buffer, offset);
        offset = DataEncoder.Decode(out currentAmount, buffer, offset);
        return offset;
    }
}
