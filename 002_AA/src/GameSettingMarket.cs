/// <summary>
/// Whether the market is open for trade.
/// </summary>
public enum GameSettingMarket
{
	ON,
	OFF,
}
