/// <summary>
/// Victory condition met once cash reaches targetAmount (default 1000): a player's own balance, or
/// for a team the sum over its members. targetAmount is written before the base fields and read
/// back in that order.
/// </summary>
public class ScenarioVictoryCashMoneyBalanceInfo : ScenarioVictoryConditionInfo
{
	public float targetAmount = 1000f;

	public ScenarioVictoryCashMoneyBalanceInfo()
	{
		typeId = ScenarioVictoryID.Cash_Money_Balance;
	}

	public override ScenarioVictoryConditionInfo Clone()
	{
		// Copies only targetAmount and timeLimitTicks; typeId is set by the constructor.
		return new ScenarioVictoryCashMoneyBalanceInfo
		{
			targetAmount = targetAmount,
			timeLimitTicks = timeLimitTicks
		};
	}

	public override bool HasMet(Player player)
	{
		return (float)player.cashMoneyData.GetAmount() >= targetAmount;
	}

	public override bool HasMet(Team team)
	{
        // Summed as float, e.g. members holding 600 and 500 give 1100, meeting the default 1000
        // target.
        float totalTeamCash = 0;
		foreach (var player in team.players)
        {
			totalTeamCash += player.cashMoneyData.GetAmount();
		}
		return (totalTeamCash >= targetAmount);
	}

	public override string GetDescription(bool useEnglishOverride = false)
	{
		return Lexicon.GetDescription(typeId, useEnglishOverride).Replace("<amount>", targetAmount.ToCashMoneyDisplay());
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(targetAmount, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out targetAmount, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
